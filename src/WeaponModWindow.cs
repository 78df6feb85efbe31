using UnityEngine;

/// <summary>
/// One column of the equip page: the slots of one mod category in one weapon set. The equipped
/// counts live in PlayerInfo.m_WeaponModifiers[set, type]; this window only shows them in its
/// slots (through m_Item) and checks what may be dropped in.
/// </summary>
public class WeaponModWindow : MonoBehaviour
{
	/// <summary>
	/// The three sets chosen by the CheckBoxes; PlayerInfo sizes m_WeaponModifiers by the number of
	/// values, so no count member may be added here.
	/// </summary>
	public enum WeaponSet
	{
		Set1,
		Set2,
		Set3,
	}
	
	/// <summary>
	/// The value is also the column index in mWeaponModWindows. Length doubles as "no category":
	/// single-use items are never equipped.
	/// </summary>
	public enum ModCategory
	{
		Warhead,
		Enhancer,
		Binder,
		Booster,
		Special,
		
		Length // Keep last
	}
	
	/// <summary>
	/// [set, category]; every window fills its own slot in Awake.
	/// </summary>
	public static WeaponModWindow[,] mWeaponModWindows = new WeaponModWindow[3, (int)ModCategory.Length];
	
	public WeaponSet m_WeaponSet;
	public ModCategory m_ModCategory;
	/// <summary>
	/// How many different types this column holds. The enhancer column holds more while a binder
	/// that binds more types is equipped in the set.
	/// </summary>
	public int m_Slots = 1;
	public AnimateVisibility m_TargetHiliteBorder;
	public ItemCoverOverlay m_ItemCoverOverlay;
	public string m_CameraTag;
	private Camera m_Camera;
	
	[HideInInspector]
	public WeaponModWindowItem m_Item;
	
	void Awake()
	{
		mWeaponModWindows[(int)m_WeaponSet, (int)m_ModCategory] = this;
		m_Item = GetComponentInChildren<WeaponModWindowItem>();
		SetCameraForTag(m_CameraTag);
	}
	
	public void SetCameraForTag(string camerTag)
	{
		m_CameraTag = camerTag;
		GameObject cameraObj = GameObject.FindGameObjectWithTag(m_CameraTag);
		if (cameraObj == null)
			m_Camera = Camera.allCameras[0];
		else
			m_Camera = cameraObj.GetComponent<Camera>();
	}
	
	void Start()
	{
		ToggleTargetHilite(false);
	}
	
	public void Initialize()
	{
		ToggleTargetHilite(false);
		UpdateItemPositions();
	}
	
	#region Hilite
	void ToggleTargetHilite(bool show)
	{
		if (m_TargetHiliteBorder != null)
		{
			m_TargetHiliteBorder.renderer.enabled = false;
			m_TargetHiliteBorder.enabled = show;
		}
	}
	
	/// <summary>
	/// Lights up the columns of that category in all sets while an item of it is dragged.
	/// </summary>
	public static void HiliteForCategory(ModCategory category)
	{
		foreach (WeaponModWindow window in mWeaponModWindows)
			window.ToggleTargetHilite(window.m_ModCategory == category);
	}
	
	public static void HideTargetHitlite()
	{
		foreach (WeaponModWindow window in mWeaponModWindows)
			if (window != null)
				window.ToggleTargetHilite(false);
	}
	#endregion
	
	/// <summary>
	/// Slots of this column; for the enhancer column the largest binder equipped in the set raises
	/// it to the number of types that binder binds.
	/// </summary>
	int SlotCount
	{
		get
		{
			int slots = m_Slots;
			if (m_ModCategory == ModCategory.Enhancer)
			{
				for (int i = 0; i < (int)CompoundEnhancerWindow.BinderType.Length; i++)
				{
					CompoundEnhancerWindow binder = CompoundEnhancerWindow.GetWindowForType((CompoundEnhancerWindow.BinderType)i);
					if (WeaponModWindowItem.GetEquippedCount(m_WeaponSet, binder.WeaponType) > 0 && binder.MaxTypes > slots)
						slots = binder.MaxTypes;
				}
			}
			return slots;
		}
	}
	
	/// <summary>
	/// Number of different types equipped in this column.
	/// </summary>
	int CountHeldTypes()
	{
		int count = 0;
		for (int i = 0; i < (int)WeaponButton.WeaponType.LastEnum; i++)
			if (IsHeld((WeaponButton.WeaponType)i))
				count++;
		return count;
	}
	
	bool IsHeld(WeaponButton.WeaponType type)
	{
		return WeaponModWindowItem.GetCategoryForType(type) == m_ModCategory && WeaponModWindowItem.GetEquippedCount(m_WeaponSet, type) > 0;
	}
	
	/// <summary>
	/// How many more of the type fit in its column of this set: up to its stack limit, in a slot
	/// it already holds, a free slot, or the slot it would swap with when the column is full.
	/// Asked on any column of the set, it answers for the item's own column.
	/// </summary>
	public int CountOpenSlotsForType(WeaponButton.WeaponType type)
	{
		ModCategory category = WeaponModWindowItem.GetCategoryForType(type);
		if (category == ModCategory.Length)
			return 0;
		if (category != m_ModCategory)
			return mWeaponModWindows[(int)m_WeaponSet, (int)category].CountOpenSlotsForType(type);
		
		int max = UniversalProjectile.GetMaxQuantity(type);
		// -1 is no stack limit (binders)
		if (max < 0)
			return int.MaxValue;
		return Mathf.Max(0, max - WeaponModWindowItem.GetEquippedCount(m_WeaponSet, type));
	}
	
	/// <summary>
	/// Equips dropCount of the dragged type. With every slot taken by other types the player is
	/// asked to swap out the last one (InventoryHUD_BG answers the prompt), and nothing is equipped
	/// yet.
	/// </summary>
	public bool DropItem(StoreWindowItemDragable item, int dropCount)
	{
		if (dropCount <= 0 || dropCount > CountOpenSlotsForType(item.m_WeaponType))
			return false;
		
		if (!IsHeld(item.m_WeaponType) && CountHeldTypes() >= SlotCount)
		{
			ConfirmationPrompt prompt = InventoryHUD_BG.mSelf.m_ConfirmationPrompt;
			prompt.Show("Replace " + StoreWindow.GetItemTitle(GetLastHeldType()) + " with " + StoreWindow.GetItemTitle(item.m_WeaponType) + "?",
				new object[] { this, item, dropCount });
			prompt.Source = "WeaponModWindow";
			return false;
		}
		
		m_Item.IncrementCount(dropCount, m_WeaponSet, item.m_WeaponType);
		UpdateItemPositions();
		return true;
	}
	
	WeaponButton.WeaponType GetLastHeldType()
	{
		WeaponButton.WeaponType last = WeaponButton.WeaponType.LastEnum;
		for (int i = 0; i < (int)WeaponButton.WeaponType.LastEnum; i++)
			if (IsHeld((WeaponButton.WeaponType)i))
				last = (WeaponButton.WeaponType)i;
		return last;
	}
	
	/// <summary>
	/// The accepted swap: the last type of the column goes back to the inventory and dropCount of
	/// the dragged type takes its slot.
	/// </summary>
	public void SwapModWindowItems(StoreWindowItemDragable item, int dropCount)
	{
		WeaponButton.WeaponType outType = GetLastHeldType();
		if (outType != WeaponButton.WeaponType.LastEnum)
			ReturnToInventory(outType);
		
		m_Item.IncrementCount(dropCount, m_WeaponSet, item.m_WeaponType);
		if (WeaponModWindowItem.IsTypeBinder(outType))
			ClearExcessEnhancersForCompound();
		UpdateItemPositions();
	}
	
	void ReturnToInventory(WeaponButton.WeaponType type)
	{
		int count = WeaponModWindowItem.GetEquippedCount(m_WeaponSet, type);
		m_Item.IncrementCount(-count, m_WeaponSet, type);
		WeaponButton.IncrementWeapon(type, count);
		StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip].DropItemForType(type, count);
	}
	
	/// <summary>
	/// After a binder leaves the set, enhancer types beyond the slots that remain go back to the
	/// inventory (the last ones first).
	/// </summary>
	public void ClearExcessEnhancersForCompound()
	{
		WeaponModWindow enhancers = mWeaponModWindows[(int)m_WeaponSet, (int)ModCategory.Enhancer];
		int slots = enhancers.SlotCount;
		int held = 0;
		for (int i = 0; i < (int)WeaponButton.WeaponType.LastEnum; i++)
		{
			if (enhancers.IsHeld((WeaponButton.WeaponType)i) && ++held > slots)
				enhancers.ReturnToInventory((WeaponButton.WeaponType)i);
		}
		enhancers.UpdateItemPositions();
		StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip].UpdateItemPositions();
	}
	
	/// <summary>
	/// Shows the counts of every column of this set again after a binder changed them.
	/// </summary>
	public void ApplyCounts()
	{
		for (int j = 0; j < mWeaponModWindows.GetLength(1); j++)
			mWeaponModWindows[(int)m_WeaponSet, j].UpdateItemPositions();
	}
	
	/// <summary>
	/// Fills the slots with the equipped types of this column in type order.
	/// </summary>
	public void UpdateItemPositions()
	{
		int slot = 0;
		for (int i = 0; i < (int)WeaponButton.WeaponType.LastEnum && slot < m_Item.m_SlotIcons.Length; i++)
		{
			if (IsHeld((WeaponButton.WeaponType)i))
				m_Item.SetSlot(slot++, (WeaponButton.WeaponType)i, WeaponModWindowItem.GetEquippedCount(m_WeaponSet, (WeaponButton.WeaponType)i));
		}
		for (; slot < m_Item.m_SlotIcons.Length; slot++)
			m_Item.SetSlot(slot, WeaponButton.WeaponType.LastEnum, 0);
	}
	
	public bool IsMouseInBounds()
	{
		Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
		return renderer.bounds.IntersectRay(ray);
	}
	
	/// <summary>
	/// Pressing a filled slot drags its item out, to the inventory or to another set.
	/// </summary>
	void Update()
	{
		if (Input.GetMouseButtonDown(0) && !InventoryHUD_BG.IsDialogShowing && !m_ItemCoverOverlay.m_DragableIcon.m_Dragging)
		{
			Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
			for (int i = 0; i < m_Item.m_SlotIcons.Length; i++)
			{
				if (m_Item.m_SlotTypes[i] != WeaponButton.WeaponType.LastEnum && m_Item.m_SlotIcons[i].bounds.IntersectRay(ray))
				{
					m_ItemCoverOverlay.m_DragableIcon.StartDraggingModItem(m_Item.m_SlotTypes[i], this);
					StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip].ToggleTargetHilite(true);
					break;
				}
			}
		}
	}
	
	void OnDestroy()
	{
		mWeaponModWindows[(int)m_WeaponSet, (int)m_ModCategory] = null;
	}
}
