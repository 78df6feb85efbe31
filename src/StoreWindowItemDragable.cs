/*
 * Provides the floating icon that follows the mouse while a store or mod item is dragged, and
 * carries out the transfer when the item is dropped. StartDraggingStoreItem or
 * StartDraggingModItem loads the type, price and source window, and PositionToMouse then keeps the
 * icon under the cursor every frame. When the button is released and the quantity slider does not
 * cover the icon, Update ends the drag, raises OnMouseUp and hides the icon. CompleteDrop takes
 * the target and a count and branches on the kind of source window and its action: buy, sell,
 * equip into mod slots or a compound binder, unequip, or move between weapon sets. Each instance
 * registers in a static array of seven slots, which backs IsDragging.
 */
using UnityEngine;

[RequireComponent( typeof( MeshRenderer ) )]
public class StoreWindowItemDragable : MonoBehaviour
{
	/// <summary>
	/// Each instance claims the first free slot in Start; if all seven are taken, further instances
	/// are not registered and IsDragging ignores them.
	/// </summary>
	static StoreWindowItemDragable[] mStoreWindowItemDragables = new StoreWindowItemDragable[ 7 ];
	
	[HideInInspector]
	public WeaponButton.WeaponType m_WeaponType = new WeaponButton.WeaponType();
	
	[HideInInspector]
	public bool m_Dragging = false;

	[HideInInspector]
	public int m_Price;
	
	[HideInInspector]
	public Transform m_Transform;
	
	MeshRenderer m_IconMesh;
	
	/// <summary>
	/// Set in Start to a quarter of the icon's bounds, with z zeroed and y negated; PositionToMouse
	/// subtracts it from the mouse point. For example, a size of (2,2,0) gives (0.5,-0.5,0), which
	/// places the icon 0.5 lower in x and 0.5 higher in y than the cursor point.
	/// </summary>
	Vector3 m_PositionOffset;

	public float m_OffsetScale = 1.0f;
	
	public AudioClip m_BuySound;
	public AudioClip m_SellSound;
	public AudioClip m_ErrorSound;
	/// <summary>
	/// Holds either a StoreWindow or a WeaponModWindow; CompleteDrop branches on its runtime type
	/// and ignores drops onto this same object.
	/// </summary>
	public System.Object m_SourceWindow;
	
	MeshRenderer m_MeshRenderer;
	
	AtlasSprite m_AtlasSprite;

	[HideInInspector]
	public WeaponButton.WeaponType m_Compound1WeaponType = WeaponButton.WeaponType.LastEnum;
	[HideInInspector]
	public WeaponButton.WeaponType m_Compound2WeaponType = WeaponButton.WeaponType.LastEnum;
	public MeshRenderer m_CompoundIconMesh1;
	public MeshRenderer m_CompoundIconMesh2;
	public AtlasSprite m_CompoundIconMeshAtlasSprite1;
	public AtlasSprite m_CompoundIconMeshAtlasSprite2;

	public string m_CameraTag;
	private Camera m_Camera;
	
	[HideInInspector]
	public StoreWindowItem m_SourceStoreWindowItem;

	public delegate void OnMouseUp_EventHandler(StoreWindowItemDragable sender);
	/// <summary>
	/// Raised from Update when the drag ends, so that receivers can decide the drop target and call
	/// CompleteDrop.
	/// </summary>
	public event OnMouseUp_EventHandler OnMouseUp;
	
	void Awake()
	{
		SetCameraForTag( m_CameraTag );
	}	

	public void SetCameraForTag( string camerTag )
	{
		m_CameraTag = camerTag;
		
		GameObject go = GameObject.FindGameObjectWithTag( m_CameraTag );
		if( go == null )
			m_Camera = Camera.allCameras[0];
		else
			m_Camera = go.GetComponent< Camera >();
	}

	// Use this for initialization
	void Start ()
	{
		m_MeshRenderer = GetComponent<MeshRenderer>();
		m_AtlasSprite = GetComponent< AtlasSprite >();
		m_Transform = transform;
		// The offset comes from the renderer's bounds before the renderer is hidden on the
		// following lines.
		m_PositionOffset = m_MeshRenderer.bounds.size * 0.25f;
		m_PositionOffset.z = 0;
		m_PositionOffset.y *= -1.0f;
		
		
		// The icons stay hidden until SetType or SetCompoundTypes enables them at the start of a
		// drag.
		m_MeshRenderer.enabled = false;
		m_CompoundIconMesh1.enabled = false;
		m_CompoundIconMesh2.enabled = false;

		// These lookups replace whatever sprites were assigned in the inspector with the
		// components found on the two compound meshes.
		m_CompoundIconMeshAtlasSprite1 = m_CompoundIconMesh1.GetComponent< AtlasSprite >();
		m_CompoundIconMeshAtlasSprite2 = m_CompoundIconMesh2.GetComponent< AtlasSprite >();

		for ( int i = 0; i < mStoreWindowItemDragables.Length; ++i )
		{
			if ( mStoreWindowItemDragables[ i ] == null )
			{
				mStoreWindowItemDragables[ i ] = this;
				break;
			}
		}
	}
	
	public void Audio_PlayBuy()
	{
		// Nothing plays when the clip is unset or sound is turned off; otherwise the clip plays at
		// the icon's position at the option volume, and the two methods below follow the same
		// pattern.
		if( m_BuySound == null || ! SharedCode.GameOptions.mSoundOn )
			return;
		AudioSource.PlayClipAtPoint(m_BuySound, m_Transform.position, SharedCode.GameOptions.SoundVolume);
	}
	
	public void Audio_PlaySell()
	{
		if( m_SellSound == null || ! SharedCode.GameOptions.mSoundOn )
			return;
		AudioSource.PlayClipAtPoint(m_SellSound, m_Transform.position, SharedCode.GameOptions.SoundVolume);
	}
	
	public void Audio_PlayError()
	{
		if( m_ErrorSound == null || ! SharedCode.GameOptions.mSoundOn )
			return;
		AudioSource.PlayClipAtPoint(m_ErrorSound, m_Transform.position, SharedCode.GameOptions.SoundVolume);
	}
	
	public static bool IsDragging
	{
		get
		{
			// True as soon as any registered instance is mid-drag; empty slots are skipped.
			for ( int i = 0; i < mStoreWindowItemDragables.Length; ++i )
				if ( mStoreWindowItemDragables[ i ] != null && 
					 mStoreWindowItemDragables[ i ].m_Dragging )
					return true;
			
			return false;
		}
	}

	public void SetType( WeaponButton.WeaponType type )
	{
		// Shows the main icon and hides both compound icons, so SetCompoundTypes must come after
		// SetType for compound icons to appear.
		m_MeshRenderer.enabled = true;
		m_WeaponType = type;
		m_AtlasSprite.ApplyMesh( Atlas_WeaponIcons.GetSpriteNameString( WeaponButton.GetSpriteNameEnumForType( m_WeaponType ) ) );
		m_CompoundIconMesh1.enabled = false;
		m_CompoundIconMesh2.enabled = false;
	}
	
	public void SetCompoundTypes( WeaponButton.WeaponType type1, WeaponButton.WeaponType type2 )
	{
		m_Compound1WeaponType = type1;
		m_Compound2WeaponType = type2;
		
		m_CompoundIconMesh1.enabled = ( type1 != WeaponButton.WeaponType.LastEnum );
		if ( m_CompoundIconMesh1.enabled )
		{
			m_CompoundIconMeshAtlasSprite1.ApplyMesh( Atlas_WeaponIcons.GetSpriteNameString( WeaponButton.GetSpriteNameEnumForType( type1 ) ) );
		}
		
		m_CompoundIconMesh2.enabled = ( type2 != WeaponButton.WeaponType.LastEnum );
		if ( m_CompoundIconMesh2.enabled )
		{
			m_CompoundIconMeshAtlasSprite2.ApplyMesh( Atlas_WeaponIcons.GetSpriteNameString( WeaponButton.GetSpriteNameEnumForType( type2 ) ) );
		}
	}
	
	public void StartDraggingStoreItem( StoreWindowItem item, System.Object sourceWindow )
	{
		m_SourceStoreWindowItem = item;
		// Positioning needs m_Transform, which Start sets; before Start, PositionToMouse does
		// nothing.
		PositionToMouse();
		SetType( item.m_WeaponType );
		// The price is copied at drag start, so a later buy or sell charges this value times the
		// drop count.
		m_Price = item.m_Price;
		m_Dragging = true;
		m_SourceWindow = sourceWindow;
	}
	
	public void StartDraggingModItem( WeaponButton.WeaponType type, System.Object sourceWindow )
	{
		// m_Price keeps its value from the previous drag; the WeaponModWindow branches of
		// CompleteDrop do not read it.
		m_SourceStoreWindowItem = null;
		PositionToMouse();
		SetType( type );
		m_Dragging = true;
		m_SourceWindow = sourceWindow;
	}

	void Update()
	{
		// While the quantity slider covers the icon, a release does not end the drag and the icon
		// keeps following the mouse.
		if (m_Dragging && Input.GetMouseButton(0) == false && IsCovered() == false) 
		{
			// m_Dragging is cleared before the event is raised, so IsDragging already reads false
			// inside the handlers.
			m_Dragging = false;
			
			if ( OnMouseUp != null )
				OnMouseUp( this );

			Hide();
		}
		
		if( m_Dragging )
		{
			PositionToMouse();
		}
	}
	
	public void Hide()
	{
		// Hiding also clears the target highlights of the store, compound enhancer and mod
		// windows.
		StoreWindow.HideTargetHitlite();
		CompoundEnhancerWindow.HideTargetHitlite_All();
		WeaponModWindow.HideTargetHitlite();
		m_MeshRenderer.enabled = false;
		m_CompoundIconMesh1.enabled = false;
		m_CompoundIconMesh2.enabled = false;
	}
	
	public bool IsCovered()
	{
		// Covered means the inventory overlay and quantity slider are both active and the slider
		// is nearer to the camera than this icon.
		if ( InventoryOverlay.mSelf.gameObject.active &&
				 QuantitySlider.mSelf.gameObject.active &&
				 Vector3.Distance( QuantitySlider.mSelf.gameObject.transform.position, m_Camera.transform.position ) < 
					Vector3.Distance( transform.position, m_Camera.transform.position) 
				 )
			return true;
		else
			return false;
	}
	
	void PositionToMouse()
	{
		if (m_Transform != null) 
		{
			// The icon's current screen depth is kept and only x and y are replaced with the mouse
			// position, so the icon moves in its own plane.
			Vector3 position = m_Camera.WorldToScreenPoint( m_Transform.position );
			position.x = Input.mousePosition.x;
			position.y = Input.mousePosition.y;
			position = m_Camera.ScreenToWorldPoint( position );
			m_Transform.position = position - m_PositionOffset;
		}
	}
	
	public void CompleteDrop( object target, int dropCount )
	{
		// A drop onto the window the drag came from does nothing.
		if( object.Equals( m_SourceWindow, target ) )
			return;
		
		if( m_SourceWindow is StoreWindow )
		{
			StoreWindow sourceStoreWindow = m_SourceWindow as StoreWindow;
			
			switch ( sourceStoreWindow.m_WindowAction )
			{
			case StoreWindow.WindowAction.Buy:
				// Buying needs enough gold for the whole count, e.g. a price of 150 with a drop
				// count of 3 needs at least 450 gold.
				if ( LevelManager.mPlayerInfo.m_Gold >= ( m_Price * dropCount ) )
				{
					// Transactions are recorded per weapon type, indexed by the type's integer
					// value.
					sourceStoreWindow.m_ItemTransactions[ (int)m_WeaponType ] += dropCount;
					sourceStoreWindow.m_GoldTransactions[ (int)m_WeaponType ] += m_Price * dropCount;
					sourceStoreWindow.m_Items[ (int)m_WeaponType ].IncrementCount( -dropCount );
					// Bought items go to the sell window (the player's stock) and sold ones back
					// to the buy window.
					StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Sell].DropItem( this, dropCount );
					LevelManager.mPlayerInfo.IncrementGold( -( m_Price * dropCount ) );
					SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.goldSpent, m_Price * dropCount);
					SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.itemsPurchased, dropCount);
					
					InventoryHUD_BG.UpdateGoldCaption();
					if(PlayerHUD3D.mSelf != null)
					{
						PlayerHUD3D.mSelf.m_Gold.text = LevelManager.mPlayerInfo.m_Gold.ToString("C0");
					}
					
					// Adds the bought count to the player's weapon stock and then re-lays out the
					// weapon buttons.
					WeaponButton.IncrementWeapon( m_WeaponType, dropCount ); 
					WeaponButton.AssignPositions();
					Audio_PlayBuy();
					EventCaption.mSelf.Show("- " + (m_Price * dropCount).ToString("C0"), Color.yellow);
				}
				else
				{
					Audio_PlayError();
					EventCaption.mSelf.Show("INSUFFICIENT FUNDS", Color.red);
				}				
				// Both windows are re-laid out whether the purchase succeeded or failed.
				StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Buy].UpdateItemPositions();
				StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Sell].UpdateItemPositions();
				break;
			case StoreWindow.WindowAction.Sell:
				// Selling has no funds check; the player receives the copied price times the
				// count, and the same amount is removed from the weapon stock.
				sourceStoreWindow.m_ItemTransactions[ (int)m_WeaponType ] += dropCount;
				sourceStoreWindow.m_GoldTransactions[ (int)m_WeaponType ] += m_Price * dropCount;
				sourceStoreWindow.m_Items[ (int)m_WeaponType ].IncrementCount( -dropCount );
				StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Buy].DropItem( this, dropCount );
				LevelManager.mPlayerInfo.IncrementGold( m_Price * dropCount );
				SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.goldEarned, m_Price * dropCount);
				SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.itemsSold, dropCount);
				
				InventoryHUD_BG.UpdateGoldCaption();
				if(PlayerHUD3D.mSelf != null)
				{
					PlayerHUD3D.mSelf.m_Gold.text = LevelManager.mPlayerInfo.m_Gold.ToString("C0");
				}
				
				WeaponButton.IncrementWeapon( m_WeaponType, -dropCount ); 
				WeaponButton.AssignPositions();
				Audio_PlaySell();
				EventCaption.mSelf.Show("+ " + (m_Price * dropCount).ToString("C0"), Color.yellow);
				StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Buy].UpdateItemPositions();
				StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Sell].UpdateItemPositions();
				break;
			case StoreWindow.WindowAction.Equip:
				// With no compound binder window open, the drop targets the mod-slot grid;
				// otherwise only the active binder window can accept it.
				if( ! CompoundEnhancerWindow.IsAnyActive )
				{
					for ( int i = 0; i < WeaponModWindow.mWeaponModWindows.GetLength( 0 ); ++i )
					{
						for ( int j = 0; j < WeaponModWindow.mWeaponModWindows.GetLength( 1 ); ++j )
						{
							// Rows and columns are scanned for the window that equals the target.
							if ( WeaponModWindow.mWeaponModWindows[ i, j ].Equals( target ) )
							{
								// This break, and the one further down, exit only the column loop.
								if ( ! CheckEnhancerWarheadCompatability( this, WeaponModWindow.mWeaponModWindows[ i, j ].m_WeaponSet ) )
									break;
								
								int columnIndex = j;
								WeaponModWindow.ModCategory modCategory = WeaponModWindowItem.GetCategoryForType( m_WeaponType );
								if ( WeaponModWindow.mWeaponModWindows[ i, j ].m_ModCategory != modCategory )
								{
									// A slot of the wrong category redirects the drop to the
									// column whose index is the item's category value in the same
									// row. For example, an enhancer dropped on a warhead slot of
									// row 1 goes to row 1, column (int)Enhancer, so the column
									// order must follow the enum.
									columnIndex = (int)modCategory;
								}
								
								// Stock is reduced only when the slot's DropItem reports success.
								if ( WeaponModWindow.mWeaponModWindows[ i, columnIndex ].DropItem( this, dropCount ) )					
								{
									DropComplete_DropFromEquipWindow( dropCount );
								}
								break;	//We have our target window, we can brake out
							}
						}
					}
					StoreWindow.mStoreWindows[ 2 ].UpdateItemPositions();
				}
				else
				{
					// Drops onto any object other than the active binder window are ignored.
					if( CompoundEnhancerWindow.ActiveWindow.Equals( target ) )
					{
						if ( WeaponModWindowItem.GetCategoryForType( m_WeaponType ) != WeaponModWindow.ModCategory.Enhancer )
						{
							Audio_PlayError();
							EventCaption.mSelf.Show("ONLY ENHANCERS MAY BE EQUIPPED IN A BINDER", Color.red);
							break;
						}
						
						//Check enhancer - warhead compatibility
						if( ! CheckEnhancerWarheadCompatability( this, CompoundEnhancerWindow.ActiveWindow.m_TargetWindow.m_WeaponSet ) )
							break;
						
						// Counts are reduced only when the binder accepts the enhancers, but its
						// icons are refreshed either way.
						if( CompoundEnhancerWindow.ActiveWindow.IncrementEnhancer( m_WeaponType, dropCount ) )
						{
							sourceStoreWindow.m_Items[ (int)m_WeaponType ].IncrementCount( -dropCount );
							WeaponButton.IncrementWeapon( m_WeaponType, -dropCount ); 
							StoreWindow.mStoreWindows[ 2 ].UpdateItemPositions();
						}
						CompoundEnhancerWindow.ActiveWindow.UpdateCompoundIcons();
					}
				}
				break;
			}

		}
		else if( m_SourceWindow is WeaponModWindow )
		{
			WeaponModWindow sourceModWindow = m_SourceWindow as WeaponModWindow;
			
			// Dropping onto the Equip store window unequips the item.
			if ( StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip].Equals( target ) )
			{
				// Returning an item to the equip window takes it off the mod slot and adds it
				// back to the weapon count.
				sourceModWindow.m_Item.IncrementCount( -dropCount, sourceModWindow.m_WeaponSet, m_WeaponType );
				WeaponButton.IncrementWeapon( m_WeaponType, dropCount ); 
				StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip].DropItem( this, dropCount );
				StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip].UpdateItemPositions();
				
				// When the item is a binder, its extra enhancers are cleared and the drag icon's
				// compound icons are reset.
				if( WeaponModWindowItem.IsTypeBinder( m_WeaponType ) )
				{
					sourceModWindow.ClearExcessEnhancersForCompound();
					SetCompoundTypes( WeaponButton.WeaponType.LastEnum, WeaponButton.WeaponType.LastEnum );
				}
				
				if(CompoundEnhancerWindow.IsAnyActive)
				{
					CompoundEnhancerWindow.ActiveWindow.UpdateCompoundIcons();
				}
			}
			else
			{
				for ( int i = 0; i < WeaponModWindow.mWeaponModWindows.GetLength( 0 ); ++i )
				{
					for ( int j = 0; j < WeaponModWindow.mWeaponModWindows.GetLength( 1 ); ++j )
					{
						// Only mod windows of a different weapon set qualify, so a drop onto a
						// slot of the same set does nothing.
						if ( WeaponModWindow.mWeaponModWindows[ i, j ].m_WeaponSet != sourceModWindow.m_WeaponSet &&
							 WeaponModWindow.mWeaponModWindows[ i, j ].Equals( target ) )
						{
							if ( !CheckEnhancerWarheadCompatability( this, WeaponModWindow.mWeaponModWindows[ i, j ].m_WeaponSet ) )
								break;
							
							int columnIndex = j;
							WeaponModWindow.ModCategory modCategory = WeaponModWindowItem.GetCategoryForType( m_WeaponType );
							if ( WeaponModWindow.mWeaponModWindows[ i, j ].m_ModCategory != modCategory )
							{
								columnIndex = (int)modCategory;
							}
								
							if ( WeaponModWindow.mWeaponModWindows[ i, columnIndex ].DropItem( this, dropCount ) )
							{
								// The source slot is reduced only after the target slot accepted
								// the items.
								DropComplete_DropBetweenModWindows( dropCount, WeaponModWindow.mWeaponModWindows[ i, columnIndex ] );
							}
								
							break;	//We have our target window, we can brake out
						}
					}
				}
			}

			// The source mod window is re-laid out after both kinds of drop.
			sourceModWindow.UpdateItemPositions();
		}
	}
	
	//This is a "complete drop function" for enhancer to enhancer, and/or
	//warhead to warhead drops
	public void DropComplete_DropBetweenModWindows( int dropCount, WeaponModWindow targetWindow )
	{
		WeaponModWindow sourceModWindow = m_SourceWindow as WeaponModWindow;
		
		// The target slot's DropItem has already added the items; this removes them from the
		// source slot of the source weapon set.
		sourceModWindow.m_Item.IncrementCount( -dropCount, sourceModWindow.m_WeaponSet, m_WeaponType );
		
		if( WeaponModWindowItem.IsTypeBinder( m_WeaponType ) )
		{
			sourceModWindow.ClearExcessEnhancersForCompound();
			SetCompoundTypes( WeaponButton.WeaponType.LastEnum, WeaponButton.WeaponType.LastEnum );
		}

		sourceModWindow.UpdateItemPositions();
	}
	
	//This is a "complete drop function" for dropping warhead/enhancer from the equip window,
	//to another warhead/enhancer slot in the equip window
	public void DropComplete_DropFromEquipWindow( int dropCount ) 
	{
		// Assumes the drag came from a StoreWindow; CompleteDrop only calls this from its
		// StoreWindow branch.
		StoreWindow sourceStoreWindow = m_SourceWindow as StoreWindow;
		
		sourceStoreWindow.m_Items[ (int)m_WeaponType ].IncrementCount( -dropCount );
		WeaponButton.IncrementWeapon( m_WeaponType, -dropCount ); 
		StoreWindow.mStoreWindows[ 2 ].UpdateItemPositions();
	}
	
	private bool CheckEnhancerWarheadCompatability( StoreWindowItemDragable sender, WeaponModWindow.WeaponSet weaponSet )
	{
		//Check Requirements based on type
		if ( sender.m_WeaponType.ToString().StartsWith("Enhancer_Missile_") )
		{
			if( LevelManager.mPlayerInfo.m_WeaponModifiers[ (int)weaponSet, (int)WeaponButton.WeaponType.Warhead_Missile_Standard ] <= 0 )
			{
				sender.Audio_PlayError();
				EventCaption.mSelf.Show("MISSILE WEAPON IS REQUIRED FOR THIS ENHANCER", Color.red);
				return false;
			}
		}
		else if ( sender.m_WeaponType.ToString().StartsWith("Enhancer_Laser_") )
		{
			if( LevelManager.mPlayerInfo.m_WeaponModifiers[ (int)weaponSet, (int)WeaponButton.WeaponType.Warhead_Cannon_Laser ] <= 0 )
			{
				sender.Audio_PlayError();
				EventCaption.mSelf.Show("LASER WEAPON IS REQUIRED FOR THIS ENHANCER", Color.red);
				return false;
			}
		}
		else if ( sender.m_WeaponType.ToString().StartsWith("Enhancer_Cannon_") )
		{
			if( LevelManager.mPlayerInfo.m_WeaponModifiers[ (int)weaponSet, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard ] <= 0 )
			{
				sender.Audio_PlayError();
				EventCaption.mSelf.Show("CANNON WEAPON IS REQUIRED FOR THIS ENHANCER", Color.red);
				return false;
			}
		}
		else if ( sender.m_WeaponType.ToString().StartsWith("Enhancer_WaveBlade_") )
		{
			if( LevelManager.mPlayerInfo.m_WeaponModifiers[ (int)weaponSet, (int)WeaponButton.WeaponType.Warhead_Cannon_WaveBlade ] <= 0 )
			{
				sender.Audio_PlayError();
				EventCaption.mSelf.Show("WAVE CANNON WEAPON IS REQUIRED FOR THIS ENHANCER", Color.red);
				return false;
			}
		}
		else if ( sender.m_WeaponType.ToString().StartsWith("Enhancer_PlasmaMissile_") )
		{
			if( LevelManager.mPlayerInfo.m_WeaponModifiers[ (int)weaponSet, (int)WeaponButton.WeaponType.Warhead_Missile_Plasma ] <= 0 )
			{
				sender.Audio_PlayError();
				EventCaption.mSelf.Show("PLASMA MISSILE WEAPON IS REQUIRED FOR THIS ENHANCER", Color.red);
				return false;
			}
		}
		else if ( sender.m_WeaponType.ToString().StartsWith("Enhancer_PhotonCannon_") )
		{
			if( LevelManager.mPlayerInfo.m_WeaponModifiers[ (int)weaponSet, (int)WeaponButton.WeaponType.Warhead_Cannon_Photon ] <= 0 )
			{
				sender.Audio_PlayError();
				EventCaption.mSelf.Show("PHOTON CANNON WEAPON IS REQUIRED FOR THIS ENHANCER", Color.red);
				return false;
			}
		}
		
		// Types that match none of the prefixes, including non-enhancers, always pass.
		return true;
	}
}
