/*
 * Runs the binder window in which the player fills a compound binder with enhancer items, one
 * window per BinderType, each registered in a static array indexed by its type. Show must run
 * before the rest, because it sets the target WeaponModWindow whose weapon set picks the row of
 * LevelManager.mPlayerInfo.m_WeaponModifiers that every count is read from and written to.
 * UpdateQuantities rebuilds m_Quantities, the ordered list of enhancer types held; icon slot i
 * shows the i-th entry of that list. IncrementEnhancer changes the stored count and refreshes the
 * list and icons. Clicking a filled icon starts a drag, and closing hands control back to the
 * target window.
 */
using UnityEngine;
using System.Collections.Generic;
using static SharedCode;

public class CompoundEnhancerWindow : MonoBehaviour
{

	/// <summary>
	/// Binder sizes; each value indexes mCompoundEnhancerWindows.
	/// </summary>
	public enum BinderType
	{
	    Dual,
		Tri,
		Quad,
		Quint,
		
		/// <summary>
		/// Sizes the static window array, so it must stay after the real binder types.
		/// </summary>
		Length // Keep last
	}
	
	/// <summary>
	/// Holds one enhancer type in the binder and its count. The count shown on icons is read again
	/// from the player data in GetCompoundDetails, not from m_Quantity.
	/// </summary>
	private class ItemQuantity
	{
		public int m_Quantity;
		public WeaponButton.WeaponType m_type;
		public ItemQuantity( int qty, WeaponButton.WeaponType type)
		{
			m_Quantity = qty;
			m_type = type;
		}
	}
	
	
	
	public BinderType m_BinderType;
	
	public Clickable3DObject m_CloseButton;
	
	public MeshRenderer[] m_CompoundIconMeshes;
	/// <summary>
	/// These three arrays run parallel to m_CompoundIconMeshes and are filled in Awake from each
	/// icon's own components or its children.
	/// </summary>
	TextMesh[] m_CompoundTextMeshes;
	AtlasSprite[] m_CompoundIconMeshAtlasSprites;
	AnimateVisibility[] m_TargetHiliteBorders;
	
	List<ItemQuantity> m_Quantities = new List<ItemQuantity>();
	
	/// <summary>
	/// How many binders of this window's kind the player owns, read in Show. It caps how many of
	/// each enhancer type the binder can take.
	/// </summary>
	int m_MaxQuantity = 0;
	
	public GameObject m_ModifierSetParent;
	
	[HideInInspector]
	public WeaponModWindow m_TargetWindow;
	
	StoreWindowItemDragable m_Sender;
	
	public AudioClip m_OpenBinderSound;
	public AudioClip m_CloseBinderSound;
	public AudioClip m_ItemAddedSound;
	public AudioClip m_ErrorSound;
	
	public ItemCoverOverlay m_ItemCoverOverlay;
	
	public string m_CameraTag;
	Camera m_Camera;
	
	/// <summary>
	/// One slot per binder type; Awake fills the slot for its own type, and a later window of the
	/// same type overwrites it.
	/// </summary>
	public static CompoundEnhancerWindow[] mCompoundEnhancerWindows = new CompoundEnhancerWindow[(int)BinderType.Length];
	private void Awake()
	{
		// OnDestroy sets the array to null, so it is made again here before registering.
		if (mCompoundEnhancerWindows == null)
		{
			mCompoundEnhancerWindows = new CompoundEnhancerWindow[(int)BinderType.Length];
		}
		
		mCompoundEnhancerWindows[(int)m_BinderType] = this;
		
		m_CloseButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_CloseButton_OnMouseUp);
		m_CompoundTextMeshes = new TextMesh[m_CompoundIconMeshes.Length];
		m_TargetHiliteBorders = new AnimateVisibility[m_CompoundIconMeshes.Length];
		m_CompoundIconMeshAtlasSprites = new AtlasSprite[m_CompoundIconMeshes.Length];
		for (int i = 0;i<m_CompoundIconMeshes.Length;i++)
		{
			m_CompoundTextMeshes[i] = m_CompoundIconMeshes[i].GetComponentInChildren<TextMesh>();
			m_TargetHiliteBorders[i] = m_CompoundIconMeshes[i].GetComponentInChildren<AnimateVisibility>();
			m_CompoundIconMeshAtlasSprites[i] = m_CompoundIconMeshes[i].GetComponent<AtlasSprite>();
		}
		
		SetCameraForTag( m_CameraTag ) ;
	}
	
	public void SetCameraForTag( string camerTag )
	{
		m_CameraTag = camerTag;
		
		// With no object carrying the tag, the first camera in Camera.allCameras is used for mouse
		// ray tests.
		GameObject outValue = GameObject.FindGameObjectWithTag( m_CameraTag ) ;
		if ( outValue == null )
		{
			m_Camera = Camera.allCameras[ 0 ];
		}
		else
		{
			m_Camera = outValue.GetComponent<Camera>( ) ;
		}
	}
	
	void OnDestroy()
	{
		mCompoundEnhancerWindows = null;
	}
	
	#region Sound
	public void AudioClip_OpenBinder()
	{
		if (m_OpenBinderSound != null && GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_OpenBinderSound, transform.position, GameOptions.SoundVolume);
		}
	}
	
	public void AudioClip_CloseBinder()
	{
		if (m_CloseBinderSound != null && GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_CloseBinderSound, transform.position, GameOptions.SoundVolume);
		}
	}
	
	public void AudioClip_ItemAdded()
	{
		if (m_ItemAddedSound != null && GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_ItemAddedSound, transform.position, GameOptions.SoundVolume);
		}
	}
	
	public void AudioClip_Error()
	{
		if (m_ErrorSound != null && GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_ErrorSound, transform.position, GameOptions.SoundVolume);
		}
	}
	#endregion
	
	public static void HideAll()
	{
		// Calls Hide on each entry of the registry.
		foreach (CompoundEnhancerWindow window in mCompoundEnhancerWindows)
		{
			window.Hide();		
		}
	}
	
	
	public static bool IsAnyActive
	{
		get { 
			// Checks each registered window in enum order and reports whether any is active.
			foreach (CompoundEnhancerWindow window in mCompoundEnhancerWindows)
			{
				if (window.gameObject.active == true)
				{
					return true;
				}
			}
			return false;
		}
	}
	
	
	public static CompoundEnhancerWindow ActiveWindow
	{
		get { 
			// Returns the first active window in enum order, or null when none is open.
			foreach (CompoundEnhancerWindow window in mCompoundEnhancerWindows)
			{
				if (window.gameObject.active == true)
				{
					return window;
				}
			}
			return null;
		}
	}
	
	public static CompoundEnhancerWindow GetWindowForType( BinderType type )
	{
		return mCompoundEnhancerWindows[ (int)type ] ;
	}
	
	void m_CloseButton_OnMouseUp (object sender, int fingerID)
	{
		// Closing hides this window first, then the target window applies the changed counts and
		// lays out its items again.
		Hide();
		
		AudioClip_CloseBinder();
		
		m_TargetWindow.ApplyCounts();
		
		m_TargetWindow.UpdateItemPositions();
	}
	
	// Use this for initialization
	void Start ()
	{
		HideTargetHitlite();
	}
	
	/// <summary>
	/// Turns off the border's renderer and sets whether its AnimateVisibility component runs; a
	/// slot with no border component is skipped.
	/// </summary>
	public void ToggleTargetHilite( int index, bool show )
	{
		if (m_TargetHiliteBorders[index] != null)
		{
			m_TargetHiliteBorders[index].renderer.enabled = false;
			m_TargetHiliteBorders[index].enabled = show;
		}		
	}
	
	public void HideTargetHitlite()
	{
		
		for (int i = 0;i<m_CompoundIconMeshes.Length;i++)
		{
			ToggleTargetHilite(i, false);
		}
	}
	
	public static void HideTargetHitlite_All()
	{
		
		foreach (CompoundEnhancerWindow bindWindow in mCompoundEnhancerWindows)
		{
			bindWindow.HideTargetHitlite();
		}
	}
	
	void Update()
	{
		// On a left click, only the first icon under the cursor is tested; the loop stops there
		// even if that slot is empty, and a drag starts only when the slot holds a compound.
		if (Input.GetMouseButtonDown(0))
		{
			
			WeaponButton.WeaponType type;
			int quantity = 0;
			for (int i = 0;i<m_CompoundIconMeshes.Length;i++)
			{
				if (IsMouseInBounds_Icon( i))
				{
					if (GetCompoundDetails( i, out type, out quantity) == true)
					{
						StartDrag(type, quantity);
					}
					break;
				}
			}
		}
	}
	
	public void UpdateQuantities()
	{
		WeaponButton.WeaponType type;
		
		// Walks every weapon type column and keeps only enhancers that are not binders. Types with
		// a count above zero are added or updated; types at zero are removed. New types go to the
		// end of the list, and a removal moves later icon slots up by one.
		for (int i = 0;i<LevelManager.mPlayerInfo.m_WeaponModifiers.GetLength(1);i++)
		{
			type = (WeaponButton.WeaponType)i;
			if (WeaponModWindowItem.IsTypeBinder(type) == false
				&& WeaponModWindowItem.GetCategoryForType(type) == WeaponModWindow.ModCategory.Enhancer)
			{
				ItemQuantity outQuantityItem = GetQuantity(type);
				if (LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, i] > 0)
				{
					if (outQuantityItem != null)
					{
						outQuantityItem.m_Quantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, i];
					}
					else
					{
						m_Quantities.Add(new ItemQuantity(LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, i], type));
					}
				}
				else if (outQuantityItem != null)
				{
					m_Quantities.Remove(outQuantityItem);
				}
			}
		}
	}
	
	public void Show( WeaponModWindow targetWindow , StoreWindowItemDragable sender)
	{
		// The target window is set before UpdateQuantities, which reads its weapon set.
		m_TargetWindow = targetWindow;
		AudioClip_OpenBinder();
		UpdateQuantities();
		
		m_Sender = sender;
		
		// Must be set before UpdateCompoundIcons, which uses it as the limit shown on each icon.
		m_MaxQuantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)GetWeaponTypeForBindType( m_BinderType )];
		
		// The inventory Done control is off while the binder is open; Hide turns it back on.
		InventoryHUD_BG.mSelf.m_Done.enabled = false;
		gameObject.SetActive(true);
		
		m_ModifierSetParent.SetActive(false);

		HideTargetHitlite();
		
		UpdateCompoundIcons();
	}
	
	public static WeaponButton.WeaponType GetWeaponTypeForBindType( BinderType type )
	{
		switch ( type )
		{
		case BinderType.Dual:		return WeaponButton.WeaponType.Enhancer_Compound_Double;
		case BinderType.Tri:		return WeaponButton.WeaponType.Enhancer_Compound_Tri;
		case BinderType.Quad:		return WeaponButton.WeaponType.Enhancer_Compound_Quad;
		case BinderType.Quint:		return WeaponButton.WeaponType.Enhancer_Compound_Quint;
		// Unknown values fall back to the double compound, as GetBindTypeWeaponType falls back to
		// Dual.
		default: return WeaponButton.WeaponType.Enhancer_Compound_Double;
		}
	}
	
	public WeaponButton.WeaponType WeaponType
	{
		get { return GetWeaponTypeForBindType( m_BinderType ); }
	}
	
	public static BinderType GetBindTypeWeaponType( WeaponButton.WeaponType type )
	{
		switch ( type )
		{
		case WeaponButton.WeaponType.Enhancer_Compound_Double:		return BinderType.Dual;
		case WeaponButton.WeaponType.Enhancer_Compound_Tri:			return BinderType.Tri;
		case WeaponButton.WeaponType.Enhancer_Compound_Quad:		return BinderType.Quad;
		case WeaponButton.WeaponType.Enhancer_Compound_Quint:		return BinderType.Quint;
		default: return BinderType.Dual;
		}
	}
	
	/// <summary>
	/// How many distinct enhancer types one binder holds; Length or unknown values give 0.
	/// </summary>
	public int MaxTypes
	{
		get
		{
			
			switch (m_BinderType)
			{
			case BinderType.Dual:	return 2;
			case BinderType.Tri:	return 3;
			case BinderType.Quad:	return 4;
			case BinderType.Quint:	return 5;
			default:				return 0;
			}
		}
	}
	
	public bool IncrementEnhancer(WeaponButton.WeaponType type, int dropCount)
	{
		// A full binder refuses a new type, but it still accepts more of a held type and removals,
		// which use a negative dropCount.
		if (m_Quantities.Count == MaxTypes
			&& GetQuantity(type) == null
			&& dropCount > 0)
		{
			
			AudioClip_Error();
			EventCaption.mSelf.Show( "BINDER IS FULL, REMOVE ITEMS TO CHANGE TYPE", Color.red );
			
			return false;
		}
		bool outValue = false;
		
		int quanityAfterDrag = 0; 
		
		// The count after the drop must fit both limits. Example: with 3 binders owned, 2 of a
		// type held and a drop of 1, the result 3 is accepted only if the type's own maximum is at
		// least 3.
		quanityAfterDrag = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)type] + dropCount;
		
		if (m_MaxQuantity >= quanityAfterDrag &&
			UniversalProjectile.GetMaxQuantity( type ) >= quanityAfterDrag)
		{
			outValue = true;
			LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)type] += dropCount;
			
			// Removing more than is held stops the count at zero instead of going negative.
			if (LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)type] < 0)
			{
				LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)type] = 0;
			}
			UpdateQuantities();
		}
		else
		{
			AudioClip_Error();
			EventCaption.mSelf.Show( "STACK LIMIT REACHED", Color.red );
		}
		
		// Icons are refreshed whether the change went through or not.
		UpdateCompoundIcons();
		
		
		if (outValue && dropCount > 0)
		{
			AudioClip_ItemAdded();
		}
		
		return outValue;
	}
	
	
	public void UpdateCompoundIcons()
	{
		WeaponButton.WeaponType type;
		int quantity = 0;
		
		for (int i = 0;i<m_CompoundIconMeshes.Length;i++)
		{
			m_CompoundIconMeshes[i].renderer.enabled = false;
			
			
			quantity = 0;
			if (GetCompoundDetails(i, out type, out quantity) == true)
			{
				m_CompoundIconMeshes[i].enabled = true;
				
				m_CompoundIconMeshAtlasSprites[ i ].ApplyMesh( Atlas_WeaponIcons.GetSpriteNameString( WeaponButton.GetSpriteNameEnumForType( type )) );
								
				
				
				// Shows the count over the smaller of the type's maximum and the binders owned.
				// Example: 2 held, type maximum 5 and 3 binders give "2/3".
				m_CompoundTextMeshes[i].text = quantity + "/" + (UniversalProjectile.GetMaxQuantity(type) < m_MaxQuantity? UniversalProjectile.GetMaxQuantity(type).ToString() : m_MaxQuantity.ToString());
			}
			else
			{
				// An empty slot shows zero over the binders owned, such as "0/3".
				m_CompoundTextMeshes[i].text = quantity + "/" + m_MaxQuantity;
			}
		}
	}
	
	public void HiliteAvailableSlots( WeaponButton.WeaponType typeDragging )
	{
		WeaponButton.WeaponType type;
		int quantity = 0;
		
		for (int i = 0;i<m_CompoundIconMeshes.Length;i++)
		{
			if (GetCompoundDetails(i, out type, out quantity) == true)
			{
				// A filled slot lights only for the same type while it is under the type's own
				// maximum. Empty slots always light.
				if (quantity < UniversalProjectile.GetMaxQuantity(type) && type == typeDragging)
				{
					ToggleTargetHilite(i , true);
				}
			}
			else
			{
				ToggleTargetHilite(i , true);
			}
		}
	}
	
	ItemQuantity GetQuantity(WeaponButton.WeaponType type)
	{
		for (int i = 0;i<m_Quantities.Count;i++)
		{
			if (m_Quantities[i].m_type == type)
			{
				return m_Quantities[i];
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// Returns the list entry at index, or null when index is outside the list.
	/// </summary>
	ItemQuantity GetQuantityForIndex(int index)
	{
		
		for (int i = 0;i<m_Quantities.Count;i++)
		{
			if (i == index)
			{
				return m_Quantities[i];
			}
		}
		return null;
	}
	
	// Returns true is item is present
	public bool GetCompoundDetails( int index, out WeaponButton.WeaponType type, out int quantity )
	{
		type = WeaponButton.WeaponType.LastEnum;
		quantity  = 0;
		
		// No quantity in the target window so return false;
		if ( LevelManager.mPlayerInfo.m_WeaponModifiers[ (int)m_TargetWindow.m_WeaponSet, (int)GetWeaponTypeForBindType( m_BinderType ) ] <= 0 ||
			m_Quantities.Count <= 0)
		{
			return false;
		}
		
		ItemQuantity outQuantityItem = GetQuantityForIndex( index );
		
		if (outQuantityItem != null)
		{
			type = outQuantityItem.m_type;
			
			quantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)type];
			
			return true;
		}
		
		return false;
	}
	
	public void Hide()
	{
		HideTargetHitlite();
		
		m_ModifierSetParent.SetActive(true);
		
		gameObject.SetActive(false);
		InventoryHUD_BG.mSelf.m_Done.enabled = true;
	}
	
	public bool IsMouseInBounds_Icon( int index )
	{
		Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
		
		Bounds bounds = m_CompoundIconMeshes[index].bounds;
		
		return bounds.IntersectRay(ray);
	}
	
	public void StartDrag( WeaponButton.WeaponType type, int quantity )
	{
		// No drag starts while the quantity slider or help dialog is open, or while a drag is
		// already running.
		if (QuantitySlider.mSelf.gameObject.active | HelpDialog.mSelf.gameObject.active)
		{
			return;
		}
		
		if (m_ItemCoverOverlay.m_DragableIcon.m_Dragging == false && quantity > 0)
		{
			m_ItemCoverOverlay.m_DragableIcon.StartDraggingModItem( type, m_TargetWindow );
			
			// Highlights the drop target, the equip window, while the drag runs.
			StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip].ToggleTargetHilite( true );
		}
	}
	
}
