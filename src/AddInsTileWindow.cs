/*
 * Creates one AddInsTile for every AddInType value, sorts them into display order, lays out the
 * visible ones in rows of five over this window's mesh, and hides tiles whose type is hidden or,
 * under Amazon billing, is missing from the store's item list. A static selection index and a
 * two-row index map support directional selection, and Update passes the selection to each visible
 * tile. Awake sets mSelf and then creates the tiles before Start lays them out; Initialize reloads
 * add-in data and repeats the layout and count refresh. The static HandlePurchase maps a store
 * product id to a type, and PurchaseComplete grants the quantity, saves it and refreshes the
 * tiles.
 */
using System.Collections.Generic;
using UnityEngine;


public class AddInsTileWindow : MonoBehaviour
{
    /// <summary>
    /// This is the column count for the layout and also the width of mIndexMap.
    /// </summary>
    const int maxItemsPerRow = 5;

    /// <summary>
    /// Assigned in Awake; the static selection and purchase methods reach this window through it.
    /// </summary>
    static public AddInsTileWindow mSelf;

	public AddInsTile m_AddInsTile_Prefab;
	/// <summary>
	/// Indexed by (int)AddInType, not by display order; m_WindowItemOrderIndexes supplies the
	/// display order.
	/// </summary>
	[HideInInspector] public AddInsTile[] m_AddInsTiles;

	public ItemCoverOverlay m_ItemCoverOverlay;

    private MeshRenderer m_MeshRenderer;

    public string m_CameraTag;

    private Camera m_Camera;

    /// <summary>
    /// Filled in CreateControls from each tile's type, category, price and group, then sorted with
    /// WindowItemOrderIndex's own comparison.
    /// </summary>
    private List<AddInsWindow.WindowItemOrderIndex> m_WindowItemOrderIndexes = 
        new List<AddInsWindow.WindowItemOrderIndex>();

    /// <summary>
    /// The step between tiles is the tile size times this, so a tile 1.0 wide gives a step of 1.035
    /// and a gap of 0.035.
    /// </summary>
    float itemSpacing = 1.035f;

    void Awake()
    {
        mSelf = this;

        m_MeshRenderer = GetComponent<MeshRenderer>();

        CreateControls();

        SetCameraForTag(m_CameraTag);
    }

    /// <summary>
    /// When no object has the tag, the first entry of Camera.allCameras is used, which requires at
    /// least one enabled camera; a tagged object without a Camera component leaves m_Camera null.
    /// </summary>
    public void SetCameraForTag(string camerTag)
    {
        m_CameraTag = camerTag;
        GameObject cameraGo = GameObject.FindGameObjectWithTag(m_CameraTag);

        if (cameraGo == null)
        {
            m_Camera = Camera.allCameras[0];
        }
        else
        {
            m_Camera = cameraGo.GetComponent<Camera>();
        }

        
    }

	
	void Start()
	{

		UpdateItemPositions();
	}


    /// <summary>
    /// This is a position among visible tiles in display order, not an AddInType value, and it is
    /// shared by every instance.
    /// </summary>
    static public int mSelectedItemIndex = 0;
    /// <summary>
    /// Two rows of maxItemsPerRow selection indexes, filled in CreateControls; cells past the last
    /// visible item hold -1, and only the first ten visible items have a cell.
    /// </summary>
    static int[,] mIndexMap = new int[2, maxItemsPerRow];


    /// <summary>
    /// Walks the display order and skips hidden types, returning the tile at the
    /// mSelectedItemIndex-th visible position; it returns false if the tiles are not built or the
    /// index is past the last visible item.
    /// </summary>
    public bool GetItemForSelectedIndex(out AddInsTile item)
    {
        item = null;
		
		int currentItemIndex = 0;
		if (m_AddInsTiles != null)
        {
            for (int i = 0; i < m_WindowItemOrderIndexes.Count; i++)
            {
                int typeIndex = (int)m_WindowItemOrderIndexes[i].m_Type;
				
				if(AddInsWindow.IsTypeHidden((AddInsWindow.AddInType)typeIndex))
					continue;
				
				if(currentItemIndex == mSelectedItemIndex)
				{
					item = m_AddInsTiles[typeIndex];
					return true;
				}
				
				currentItemIndex++;	
            }
        }
		return false;
    }
	
	
	/// <summary>
	/// Counts only types that are not hidden; tiles turned off by the Amazon store check are still
	/// counted.
	/// </summary>
	public int GetTotalVisibleItemsCount()
	{
		int itemsCount= 0;
		if (m_AddInsTiles != null)
        {
            for (int i = 0; i < m_WindowItemOrderIndexes.Count; i++)
            {
                int typeIndex = (int)m_WindowItemOrderIndexes[i].m_Type;
				
				if(AddInsWindow.IsTypeHidden((AddInsWindow.AddInType)typeIndex))
					continue;
				
				itemsCount++;	
            }
        }
		return itemsCount;	
	}
	
	/// <summary>
	/// Only the two 0.125 border allowances are added, so the result is 0.25.
	/// </summary>
	float GetTotalVisibleItemsHeight()
	{
		float height = 0;
		
		// Adjust height for top and bottom field borders
		height += (0.125f + 0.125f);
		
		return height;
	}
	
	
	
	/// <summary>
	/// AddInType.Length is the number of real types, so the loop makes one tile per type value and
	/// that value is never used for a tile. Order entries are appended, so calling this a second
	/// time would duplicate them.
	/// </summary>
	public void CreateControls()
	{
		m_AddInsTiles = new AddInsTile[(int)AddInsWindow.AddInType.Length];
		
		for(int i=0; i < m_AddInsTiles.Length; i++)
		{
			m_AddInsTiles[i] = (AddInsTile)Instantiate(m_AddInsTile_Prefab);
			m_AddInsTiles[i].SetType((AddInsWindow.AddInType)i);
			m_WindowItemOrderIndexes.Add(new AddInsWindow.WindowItemOrderIndex((AddInsWindow.AddInType)i,
				m_AddInsTiles[i].m_Category, m_AddInsTiles[i].Price, m_AddInsTiles[i].m_Group));
		}

        m_WindowItemOrderIndexes.Sort();

        // This goes through mSelf, which Awake assigns before calling CreateControls.
        int totalItems = mSelf.GetTotalVisibleItemsCount();
        int maxItems = totalItems - 1;
            
        int count = 0;
        for (int y = 0; y < mIndexMap.GetLength(0); y++)
        {
            for (int x = 0; x < mIndexMap.GetLength(1); x++)
            {
                // For example, with 7 visible items maxItems is 6, so row 0 holds 0 to 4 and row 1
                // holds 5, 6, -1, -1, -1.
                if (count <= maxItems)
                {
                    mIndexMap[y, x] = count;
                    count++;
                }
                else
                {
                    mIndexMap[y, x] = -1;
                }
            }
        }
	}
	
	

    /// <summary>
    /// The top-left slot is inset from the window mesh's min x and max y by 0.58 of the prefab
    /// tile's background size, and sits 0.1 lower in z than the window's center.
    /// </summary>
    Vector3 InitialItemPosition
    {
		get
		{
			Vector3 initialPos = Vector3.zero;
			
	        Vector3 testSize = m_AddInsTile_Prefab.m_BackgroundMesh.bounds.size;
			
	        initialPos.z = m_MeshRenderer.bounds.center.z - 0.1f;
	        initialPos.x = (m_MeshRenderer.bounds.min.x) + testSize.x * 0.58f;
	        initialPos.y = (m_MeshRenderer.bounds.max.y) - testSize.y * 0.58f;
	        
			return initialPos;
		}
    }

	/// <summary>
	/// Positions follow display order and skip hidden types; with 7 visible tiles, 5 fill the first
	/// row and 2 start the second.
	/// </summary>
	public void UpdateItemPositions()
	{
	    // Layout each item starting at the top-left corner
		Vector3 itemPos = InitialItemPosition;
		
		int colIndex = 0;
		
		for (int i = 0; i < m_WindowItemOrderIndexes.Count; i++)
        {
            int typeIndex = (int)m_WindowItemOrderIndexes[i].m_Type;
			
			if(AddInsWindow.IsTypeHidden((AddInsWindow.AddInType)typeIndex))
				continue;
			
			// Set position of the item
			m_AddInsTiles[typeIndex].m_Transform.position = itemPos;
			
			// Update position for the next item
			itemPos.x += m_AddInsTiles[typeIndex].m_BackgroundMesh.bounds.size.x * itemSpacing;
			
			colIndex++;
			if (colIndex >= maxItemsPerRow)
			{
				colIndex = 0;
				// The next row moves down one tile height times itemSpacing and restarts at the
				// first column.
				itemPos.y -= m_AddInsTiles[typeIndex].m_BackgroundMesh.bounds.size.y * itemSpacing;
				itemPos.x = InitialItemPosition.x;
			}
		}
		
		// Store filtering runs after positions are set, so a tile turned off there keeps its slot
		// and can leave a gap.
		ToggleItemVisibility();
	}
	
	/// <summary>
	/// Loops by type index; a tile is shown only if its type is not hidden and, under Amazon
	/// billing, some store item's sku equals its TypeName.
	/// </summary>
	void ToggleItemVisibility()
	{
		bool itemsHidden = true;
		
		for(int i=0; i < m_AddInsTiles.Length; i++)
		{
			bool isVisible = true;
			
			// Determine if the item is hidden
			if(AddInsWindow.IsTypeHidden((AddInsWindow.AddInType)i))
				isVisible = false;

            // Hide any items that aren't included in the app store inventory
            if (AppGlobal.mBillingMethod == AddInsOverlay.BillingMethod.Amazon)
            {
                if (AddInsOverlay.mSelf.m_AvailableItems != null && AddInsOverlay.mSelf.m_AvailableItems.Count > 0)
                {
                    bool isAvailable = false;
                    foreach (AmazonItem item in AddInsOverlay.mSelf.m_AvailableItems)
                    {
                        if (item.sku == m_AddInsTiles[i].TypeName)
                        {
                            isAvailable = true;
                            // The store's price string replaces the local price on the label.
                            m_AddInsTiles[i].m_Price.text = item.price;
                            break;
                        }
                    }
                    // Hide if no match was found
                    if (!isAvailable) { isVisible = false; }
                }
                else { isVisible = false; /* Hide All */}
            }

			m_AddInsTiles[i].gameObject.SetActive( isVisible );
			
			if(isVisible == true)
				itemsHidden = false;
		}
		
		// If no tile ended up visible, the overlay shows its load-failed message.
		if (itemsHidden == true)
			AddInsOverlay.mSelf.ShowLoadFailedMessage();
	}
	
	
	
	public void Initialize()
	{
		// Add-in data is reloaded before layout and statuses are redone, so the counts reflect the
		// saved state.
		SharedCode.AddIns.Load();

		UpdateItemPositions();
		RefreshCounts();
	}
	
	


    public void RefreshCounts()
    {
        foreach (AddInsTile tile in m_AddInsTiles)
            tile.UpdateStatus();
    }
    
    /// <summary>
    /// Finds the current cell in mIndexMap (0,0 if none matches); vertical input of either sign
    /// switches rows in the same column and stays put on a -1 cell. Horizontal input steps by one
    /// and wraps at both ends, and overrides vertical input. A call with both x and y at 0 selects
    /// 0. For example, with 8 visible items and 2 selected, y=1 moves to cell [1,2], which holds 7;
    /// with 7 visible items and 6 selected, x=1 gives 7, which wraps to 0.
    /// </summary>
    public static void IncrementSelection(int x, int y)
    {
        int totalItems = mSelf.GetTotalVisibleItemsCount();
        int maxItems = totalItems - 1;

        int newSelection = 0;
        int curY = 0;
        int curX = 0;

        for (int r1 = 0; r1 < mIndexMap.GetLength(0); r1++)
        {
            for (int r2 = 0; r2 < mIndexMap.GetLength(1); r2++)
            {
                if (mIndexMap[r1, r2] == mSelectedItemIndex)
                {
                    curY = r1;
                    curX = r2;
                }
            }
        }
        
        if (y == 1 | y == -1)
        {
            if (curY == 1)
            {
                curY = 0;                
            }
            else
            {
                curY = 1;                
            }

            if (mIndexMap[curY, curX] != -1)
            {
                newSelection = mIndexMap[curY, curX];
            }
            else
            {
                newSelection = mSelectedItemIndex;
            }
        }

        if (x == 1)
        {
            newSelection = mSelectedItemIndex + 1;            
        }
        if (x == -1)
        {
            newSelection = mSelectedItemIndex - 1;            
        }

        if (newSelection < 0)
        {
            newSelection = maxItems;
        }
        if (newSelection > maxItems)
        {
            newSelection = 0;
        }

        mSelectedItemIndex = newSelection;
    }

    /// <summary>
    /// Casts a ray from the camera through the mouse and tests it against this window's
    /// axis-aligned render bounds.
    /// </summary>
    public bool IsMouseInBounds()
    {        
        Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
        Bounds bounds = renderer.bounds;
        return bounds.IntersectRay(ray);
    }

    /// <summary>
    /// Counts visible tiles the same way as GetItemForSelectedIndex, so both agree on which tile
    /// matches mSelectedItemIndex.
    /// </summary>
    void Update()
    {
        int currentItemIndex = 0;
        if (m_AddInsTiles != null)
        {
            for (int i = 0; i < m_WindowItemOrderIndexes.Count; i++)
            {
                int typeIndex = (int)m_WindowItemOrderIndexes[i].m_Type;

                if (AddInsWindow.IsTypeHidden((AddInsWindow.AddInType)typeIndex))
                    continue;

                m_AddInsTiles[typeIndex].ApplySelection(currentItemIndex == mSelectedItemIndex);
                currentItemIndex++;
            }
        }
    }
    
	public static void HandlePurchase(string productId, int quantity, string transactionId)
    {
        // Product ids containing "android.test" are only logged; nothing is granted for them.
        if (productId.Contains("android.test"))
        {
            Debug.Log(productId + " purchase succeeded!");
            return;
        }

        SharedCode.AddIns.LogEvent("HandlePurchase", productId);

        // An unknown name maps to AddInType.Length and is logged as invalid, not granted.
        AddInsWindow.AddInType type = AddInsWindowItem.GetTypeForName(productId);

		if (AddInsWindow.AddInType.Length != type)
        {
            PurchaseComplete(type, quantity, productId, transactionId);
        }
        else
        {
            SharedCode.AddIns.LogEvent("HandlePurchase for \"" + productId + "\"", "Invalid Product ID");
        }
    }

    public static void FullfillConsumable(string productID, string transID)
    {
    }

	public static void PurchaseComplete(AddInsWindow.AddInType type, int quantity, string productId, string transactionId)
    {
        if (AddInsWindow.GetCategoryForType(type) == AddInsWindow.AddInCategory.Managed)
        {
            try
            {
                // This is checked before IncreaseAddIn, so a count of 0 means this purchase is the
                // first copy; that closes the open purchase or support dialog. Any exception in
                // this block is ignored.
                if (SharedCode.AddIns.GetPurchasedAddins(type) == 0)
                {
                    // "Active page" hides the purchase screen
                    if (AddInPurchaseDialog.mSelf != null && AddInPurchaseDialog.mSelf.gameObject.active == true)
                    {
                        AddInPurchaseDialog.mSelf.Hide();
                    }
                    else if (AddInsSupportDialog.mSelf != null && AddInsSupportDialog.mSelf.gameObject.active == true)
                    {
                        AddInsSupportDialog.mSelf.Hide();
                    }
                }
            }
            catch
            {
            }
        }
        else
        {
            FullfillConsumable(productId, transactionId);
        }
        


        // The count is raised by quantity and saved at once, before the logging, sound and
        // caption.
        SharedCode.AddIns.IncreaseAddIn(type, quantity);
		SharedCode.AddIns.Save_Permanent();
		
		
		
		SharedCode.AddIns.LogPurchaseSuccess(type);
        MusicController.PlayEffect(MusicController.EffectClip.AddInPurchaseComplete, SharedCode.GameOptions.SoundVolume);
        // No caption is shown under Amazon billing.
        if (EventCaption.mSelf != null && AppGlobal.mBillingMethod != AddInsOverlay.BillingMethod.Amazon)
        {
            EventCaption.mSelf.Show(AddInsWindow.GetItemTitle(type) + " Purchased!", Color.green);	
        }
        
        // Static purchases can arrive when no window exists, so the tile refresh only happens when
        // mSelf is set.
        if(mSelf != null)
        {
            mSelf.RefreshCounts();
            mSelf.m_AddInsTiles[(int)type].UpdateStatus();
        }
    }
	
    /// <summary>
    /// Only the hidden-type check is applied on re-enable; the Amazon availability filter runs in
    /// ToggleItemVisibility.
    /// </summary>
    void OnEnable()
    {        
        if (m_AddInsTiles != null && m_AddInsTiles.Length > 0)
        {
            for (int i = 0; i < m_AddInsTiles.Length; i++)
            {
                if (!AddInsWindow.IsTypeHidden((AddInsWindow.AddInType)i))
                {
                    m_AddInsTiles[i].gameObject.SetActive(true);
                }
            }
        }
    }


    /// <summary>
    /// The tiles are instantiated without a parent, so disabling the window does not hide them;
    /// they are turned off here one by one.
    /// </summary>
    void OnDisable()
    {        
        if (m_AddInsTiles != null && m_AddInsTiles.Length > 0)
        {
            for (int i = 0; i < m_AddInsTiles.Length; i++)
            {
                if (m_AddInsTiles[i] != null)
                {
                    m_AddInsTiles[i].gameObject.SetActive(false);
                }
            }
        }
    }

    void OnDestroy()
    {        
        // Clears the array so the null checks elsewhere treat the window as having no tiles.
        m_AddInsTiles = null;
    }

}
