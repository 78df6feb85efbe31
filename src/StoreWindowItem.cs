/*
 * Shows one store entry for a single weapon type, with its icon, type label, title, details, count
 * and price, and starts a drag when it is clicked. SetType picks the icon and label, and derives
 * the sub-category through the same mapping that GetSubCategoryForType gives to other callers.
 * SetWindowAction should run before SetPrice and ToggleRenderers, because both read m_WindowAction
 * to decide what the price and count show. Update and IsMouseInBounds cast that action to an index
 * into StoreWindow.mStoreWindows, so a click is handed to the owning window's StartDrag with this
 * item's type.
 */
using UnityEngine;

public class StoreWindowItem : MonoBehaviour
{
	[HideInInspector]
	public WeaponButton.WeaponType m_WeaponType;
	
	[HideInInspector]
	public int m_Quantity;

	[HideInInspector]
	public int m_Price;
	
	[HideInInspector]
	public Transform m_Transform;
	
	public MeshRenderer m_BackgroundMesh;
	
	[HideInInspector]
	public bool m_IsCompound;

	public TextMesh m_CountText;
	public TextMesh m_PriceText;
	public TextMesh m_TitleText;
	public TextMesh m_TypeText;
	public TextMesh m_DetailText;
	public MeshRenderer m_IconMesh;
	private AtlasSprite m_IconMeshAtlasSprite;

	/// <summary>
	/// Tag of the camera used to cast mouse rays; Awake resolves it through SetCameraForTag, and
	/// SetCameraForTag can resolve it again later.
	/// </summary>
	public string m_CameraTag;
	private Camera m_Camera;

	
	
	[HideInInspector]
	public StoreWindow.StoreItemSubCategory m_SubCategory;
	
	/// <summary>
	/// Picks the owning window in StoreWindow.mStoreWindows by its integer value, and decides
	/// whether the price and count are shown; it stays at the enum's zero value until
	/// SetWindowAction runs.
	/// </summary>
	private StoreWindow.WindowAction m_WindowAction;

	public delegate void OnMouseUp_EventHandler(object sender);
	public event OnMouseUp_EventHandler OnMouseUp;
	

	void Awake()
	{
		m_Transform = transform;
		// The sprite is cached once here so that SetType can swap the icon without looking up the
		// component each time.
		m_IconMeshAtlasSprite = m_IconMesh.GetComponent<AtlasSprite>();
		SetCameraForTag( m_CameraTag );
	}

	public void SetCameraForTag( string camerTag )
	{
		m_CameraTag = camerTag;
		
		GameObject go = GameObject.FindGameObjectWithTag( m_CameraTag );
		// When no object carries the tag, the first camera in Camera.allCameras is used instead.
		if( go == null )
			m_Camera = Camera.allCameras[0];
		else
			m_Camera = go.GetComponent< Camera >();
	}
	
	void Start ()
	{
		
	}
	
	public void SetWindowAction( StoreWindow.WindowAction action )
	{
		m_WindowAction = action;
		
		// Equip entries never show a price; ToggleRenderers also skips the price text for Equip,
		// so it stays hidden after show/hide cycles.
		if( m_WindowAction == StoreWindow.WindowAction.Equip )
		{
			m_PriceText.renderer.enabled = false;
		}
	}

	public void SetType( WeaponButton.WeaponType type )
	{
		m_WeaponType = type;
		
		// The type maps to a sprite-name enum, then to the atlas string that is applied to the
		// icon mesh.
		m_IconMeshAtlasSprite.ApplyMesh( Atlas_WeaponIcons.GetSpriteNameString( WeaponButton.GetSpriteNameEnumForType( m_WeaponType ) ) );
		
		m_SubCategory = GetSubCategoryForType( type );
		switch (type)
		{
			case WeaponButton.WeaponType.Useable_Nuke:
			case WeaponButton.WeaponType.Useable_ArmorShield:
			case WeaponButton.WeaponType.Useable_HealthPack:
			case WeaponButton.WeaponType.Useable_ReflectionShield:
			case WeaponButton.WeaponType.Useable_InvincibilityShield:
			case WeaponButton.WeaponType.Useable_CorkscrewMissile:
			case WeaponButton.WeaponType.Useable_Gunner:
				m_TypeText.text = "SINGLE USE";
				break;
			case WeaponButton.WeaponType.Warhead_Cannon_Standard:
			case WeaponButton.WeaponType.Warhead_Missile_Standard:
			case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
			case WeaponButton.WeaponType.Warhead_Cannon_Laser:
			case WeaponButton.WeaponType.Warhead_Missile_Plasma:
			case WeaponButton.WeaponType.Warhead_Cannon_Photon:
				m_TypeText.text = "WEAPON";
				break;
			// Only these compound enhancer types set m_IsCompound; every other type leaves its
			// current value unchanged.
			case WeaponButton.WeaponType.Enhancer_Compound_Double:
			case WeaponButton.WeaponType.Enhancer_Compound_Tri:
			case WeaponButton.WeaponType.Enhancer_Compound_Quad:
			case WeaponButton.WeaponType.Enhancer_Compound_Quint:
				m_TypeText.text = "ENHANCER";
				m_IsCompound = true;
				break;
			case WeaponButton.WeaponType.Booster_Damage:
			case WeaponButton.WeaponType.Booster_Resistance:
			case WeaponButton.WeaponType.Booster_Shield:
			case WeaponButton.WeaponType.Booster_Turret:
			case WeaponButton.WeaponType.Booster_Aptitude:
			case WeaponButton.WeaponType.Booster_Fortune:
				m_TypeText.text = "BOOSTER";
				break;
			case WeaponButton.WeaponType.Special_GoldShield:
				m_TypeText.text = "SPECIAL";
				break;
			// Unlisted types are labelled as enhancers, which matches the Enhancer default in
			// GetSubCategoryForType.
			default:
				m_TypeText.text = "ENHANCER";
				break;
		}
	}
	
	public static StoreWindow.StoreItemSubCategory GetSubCategoryForType( WeaponButton.WeaponType type )
	{
		switch (type)
		{
			case WeaponButton.WeaponType.Useable_Nuke:
			case WeaponButton.WeaponType.Useable_ArmorShield:
			case WeaponButton.WeaponType.Useable_HealthPack:
			case WeaponButton.WeaponType.Useable_ReflectionShield:
			case WeaponButton.WeaponType.Useable_InvincibilityShield:
			case WeaponButton.WeaponType.Useable_CorkscrewMissile:
			case WeaponButton.WeaponType.Useable_Gunner:
				return StoreWindow.StoreItemSubCategory.Single_Use;

			case WeaponButton.WeaponType.Warhead_Cannon_Standard:
			case WeaponButton.WeaponType.Warhead_Missile_Standard:
			case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
			case WeaponButton.WeaponType.Warhead_Cannon_Laser:
			case WeaponButton.WeaponType.Warhead_Missile_Plasma:
			case WeaponButton.WeaponType.Warhead_Cannon_Photon:
				return StoreWindow.StoreItemSubCategory.Weapon;

			case WeaponButton.WeaponType.Booster_Damage:
			case WeaponButton.WeaponType.Booster_Resistance:
			case WeaponButton.WeaponType.Booster_Shield:
			case WeaponButton.WeaponType.Booster_Turret:
			case WeaponButton.WeaponType.Booster_Aptitude:
			case WeaponButton.WeaponType.Booster_Fortune:
				return StoreWindow.StoreItemSubCategory.Booster;

			case WeaponButton.WeaponType.Special_GoldShield:
				return StoreWindow.StoreItemSubCategory.Special;

			default:
				return StoreWindow.StoreItemSubCategory.Enhancer;
		}
	}
	
	public void SetTitle( string title )
	{
		m_TitleText.text = title;
	}
	
	public void SetDetails( string details )
	{
		m_DetailText.text = details;
	}

	void RemoveNegatives()
	{
		// Clamps the count at zero, e.g. a count of 2 with IncrementCount(-3) gives -1, which
		// becomes 0 and shows "x 0".
		if ( m_Quantity < 0 )
		{
			m_Quantity = 0;
		}
	}
	
	public void SetCount( int quantity )
	{
		m_Quantity = quantity;
		RemoveNegatives();
		m_CountText.text = "x " + m_Quantity;
	}
	
	public void IncrementCount( int amountToAdd )
	{
		m_Quantity += amountToAdd;
		RemoveNegatives();
		m_CountText.text = "x " + m_Quantity;
	}
	
	public void SetPrice( int price )
	{
		m_Price = price;
		switch ( m_WindowAction )
		{
		case StoreWindow.WindowAction.Buy:
			// Even in the Buy window, items whose mod category is Special show "Not for Sale"
			// instead of a price.
			if(WeaponModWindowItem.GetCategoryForType( m_WeaponType ) == WeaponModWindow.ModCategory.Special)
			{
				m_PriceText.text = "Not for Sale";
			}
			else
			{
				// "C0" formats as currency with no decimals in the current culture, e.g. 1500
				// shows as "$1,500" under en-US.
				m_PriceText.text = "" + m_Price.ToString("C0");
			}
			
			break;
		case StoreWindow.WindowAction.Sell:
			m_PriceText.text = "" + m_Price.ToString("C0");
			break;
		}
	}

	void Update ()
	{
	
		// The drag starts on the frame the left button goes down; the drag icon then follows the
		// mouse and handles the release.
		if ( Input.GetMouseButtonDown( 0 ) && IsMouseInBounds() )
		{
			StoreWindow.mStoreWindows[ (int)m_WindowAction ].StartDrag( m_WeaponType );
		}
		

	}
	
	public bool IsMouseInBounds()
	{
		Ray ray = m_Camera.ScreenPointToRay (Input.mousePosition);
		Bounds bb = m_BackgroundMesh.bounds;
		// Tests the mouse ray against the background's world bounds and also against the owning
		// window, so a press on part of an entry lying outside its window's area starts no drag.
		return bb.IntersectRay(ray) && StoreWindow.mStoreWindows[ (int)m_WindowAction ].IsMouseInBounds();
	}

	public void ToggleRenderers( bool Show )
	{
		m_IconMesh.enabled = Show;
		m_BackgroundMesh.enabled = Show;
		m_TitleText.renderer.enabled = Show;
		// Buy entries keep their count hidden even when shown.
		m_CountText.renderer.enabled = ( m_WindowAction != StoreWindow.WindowAction.Buy ) && Show;
		m_DetailText.renderer.enabled = Show;
		m_TypeText.renderer.enabled = Show;
		// Disabling the component stops Update, so a hidden entry cannot start drags.
		this.enabled = Show;
		
		if(m_WindowAction != StoreWindow.WindowAction.Equip)
		{
			m_PriceText.renderer.enabled = Show;
		}
	}
}
