/*
 * Runs one scrolling item list of a store screen in one of three roles (buy, sell or equip), and
 * registers itself in the static mStoreWindows slot for that role so the windows can reach each
 * other during a drag. CreateControls builds one item per weapon type a single time, plus a
 * display order sorted by group, price and title. Initialize then fills counts, prices, titles and
 * wrapped details for the role and lays the list out. Scrollbar events set m_currentTopItem,
 * UpdateItemPositions stacks the shown items down from the window top, and
 * ToggleItemVisibilityForPosition shows only those well inside the cover overlay. Buy and sell
 * windows keep per-type item and gold counts of pending trades, which can be reverted against the
 * player's inventory and gold.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreWindow : MonoBehaviour
{
	/// <summary>
	/// Margin, in world units, that an item must keep inside the top and bottom edges of a bounds
	/// box before it counts as inside; see IsItemInOverlayBounds.
	/// </summary>
	const float trim = 0.5f;
    /// <summary>
    /// Running line width, in characters, at which FormatItemDetails starts a new line.
    /// </summary>
    const int charLimit = 35;
    /// <summary>
    /// Role of the window. Its integer value is the window's slot in mStoreWindows, so Buy, Sell
    /// and Equip map to 0, 1 and 2 and must stay within that three-slot array.
    /// </summary>
    public enum WindowAction
    {
        Buy,
        Sell,
        Equip,
    }
    /// <summary>
    /// Group an item belongs to. Buy and sell windows hide items whose group InventoryOverlay
    /// reports as filtered out, and the equip window leaves Single_Use items out of its scrollable
    /// count.
    /// </summary>
    public enum StoreItemSubCategory
    {
        Single_Use,
        Weapon,
        Enhancer,
        Booster,
        Special,
        Length,
    }
    /// <summary>
    /// Sort key for one weapon type: the type, its group, the price taken when the key was built,
    /// and its title. List.Sort orders these keys to give the display order.
    /// </summary>
    struct WindowItemOrderIndex:System.IComparable<WindowItemOrderIndex>
    {
        public WeaponButton.WeaponType m_type;
        public StoreItemSubCategory m_subCategory;
        public int m_Price;
        public string m_Title;

        public WindowItemOrderIndex(WeaponButton.WeaponType type, StoreItemSubCategory subCategory, int price, string title)
        {
            m_type = type;
            m_subCategory = subCategory;
            m_Price = price;
            m_Title = title;
        }
        /// <summary>
        /// Coarse group rank, compared before anything else: single-use items 1, cannon warheads 2,
        /// missile warheads 3, area enhancers 5, compound binders 6, boosters 7, the gold shield 8.
        /// Every other type, such as the cannon or laser enhancers, gets 4.
        /// </summary>
        int SortOrder
        {
            get
            {
                int order = 0;
                switch (m_type)
                {
                case WeaponButton.WeaponType.Useable_Nuke:
                    order = 1;
                    break;
                case WeaponButton.WeaponType.Useable_ArmorShield:
                    order = 1;
                    break;
                case WeaponButton.WeaponType.Useable_HealthPack:
                    order = 1;
                    break;
                case WeaponButton.WeaponType.Useable_ReflectionShield:
                    order = 1;
                    break;
                case WeaponButton.WeaponType.Useable_InvincibilityShield:
                    order = 1;
                    break;
                case WeaponButton.WeaponType.Useable_CorkscrewMissile:
                    order = 1;
                    break;
                case WeaponButton.WeaponType.Useable_Gunner:
                    order = 1;
                    break;

                case WeaponButton.WeaponType.Warhead_Cannon_Standard:
                    order = 2;
                    break;
                case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
                    order = 2;
                    break;
                case WeaponButton.WeaponType.Warhead_Cannon_Laser:
                    order = 2;
                    break;
                case WeaponButton.WeaponType.Warhead_Cannon_Photon:
                    order = 2;
                    break;

                case WeaponButton.WeaponType.Warhead_Missile_Standard:
                    order = 3;
                    break;
                case WeaponButton.WeaponType.Warhead_Missile_Plasma:
                    order = 3;
                    break;

                case WeaponButton.WeaponType.Enhancer_Regeneration:
                    order = 5;
                    break;
                case WeaponButton.WeaponType.Enhancer_Gravity:
                    order = 5;
                    break;

                case WeaponButton.WeaponType.Enhancer_Compound_Double:
                    order = 6;
                    break;
                case WeaponButton.WeaponType.Enhancer_Compound_Tri:
                    order = 6;
                    break;
                case WeaponButton.WeaponType.Enhancer_Compound_Quad:
                    order = 6;
                    break;
                case WeaponButton.WeaponType.Enhancer_Compound_Quint:
                    order = 6;
                    break;

                case WeaponButton.WeaponType.Booster_Damage:
                    order = 7;
                    break;
                case WeaponButton.WeaponType.Booster_Resistance:
                    order = 7;
                    break; 
                case WeaponButton.WeaponType.Booster_Shield:
                    order = 7;
                    break; 
                case WeaponButton.WeaponType.Booster_Turret:
                    order = 7;
                    break; 
                case WeaponButton.WeaponType.Booster_Aptitude:
                    order = 7;
                    break;
                case WeaponButton.WeaponType.Booster_Fortune:
                    order = 7;
                    break;

                case WeaponButton.WeaponType.Special_GoldShield:
                    order = 8;
                    break;
                // Any type not listed above lands here, which places it between the missile
                // warheads and the area enhancers.
                default:
                    order = 4;
                    break;

                }
                return order;
            }
        }
        
        #region IComparable<WindowItemOrderIndex> Members

        /// <summary>
        /// Orders by group rank, then by price, then by title using string.CompareTo. For example,
        /// Nuke Bomb and Saturn Missiles share rank 1 and price 50, so their titles decide and Nuke
        /// Bomb comes first; the 200-gold Armor Shield follows both.
        /// </summary>
        public int CompareTo(WindowItemOrderIndex other)
        {
            if (SortOrder.CompareTo(other.SortOrder) == 0)
            {
                if (m_Price.CompareTo(other.m_Price) == 0)
                {
                    return m_Title.CompareTo(other.m_Title);
                }
                return m_Price.CompareTo(other.m_Price);
            }
            return SortOrder.CompareTo(other.SortOrder);
        }

        #endregion
    }

    /// <summary>
    /// Shared registry of the live windows, filled by Start and cleared by OnDestroy; StartDrag and
    /// HideTargetHitlite reach the other windows through it.
    /// </summary>
    public static StoreWindow[] mStoreWindows = new StoreWindow[3]; //one for shop, one for inventory, one for equip

	public WindowAction			 m_WindowAction;
	/// <summary>
	/// Template cloned once per weapon type by CreateControls; Awake takes its background bounds as
	/// the size of one list row.
	/// </summary>
	public StoreWindowItem		 m_ItemPrefab;
	/// <summary>
	/// One item per weapon type, indexed by the type's integer value. It is null until
	/// CreateControls runs, and again after Start or OnDestroy.
	/// </summary>
	[HideInInspector]
	public StoreWindowItem[]	 m_Items;
	/// <summary>
	/// Whether each item, at the same index as in m_Items, was shown on the last visibility pass;
	/// compared to decide when the scroll sound plays.
	/// </summary>
	private bool[]				 m_LastVisibleIndexes;
	/// <summary>
	/// Every weapon type in display order, built and sorted once in CreateControls; the layout
	/// walks this list instead of m_Items.
	/// </summary>
	private List<WindowItemOrderIndex> m_WindowItemOrderIndexes = new List<WindowItemOrderIndex>(); 
	/// <summary>
	/// World bounds of this window's renderer, taken when the items are created; they set the top
	/// of the list and how many rows fit.
	/// </summary>
	private Bounds				 m_StoreWindowBounds;
	private Bounds				 m_ItemPrefabBounds;
	/// <summary>
	/// Its bounds mark the band in which items are drawn, and its draggable icon is what StartDrag
	/// moves.
	/// </summary>
	public ItemCoverOverlay		 m_ItemCoverOverlay;
	private Bounds				 m_ItemCoverOverlayBounds;
	/// <summary>
	/// Found among the children in Awake; its events drive scrolling.
	/// </summary>
	[HideInInspector]
	public ScrollBar			 m_ScrollBar;
	public AudioClip			 m_Audio_ItemScroll;
	public AudioClip			 m_Audio_ItemAdd;
	/// <summary>
	/// Drop-target highlight, switched on in the opposite window while an item from this one is
	/// dragged.
	/// </summary>
	public AnimateVisibility	 m_TargetHiliteBorder;
	/// <summary>
	/// When true the scrollbar sits on the left, so InitialItemPosition shifts the items right of
	/// the window center instead of left.
	/// </summary>
	public bool					 m_LeftScrollbar = false;
	/// <summary>
	/// Tag of the camera used for mouse picking in IsMouseInBounds; see SetCameraForTag.
	/// </summary>
	public string				 m_CameraTag ;
	private Camera				 m_Camera;
    /// <summary>
    /// Count of each weapon type bought or sold and not yet settled, indexed like m_Items;
    /// RevertPendingTransactions undoes these.
    /// </summary>
    [HideInInspector]
    public int[] m_ItemTransactions;
    /// <summary>
    /// Gold paid or received for each pending entry of m_ItemTransactions, at the same index.
    /// </summary>
    [HideInInspector]
    public int[] m_GoldTransactions;

    /// <summary>
    /// Hooks the scrollbar events and caches the overlay and row bounds that the layout math below
    /// uses.
    /// </summary>
    void Awake()
    {
        m_ScrollBar = GetComponentInChildren<ScrollBar>();
        m_ScrollBar.OnScroll += new ScrollBar.OnScroll_EventHandler(m_ScrollBar_OnScroll);
        m_ScrollBar.OnNext += new ScrollBar.OnNext_EventHandler(m_ScrollBar_OnNext);
        // Bounds is a struct, so this is a snapshot; moving or resizing the overlay later does not
        // change the visibility band.
        m_ItemCoverOverlayBounds = m_ItemCoverOverlay.renderer.bounds;
        // This size sets ItemHeight and the first row position.
        m_ItemPrefabBounds = m_ItemPrefab.m_BackgroundMesh.bounds;
        SetCameraForTag(m_CameraTag);
    }
    /// <summary>
    /// Stores the tag and picks the camera carrying it. When no object has the tag, the first entry
    /// of Camera.allCameras is used instead.
    /// </summary>
    public void SetCameraForTag(string camerTag)
    {
        m_CameraTag = camerTag;
        GameObject cameraObj = GameObject.FindGameObjectWithTag(m_CameraTag);
        if (cameraObj == null)
        {
            m_Camera = Camera.allCameras[0];
        }
        else
        {
            m_Camera = cameraObj.GetComponent<Camera>();
        }
    }

	/// <summary>
	/// Clears m_Items so the next CreateControls call builds the items, registers this window in
	/// the slot for its role, and starts with its drop highlight off.
	/// </summary>
	void Start () 
	{
		m_Items = null;
		mStoreWindows[(int)m_WindowAction] = this;
		ToggleTargetHilite(false);
	}
	
   

 
	int m_currentTopItem=0;
	/// <summary>
	/// Maps the bar position to the first shown row. GetTotalVisibleItemsCount gives the rows
	/// beyond what fits, so with 12 shown items, room for 5 and the bar at 50%, the top row becomes
	/// (int)(7 * 0.5) = 3.
	/// </summary>
	void m_ScrollBar_OnScroll (ScrollBar sender, ScrollBarButton button, float scrollPercentage)
	{
		m_currentTopItem = (int)((float)GetTotalVisibleItemsCount()*scrollPercentage);
		
		UpdateItemPositions();
	}
	
		/// <summary>
		/// Moves the bar one row up or down by stepping the percentage by one over the scrollable
		/// row count, clamped to 0..1. With 7 extra rows each step is about 0.143.
		/// </summary>
		void m_ScrollBar_OnNext (ScrollBar sender, bool up)
		{
		int	itemCount = GetTotalVisibleItemsCount();
			float increment = 1f/(float)itemCount;
			float perc = 0;
				if (up)
					perc = Mathf.Clamp01(sender.CurrentPercentage - increment);
				else
					perc = Mathf.Clamp01(sender.CurrentPercentage + increment);
			
			sender.SetPositionForPercentage(perc);
		}
	
	
	/// <summary>
	/// The highlight is shown by enabling the AnimateVisibility component, while its renderer is
	/// forced off on every call. Windows without a highlight ignore the call.
	/// </summary>
	public void ToggleTargetHilite(bool show)
	{
		if (m_TargetHiliteBorder!=null)
		{
			m_TargetHiliteBorder.renderer.enabled = false; //base trigger shouldn't render
			m_TargetHiliteBorder.enabled = show;
		}
	}
	
	/// <summary>
	/// Turns off the drop highlight on every registered window; it expects all three slots of
	/// mStoreWindows to hold a window.
	/// </summary>
	public static void HideTargetHitlite()
	{
		for (int i=0; i<mStoreWindows.Length; i++)
			mStoreWindows[i].ToggleTargetHilite(false);
	}
	
	
	/// <summary>
	/// Plays the scroll clip at the window's position at a quarter of the game's sound volume, and
	/// only when sound is on and a clip is set.
	/// </summary>
	public void Audio_PlayItemScroll()
	{
		if (m_Audio_ItemScroll!=null && SharedCode.GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(m_Audio_ItemScroll, transform.position, SharedCode.GameOptions.SoundVolume*0.25f);
	}
	/// <summary>
	/// Plays the add clip at full sound volume under the same conditions; DropItem and
	/// DropItemForType call it for positive drops.
	/// </summary>
	public void Audio_PlayItemAdd()
	{
		if (m_Audio_ItemAdd!=null && SharedCode.GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(m_Audio_ItemAdd, transform.position, SharedCode.GameOptions.SoundVolume);
	}

    /// <summary>
    /// Counts items that are in stock and pass the role's filter (the equip window leaves out
    /// Single_Use items, the others ask InventoryOverlay), then subtracts the rows that fit. The
    /// result is the number of rows that can be scrolled past, and it is zero or negative when
    /// everything fits; for 12 items with room for 5 it is 7.
    /// </summary>
    int GetTotalVisibleItemsCount()
    {
        int total = 0;
        for (int i = 0; i < m_Items.Length; i++)
        {
            if (m_Items[i].m_Quantity > 0)
            {
                if (m_WindowAction == WindowAction.Equip && m_Items[i].m_SubCategory == StoreItemSubCategory.Single_Use)
                    continue;
                if (m_WindowAction != WindowAction.Equip && !InventoryOverlay.mSelf.GetFilterEnabled(m_Items[i].m_SubCategory))
                    continue;
                total++;
            }
        }

        return total - MaxVisibleItems;
    }
    /// <summary>
    /// Scrollable height: GetTotalVisibleItemsCount times ItemHeight, less 96% of the window
    /// height, floored at zero. Returns 0 when there are no items.
    /// </summary>
    float GetTotalVisibleItemsHeight()
    {
        float ret = 0f;
        if (m_Items.Length > 0)
        {
            ret = GetTotalVisibleItemsCount() * ItemHeight;
            ret -= (m_StoreWindowBounds.size.y * 0.96f); //trim scroll height bit
            if (ret < 0)
            {
                ret = 0;
            }
        }
        return ret;
    }

    #region inventory
    /// <summary>
    /// True when any item count is pending in a buy or sell window; the equip window never reports
    /// pending work. It reads m_ItemTransactions, so CreateControls must have run first.
    /// </summary>
    public bool HasPendingTransactions
    {
        get
        {
            if (m_WindowAction == WindowAction.Equip)
                return false;
            for (int i = 0; i < m_ItemTransactions.Length; i++)
            {
                if (m_ItemTransactions[i] > 0)
                    return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Zeroes both transaction arrays without touching inventory or gold, so the trades already
    /// made stand.
    /// </summary>
    public void ClearPendingTransactions()
    {
        for (int i = 0; i < m_ItemTransactions.Length; i++)
        {
            m_ItemTransactions[i] = 0;
            m_GoldTransactions[i] = 0;
        }
    }
    /// <summary>
    /// Undoes every pending trade in a buy or sell window; the equip window has nothing to revert.
    /// </summary>
    public void RevertPendingTransactions()
    {
        if (m_WindowAction != WindowAction.Equip)
        {
            for (int i = 0; i < m_ItemTransactions.Length; i++)
            {
                // Only positive entries are reversed, and each is reset right after, so a second
                // call changes nothing.
                if (m_ItemTransactions[i] > 0)
                {
                    // A purchase is undone by taking the bought count back out of the player's
                    // weapons and refunding the gold paid. A sale is undone by returning the items
                    // and taking back the gold received. The array index is cast straight to the
                    // weapon type.
                    switch (m_WindowAction)
                    {
                        case WindowAction.Buy:
                            WeaponButton.IncrementWeapon((WeaponButton.WeaponType)i, -m_ItemTransactions[i]);
                            LevelManager.mPlayerInfo.IncrementGold(m_GoldTransactions[i]);
                            break;
                        case WindowAction.Sell:
                            WeaponButton.IncrementWeapon((WeaponButton.WeaponType)i, m_ItemTransactions[i]);
                            LevelManager.mPlayerInfo.IncrementGold(-m_GoldTransactions[i]);
                            break;
                    }

                    m_ItemTransactions[i] = 0;
                    m_GoldTransactions[i] = 0;
                }
            }
            // After all entries are reverted, the weapon buttons and the gold caption are
            // refreshed once rather than per item.
            WeaponButton.AssignPositions();
            InventoryHUD_BG.UpdateGoldCaption();
        }
    }
    #endregion

    /// <summary>
    /// Runs only once per window, while m_Items is null. It creates one item for every WeaponType
    /// value below LastEnum. The transaction arrays share that indexing.
    /// </summary>
    public void CreateControls()
    {
        if (m_Items == null)
        {
            // The window bounds are read here rather than in Awake, and InitialItemPosition and
            // MaxVisibleItems depend on them from now on.
            m_StoreWindowBounds = renderer.bounds;
            m_Items = new StoreWindowItem[(int)WeaponButton.WeaponType.LastEnum];
            m_LastVisibleIndexes = new bool[m_Items.Length]; //track which ones were visible
            m_ItemTransactions = new int[m_Items.Length];
            m_GoldTransactions = new int[m_Items.Length];
            for (int i = 0; i < m_Items.Length; i++)
            {
                // Each clone is a separate object with no parent; its m_SubCategory is read just
                // below, after SetType and SetWindowAction have run.
                m_Items[i] = (StoreWindowItem)GameObject.Instantiate(m_ItemPrefab);
                m_Items[i].SetType((WeaponButton.WeaponType)i);
                m_Items[i].SetWindowAction(m_WindowAction);
                // The sort key keeps the price this window gives at creation time, so in a sell
                // window the barter scaling in effect then is the one that sets the order.
                m_WindowItemOrderIndexes.Add(new WindowItemOrderIndex((WeaponButton.WeaponType)i, m_Items[i].m_SubCategory, GetDefaultPrice((WeaponButton.WeaponType)i), GetItemTitle((WeaponButton.WeaponType)i)));
            }
            // Sorting happens once; the order is not rebuilt if prices or barter change later.
            m_WindowItemOrderIndexes.Sort();
            UpdateItemPositions();
        }
    }
	/// <summary>
	/// Position of the first row. It is offset 0.28 horizontally from the window center, away from
	/// the scrollbar side, and set so the row center sits 0.6 of a prefab height below the window
	/// top. It is also moved 0.01 toward negative z.
	/// </summary>
	private Vector3 InitialItemPosition
	{
		get
		{
            float itemLinePos = 0.28f;
            Vector3 pos = transform.position;
			if (m_LeftScrollbar)
                pos.x += itemLinePos;
            else
                pos.x -= itemLinePos;
			pos.y = m_StoreWindowBounds.max.y-(m_ItemPrefabBounds.size.y*0.6f);
			pos.z-=0.01f;
			return pos;
		}
	}
	#region Item Scrolling
    /// <summary>
    /// Called when filters change: lays the list out again under the new filter and moves the bar
    /// back to 0%.
    /// </summary>
    public void ApplyFilters()
    {
        UpdateItemPositions();
        m_ScrollBar.SetPositionForPercentage(0);
    }

	
	private float heightPercentage = 1.1f;
    /// <summary>
    /// Rows are spaced at 90% of the prefab height, so neighbouring rows overlap slightly.
    /// </summary>
    private float itemSpacing = 0.9f;
	private float ItemHeight {get{return m_ItemPrefabBounds.size.y*itemSpacing;}}
	/// <summary>
	/// Rows that fit, truncated. A window 4.5 units tall with a 1-unit prefab gives ItemHeight 0.9
	/// and room for 5 rows.
	/// </summary>
	private int MaxVisibleItems{get {return (int)(m_StoreWindowBounds.size.y/(ItemHeight));}}

	
	/// <summary>
	/// Re-reads which row currently sits in the top slot and moves the bar to match, so the bar
	/// agrees with the layout after counts change.
	/// </summary>
	public void ResetScrollPosition()
	{
		m_currentTopItem = GetCurrentTopItemForScrollPosition();
        m_ScrollBar.SetPositionForCount(m_currentTopItem, GetTotalVisibleItemsCount());
	}
	/// <summary>
	/// Lays the list out in sorted order. Items out of stock or filtered out are skipped and not
	/// moved; the equip window also skips types whose mod category is Length. Shown items before
	/// m_currentTopItem are parked at y = -20, and the rest are stacked downward one ItemHeight
	/// apart from InitialItemPosition.
	/// </summary>
	public void UpdateItemPositions()
	{
		Vector3 pos = InitialItemPosition;
        Vector3 hidePosition = pos;
        hidePosition.y = -20;
        int visibleIndex = 0;
        for (int i = 0; i < m_WindowItemOrderIndexes.Count; i++)
	    {
            int  itemIndex = (int)m_WindowItemOrderIndexes[i].m_type;
            if (m_Items[itemIndex].m_Quantity > 0)
            {
                if (m_WindowAction == WindowAction.Equip && WeaponModWindowItem.GetCategoryForType(m_Items[itemIndex].m_WeaponType) == WeaponModWindow.ModCategory.Length)
                    continue;

                if (m_WindowAction != WindowAction.Equip && !InventoryOverlay.mSelf.GetFilterEnabled(m_Items[itemIndex].m_SubCategory))
                    continue;

                // visibleIndex counts only items that pass the filters, so m_currentTopItem is an
                // index into the filtered list, not into m_Items.
                if (visibleIndex < m_currentTopItem)
                    m_Items[itemIndex].transform.position = hidePosition;
                else
                {
                    m_Items[itemIndex].transform.position = pos;
                    pos.y -= ItemHeight;
                }
                visibleIndex++;
            }
        }
		// Rows placed below the window bottom still get positions here; this visibility pass is
		// what hides them.
		ToggleItemVisibilityForPosition();
	}
	
	/// <summary>
	/// Checks only the vertical axis: the item must lie at least trim (0.5) inside both edges of
	/// the cover overlay. With the overlay spanning y 0 to 5, an item from 0.4 to 1.3 fails,
	/// because 0.4 - 0.5 is not above 0.
	/// </summary>
	bool IsItemInOverlayBounds(Bounds bounds)
	{
		Vector3 boundsMin = m_ItemCoverOverlayBounds.min;
		Vector3 boundsMax = m_ItemCoverOverlayBounds.max;
        return (bounds.min.y - trim) > boundsMin.y && bounds.max.y + trim < boundsMax.y;
    }
	/// <summary>
	/// Same vertical test with the same 0.5 margin, but against the window's own bounds.
	/// </summary>
	bool IsItemInVisibleBounds(Bounds bounds)
	{
		Vector3 boundsMin = m_StoreWindowBounds.min;
		Vector3 boundsMax = m_StoreWindowBounds.max;
        return (bounds.min.y - trim) > boundsMin.y && bounds.max.y + trim < boundsMax.y;
    }

	/// <summary>
	/// Shows or hides the renderers of every item. An item is shown when it is in stock and well
	/// inside the cover overlay, and, outside the equip window, not filtered out.
	/// </summary>
	void ToggleItemVisibilityForPosition()
	{
		// wasVisible records whether anything was shown on the previous pass, so the first fill of
		// an empty list plays no sound.
		bool wasVisible = false;
		bool playAudio = false;
		for (int i=0; i<m_LastVisibleIndexes.Length; i++)
		    if (m_LastVisibleIndexes[i])
				{
					wasVisible=true;
					break;
				}
		for (int i=0; i<m_Items.Length; i++)
		{
			bool visible = m_Items[i].m_Quantity>0 && IsItemInOverlayBounds(m_Items[i].m_BackgroundMesh.bounds);
            if (m_WindowAction != WindowAction.Equip && !InventoryOverlay.mSelf.GetFilterEnabled(m_Items[i].m_SubCategory))
            {
                visible = false;
            }
			// The scroll sound plays once per pass if at least one item goes from hidden to shown
			// while the list already had something shown; items that disappear never trigger it.
			m_Items[i].ToggleRenderers(visible);
			
			//determine if audio should play
			if (wasVisible && visible && m_LastVisibleIndexes[i]!=visible)
				playAudio = true;
			
			m_LastVisibleIndexes[i] = visible;
		}
		
		if (playAudio)
			Audio_PlayItemScroll();
	}
	#endregion
    /// <summary>
    /// Initialize stocks the types listed here at zero in the buy window, so they never appear for
    /// sale there; the other roles do not consult this.
    /// </summary>
    bool HideItemForUpdate(int index)
    {
        switch ((WeaponButton.WeaponType)index)
        {
            case WeaponButton.WeaponType.Useable_Decoy:
            case WeaponButton.WeaponType.Enhancer_Cannon_Scale:
            case WeaponButton.WeaponType.Enhancer_Cannon_Wave:
            case WeaponButton.WeaponType.Enhancer_Cannon_Burst:
            case WeaponButton.WeaponType.Booster_Shield:
            case WeaponButton.WeaponType.Booster_Fortune:
            case WeaponButton.WeaponType.Enhancer_Missile_Burst:
                return true;                
            default:
                return false;
        }
    }
	/// <summary>
	/// Fills the window for its role. CreateControls runs first (only its first call builds
	/// anything), then the scrollbar is reset and the drag icon is parked one unit toward negative
	/// z from the first row position.
	/// </summary>
	public void Initialize()
    {
		CreateControls();
		m_ScrollBar.Initialize();

        Vector3 pos = InitialItemPosition;
        pos.z--;
        m_ItemCoverOverlay.m_DragableIcon.transform.position = pos;

		switch (m_WindowAction)
		{
            case WindowAction.Buy:
                // The buy window offers a fixed stock of 1000 of each type, except those
                // HideItemForUpdate excludes, sets prices and details per type, and clears its
                // pending item counts.
                for (int i = 0; i < m_Items.Length; i++)
                {
                    if (HideItemForUpdate(i))
                        m_Items[i].SetCount(0);
                    else
                        m_Items[i].SetCount(1000);
                    m_Items[i].SetPrice(GetDefaultPrice((WeaponButton.WeaponType)i));
                    m_Items[i].SetTitle(GetItemTitle((WeaponButton.WeaponType)i));
                    m_Items[i].SetDetails(FormatItemDetails(GetItemDetails((WeaponButton.WeaponType)i)));
                    m_ItemTransactions[i] = 0;
                }
                break;
            case WindowAction.Sell:
                // The sell window shows the player's own count of each type, indexed by type
                // value, at the sell price from GetDefaultPrice.
                for (int i = 0; i < m_Items.Length; i++)
                {
                    m_Items[i].SetCount(LevelManager.mPlayerInfo.m_WeaponItems[i]);
                    m_Items[i].SetPrice(GetDefaultPrice((WeaponButton.WeaponType)i));
                    m_Items[i].SetTitle(GetItemTitle((WeaponButton.WeaponType)i));
                    m_Items[i].SetDetails(FormatItemDetails(GetItemDetails((WeaponButton.WeaponType)i)));
                    m_ItemTransactions[i] = 0;
                }
                break;
            case WindowAction.Equip:
                // The equip window also shows the player's counts, but sets no price and clears no
                // transactions.
                for (int i = 0; i < m_Items.Length; i++)
                {
                    m_Items[i].SetCount(LevelManager.mPlayerInfo.m_WeaponItems[i]);
                    m_Items[i].SetTitle(GetItemTitle((WeaponButton.WeaponType)i));
                    m_Items[i].SetDetails(FormatItemDetails(GetItemDetails((WeaponButton.WeaponType)i)));
                }
                break;
		}
		// The layout runs first so the items have positions; ResetScrollPosition then finds the
		// top row from them.
		UpdateItemPositions();
        ResetScrollPosition();
	}
	
	/// <summary>
	/// Walks the filtered, sorted list the same way UpdateItemPositions does, and returns the
	/// filtered index of the first item whose background bounds contain the first row position.
	/// Returns 0 when none does.
	/// </summary>
	int GetCurrentTopItemForScrollPosition()
	{
		Vector3 pos = InitialItemPosition;
        int visibleIndex = 0;
        for (int i = 0; i < m_WindowItemOrderIndexes.Count; i++)
        {
            int itemIndex = (int)m_WindowItemOrderIndexes[i].m_type;
            if (m_Items[itemIndex].m_Quantity > 0) 
            {
                if (m_WindowAction == WindowAction.Equip && WeaponModWindowItem.GetCategoryForType(m_Items[itemIndex].m_WeaponType) == WeaponModWindow.ModCategory.Length)
                    continue;
                if (m_WindowAction != WindowAction.Equip && !InventoryOverlay.mSelf.GetFilterEnabled(m_Items[itemIndex].m_SubCategory))
                    continue;
                if (m_Items[itemIndex].m_BackgroundMesh.renderer.bounds.Contains(pos))
                    return visibleIndex;
                else
                    visibleIndex++;
            }
        }
        return 0;
    }
					
	
	#region Item Information Data
    /// <summary>
    /// Base price table by type; any type not listed costs 0.
    /// </summary>
    int  GetDefaultPrice(WeaponButton.WeaponType type)
    {
        int price = 0;
        switch (type)
        {
            #region Useable
            case WeaponButton.WeaponType.Useable_ArmorShield:
                price = 200;
                break;
            case WeaponButton.WeaponType.Useable_Nuke:
                price = 50;
                break;
            case WeaponButton.WeaponType.Useable_ReflectionShield:
                price = 300;
                break;
            case WeaponButton.WeaponType.Useable_InvincibilityShield:
                price = 1000;
                break;
            case WeaponButton.WeaponType.Useable_CorkscrewMissile:
                price = 50;
                break;
            case WeaponButton.WeaponType.Useable_HealthPack:
                price = 100;
                break;
            case WeaponButton.WeaponType.Useable_Gunner:
                price = 500;
                break;
            #endregion
            #region Cannon Enhancers
            case WeaponButton.WeaponType.Enhancer_Cannon_Scale:
            case WeaponButton.WeaponType.Enhancer_Cannon_Speed:
            case WeaponButton.WeaponType.Enhancer_Cannon_Homing:
            case WeaponButton.WeaponType.Enhancer_Cannon_Wave:
            case WeaponButton.WeaponType.Enhancer_Cannon_Damage:
            case WeaponButton.WeaponType.Enhancer_Cannon_Burst:
                price = 2500;
                break;
            #endregion
            #region WaveBlade Enhancers
            case WeaponButton.WeaponType.Enhancer_WaveBlade_Scale:
            case WeaponButton.WeaponType.Enhancer_WaveBlade_Speed:
            case WeaponButton.WeaponType.Enhancer_WaveBlade_Homing:
            case WeaponButton.WeaponType.Enhancer_WaveBlade_Damage:
                price = 5000;
                break;
            #endregion
            #region Photon Enhancers
            case WeaponButton.WeaponType.Enhancer_PhotonCannon_Speed:
            case WeaponButton.WeaponType.Enhancer_PhotonCannon_Homing:
            case WeaponButton.WeaponType.Enhancer_PhotonCannon_Damage:
                price = 15000;
                break;
            #endregion
            #region Plasma Enhancers
            case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Speed:
            case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Homing:
            case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Damage:
                price = 10000;
                break;
            #endregion


            #region Warheads
            case WeaponButton.WeaponType.Warhead_Cannon_Standard:
                price = 5000;
                break;
            case WeaponButton.WeaponType.Warhead_Missile_Standard:
                price = 7500;
                break;
            case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
                price = 10000;
                break;
            case WeaponButton.WeaponType.Warhead_Cannon_Laser:
                price = 10000;
                break;
            case WeaponButton.WeaponType.Warhead_Cannon_Photon:
                price = 25000;
                break;
            case WeaponButton.WeaponType.Warhead_Missile_Plasma:
                price = 20000;
                break;
            #endregion
            #region Missiles Enhancers
            case WeaponButton.WeaponType.Enhancer_Missile_Speed:
            case WeaponButton.WeaponType.Enhancer_Missile_Homing:
            case WeaponButton.WeaponType.Enhancer_Missile_Damage:
            case WeaponButton.WeaponType.Enhancer_Missile_Burst:
                price = 5000;
                break;
            #endregion
            #region Area Enhancers
            case WeaponButton.WeaponType.Enhancer_Regeneration:
            case WeaponButton.WeaponType.Enhancer_Gravity:
                price = 7500;
                break;
            #endregion
            #region Turret Enhancers
            case WeaponButton.WeaponType.Enhancer_Gunner_Speed:
            case WeaponButton.WeaponType.Enhancer_Gunner_Damage:
            case WeaponButton.WeaponType.Enhancer_Gunner_Tracking:
                price = 10000;
                break;
            #endregion
            #region Laser
            case WeaponButton.WeaponType.Enhancer_Laser_Damage:
            case WeaponButton.WeaponType.Enhancer_Laser_Duration:
            case WeaponButton.WeaponType.Enhancer_Laser_Spread:
                price = 7500;
                break;
            #endregion
            #region Compound Binders
            case WeaponButton.WeaponType.Enhancer_Compound_Double:
                price = 10000;
                break;
            case WeaponButton.WeaponType.Enhancer_Compound_Tri:
                price = 25000;
                break;
            case WeaponButton.WeaponType.Enhancer_Compound_Quad:
                price = 50000;
                break;
            case WeaponButton.WeaponType.Enhancer_Compound_Quint:
                price = 100000;
                break;
            #endregion
            #region Player Booster
            case WeaponButton.WeaponType.Booster_Damage:
                price = 10000;
                break;
            case WeaponButton.WeaponType.Booster_Shield:
            case WeaponButton.WeaponType.Booster_Turret:
                price = 50000;
                break;
            case WeaponButton.WeaponType.Booster_Resistance:
                price = 100000;
                break;
            case WeaponButton.WeaponType.Booster_Aptitude:
                price = 250000;
                break;
            case WeaponButton.WeaponType.Booster_Fortune:
                price = 500000;
                break;
            #endregion
            #region Special
            case WeaponButton.WeaponType.Special_GoldShield:
                price = 100000;
                break;
            #endregion

        }

        // A sell window pays between half and full price, depending on the player's barter level
        // against its maximum. With 3 of 10 barter, perc is 0.5 + 0.3 * 0.5 = 0.65, so a 10000
        // item sells for 6500; the int cast drops fractions.
        if (m_WindowAction == WindowAction.Sell)
        {
            float perc = 0.5f;
            float barterUsage = (float)LevelManager.mPlayerInfo.m_AdditionalBarter / (float)AttributeLineBlockRow.MaxItems(AttributeLineBlockRow.AttributeType.Barter);
            perc = perc + ((barterUsage) * 0.5f);

            price = (int)(price * perc);
        }

        return price;
	}
	#endregion
	
    /// <summary>
    /// Static and uses no window state; types not listed return "Undefined".
    /// </summary>
    public static string GetItemTitle(WeaponButton.WeaponType type)
    {
	    switch (type)
	    {
            #region Single Use
            case WeaponButton.WeaponType.Useable_ArmorShield:
                return "Armor Shield";
            case WeaponButton.WeaponType.Useable_Nuke:
                return "Nuke Bomb";
            case WeaponButton.WeaponType.Useable_ReflectionShield:
                return "Reflection Shield";
            case WeaponButton.WeaponType.Useable_InvincibilityShield:
                return "Invincibility Shield";
            case WeaponButton.WeaponType.Useable_CorkscrewMissile:
                return "Saturn Missiles";
            case WeaponButton.WeaponType.Useable_HealthPack:
                return "Repair Kit";
            case WeaponButton.WeaponType.Useable_Gunner:
                return "Wing Turrets";
            #endregion

            case WeaponButton.WeaponType.Enhancer_Cannon_Burst:
                return "Cannon Burst";
            case WeaponButton.WeaponType.Enhancer_Cannon_Scale:
                return "Cannon Size";
            case WeaponButton.WeaponType.Enhancer_Cannon_Speed:
                return "Cannon Speed";
            case WeaponButton.WeaponType.Enhancer_Cannon_Homing:
                return "Cannon Homing";
            case WeaponButton.WeaponType.Enhancer_Cannon_Wave:
                return "Cannon Wave";
            case WeaponButton.WeaponType.Enhancer_Cannon_Damage:
                return "Cannon Damage";

            case WeaponButton.WeaponType.Enhancer_WaveBlade_Scale:
                return "Wave Cannon Expansion";
            case WeaponButton.WeaponType.Enhancer_WaveBlade_Speed:
                return "Wave Cannon Speed";
            case WeaponButton.WeaponType.Enhancer_WaveBlade_Homing:
                return "Wave Cannon Homing";
            case WeaponButton.WeaponType.Enhancer_WaveBlade_Damage:
                return "Wave Cannon Damage";

            case WeaponButton.WeaponType.Enhancer_PhotonCannon_Speed:
                return "Photon Cannon Speed";
            case WeaponButton.WeaponType.Enhancer_PhotonCannon_Homing:
                return "Photon Cannon Homing";
            case WeaponButton.WeaponType.Enhancer_PhotonCannon_Damage:
                return "Photon Cannon Damage";

            case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Speed:
                return "Plasma Missile Speed";
            case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Homing:
                return "Plasma Missile Homing";
            case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Damage:
                return "Plasma Missile Damage";

            case WeaponButton.WeaponType.Enhancer_Regeneration:
                return "Regeneration";
            case WeaponButton.WeaponType.Enhancer_Gravity:
                return "Gravity";

            #region Weapons

            case WeaponButton.WeaponType.Warhead_Cannon_Standard:
                return "Cannon";
            case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
                return "Wave Cannon";
            case WeaponButton.WeaponType.Warhead_Cannon_Photon:
                return "Photon Cannon";
            case WeaponButton.WeaponType.Warhead_Missile_Standard:
                return "Missile";
            case WeaponButton.WeaponType.Warhead_Missile_Plasma:
                return "Plasma Missile";
            case WeaponButton.WeaponType.Warhead_Cannon_Laser:
                return "Laser Beam";
                #endregion

            case WeaponButton.WeaponType.Enhancer_Laser_Damage:
                return "Laser Damage";
            case WeaponButton.WeaponType.Enhancer_Laser_Spread:
                return "Laser Spread";
            case WeaponButton.WeaponType.Enhancer_Laser_Duration:
                return "Laser Duration";

            #region Compound Binders
            case WeaponButton.WeaponType.Enhancer_Compound_Double:
                return "Dual Binder";  
            case WeaponButton.WeaponType.Enhancer_Compound_Tri:
                return "Tri Binder";  
            case WeaponButton.WeaponType.Enhancer_Compound_Quad:
                return "Quad Binder";  
            case WeaponButton.WeaponType.Enhancer_Compound_Quint:
                return "Quint Binder";
            #endregion
            #region Missiles Enhancers
            case WeaponButton.WeaponType.Enhancer_Missile_Burst:
                return "Missile Burst ";
            case WeaponButton.WeaponType.Enhancer_Missile_Damage:
                return "Missile Damage ";
            case WeaponButton.WeaponType.Enhancer_Missile_Homing:
                return "Missile Homing ";
            case WeaponButton.WeaponType.Enhancer_Missile_Speed:
                return "Missile Speed ";
            #endregion
            #region Turret Enhancers
            case WeaponButton.WeaponType.Enhancer_Gunner_Speed:
                return "Turret Speed ";
            case WeaponButton.WeaponType.Enhancer_Gunner_Damage:
                return "Turret Damage ";
            case WeaponButton.WeaponType.Enhancer_Gunner_Tracking:
                return "Turret Aim Speed";
            #endregion

            #region Player Boosters
            case WeaponButton.WeaponType.Booster_Damage:
                return "Damage";
            case WeaponButton.WeaponType.Booster_Resistance:
                return "Resistance";
            case WeaponButton.WeaponType.Booster_Shield:
                return "Shield";
            case WeaponButton.WeaponType.Booster_Turret:
                return "Turret";
            case WeaponButton.WeaponType.Booster_Aptitude:
                return "Aptitude";
            case WeaponButton.WeaponType.Booster_Fortune:
                return "Fortune";
            #endregion

            #region Specials
            case WeaponButton.WeaponType.Special_GoldShield:
                return "Gold Shield";
            #endregion
        }
        return "Undefined";
    }
    /// <summary>
    /// Text that already holds a line break is only trimmed. Otherwise, words split on single
    /// spaces are joined again, each followed by a space. A break goes in before the word that
    /// brings the running count (word length plus one) to 35 or more, and the count then restarts
    /// at 0 without that word. So "completely restores Health and Armor" reaches 37 at Armor and
    /// becomes "completely restores Health and \nArmor ", trailing space included.
    /// </summary>
    string FormatItemDetails(string details)
    {
        if (details.Contains("\n"))
        {
            return details.Trim();
        }
        string[] components = details.Trim().Split(new string[] { " " }, System.StringSplitOptions.None);
        
        details = string.Empty;
        int lineLength = 0;
        for (int i = 0; i < components.Length; i++)
        {
            lineLength = lineLength + components[i].Length + 1;
            if (lineLength >= charLimit)
            {
                details = details + "\n";
                lineLength = 0;
            }
            details = details + components[i] + " ";
        }
        return details;
    }
    string GetItemDetails(WeaponButton.WeaponType type)
    {
        // Stack limit text: positive limits get thousands separators via "N0", -1 reads as
        // UNLIMITED with a leading space, and 0 or any other value leaves it empty.
        string itemMaxQuantityString = string.Empty;
        int val = UniversalProjectile.GetMaxQuantity(type);
        if (val > 0)
            itemMaxQuantityString = val.ToString("N0");
        else if (val == -1)
            itemMaxQuantityString = " UNLIMITED";

	    // Texts with a line break pass through FormatItemDetails only trimmed, while the
	    // single-use texts have none and get wrapped. Types not listed return "Undefined".
	    switch(type)
	    {
			#region Single Use
		case WeaponButton.WeaponType.Useable_ArmorShield:
			return "Absorbs damage from enemy weapons.";
            case WeaponButton.WeaponType.Useable_ReflectionShield:
                return "Reflects enemy weapons which\ndamage enemies upon collision";
            case WeaponButton.WeaponType.Useable_InvincibilityShield:
                return "Player ship is invincible to small\nenemies, weapons and objects";
		case WeaponButton.WeaponType.Useable_HealthPack:
			return "completely restores Health and Armor ";
		case WeaponButton.WeaponType.Useable_Gunner:
			return "hovering turrets blast nearby enemies ";
		case WeaponButton.WeaponType.Useable_Nuke:
			return "100 damage to all enemies ";
		case WeaponButton.WeaponType.Useable_CorkscrewMissile:
			return " 360 degree burst of missiles ";
		#endregion
			#region Compound Binders
            case WeaponButton.WeaponType.Enhancer_Compound_Double:
                return "Combines two enhancers.\nTap while equipped to open\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_Compound_Tri:
                return "Combines three enhancers.\nTap while equipped to open\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_Compound_Quad:
                return "Combines four enhancers.\nTap while equipped to open\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_Compound_Quint:
                return "Combines five enhancers.\nTap while equipped to open\nStack limit: " + itemMaxQuantityString;
			#endregion

			#region Weapon Details
            case WeaponButton.WeaponType.Warhead_Cannon_Standard:
                return "Base Damage: " + UniversalProjectile.GetDamageForWardhead(type) + " pts\n-10% base weapon damage\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
                return "Base Damage: " + UniversalProjectile.GetDamageForWardhead(type) + " pts\n-10% weapon damage\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Warhead_Cannon_Laser:
                // The laser figure is multiplied by 10 and labelled per second.
                return "Base Damage: " + UniversalProjectile.GetDamageForWardhead(type)*10 + " pts / second\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Warhead_Missile_Plasma:
                return "Base Damage: " + UniversalProjectile.GetDamageForWardhead(type) + " pts\n-10% base weapon damage\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Warhead_Missile_Standard:
                return "Base Damage: " + UniversalProjectile.GetDamageForWardhead(type) + " pts\n-10% base weapon damage\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Warhead_Cannon_Photon:
                return "Base Damage: " + UniversalProjectile.GetDamageForWardhead(type) + " pts\n-10% base weapon damage\nStack limit: " + itemMaxQuantityString;
			#endregion
			#region Laser Enhancers
		case WeaponButton.WeaponType.Enhancer_Laser_Damage:
                return "+" + UniversalProjectile.GetDamageForDamageEnhancer(type) + " pts damage\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_Laser_Duration:
                // The damage cut shown is WeaponMount_Lasers.mReducedDamagePerDurationMod as a
                // whole percent, truncated by the int cast.
                return "+6% beam duration\n-" + (int)(WeaponMount_Lasers.mReducedDamagePerDurationMod*100f) + "% damage\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_Laser_Spread:
                return "+2 degrees spread\n2 or more lasers required\nStack limit: " + itemMaxQuantityString;
            #endregion

            #region WaveBlade Enhancers
            case WeaponButton.WeaponType.Enhancer_WaveBlade_Scale:
                return "+6% blade width\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_WaveBlade_Speed:
                return "+7% blade speed\n+7% rate of fire\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_WaveBlade_Homing:
                return "+1 homing range\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_WaveBlade_Damage:
                return "+" + UniversalProjectile.GetDamageForDamageEnhancer(type) + " pts damage\nStack limit: " + itemMaxQuantityString;
            #endregion
            #region Photon Enhancers
            case WeaponButton.WeaponType.Enhancer_PhotonCannon_Speed:
                return "+7% photon speed\n+7% rate of fire\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_PhotonCannon_Homing:
                return "+1 homing range\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_PhotonCannon_Damage:
                return "+" + UniversalProjectile.GetDamageForDamageEnhancer(type) + " pts damage\nStack limit: " + itemMaxQuantityString;
            #endregion
            #region Plasma Enhancers
            case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Speed:
                return "+7% missile speed\n+7% rate of fire\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Homing:
                return "+1 homing range\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Damage:
                return "+" + UniversalProjectile.GetDamageForDamageEnhancer(type) + " pts damage\nStack limit: " + itemMaxQuantityString;
            #endregion

			#region Cannon Enhancers
		case WeaponButton.WeaponType.Enhancer_Cannon_Burst:
                return "+5 splash damage\n+1 splash radius\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Enhancer_Cannon_Scale:
                return "+10% bullet size\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Enhancer_Cannon_Speed:
                return "+5% bullet speed\n+5% rate of fire\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Enhancer_Cannon_Wave:
                return "+1 projectile wave movement\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Enhancer_Cannon_Homing:
                return "+1 homing range\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Enhancer_Cannon_Damage:
                return "+" + UniversalProjectile.GetDamageForDamageEnhancer(type) + " pts damage\nStack limit: " + itemMaxQuantityString;
            #endregion
			#region Missiles Enhancers
		case WeaponButton.WeaponType.Enhancer_Missile_Burst:
                return "+10 splash damage\n+1 splash radius\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Enhancer_Missile_Damage:
                return "+" + UniversalProjectile.GetDamageForDamageEnhancer(type) + " pts missile damage\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Enhancer_Missile_Homing:
                return "+1 homing seek range\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Enhancer_Missile_Speed:
                return "+5% missile speed\n+5% rate of fire\nStack limit: " + itemMaxQuantityString;
			#endregion
			#region Turret Enhancers
		case WeaponButton.WeaponType.Enhancer_Gunner_Speed:
                return "+5% bullet speed\n+5% rate of fire\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Enhancer_Gunner_Tracking:
                return "+3% aim speed\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Enhancer_Gunner_Damage:
                return "+" + UniversalProjectile.GetDamageForDamageEnhancer(type) + " pts turret damage\nStack limit: " + itemMaxQuantityString;
            #endregion
			#region Area Enhancers
		case WeaponButton.WeaponType.Enhancer_Regeneration:
                return "Regenerates Health and Armor\n+" + WeaponButton.mHealthRegenPerSecond + " Regeneration per Second\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Enhancer_Gravity:
                return "Pulls pickups to player ship\n+" + WeaponButton.mGravitationalPull + " Gravitational Pull\nStack limit: " + itemMaxQuantityString;
			#endregion

			#region Player Boosters
		case WeaponButton.WeaponType.Booster_Damage:
                return "Increases Damage for all Weapons\n+" + WeaponButton.mDamageBoostPerItem + " pts Damage\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Booster_Resistance:
                // Booster fractions are shown as percentages by multiplying by 100.
                return "Absorbs a Percentage of all Damage\n-" + WeaponButton.mResistancePerItem*100f + "% Damage Taken\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Booster_Shield:
                return "Increases Duration of all Shields\n+" + WeaponButton.mShieldBoostPerItem*100f + "% Duration\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Booster_Turret:
                return "Increases Turret Duration\n+" + WeaponButton.mTurretBoostPerItem * 100f + "% Duration\nStack limit: " + itemMaxQuantityString;
		case WeaponButton.WeaponType.Booster_Aptitude:
                return "Increase Score & Exp. per Kill\n+" + WeaponButton.mExperienceBoostPerItem*100f + "% pts Score & Exp.\nStack limit: " + itemMaxQuantityString;
            case WeaponButton.WeaponType.Booster_Fortune:
                return "Increase Gold per Brick\n+" + WeaponButton.mFortuneBoostPerItem * 100f + "% Gold\nStack limit: " + itemMaxQuantityString;
			#endregion

			#region Special
		case WeaponButton.WeaponType.Special_GoldShield:
                return "Damage Drains Gold instead of Health\nStack limit: " + itemMaxQuantityString;
			#endregion

		}
		
		return "Undefined";
	}
	
	/// <summary>
	/// Adds dropCount to the item of the dragged type, a negative count taking items away; only a
	/// positive count plays the add sound. The list is not laid out again here.
	/// </summary>
	public void DropItem(StoreWindowItemDragable item, int dropCount)
	{
		m_Items[(int)item.m_WeaponType].IncrementCount(dropCount);
		
		if (dropCount>0)
			Audio_PlayItemAdd();
	}
	
	/// <summary>
	/// Same as DropItem, but keyed by the type directly.
	/// </summary>
	public void DropItemForType(WeaponButton.WeaponType type, int dropCount)
	{
		m_Items[(int)type].IncrementCount(dropCount);
		
		if (dropCount>0)
			Audio_PlayItemAdd();
	}
	
		/// <summary>
		/// Casts a ray from the picking camera through the mouse position and tests it against this
		/// window's renderer bounds, a world-space box, so overlapping windows can both report
		/// true.
		/// </summary>
		public bool IsMouseInBounds()
		{
			Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
			Bounds bounds = renderer.bounds;
			return bounds.IntersectRay(ray);
		}
		
	/// <summary>
	/// Begins dragging an item unless a dialog is showing, a drag is already under way, or the item
	/// is out of stock. It then highlights where the item can go: a bought item targets the sell
	/// window, a sold item the buy window, and an equipped item either the active compound
	/// enhancer's available slots or the mod window's slots for its category.
	/// </summary>
	public void StartDrag(WeaponButton.WeaponType type)
	{
		if (InventoryHUD_BG.IsDialogShowing)
			return;
		
		if (!m_ItemCoverOverlay.m_DragableIcon.m_Dragging && m_Items[(int)type].m_Quantity>0)
		{
			m_ItemCoverOverlay.m_DragableIcon.StartDraggingStoreItem(m_Items[(int)type], this);
			switch (m_WindowAction)
			{
			case WindowAction.Buy:
				mStoreWindows[(int)WindowAction.Sell].ToggleTargetHilite(true);
				break;
			case WindowAction.Sell:
				mStoreWindows[(int)WindowAction.Buy].ToggleTargetHilite(true);
				break;
			case WindowAction.Equip:
				if (CompoundEnhancerWindow.IsAnyActive)
					CompoundEnhancerWindow.ActiveWindow.HiliteAvailableSlots(type);
				else
					WeaponModWindow.HiliteForCategory(WeaponModWindowItem.GetCategoryForType(type));
				break;
			}
		}
	}
	
	
	
	void Update () 
	{

	}
	
	/// <summary>
	/// The items were instantiated without a parent, so they do not follow this window's active
	/// state and are switched on here.
	/// </summary>
	void OnEnable()
	{
		if (m_Items!=null && m_Items.Length>0)
		{
			for (int i=0; i<m_Items.Length; i++)
				m_Items[i].gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Deactivates the items along with the window; entries already destroyed are skipped.
	/// </summary>
	void OnDisable()
	{
		if (m_Items!=null && m_Items.Length>0)
		{
			for (int i=0; i<m_Items.Length; i++)
				if (m_Items[i] != null)
				m_Items[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Frees this window's registry slot so the other windows stop reaching it, and drops the item
	/// array.
	/// </summary>
	void OnDestroy()
	{
		mStoreWindows[(int)m_WindowAction] = null;
		m_Items = null;
	}
}
