/*
 * Builds a row of attribute blocks for one player stat, together with a minus and a plus button.
 * Awake creates the blocks and the two AttributeLineBlock_Button instances and gives each button a
 * reference back to this row. The buttons call AttributeLine_IncrementItem or
 * AttributeLine_DecrementItem. Those calls move one point between
 * LevelManager.mPlayerInfo.m_AttributePoints and the chosen stat and record the net change in
 * m_TempAttributes. UpdateItemMaterials redraws the blocks as Default, Filled, Temp or Empty and
 * enables or disables each button. When the row is disabled, points added this session are also
 * applied to the ship's current health, armor or shield time.
 */
using UnityEngine;


public class AttributeLineBlockRow : MonoBehaviour
{
    /// <summary>
    /// Distance from this object to the first block; the second row also starts at this x.
    /// </summary>
    private Vector3 m_Offset = new Vector3( 0.63f, 0, 0 );

    public enum AttributeType
    {
        Health,
        Shields,
        Fortune,
        Barter,
        Gunners,
        Armor,
    }
    public AttributeLineBlock m_Prefab;
    public AttributeLineBlock_Button m_ButtonPrefab;
    /// <summary>
    /// Display-only blocks, created in Awake, with MaxItems entries.
    /// </summary>
    AttributeLineBlock[] m_Items;
    public AttributeType m_AttributeType;

    /// <summary>
    /// Net points added through this row since Initialize. It separates Temp from Filled blocks,
    /// enables the minus button, and is applied to the ship in OnDisable.
    /// </summary>
    int m_TempAttributes = 0;
    /// <summary>
    /// When set, the blocks wrap into two rows.
    /// </summary>
    public bool m_DoubleRows;

    AttributeLineBlock_Button m_ButtonDecrease;
    AttributeLineBlock_Button m_ButtonIncrease;

    void Awake()
    {
        // Sized once from the inspector type, for example 20 blocks for Health or 12 for Barter.
        m_Items = new AttributeLineBlock[ MaxItems( m_AttributeType ) ];

        Vector3 position = transform.position + m_Offset;
        for ( int i = 0; i < m_Items.Length; ++i )
        {
            m_Items[ i ] = (AttributeLineBlock)Object.Instantiate( m_Prefab );
            m_Items[ i ].transform.parent = transform;
            m_Items[ i ].transform.position = position;
          
            //2 rows displayed with an offset on the second line.
            if ( m_DoubleRows && i + 1 == m_Items.Length / 2 )
            {
                // With 20 blocks the wrap happens after block 9 (i + 1 == 10), giving two rows of
                // ten.
                position.y -= m_Prefab.m_ForeGroundMesh.bounds.size.y * 1.15f;
                position.x = ( transform.position + m_Offset ).x;
            }
            else
            {
                // A spacing of 0.79 widths is less than one, so neighbouring blocks overlap
                // slightly.
                position.x += m_Prefab.m_ForeGroundMesh.bounds.size.x * 0.79f;
            }
        }//for


        //INCREMENT, DECREMENT BUTTONS
        position.x += m_ButtonPrefab.m_ForeGroundMesh.bounds.size.x * 0.35f;
        // After the loop, position is one step past the last placed block. The minus button goes a
        // little further right, and the plus button goes 1.28 button widths beyond it.
        m_ButtonDecrease = (AttributeLineBlock_Button)Object.Instantiate( m_ButtonPrefab );
        m_ButtonDecrease.m_ButtonType = AttributeLineBlock_Button.ButtonType.Subtract;
        m_ButtonDecrease.transform.parent = transform;
        m_ButtonDecrease.transform.position = position;
        // The button routes its clicks through this reference, so it must be set before any click
        // arrives.
        m_ButtonDecrease.m_ParentRow = this;

        position.x += m_ButtonPrefab.m_ForeGroundMesh.bounds.size.x * 1.28f;
        m_ButtonIncrease = (AttributeLineBlock_Button)Object.Instantiate( m_ButtonPrefab );
        m_ButtonIncrease.m_ButtonType = AttributeLineBlock_Button.ButtonType.Add;
        m_ButtonIncrease.transform.parent = transform;
        m_ButtonIncrease.transform.position = position;
        m_ButtonIncrease.m_ParentRow = this;
    }


    /// <summary>
    /// Barter and Fortune have 12 blocks; every other type has 20. The plus button uses this value
    /// as its upper limit.
    /// </summary>
    public static int MaxItems( AttributeType attrbuteType )
    {
        switch ( attrbuteType )
        {
            case AttributeType.Fortune:
            case AttributeType.Barter:
                return 12;

            default:
                return 20;
        }
    }//MaxItems( attrbuteType )


    /// <summary>
    /// Free blocks each stat starts with. They are drawn as Default and count toward the maximum.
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
    /// Starts a new session by clearing the temporary count; OnDisable leaves it unchanged.
    /// </summary>
    public void Initialize()
    {
        m_TempAttributes = 0; 
    }


    /// <summary>
    /// Called by the minus button: lowers the stat, refunds a point, and refreshes the caption and
    /// all rows.
    /// </summary>
    public void AttributeLine_DecrementItem()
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
        // Lowering the counter is what lets the minus button turn off again once every session
        // point is refunded.
        m_TempAttributes--;
        LevelManager.mPlayerInfo.m_AttributePoints++;
        InventoryHUD_BG.UpdateAttributePointsCaption();
        StatsOverlay.mSelf.UpdateAllItemMaterials();
    }//AttributeLine_DecrementItem()


    /// <summary>
    /// Called by the plus button: raises the stat, spends a point, and refreshes the same displays.
    /// </summary>
    public void AttributeLine_IncrementItem()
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
    }//AttributeLine_IncrementItem()


    void Update()
    {
    }


    /// <summary>
    /// Reads this stat's extra count from PlayerInfo; the other counters aren't touched.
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
    /// Example: Health with 4 extra and 2 temp gives filledCount 7 and filledSup 5. Blocks 0–2 are
    /// Default, 3–4 are Filled, 5–6 are Temp and the rest are Empty. Unlike AttributeLine, this row
    /// doesn't show free points as blocks.
    /// </summary>
    void SetMaterialsForFilledCount( int filledCount )
    {
        int defaultItems = DefaultItems( m_AttributeType );
        filledCount += defaultItems;

        // Blocks from filledSup up to filledCount are the ones added in this session.
        int filledSup = filledCount - m_TempAttributes;
        for ( int index = 0; index < m_Items.Length; ++index )
        {
            if ( defaultItems > index )
            {
                m_Items[ index ].SetMaterial( AttributeLineBlock.MaterialItem.Default );
            }
            else if ( filledSup > index )
            {
                m_Items[ index ].SetMaterial( AttributeLineBlock.MaterialItem.Filled );
            }
            else if ( filledCount > index )
            {
                m_Items[ index ].SetMaterial( AttributeLineBlock.MaterialItem.Temp );
            }
            else
            {
                m_Items[ index ].SetMaterial( AttributeLineBlock.MaterialItem.Empty );
            }
        }


        // Minus is offered only while this session has added points. Plus needs a free point and
        // room below MaxItems. For example, 17 extra Health plus 3 default reaches 20, so plus
        // turns off.
        m_ButtonDecrease.Toggle( m_TempAttributes > 0 );
        m_ButtonIncrease.Toggle( LevelManager.mPlayerInfo.m_AttributePoints > 0 
            &&  filledCount < MaxItems( m_AttributeType ));
    }//SetMaterialsForFilledCount( filledCount )


    void OnDisable()
    {
        // Only a positive session gain reaches the ship. Gunners, Barter and Fortune need no live
        // update.
        if ( m_TempAttributes > 0 && PlayerShip.mSelf != null )
        {
            switch ( m_AttributeType )
            {
                case AttributeType.Health:
                    for ( int i = 0; i < m_TempAttributes; i++ )
                    {
                        // Each added block clamps against the combined maximum, so health never
                        // goes past it.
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
                            // The cap is the default timeout plus one block of time per extra
                            // point. Each step adds one block of time, or sets the timeout to the
                            // cap if adding would reach or pass it.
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
}//AttributeLineBlockRow
