/*
 * One row of the add-in list: it holds the row's type, category, group and quantity, fills its
 * title, count and button texts, and switches its renderers when the window lays it out. Static
 * methods turn store product names back into types and record finished purchases. HandlePurchase
 * maps a product ID through GetTypeForName and calls PurchaseComplete, which adds the quantity,
 * saves, and announces the purchase.
 */
using UnityEngine;
using static SharedCode;

public class AddInsWindowItem : MonoBehaviour
{
	[HideInInspector] public AddInsWindow.AddInType m_Type;
	[HideInInspector] public AddInsWindow.AddInCategory m_Category;
	[HideInInspector] public AddInsWindow.AddInGroup m_Group;
    [HideInInspector] public AddInsWindow.WindowAction m_WindowAction;
	[HideInInspector] public int m_Quantity;
	[HideInInspector] public Transform m_Transform;
	[HideInInspector] public string m_FormattedPrice = string.Empty;
	public MeshRenderer m_BackgroundMesh;
	public TextMesh m_Title;
	public TextMesh m_Count;
	public Clickable3DObject m_Button_Buy;
	public TextMesh m_ButtonText;
	public AudioClip m_Audio_UseAddin;
	public AudioClip m_Audio_Error;
    /// <summary>
    /// Product IDs containing "android.test" are only logged. Every other ID must name an add-in
    /// type, or an exception is thrown after the event has been logged.
    /// </summary>
    public static void HandlePurchase(string productId, int quantity)
    {
        if (productId.Contains("android.test"))
        {
            Debug.Log(productId + " purchase succeeded!");
        }
        else
        {
            AddIns.LogEvent("HandlePurchase", productId);

            AddInsWindow.AddInType type = GetTypeForName(productId);
            if (type != AddInsWindow.AddInType.Length)
            {
                PurchaseComplete(type, quantity);
            }
            else
            {
                throw new System.Exception("Invalid product id");
            }
        }
    }
    
	void Awake ()
	{
		// Cached so layout code can set positions through m_Transform.
		m_Transform = transform;
		m_Button_Buy.OnMouseUp += m_Button_Buy_OnMouseUp;
	}

    /// <summary>
    /// Store name of a type: the enum name, plus "_full" in the paid version, for example gold_10k
    /// becomes gold_10k_full.
    /// </summary>
    public static string GetTypeName(AddInsWindow.AddInType type)
    {
        string result = type.ToString();
        
        if (AppGlobal.mIsPaidVersion)
        {
            result += "_full";
        }

        return result;
    }

    /// <summary>
    /// Strips "_HD" first and then "_full", so "gold_10k_full_HD" becomes "gold_10k". Unknown names
    /// and a null name raise exceptions that are logged, and Length is returned. Enum.Parse also
    /// accepts numeric strings, and "Length" itself parses to the not-found value.
    /// </summary>
    public static AddInsWindow.AddInType GetTypeForName(string typeName)
    {
        try
        {
            if (typeName.EndsWith("_HD"))
            {
                typeName = typeName.Substring(0, typeName.LastIndexOf("_HD"));
            }

            if (typeName.EndsWith("_full"))
            {
                typeName = typeName.Substring(0, typeName.LastIndexOf("_full"));
            }

            return (AddInsWindow.AddInType)System.Enum.Parse(typeof(AddInsWindow.AddInType), typeName);
        }
        catch (System.Exception ex)
        {
            AddIns.LogEvent("An Exception occurred in AddInsWindowItem.GetTypeForName: " + typeName, ex.Message);
        }

        return AddInsWindow.AddInType.Length;
    }

    public string TypeName
    {
        get { return GetTypeName(m_Type); }
    }

    /// <summary>
    /// Permanent add-ins close an open purchase or support dialog first. Then the quantity is added
    /// and saved, the success is logged, a caption is shown (except with the Amazon billing
    /// method), and the completion sound plays.
    /// </summary>
    public static void PurchaseComplete(AddInsWindow.AddInType type, int quantity)
    {
        if (AddInsWindow.GetCategoryForType(type) == AddInsWindow.AddInCategory.Managed)
        {
            try
            {
                // Checked before IncreaseAddIn, so the dialogs close only on the first purchase of
                // a permanent add-in. Any exception from the dialogs is swallowed so the purchase
                // is still recorded.
                if (AddIns.GetPurchasedAddins(type) == 0)
                {
                    if (AddInPurchaseDialog.mSelf != null && AddInPurchaseDialog.mSelf.gameObject.active)
                    {
                        AddInPurchaseDialog.mSelf.Hide();
                    }
                    else if (AddInsSupportDialog.mSelf != null && AddInsSupportDialog.mSelf.gameObject.active)
                    {
                        AddInsSupportDialog.mSelf.Hide();
                    }
                }
            }
            catch { }
        }

        AddIns.IncreaseAddIn(type, quantity);
        AddIns.Save_Permanent();
        AddIns.LogPurchaseSuccess(type);

        if (EventCaption.mSelf != null && AppGlobal.mBillingMethod != AddInsOverlay.BillingMethod.Amazon)
        {
            EventCaption.mSelf.Show(AddInsWindow.GetItemTitle(type) + " Purchased!", Color.green);
        }

        MusicController.PlayEffect(MusicController.EffectClip.AddInPurchaseComplete, SharedCode.GameOptions.SoundVolume);
    }
    
	public void Audio_UseAddin()
	{
		if (m_Audio_UseAddin != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Audio_UseAddin, transform.position, SharedCode.GameOptions.SoundVolume);	
		}
	}
	
	public void Audio_Error()
	{
		if (m_Audio_Error != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Audio_Error, transform.position, SharedCode.GameOptions.SoundVolume);	
		}
	}

	void m_Button_Buy_OnMouseUp (object sender, int fingerID)
	{
        if (InventoryHUD_BG.IsDialogShowing)
        {
            return;
        }
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Group and category are derived from the type here and read back by AddInsWindow for sorting
	/// and count rules. The button says "Upgrade" in the store, and "Use" (green) or "Active"
	/// (cyan) in the owned list.
	/// </summary>
	public void SetType(AddInsWindow.AddInType type, AddInsWindow.WindowAction action)
	{
		m_Type = type;
		m_Group = AddInsWindow.GetGroupForType(type);
		m_Category = AddInsWindow.GetCategoryForType(type);
        m_WindowAction = action;
		if (m_WindowAction == AddInsWindow.WindowAction.Store)
		{
			m_ButtonText.text = "Upgrade";
		}
		else
		{
			if (m_Category == AddInsWindow.AddInCategory.Unmanaged)
			{
				m_ButtonText.text = "Use";
				m_ButtonText.renderer.material.color = Color.green;
			}
			else if (m_Category == AddInsWindow.AddInCategory.Managed)
			{
				m_ButtonText.text = "Active";
				m_ButtonText.renderer.material.color = Color.cyan;	
			}
		}
	}
	
	/// <summary>
	/// In the store, the price text from the billing service replaces "Permanent" or "Consumable"
	/// once the visibility pass has filled m_FormattedPrice. In the owned list, consumables show "x
	/// N", for example "x 3".
	/// </summary>
	public void SetCount(int quantity)
	{
		m_Quantity = quantity;
		if (m_WindowAction == AddInsWindow.WindowAction.Store)
		{
			if (!string.IsNullOrEmpty(m_FormattedPrice))
			{
				m_Count.text = m_FormattedPrice;
			}
			else
			{
				if (m_Category == AddInsWindow.AddInCategory.Managed)
				{
					m_Count.text = "Permanent";
				}
				else
				{
					m_Count.text = "Consumable";
				}
			}
		}
		else
		{
			if (m_Category == AddInsWindow.AddInCategory.Managed)
			{
				m_Count.text = "Permanent";
			}
			else
			{
				m_Count.text = "x " + m_Quantity.ToString();
			}
		}
	}
	
	/// <summary>
	/// Fixed prices that CreateControls uses to order rows within a group; a type without a case
	/// gives 0.
	/// </summary>
	public float Price
	{
		get 
		{
			switch(m_Type)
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
	
	public void SetTitle(string title)
	{
		m_Title.text = title;	
	}

	/// <summary>
	/// Text and background are hidden through their renderers, but the buy button's whole object is
	/// switched so it also stops taking clicks.
	/// </summary>
	public void ToggleRenderers(bool show)
	{
		m_BackgroundMesh.enabled = show;
		m_Title.renderer.enabled = show;
		m_Count.renderer.enabled = show;
		if (m_WindowAction == AddInsWindow.WindowAction.Store)
		{
			m_Button_Buy.gameObject.SetActive(show);
			m_ButtonText.renderer.enabled = show;
		}
		else
		{
			m_Button_Buy.gameObject.SetActive(show);
			m_ButtonText.renderer.enabled = show;
		}
	}
}
