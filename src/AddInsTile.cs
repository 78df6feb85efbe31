/*
 * Shows one add-in in the shop as a tile with its icon, title, price, status and owned count, plus
 * buy and use buttons. SetType fills in the type, group and category, and Price, IsActiveItem and
 * HasConsumables all read these, so it must run before the tile is shown. Buy opens the shared
 * purchase dialog for this type. Use applies one consumable unit to the player's data, reports the
 * use to SharedCode.AddIns, and then calls UpdateStatus so the labels and buttons match the new
 * count.
 */
using System;
using UnityEngine;



public class AddInsTile : MonoBehaviour
{		
	public TextMesh m_Title;
    public TextMesh m_Price;
    public TextMesh m_StatusText;
    public TextMesh m_CountText;
    /// <summary>
    /// These are the backgrounds of the buy and use buttons; UpdateStatus switches them on and off,
    /// not the clickable buttons, to show or hide each button.
    /// </summary>
    public GameObject m_Button_BuyBG;
    public GameObject m_Button_UseBG;
    public Clickable3DObject m_Button_Buy;
    public Clickable3DObject m_Button_Use;

    public AtlasSprite m_AtlasSprite;

    /// <summary>
    /// Set by SetType rather than in the editor; m_Category decides which of IsActiveItem and
    /// HasConsumables can ever be true for this tile.
    /// </summary>
    [HideInInspector]
    public AddInsWindow.AddInType m_AddInType;
    [HideInInspector]
    public AddInsWindow.AddInCategory m_Category;
    [HideInInspector]
    public AddInsWindow.AddInGroup m_Group;

    public MeshRenderer m_BackgroundMesh;
	/// <summary>
	/// Cached in Awake; the window positions tiles through this field, so it is null until Awake
	/// has run.
	/// </summary>
	[HideInInspector]
	public Transform m_Transform;

	public AudioClip m_Audio_UseAddin;
	public AudioClip m_Audio_Error;

    void Awake()
    {
        m_Transform = transform;
		
		// Both handlers stay subscribed for the tile's lifetime and route clicks to
		// UseUnmanagedAddin and BuyItem.
		m_Button_Buy.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Buy_OnMouseUp);
		m_Button_Use.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Use_OnMouseUp);
    }

    void m_Button_Use_OnMouseUp(object sender, int fingerID)
    {
        // While the promo-code dialog is up, tapping this tile does nothing, so no unit can be
        // used behind the dialog.
        if(InputPromoCodeDialog.mSelf != null && InputPromoCodeDialog.mSelf.active == true)
        {
            return;
        }
        UseUnmanagedAddin();
    }
    void m_Button_Buy_OnMouseUp(object sender, int fingerID)
    {
        // The same promo-code guard as the use button, so no purchase can start behind that
        // dialog.
        if (InputPromoCodeDialog.mSelf != null && InputPromoCodeDialog.mSelf.active == true)
        {
            return;
        }
        BuyItem();
    }

	void Start ()
	{
        // The status is read once here; later count changes only show after UpdateStatus is called
        // again, for example by the window's RefreshCounts.
        UpdateStatus();
	}
	
	void Update ()
	{
	
	}

    public void ApplySelection(bool hilite)
    {
    }

    /// <summary>
    /// Fixed local price per type, shown on the price label and passed into the window's sort
    /// entries; any type not listed costs 0. For example, gold_50k gives 2.99.
    /// </summary>
    public float Price
    {
        get
        {
            switch (m_AddInType)
            {
                case AddInsWindow.AddInType.advanced_stacking:
                    return 0.99f;
                case AddInsWindow.AddInType.ranks_advanced:
                    return 2.99f;
                case AddInsWindow.AddInType.gold_10k:
                    return 0.99f;
                case AddInsWindow.AddInType.gold_50k:
                    return 2.99f;
                case AddInsWindow.AddInType.attribute_points:
                    return 0.99f;
                case AddInsWindow.AddInType.attribute_points_5:
                    return 2.99f;
                case AddInsWindow.AddInType.attribute_reset:
                    return 0.99f;
                case AddInsWindow.AddInType.mission_pack_1:
                    return 1.99f;
            }
            return 0f;
        }
    }

	public string TypeName
	{
		get
		{
			// The window compares this name with store SKUs when Amazon billing is in use.
			return AddInsWindowItem.GetTypeName(m_AddInType);
		}
	}
	
	
    /// <summary>
    /// Besides the fields, this picks the icon sprite for the type; a type not in the switch keeps
    /// the prefab's sprite.
    /// </summary>
    public void SetType(AddInsWindow.AddInType type)
    {
        m_AddInType = type;
        m_Group = AddInsWindow.GetGroupForType(type);
        m_Category = AddInsWindow.GetCategoryForType(type);
        switch (m_AddInType)
        {
            case AddInsWindow.AddInType.advanced_stacking:
                m_AtlasSprite.ApplyMesh(Atlas_InAppItems.GetSpriteNameString(Atlas_InAppItems.SpriteNames.InAppIcon_StackLimit));
                break;
            case AddInsWindow.AddInType.attribute_points:
                m_AtlasSprite.ApplyMesh(Atlas_InAppItems.GetSpriteNameString(Atlas_InAppItems.SpriteNames.InAppIcon_AttributeBlock));
                break;
            case AddInsWindow.AddInType.attribute_points_5:
                m_AtlasSprite.ApplyMesh(Atlas_InAppItems.GetSpriteNameString(Atlas_InAppItems.SpriteNames.InAppIcon_AttributeBlock_5));
                break;
            case AddInsWindow.AddInType.attribute_reset:
                m_AtlasSprite.ApplyMesh(Atlas_InAppItems.GetSpriteNameString(Atlas_InAppItems.SpriteNames.InAppIcon_AttributeReset));
                break;
            case AddInsWindow.AddInType.gold_10k:
                m_AtlasSprite.ApplyMesh(Atlas_InAppItems.GetSpriteNameString(Atlas_InAppItems.SpriteNames.InAppIcon_Gold));
                break;
            case AddInsWindow.AddInType.gold_50k:
                m_AtlasSprite.ApplyMesh(Atlas_InAppItems.GetSpriteNameString(Atlas_InAppItems.SpriteNames.InAppIcon_Gold_5));
                break;
            case AddInsWindow.AddInType.mission_pack_1:
                m_AtlasSprite.ApplyMesh(Atlas_InAppItems.GetSpriteNameString(Atlas_InAppItems.SpriteNames.InAppIcon_MissionPack1));
                break;
            case AddInsWindow.AddInType.ranks_advanced:
                m_AtlasSprite.ApplyMesh(Atlas_InAppItems.GetSpriteNameString(Atlas_InAppItems.SpriteNames.InAppIcon_AdvancedRanks));
                break;
        }
        m_Title.text = AddInsWindow.GetItemTitle(m_AddInType);
        // The "C" format uses the current culture's currency, so 0.99 becomes "$0.99" under a US
        // culture; the window may later replace this with a store price string.
        m_Price.text = Price.ToString("C");
        ApplySelection(false);
    }

	public void BuyItem()
    {
        // A purchase cannot start while an inventory HUD dialog is open.
        if (InventoryHUD_BG.IsDialogShowing)
        {
            return;
        }

        // Passing IsActiveItem tells the dialog whether this managed item is already owned.
        AddInPurchaseDialog.mSelf.Show(m_AddInType, IsActiveItem);
	}

	public bool IsActiveItem
	{
		get
		{
			// Only managed items count as active, and only once at least one has been purchased.
			return m_Category == AddInsWindow.AddInCategory.Managed && SharedCode.AddIns.GetPurchasedAddins(m_AddInType) > 0;
		}
	}
	
	public bool HasConsumables
	{
		get
		{
			// Only unmanaged items with a positive purchased count can be used.
			return m_Category == AddInsWindow.AddInCategory.Unmanaged && SharedCode.AddIns.GetPurchasedAddins(m_AddInType) > 0;
		}
	}
	
	public void UpdateStatus()
    {
        // An active managed item shows an "Active" label and hides its buy background; the else
        // branch hides the label but does not touch the buy background.
        if(IsActiveItem)
        {
            m_StatusText.gameObject.SetActive(true);
            m_Button_BuyBG.gameObject.SetActive(false);

			m_StatusText.text = "Active";
        }
        else
        {
            m_StatusText.gameObject.SetActive(false);
		}
		
		if(HasConsumables)
		{
			m_Button_UseBG.gameObject.SetActive(true);
			m_CountText.gameObject.SetActive(true);
			// A remaining count of 3, for example, shows as "x 3".
			m_CountText.text = "x " + (SharedCode.AddIns.GetPurchasedAddins(m_AddInType));
		}
		else
		{
			m_Button_UseBG.gameObject.SetActive(false);
			m_CountText.gameObject.SetActive(false);
		}
	}
	
	
	public void UseUnmanagedAddin()
	{
		// This stays 0 for any type not handled below, and for a reset with nothing allocated, so
		// in those cases no unit is consumed and no use sound plays.
		int itemsUsed = 0;
		
		switch(m_AddInType)
		{
			case AddInsWindow.AddInType.gold_10k:
				itemsUsed = 1;
				LevelManager.mPlayerInfo.IncrementGold(10000);
				SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.goldEarned, 10000);
                InventoryHUD_BG.UpdateGoldCaption();
				EventCaption.mSelf.Show("+ $10,000", Color.yellow);
				if (PlayerHUD3D.mSelf != null)
				{
                    // The 3D HUD may not exist, so its gold label is only updated when present;
                    // "C0" drops the cents, so 12345 becomes "$12,345" under a US culture.
                    PlayerHUD3D.mSelf.m_Gold.text = LevelManager.mPlayerInfo.m_Gold.ToString("C0");
				}
			break;
			case AddInsWindow.AddInType.gold_50k:
				itemsUsed = 1;
				LevelManager.mPlayerInfo.IncrementGold(50000);
				SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.goldEarned, 50000);
                InventoryHUD_BG.UpdateGoldCaption();
				EventCaption.mSelf.Show("+ $50,000", Color.yellow);
				if (PlayerHUD3D.mSelf != null)
				{
                    PlayerHUD3D.mSelf.m_Gold.text = LevelManager.mPlayerInfo.m_Gold.ToString("C0");
				}
			break;
			case AddInsWindow.AddInType.attribute_points:
				itemsUsed = 1;
				LevelManager.mPlayerInfo.m_AttributePoints++;
				EventCaption.mSelf.Show("+ 1 Attribute Point", Color.cyan);
                InventoryHUD_BG.UpdateAttributePointsCaption();
			break;
			case AddInsWindow.AddInType.attribute_points_5:
				itemsUsed = 1;
				LevelManager.mPlayerInfo.m_AttributePoints+=5;
				EventCaption.mSelf.Show("+ 5 Attribute Points", Color.cyan);
                InventoryHUD_BG.UpdateAttributePointsCaption();
			break;
			case AddInsWindow.AddInType.attribute_reset:
                // This is the total of points spent across the six purchasable attributes.
                int totalPts = LevelManager.mPlayerInfo.m_AdditionalHealthBlocks +
                                LevelManager.mPlayerInfo.m_AdditionalArmorBlocks +
                                LevelManager.mPlayerInfo.m_AdditionalShieldDuration +
                                LevelManager.mPlayerInfo.m_AdditionalBarter +
                                LevelManager.mPlayerInfo.m_AdditionalFortune +
                                LevelManager.mPlayerInfo.m_AdditionalGunnerDuration;
                // For example, 2 health, 1 armor and 3 fortune give 6 points back to the pool, all
                // six allocations drop to 0, and the caption reads "6 Attribute(s) Reset". With 0
                // points, an error is shown and the unit is kept.
                if (totalPts > 0)
                {
                    itemsUsed = 1;
                    LevelManager.mPlayerInfo.m_AttributePoints += totalPts;
                    LevelManager.mPlayerInfo.m_AdditionalHealthBlocks = 0;
                    LevelManager.mPlayerInfo.m_AdditionalArmorBlocks = 0;
                    LevelManager.mPlayerInfo.m_AdditionalShieldDuration = 0;
                    LevelManager.mPlayerInfo.m_AdditionalBarter = 0;
                    LevelManager.mPlayerInfo.m_AdditionalFortune = 0;
                    LevelManager.mPlayerInfo.m_AdditionalGunnerDuration = 0;
                    EventCaption.mSelf.Show(totalPts.ToString() + " Attribute(s) Reset", Color.cyan);
                }
                else
                {
                    EventCaption.mSelf.Show("No Points To Deallocate", Color.red);
                    Audio_Error();
                }
                // The caption refresh runs whether or not the reset happened.
                InventoryHUD_BG.UpdateAttributePointsCaption();
			break;
		}
		
		if(itemsUsed > 0)
		{
			// Units are only reported here, after the switch, so the count changes in one place
			// for all types.
			SharedCode.AddIns.UseAddIn(m_AddInType, itemsUsed);
			Audio_UseAddin();
		}

        UpdateStatus();
	}
	
    public void Audio_UseAddin()
    {
        // Both sounds play only if a clip is assigned and sound is on, at the tile's position and
        // the game's volume.
        if ((null != m_Audio_UseAddin) && SharedCode.GameOptions.mSoundOn)
        {
            AudioSource.PlayClipAtPoint(m_Audio_UseAddin, transform.position, SharedCode.GameOptions.SoundVolume);
        }
    }
    public void Audio_Error()
    {
        if ((null != m_Audio_Error) && SharedCode.GameOptions.mSoundOn)
        {
            AudioSource.PlayClipAtPoint(m_Audio_Error, transform.position, SharedCode.GameOptions.SoundVolume);
        }
    }
}
