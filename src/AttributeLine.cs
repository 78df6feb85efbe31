/*
 * Builds a row of clickable attribute blocks and uses them to spend or refund attribute points on
 * one player stat. Awake creates the blocks from a prefab and lays them out in one or two rows. It
 * then subscribes to each block's increment and decrement events. Each click moves one point
 * between LevelManager.mPlayerInfo.m_AttributePoints and the stat chosen by m_AttributeType,
 * counts it in m_TempAttributes, and asks the HUD and StatsOverlay to redraw. UpdateItemMaterials
 * turns the stored stat value into a material state for each block. When the line is disabled,
 * points added since Initialize also refill the ship's current health, armor or shield time.
 */
using UnityEngine;


public class AttributeLine : MonoBehaviour
{
    /// <summary>
    /// Distance from this object's position to the first block; it is also where the second row
    /// starts along x.
    /// </summary>
    private Vector3 m_Offset = new Vector3( 0.92f, 0, 0 );

    public AttributeLineItem m_Prefab;
    /// <summary>
    /// Created in Awake, with one entry per block; its length is MaxItems for m_AttributeType.
    /// </summary>
    AttributeLineItem[] m_Items;
    
    public enum AttributeType
    {
        Health,
        Shields,
        Fortune,
        Barter,
        Gunners,
        Armor,
    }
    /// <summary>
    /// Chooses which PlayerInfo counter the clicks change and which counter the blocks display.
    /// </summary>
    public AttributeType m_AttributeType;

    /// <summary>
    /// Net points added through this line since the last Initialize, negative if more were removed.
    /// It splits the display into Filled and Temp blocks and is replayed onto the ship in
    /// OnDisable.
    /// </summary>
    int m_TempAttributes = 0;
    /// <summary>
    /// When set, the blocks wrap into two rows instead of one long row.
    /// </summary>
    public bool m_DoubleRows;


    void Awake()
    {
        // The array is sized once from the type set in the inspector, so changing m_AttributeType
        // at runtime does not resize it.
        m_Items = new AttributeLineItem[ MaxItems( m_AttributeType ) ];

        Vector3 position = transform.position + m_Offset;
        for ( int i = 0; i < m_Items.Length; ++i )
        {
            m_Items[ i ] = (AttributeLineItem)Object.Instantiate( m_Prefab );
            m_Items[ i ].transform.parent = transform;
            m_Items[ i ].transform.position = position;
            // Both handlers ignore which block raised the event; only the block's current state
            // decides whether the click adds or removes.
            m_Items[ i ].IncrementItem += new AttributeLineItem.OnPress_EventHandler(AttributeLine_IncrementItem);
            m_Items[ i ].DecrementItem += new AttributeLineItem.OnPress_EventHandler(AttributeLine_DecrementItem);

            //2 rows displayed with an offset on the second line.
            if ( m_DoubleRows && i + 1 == m_Items.Length / 2 )
            {
                // With 12 blocks the wrap happens after block 5 (i + 1 == 6), so blocks 0–5 form
                // the first row and 6–11 the second. An odd count puts the extra block on the
                // second row.
                position.y -= m_Prefab.m_Background.bounds.size.y * 1.15f;
                position.x = ( transform.position + m_Offset ).x;
            }
            else
            {
                // Blocks are spaced 1.1 background widths apart, so each gap is a tenth of a
                // block.
                position.x += m_Prefab.m_Background.bounds.size.x * 1.1f;
            }
        }
    }//Awake()


    /// <summary>
    /// Returns 12 for every type in this class.
    /// </summary>
    public static int MaxItems( AttributeType attrbuteType )
    {
        switch ( attrbuteType )
        {
            case AttributeType.Fortune:
            case AttributeType.Barter:
                return 12;

            default:
                return 12;
        }
    }//MaxItems( attrbuteType )


    /// <summary>
    /// Number of blocks the stat owns without spending points. They are always drawn as Default and
    /// can't be clicked.
    /// </summary>
    public static int DefaultItems( AttributeType attrbuteType )
    {
        switch ( attrbuteType )
        {
            case AttributeType.Health:
            case AttributeType.Shields:
            case AttributeType.Gunners:
                return 3;

            default:
                return 0;
        }
    }//DefaultItems( attrbuteType )


    /// <summary>
    /// Starts a new spending session by forgetting earlier temporary points; OnDisable does not
    /// reset this counter.
    /// </summary>
    public void Initialize()
    {
        m_TempAttributes = 0; 
    }


    /// <summary>
    /// Refunds one point: lowers the stat, puts the point back in the pool, then redraws the
    /// caption and every line.
    /// </summary>
    void AttributeLine_DecrementItem( AttributeLineItem sender )
    {
        switch ( m_AttributeType )
        {
            case AttributeType.Health:
                LevelManager.mPlayerInfo.m_AdditionalHealthBlocks--;
                break;
            case AttributeType.Armor:
                LevelManager.mPlayerInfo.m_AdditionalArmorBlocks--;
                break;
            case AttributeType.Shields:
                LevelManager.mPlayerInfo.m_AdditionalShieldDuration--;
                break;
            case AttributeType.Barter:
                LevelManager.mPlayerInfo.m_AdditionalBarter--;
                break;
            case AttributeType.Fortune:
                LevelManager.mPlayerInfo.m_AdditionalFortune--;
                break;
            case AttributeType.Gunners:
                LevelManager.mPlayerInfo.m_AdditionalGunnerDuration--;
                break;
        }
        // Keeps m_TempAttributes equal to the points still removable, which is what turns blocks
        // back into Temp.
        m_TempAttributes--;
        LevelManager.mPlayerInfo.m_AttributePoints++;
        // These refreshes come after the counters change, so the redraw reads the new values.
        InventoryHUD_BG.UpdateAttributePointsCaption();
        StatsOverlay.mSelf.UpdateAllItemMaterials();
    }//AttributeLine_DecrementItem( sender )


    /// <summary>
    /// Spends one point: raises the stat, takes it from the pool, then refreshes the display the
    /// same way as a refund.
    /// </summary>
    void AttributeLine_IncrementItem( AttributeLineItem sender )
    {
        switch ( m_AttributeType )
        {
            case AttributeType.Health:
                LevelManager.mPlayerInfo.m_AdditionalHealthBlocks++;
                break;
            case AttributeType.Armor:
                LevelManager.mPlayerInfo.m_AdditionalArmorBlocks++;
                break;
            case AttributeType.Shields:
                LevelManager.mPlayerInfo.m_AdditionalShieldDuration++;
                break;
            case AttributeType.Barter:
                LevelManager.mPlayerInfo.m_AdditionalBarter++;
                break;
            case AttributeType.Fortune:
                LevelManager.mPlayerInfo.m_AdditionalFortune++;
                break;
            case AttributeType.Gunners:
                LevelManager.mPlayerInfo.m_AdditionalGunnerDuration++;
                break;
        }
        m_TempAttributes++;
        LevelManager.mPlayerInfo.m_AttributePoints--;
        InventoryHUD_BG.UpdateAttributePointsCaption();
        StatsOverlay.mSelf.UpdateAllItemMaterials();
    }


    void Update()
    {
    }


    /// <summary>
    /// Reads the stored extra count for this stat from PlayerInfo and passes it on to be drawn.
    /// </summary>
    public void UpdateItemMaterials()
    {
        int filledCount = 0;
        switch ( m_AttributeType )
        {
            case AttributeType.Health:
                filledCount = LevelManager.mPlayerInfo.m_AdditionalHealthBlocks;
                break;
            case AttributeType.Armor:
                filledCount = LevelManager.mPlayerInfo.m_AdditionalArmorBlocks;
                break;
            case AttributeType.Shields:
                filledCount = LevelManager.mPlayerInfo.m_AdditionalShieldDuration;
                break;
            case AttributeType.Barter:
                filledCount = LevelManager.mPlayerInfo.m_AdditionalBarter;
                Debug.Log( filledCount );
                break;
            case AttributeType.Fortune:
                filledCount = LevelManager.mPlayerInfo.m_AdditionalFortune;
                break;
            case AttributeType.Gunners:
                filledCount = LevelManager.mPlayerInfo.m_AdditionalGunnerDuration;
                break;
        }

        SetMaterialsForFilledCount( filledCount );
    }//UpdateItemMaterials()


    /// <summary>
    /// Gives each block one of five states by comparing its index with running totals. Example:
    /// Health with 2 extra, 1 temp and 4 free points gives filledCount 5 and filledSup 4. Blocks
    /// 0–2 are Default, 3 is Filled, 4 is Temp, 5–8 are Available and 9–11 are Empty.
    /// </summary>
    void SetMaterialsForFilledCount( int filledCount )
    {
        int defaultItems = DefaultItems( m_AttributeType );
        filledCount += defaultItems;

        // Blocks below this index were bought before the current session; those from here up to
        // filledCount were added this session.
        int filledSup = filledCount - m_TempAttributes;
        for ( int index = 0; index < m_Items.Length; ++index )
        {
            if ( defaultItems > index )
            {
                m_Items[ index ].SetMaterial( AttributeLineItem.MaterialItem.Default );
            }
            else if ( filledSup > index )
            {
                m_Items[ index ].SetMaterial( AttributeLineItem.MaterialItem.Filled );
            }
            else if ( filledCount > index )
            {
                m_Items[ index ].SetMaterial( AttributeLineItem.MaterialItem.Temp );
            }
            else if ( filledCount + LevelManager.mPlayerInfo.m_AttributePoints > index )
            {
                // Free points are drawn right after the owned blocks, so clicking any Available
                // block spends exactly one point.
                m_Items[ index ].SetMaterial( AttributeLineItem.MaterialItem.Available );
            }
            else
            {
                m_Items[ index ].SetMaterial( AttributeLineItem.MaterialItem.Empty );
            }
        }

    }//SetMaterialsForFilledCount( filledCount )


    /// <summary>
    /// Only a positive net session gain is applied to the live ship. Gunners, Barter and Fortune
    /// change nothing here.
    /// </summary>
    void OnDisable()
    {
        if ( m_TempAttributes > 0 && PlayerShip.mSelf != null )
        {
            switch ( m_AttributeType )
            {
                case AttributeType.Health:
                    for ( int i = 0; i < m_TempAttributes; i++ )
                    {
                        // Each step clamps to the combined maximum, so the loop stops raising
                        // health at the cap.
                        PlayerShip.mSelf.m_SpriteBase.m_Health =
                            Mathf.Clamp( PlayerShip.mSelf.m_SpriteBase.m_Health + PlayerHealthMeter3D.mHealthPerBlock,
                                0,
                                PlayerShip.mSelf.CombinedMaxHealth );
                    }
                    PlayerHealthMeter3D.mSelf.UpdateBlocks();
                    break;
                case AttributeType.Armor:
                    for ( int i = 0; i < m_TempAttributes; i++ )
                    {
                        PlayerShip.mSelf.m_Armor =
                            Mathf.Clamp( PlayerShip.mSelf.m_Armor + PlayerArmorMeter3D.mArmorPerBlock,
                                0,
                                PlayerShip.mSelf.CombinedMaxArmor );
                    }
                    PlayerArmorMeter3D.mSelf.UpdateBlocks();
                    break;
                case AttributeType.Shields:
                    //temp add x num of shields
                    if ( PlayerShip.mSelf.m_ShieldTimeout > 0 )
                    {
                        for ( int i = 0; i < m_TempAttributes; i++ )
                        {
                            // Adds one block of shield time per step and stops at the cap.
                            // Example: with 5 per block, a default of 10 and 2 extra, the cap is
                            // 20. A timeout of 12 becomes 17 after one step, and the next step
                            // sets it to 20.
                            if ( PlayerShip.mSelf.m_ShieldTimeout + PlayerShieldMeter3D.mShieldDurationPerBlock <
                                PlayerShip.mSelf.m_DefaultShieldTimeout + LevelManager.mPlayerInfo.m_AdditionalShieldDuration * PlayerShieldMeter3D.mShieldDurationPerBlock )
                            {
                                PlayerShip.mSelf.m_ShieldTimeout += PlayerShieldMeter3D.mShieldDurationPerBlock;
                            }
                            else
                            {
                                PlayerShip.mSelf.m_ShieldTimeout = PlayerShip.mSelf.m_DefaultShieldTimeout + LevelManager.mPlayerInfo.m_AdditionalShieldDuration * PlayerShieldMeter3D.mShieldDurationPerBlock;
                            }
                        }
                    }
                    break;
            }
        }
    }//OnDisable()
}//AttributeLine
