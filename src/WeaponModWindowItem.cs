using UnityEngine;

/// <summary>
/// The slots of one WeaponModWindow: an icon per slot with its count below it, plus the tables
/// that say which mod category each weapon type is equipped in.
/// </summary>
public class WeaponModWindowItem : MonoBehaviour
{
	/// <summary>
	/// One icon per slot, each with an AtlasSprite and a child TextMesh for the count.
	/// </summary>
	public MeshRenderer[] m_SlotIcons;
	
	/// <summary>
	/// The type shown in each slot; LastEnum marks an empty slot.
	/// </summary>
	[HideInInspector]
	public WeaponButton.WeaponType[] m_SlotTypes;
	
	AtlasSprite[] m_AtlasSprites;
	TextMesh[] m_CountTexts;
	
	void Awake()
	{
		m_SlotTypes = new WeaponButton.WeaponType[m_SlotIcons.Length];
		m_AtlasSprites = new AtlasSprite[m_SlotIcons.Length];
		m_CountTexts = new TextMesh[m_SlotIcons.Length];
		for (int i = 0; i < m_SlotIcons.Length; i++)
		{
			m_SlotTypes[i] = WeaponButton.WeaponType.LastEnum;
			m_AtlasSprites[i] = m_SlotIcons[i].GetComponent<AtlasSprite>();
			m_CountTexts[i] = m_SlotIcons[i].GetComponentInChildren<TextMesh>();
		}
	}
	
	public void SetSlot(int index, WeaponButton.WeaponType type, int quantity)
	{
		m_SlotTypes[index] = type;
		bool filled = type != WeaponButton.WeaponType.LastEnum;
		if (filled)
			m_AtlasSprites[index].ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(WeaponButton.GetSpriteNameEnumForType(type)));
		m_SlotIcons[index].enabled = filled;
		m_CountTexts[index].text = filled ? "x " + quantity : "";
	}
	
	/// <summary>
	/// Adds to the equipped count of the type in the set; counts are clamped at zero.
	/// </summary>
	public void IncrementCount(int amount, WeaponModWindow.WeaponSet set, WeaponButton.WeaponType type)
	{
		LevelManager.mPlayerInfo.m_WeaponModifiers[(int)set, (int)type] += amount;
		if (LevelManager.mPlayerInfo.m_WeaponModifiers[(int)set, (int)type] < 0)
			LevelManager.mPlayerInfo.m_WeaponModifiers[(int)set, (int)type] = 0;
	}
	
	public static int GetEquippedCount(WeaponModWindow.WeaponSet set, WeaponButton.WeaponType type)
	{
		return LevelManager.mPlayerInfo.m_WeaponModifiers[(int)set, (int)type];
	}
	
	public static bool IsTypeBinder(WeaponButton.WeaponType type)
	{
		switch (type)
		{
			case WeaponButton.WeaponType.Enhancer_Compound_Double:
			case WeaponButton.WeaponType.Enhancer_Compound_Tri:
			case WeaponButton.WeaponType.Enhancer_Compound_Quad:
			case WeaponButton.WeaponType.Enhancer_Compound_Quint:
				return true;
			default:
				return false;
		}
	}
	
	/// <summary>
	/// The column a type is equipped in; single-use items get Length, they are never equipped.
	/// </summary>
	public static WeaponModWindow.ModCategory GetCategoryForType(WeaponButton.WeaponType type)
	{
		if (IsTypeBinder(type))
			return WeaponModWindow.ModCategory.Binder;
		
		switch (StoreWindowItem.GetSubCategoryForType(type))
		{
			case StoreWindow.StoreItemSubCategory.Weapon:
				return WeaponModWindow.ModCategory.Warhead;
			case StoreWindow.StoreItemSubCategory.Booster:
				return WeaponModWindow.ModCategory.Booster;
			case StoreWindow.StoreItemSubCategory.Special:
				return WeaponModWindow.ModCategory.Special;
			case StoreWindow.StoreItemSubCategory.Enhancer:
				// Useable_Decoy is missing from the single-use list there and falls to Enhancer.
				if (type == WeaponButton.WeaponType.Useable_Decoy)
					return WeaponModWindow.ModCategory.Length;
				return WeaponModWindow.ModCategory.Enhancer;
			default:
				return WeaponModWindow.ModCategory.Length;
		}
	}
}
