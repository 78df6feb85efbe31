/*
 * Runs the Shop screen: a buy window and a sell window, plus one on/off filter per store item
 * subcategory, all turned on in Awake. Toggling a checkbox stores its state and reapplies filters
 * in both store windows, and GetFilterEnabled exposes the flags. The buy gold button switches the
 * menu to Add-Ins outside tutorial levels.
 */
using UnityEngine;
using static SharedCode;

public class InventoryOverlay : MonoBehaviour
{
	public static InventoryOverlay mSelf;
	public StoreWindow m_Buy;
	public StoreWindow m_Sell;
	public Clickable3DObject m_BuyGold;
	
	private bool m_FiltersChanged = false;		
	/// <summary>
	/// Indexed by subcategory value; checkbox i controls filter i, so the checkbox array must be at
	/// least this long.
	/// </summary>
	private bool[] m_ItemFilters = new bool[(int)StoreWindow.StoreItemSubCategory.Length];
	public Clickable3DCheckbox[] m_FilterCheckboxes;
	
	private void Awake()
	{
		m_BuyGold.OnMouseUp += m_BuyGold_OnMouseUp;
		LoadFilters();
		for (int i = 0; i < m_FilterCheckboxes.Length; i++)
		{
			m_FilterCheckboxes[i].OnCheckChanged += InventoryOverlay_OnCheckChanged;
		}
	}
	

	private void OnDisable()
	{
	}
	
	/// <summary>
	/// Finds the sender's index to update its flag; both windows reapply filters even when no
	/// checkbox matches.
	/// </summary>
	private void InventoryOverlay_OnCheckChanged (object sender, bool checkedState)
	{
		for (int i = 0; i < m_FilterCheckboxes.Length; i++)
		{
			if (m_FilterCheckboxes[i].Equals(sender))
			{
				m_ItemFilters[i] = checkedState;
				m_FiltersChanged = true;
				break;
			}
		}

		StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Buy].ApplyFilters();
		StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Sell].ApplyFilters();
	}
	
	private void LoadFilters()
	{
		for (int i = 0; i < m_ItemFilters.Length; i++)
		{
			m_ItemFilters[i] = true;
			m_FilterCheckboxes[i].SetChecked(m_ItemFilters[i]);
		}
	}

	public void SaveFilters()
	{
		for (int i = 0; i < m_ItemFilters.Length; i++)
		{
			// Saved under each subcategory's enum name as "1" or "0".
			Profiles.SetProfileAttribute(((StoreWindow.StoreItemSubCategory)i).ToString(), m_ItemFilters[i] ? "1" : "0");
		}
	}

	private void m_BuyGold_OnMouseUp (object sender, int fingerID)
	{
		if (LevelManager.mSelf == null || !LevelManager.mSelf.m_IsTutorialLevel)
			InventoryHUD_BG.mSelf.ToggleMenuForCaption("ADD-INS");
	}
	
	public bool GetFilterEnabled(StoreWindow.StoreItemSubCategory category)
	{
		return m_ItemFilters[(int)category];
	}

	void Start ()
	{
		mSelf = this;
	}
	
	public void Initialize()
	{
		m_Buy.Initialize();
		m_Sell.Initialize();
	}
	
	void Update ()
	{
		
	}
}
