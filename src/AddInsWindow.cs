/*
 * Builds a scrolling list of add-in entries, one per AddInType, shown either as a store or as a
 * list of owned add-ins. It also holds static lookups for product IDs, categories, groups, titles
 * and descriptions. Initialize loads purchase data, creates the items once through CreateControls,
 * sets their counts and titles, and then positions them. Scroll bar events change m_ScollPosition
 * and call UpdateItemPositions, which stacks the listed items in sorted order and then lets
 * ToggleItemVisibilityForPosition show only those that fit inside the cover overlay. An item takes
 * a row only while its quantity is above zero and its type is not hidden, so the counts set by
 * Initialize and RefreshCounts decide what the list contains.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static SharedCode;


public class AddInsWindow : MonoBehaviour
{
	/// <summary>
	/// Values double as indexes into m_Items and m_LastVisibleIndexes. Length is not a product: it
	/// is the number of types and the "not found" result of the type lookups.
	/// </summary>
	public enum AddInType
	{
		gold_10k,
		attribute_reset,
		attribute_points,
		ranks_advanced,
		gold_50k,
		attribute_points_5,
		advanced_stacking,
        mission_pack_1,
        Length
	}

	public enum WindowAction
	{
		Purchased,
		Store
	}
	
	public enum AddInCategory
	{
		Managed,        // Once bought, it's always active
        Unmanaged       // Need to use after getting
	}
	
	public enum AddInGroup
	{
		Perks,
		Gold,
		Attributes
	}
	
	/// <summary>
	/// Sort key that decides the top-to-bottom order of rows in UpdateItemPositions.
	/// </summary>
	public struct WindowItemOrderIndex : System.IComparable<WindowItemOrderIndex>
	{
		public AddInType m_Type;
		public AddInCategory m_Category;
        public AddInGroup m_AddInGroup;
        public float m_Price;
		
		public WindowItemOrderIndex(AddInType type, AddInCategory subCategory, float price, AddInGroup group)
		{
			m_Type = type;
			m_Category = subCategory;
			m_Price = price;
            m_AddInGroup = group;
		}
		
		/// <summary>
		/// Orders by group in enum order (Perks, Gold, Attributes), then by ascending price;
		/// m_Category is stored but never compared. For example, advanced_stacking (Perks, 0.99)
		/// sorts before gold_10k (Gold, 0.99), and within Perks the order is advanced_stacking
		/// 0.99, mission_pack_1 1.99, ranks_advanced 2.99.
		/// </summary>
		public int CompareTo (WindowItemOrderIndex other)
		{
			if (m_AddInGroup.CompareTo(other.m_AddInGroup) == 0)
			{
                return m_Price.CompareTo(other.m_Price);
			}
		    return m_AddInGroup.CompareTo(other.m_AddInGroup);
		}
	}

	/// <summary>
	/// Line width in characters used by FormatItemDetails when wrapping description text.
	/// </summary>
	private const int charLimit = 40;
    public WindowAction m_WindowAction;
	public AddInsWindowItem m_ItemPrefab;
	[HideInInspector] public AddInsWindowItem[] m_Items;
    /// <summary>
    /// Maps each type to its store product ID. LoadProductList fills it lazily, so the static
    /// lookups work even before any window has woken.
    /// </summary>
    public static Dictionary<AddInType, string> mMoVendProducts = new Dictionary<AddInType, string>();
	private Bounds m_Bounds;
	public ItemCoverOverlay m_ItemCoverOverlay;
	private List<WindowItemOrderIndex> m_WindowItemOrderIndexes = new List<WindowItemOrderIndex>();
	[HideInInspector] public ScrollBar m_ScrollBar;
	private float heightPercentage = 1.1f;
	private float itemSpacing = 1f;
	/// <summary>
	/// Vertical scroll offset; only y is used, and raising it moves every row up through
	/// InitialItemPosition.
	/// </summary>
	private Vector3 m_ScollPosition;
	public AudioClip m_Audio_ItemScroll;
    public bool m_LeftScrollbar;
	/// <summary>
	/// Visibility of each item in the previous ToggleItemVisibilityForPosition pass, indexed by
	/// type, used to spot rows that newly come into view.
	/// </summary>
	private bool[] m_LastVisibleIndexes;

    public static readonly int mAdvancedRankLimit = 20;
    /// <summary>
    /// Indexed by WindowAction; OnDestroy clears this window's slot.
    /// </summary>
    public static AddInsWindow[] mAddInsWindows;

    public string m_CameraTag;
    private Camera m_Camera;
    public static bool mIsBillingSupported = false;
    public static bool mIsBillingInitialized = false;
	
	// Use this for initialization
	void Awake ()
	{			
		// The scroll bar has to exist on a child object; both handlers drive the layout from
		// scroll input.
		m_ScrollBar = GetComponentInChildren<ScrollBar>();
		m_ScrollBar.OnScroll += m_ScrollBar_OnScroll;
		m_ScrollBar.OnNext += m_ScrollBar_OnNext;

        // Product IDs are loaded here as well as on demand; the Count check makes repeated calls
        // do nothing.
        LoadProductList();
        SetCameraForTag(m_CameraTag);
	}

    /// <summary>
    /// Chooses the camera that IsMouseInBounds casts rays from. When no object carries the tag, the
    /// first entry of Camera.allCameras is used instead.
    /// </summary>
    public void SetCameraForTag(string camerTag)
    {
        m_CameraTag = camerTag;

        GameObject go = GameObject.FindGameObjectWithTag(m_CameraTag);
        if (go == null)
        {
            m_Camera = Camera.allCameras[0];
        }
        else
        {
            m_Camera = go.GetComponent<Camera>();
        }
    }

    /// <summary>
    /// Step buttons pass the current number of listed rows to the scroll bar, which does the
    /// stepping itself.
    /// </summary>
    void m_ScrollBar_OnNext(ScrollBar sender, bool up)
    {
        int visibleItems = GetTotalVisibleItemsCount();
        if (up)
        {
            sender.IncrementUp(visibleItems);
        }
        else
        {
            sender.IncrementDown(visibleItems);
        }
    }
	
    /// <summary>
    /// Fills the lookup only while it is empty, so calling it from every static accessor costs a
    /// single Count check after the first time. Types without a case (mission_pack_1 and Length)
    /// get no entry.
    /// </summary>
    private static void LoadProductList()
    {
        if (mMoVendProducts == null)
        {
            mMoVendProducts = new Dictionary<AddInType, string>();
        }

        if (mMoVendProducts.Count == 0)
        {
            for (int i = 0; i < (int)AddInType.Length; ++i)
            {
                switch ((AddInType)i)
                {
                    case AddInType.advanced_stacking:
                        mMoVendProducts.Add((AddInType)i, "1040274");
                        break;
                    case AddInType.attribute_points:
                        mMoVendProducts.Add((AddInType)i, "1040278");
                        break;
                    case AddInType.attribute_points_5:
                        mMoVendProducts.Add((AddInType)i, "1040277");
                        break;
                    case AddInType.attribute_reset:
                        mMoVendProducts.Add((AddInType)i, "1040279");
                        break;
                    case AddInType.gold_10k:
                        mMoVendProducts.Add((AddInType)i, "1040275");
                        break;
                    case AddInType.gold_50k:
                        mMoVendProducts.Add((AddInType)i, "1040276");
                        break;
                    case AddInType.ranks_advanced:
                        mMoVendProducts.Add((AddInType)i, "1040273");
                        break;
                }
            }
        }
    }
	
	void Start ()
	{
		// Unity serializes public arrays even when they are hidden from the Inspector, so m_Items
		// can arrive as an empty array. Nulling it lets the null check in CreateControls build the
		// items.
		m_Items = null;
	}
	
	public static string GetMoVendProductID(AddInType type)
	{
        // When the type has no entry, TryGetValue sets id to null, so callers get null here rather
        // than string.Empty.
        LoadProductList();

		string id = string.Empty;
		mMoVendProducts.TryGetValue(type, out id);
		return id;
	}
	
	public static AddInType GetTypeForMoVendProductID(string productID)
	{
        LoadProductList();

		// Linear search over the few entries; AddInType.Length is returned when no type has the
		// given ID.
		foreach (var item in mMoVendProducts)
		{
			if (item.Value == productID)
			{
				return item.Key;
			}
		}
		
		return AddInType.Length;
	}
	
    /// <summary>
    /// In the paid version, permanent (Managed) add-ins are left out of both the layout and the
    /// display; consumables stay listed.
    /// </summary>
    public static bool IsTypeHidden(AddInType type)
    {
        if (AppGlobal.mIsPaidVersion && GetCategoryForType(type) == AddInCategory.Managed)
        {
            return true;
        }
        return false;
    }
	
	public static AddInCategory GetCategoryForType(AddInType type)
	{
        // ranks_advanced, advanced_stacking and mission_pack_1 are Managed; every other value,
        // including Length, falls through to Unmanaged.
        switch(type)
        {
            case AddInType.ranks_advanced:
            case AddInType.advanced_stacking:
            case AddInType.mission_pack_1:
                return AddInCategory.Managed;
            default:
                return AddInCategory.Unmanaged;
        }
	}
	
	public static AddInGroup GetGroupForType(AddInType type)
	{
		// The default branch makes gold_10k, gold_50k and also Length part of Gold.
		switch(type)
		{	
            case AddInType.ranks_advanced:
            case AddInType.advanced_stacking:
            case AddInType.mission_pack_1:
                return AddInGroup.Perks;
            case AddInType.attribute_reset:
            case AddInType.attribute_points:
            case AddInType.attribute_points_5:
                return AddInGroup.Attributes;
            default:
                return AddInGroup.Gold;
		}
	}

	void m_ScrollBar_OnScroll (ScrollBar sender, ScrollBarButton button, float scrollPercentage)
	{
		// Turns the bar's fraction into an offset across the scrollable range, so 0 shows the top
		// rows and 1 the last ones.
		m_ScollPosition.y = GetTotalVisibleItemsHeight() * scrollPercentage;
		UpdateItemPositions();
	}
	
	/// <summary>
	/// Inverse of the scroll handler. When the range is zero this is 0/0 and gives NaN, which
	/// Initialize checks for.
	/// </summary>
	public float GetPercentageForScrollPosition()
	{
		return m_ScollPosition.y / GetTotalVisibleItemsHeight();
	}
	
	public void Audio_PlayItemScroll()
	{
		if (m_Audio_ItemScroll != null && GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Audio_ItemScroll, transform.position, GameOptions.SoundVolume);	
		}
	}
	
	/// <summary>
	/// Counts the same rows that UpdateItemPositions places: not hidden and with a quantity above
	/// zero.
	/// </summary>
	int GetTotalVisibleItemsCount()
	{
		int count = 0;
		for (int i = 0; i < m_Items.Length; ++i)
		{
            if (IsTypeHidden(m_Items[i].m_Type))
            {
                continue;
            }

			if (m_Items[i].m_Quantity > 0)
			{
				++count;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// Scrollable range is the stacked row height minus 96% of the window height, clamped at zero.
	/// Example: 5 rows 1.0 high with spacing 1 in a window 3.0 high give 5 - 2.88 = 2.12; with 2
	/// rows the result would be negative, so it becomes 0.
	/// </summary>
	float GetTotalVisibleItemsHeight()
	{
		float total = 0;
		if (m_Items.Length > 0)
		{
			total = GetTotalVisibleItemsCount() * ((m_Items[0].m_BackgroundMesh.bounds.size.y) * itemSpacing);
			total -= (m_Bounds.size.y * 0.96f);
			if (total < 0)
			{
				total = 0f;	
			}
		}
		
		return total;
	}
	
	/// <summary>
	/// Runs only while m_Items is null, so later calls do nothing. SetType must run on each copy
	/// before its sort key is built, because the key reads the category, price and group that
	/// SetType has just set.
	/// </summary>
	public void CreateControls()
	{
		if (m_Items == null)
		{
			m_Bounds = renderer.bounds;
			m_Items = new AddInsWindowItem[(int)AddInType.Length];
			m_LastVisibleIndexes = new bool[m_Items.Length];

			for (int i = 0; i < m_Items.Length; ++i)
			{
				m_Items[i] = (AddInsWindowItem)Instantiate(m_ItemPrefab);
				m_Items[i].SetType((AddInType)i, m_WindowAction);
				m_WindowItemOrderIndexes.Add(new WindowItemOrderIndex((AddInType)i, m_Items[i].m_Category, m_Items[i].Price, m_Items[i].m_Group));
			}
			
			// List.Sort is not stable, so types with equal group and price, such as
			// attribute_reset and attribute_points at 0.99 in Attributes, may come out in either
			// order.
			m_WindowItemOrderIndexes.Sort();
			
			UpdateItemPositions();
		}
	}
	
	/// <summary>
	/// Position of the first row. x is nudged away from the scroll bar's side. y starts 0.9 of an
	/// item height below the window's top edge and rises with the scroll offset, so scrolling down
	/// lifts the whole list.
	/// </summary>
	Vector3 InitialItemPosition
	{
		get
		{
			Vector3 position = transform.position;
			if (m_LeftScrollbar)
			{
				position.x += 0.3f;
			}
			else
			{
				position.x -= 0.2f;
			}

			position.y = m_Bounds.max.y - (m_ItemPrefab.m_BackgroundMesh.bounds.size.y * 0.9f) + m_ScollPosition.y;
			
			return position;
		}
	}
	
	/// <summary>
	/// Walks the sorted order and puts each listed row one item height below the previous one.
	/// Skipped rows keep their old positions, and the visibility pass hides them.
	/// </summary>
	public void UpdateItemPositions()
	{
		Vector3 currentPosition = InitialItemPosition;
		for (int i = 0; i < m_WindowItemOrderIndexes.Count; ++i)
		{
			int index = (int)m_WindowItemOrderIndexes[i].m_Type;

            if (IsTypeHidden((AddInType)index))
            {
                continue;
            }

			if (m_Items[index].m_Quantity > 0)
			{
				m_Items[index].m_Transform.position = currentPosition;
				currentPosition.y -= (m_Items[index].m_BackgroundMesh.bounds.size.y * itemSpacing);
			}
		}
		
		ToggleItemVisibilityForPosition();
	}
	
    /// <summary>
    /// A row is shown only when its quantity is above zero and its background lies inside the cover
    /// overlay with 0.25 units to spare at the top and bottom. Rows that reach into the edges are
    /// hidden rather than drawn partly.
    /// </summary>
    void ToggleItemVisibilityForPosition()
	{
		Vector3 min = m_ItemCoverOverlay.renderer.bounds.min;
		Vector3 max = m_ItemCoverOverlay.renderer.bounds.max;
		float padding = 0.25f;
		bool hasBeenShown = false, needsSoundEffect = false;
		
		// Checks whether anything was shown before, so the first pass, which reveals the initial
		// rows, plays no scroll sound.
		for (int i = 0; i < m_LastVisibleIndexes.Length; ++i)
		{
			if (m_LastVisibleIndexes[i] == true)
			{
				hasBeenShown = true;
				break;
			}
		}
		
		bool hidesAllPurchaseButtons = true;
		for (int i = 0; i < m_Items.Length; ++i)
		{	
			bool needsShow = (m_Items[i].m_Quantity > 0 && 
	            	m_Items[i].m_BackgroundMesh.bounds.min.y - padding > min.y && 
	            	m_Items[i].m_BackgroundMesh.bounds.max.y + padding < max.y);
			
			
			// With the Amazon billing method, the store shows only items whose TypeName matches a
			// sku in the service's available list, and copies that entry's price text. If the list
			// is missing or empty, nothing is shown.
			if (m_WindowAction == WindowAction.Store && AppGlobal.mBillingMethod == AddInsOverlay.BillingMethod.Amazon)
			{
				if (AddInsOverlay.mSelf.m_AvailableItems != null && AddInsOverlay.mSelf.m_AvailableItems.Count > 0)
				{
					bool svcContainsItem = false;
					foreach (var svcItem in AddInsOverlay.mSelf.m_AvailableItems)
					{				
						if (svcItem.sku == m_Items[i].TypeName)
						{
							svcContainsItem = true;
			                m_Items[i].m_FormattedPrice = svcItem.price;
							break;
						}
					}
					
					if (svcContainsItem == false)
					{
						needsShow = false;
					}
				}
				else
				{
					needsShow = false;	
				}
			}
			
			if (IsTypeHidden(m_Items[i].m_Type))
            {
				needsShow = false;
            }

			m_Items[i].ToggleRenderers(needsShow);
			// The sound plays at most once per pass, when a row hidden in the last pass becomes
			// visible.
			if (hasBeenShown && needsShow && m_LastVisibleIndexes[i] != needsShow)
			{
				needsSoundEffect = true;	
			}
			m_LastVisibleIndexes[i] = needsShow;
			if (needsShow)
			{
				hidesAllPurchaseButtons = false;	
			}
		}
		
		if (needsSoundEffect)
		{
			Audio_PlayItemScroll();	
		}
	}
	
	public void Initialize()
	{
		// Purchase data has to be loaded before counts are read, and the controls must exist
		// before counts and titles are set.
		AddIns.Load();
		CreateControls();	
		m_ScrollBar.Initialize();
		
		switch(m_WindowAction)
		{
			case WindowAction.Store:
			{
				for (int i = 0; i < m_Items.Length; ++i)
				{
					// An owned Managed add-in gets count 0 and so drops out of the store; every
					// other item gets 1 just so it is listed. Example: once ranks_advanced is
					// bought, GetPurchasedAddins returns 1 and its row disappears.
					if (m_Items[i].m_Category == AddInCategory.Managed && AddIns.GetPurchasedAddins((AddInType)i) == 1)
					{
						m_Items[i].SetCount(0);	
					}
					else
					{
						m_Items[i].SetCount(1);
					}
					m_Items[i].SetTitle(GetItemTitle((AddInType)i));
				}
				break;
			}
			case WindowAction.Purchased:
			{
				for (int i = 0; i < m_Items.Length; ++i)
				{
					// Owned counts decide the rows, so add-ins never bought (count 0) are not
					// listed.
					m_Items[i].SetCount(AddIns.GetPurchasedAddins((AddInType)i));
					m_Items[i].SetTitle(GetItemTitle((AddInType)i));
				}
				break;
			}
		}

		UpdateItemPositions();
		float percentage = GetPercentageForScrollPosition();
		if (float.IsNaN(percentage))
		{
			m_ScrollBar.SetPositionForPercentage(0f);	
		}
		else
		{
			m_ScrollBar.SetPositionForPercentage(percentage);
		}
	}
	
	/// <summary>
	/// Applies the same count rules as Initialize but leaves the titles as they are. Does nothing
	/// before CreateControls has run, and repositions rows only while InventoryHUD_BG's object is
	/// active.
	/// </summary>
	public void RefreshCounts()
	{	
		if (m_Items != null)
		{
			switch(m_WindowAction)
			{
				case WindowAction.Store:
				{
					for (int i = 0; i < m_Items.Length; ++i)
					{
						if (m_Items[i].m_Category == AddInCategory.Managed && AddIns.GetPurchasedAddins((AddInType)i) == 1)
						{
							m_Items[i].SetCount(0);	
						}
						else
						{
							m_Items[i].SetCount(1);
						}
					}
					break;
				}
				case WindowAction.Purchased:
				{
					for (int i = 0; i < m_Items.Length; ++i)
					{
						m_Items[i].SetCount(AddIns.GetPurchasedAddins((AddInType)i));
					}
					break;
				}
			}

            if (InventoryHUD_BG.mSelf.gameObject.active)
            {
                UpdateItemPositions();
            }
		}
	}
	
	public static string GetItemTitle(AddInType type)
	{
		switch(type)
		{
			case AddInType.attribute_reset:
				return "Attribute Reset";
			case AddInType.attribute_points:
                return "1 Attribute Point";
			case AddInType.ranks_advanced:
                return "Advanced Ranks";
			case AddInType.gold_10k:
                return "$10,000 Gold";
			case AddInType.gold_50k:
                return "$50,000 Gold";
			case AddInType.attribute_points_5:
                return "5 Attribute Points";
			case AddInType.advanced_stacking:
                return "Advanced Stacking";
            case AddInType.mission_pack_1:
                return "Deep Space";
		}
		
		return "Undefined";
	}
	
	public static string GetItemDetails(AddInType type)
	{
		string details = string.Empty;	
		
		// Each text ends with a space except the mission_pack_1 text; any other value returns an
		// empty string.
		switch(type)
		{
			case AddInType.ranks_advanced:
                details += "Unlock the full game to continue earning experience after reaching level " + mAdvancedRankLimit + ". ";
				break;
			case AddInType.advanced_stacking:
				details += "Increase the maximum enhancer stack limit to 15. ";
				break;
			case AddInType.attribute_reset:
				details += "Un-assigns all attribute points so they can be re-allocated. ";
				break;
			case AddInType.attribute_points:
				details += "Add 1 attribute point to any of your stats without leveling up. ";
				break;
			case AddInType.gold_10k:
				details += "Add $10,000 gold to your inventory. ";
				break;
			case AddInType.gold_50k:
				details += "Add $50,000 gold to your inventory. ";
				break;
			case AddInType.attribute_points_5:
				details += "Add 5 attribute points to any of your stats without leveling up. ";
				break;
            case AddInType.mission_pack_1:
                details += "Unlocks an additional 18 missions featuring 18 new enemies and 3 new challenging boss fights.  This is an extension to the main 30 mission campaign";
                break;
		}
		
		return details;
	}
	
	public static string GetItemNote(AddInType type)
	{
		string note = string.Empty;
		
		if (GetCategoryForType(type) == AddInCategory.Managed)
		{
			note = "This item is permanent and will apply to all profiles on this device.";
		}
		else
		{
			 note = "This item must be \"Used\" after it is purchased in order to take effect.";
		}

        // mission_pack_1 gets its own note, which replaces the Managed note and has no "Note: "
        // prefix.
        if (type == AddInType.mission_pack_1)
        {
            return "INPORTANT NOTE:\nMission unlocks and star requirements still apply after you buy this add-in. The first mission in this pack can be accessed after mission 30 is completed.";
        }
			
		return "Note: " + note;
	}
	
	/// <summary>
	/// Text that already contains line breaks is only trimmed. Otherwise the running count adds
	/// each word's length plus one, and once it reaches 40 a break goes before that word and the
	/// count restarts at 0. Example: with 9-letter words, the count hits 40 on the fourth word, so
	/// lines hold three words.
	/// </summary>
	private string FormatItemDetails(string details)
	{
		if (details.Contains("\n"))
		{
			return details.Trim();
		}
		
		string[] words = details.Trim().Split(new[]{" "}, StringSplitOptions.None);
		details = string.Empty;
		int charCount = 0;
		for (int i = 0; i < words.Length; ++i)
		{
			charCount += words[i].Length + 1;
			if (charCount >= charLimit)
			{
				details += "\n";	
				charCount = 0;
			}
			details += words[i] + " ";
		}
		
		return details;
	}
	
	/// <summary>
	/// Casts a ray from m_Camera through the mouse position against this window's renderer bounds.
	/// </summary>
	public bool IsMouseInBounds()
	{
		Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
		Bounds bounds = renderer.bounds;	
		return bounds.IntersectRay(ray);
	}
	
	void Update()
	{
	}

    #region High Def Graphics
    /// <summary>
    /// Items are created by Instantiate without a parent, so they do not follow this window's
    /// active state and are switched here by hand.
    /// </summary>
    void OnEnable()
    {
        if (m_Items != null && m_Items.Length > 0)
        {
            for (int i = 0; i < m_Items.Length; ++i)
            {
                m_Items[i].gameObject.SetActive(true);
            }
        }
    }

    void OnDisable()
    {
        if (m_Items != null && m_Items.Length > 0)
        {
            for (int i = 0; i < m_Items.Length; ++i)
            {
                if (m_Items[i] != null)
                {
                    m_Items[i].gameObject.SetActive(false);
                }
            }
        }
    }
    #endregion

    #region Destroy
    /// <summary>
    /// Resets the static billing flags and frees this window's slot in mAddInsWindows.
    /// </summary>
    void OnDestroy()
    {
        mIsBillingSupported = false;
        mIsBillingInitialized = false;
        mAddInsWindows[(int)m_WindowAction] = null;
        m_Items = null;
    }
    #endregion
}
