/*
 * Builds one draggable item icon from a prefab and decides what a drop of that icon means. The
 * window the icon was dragged from (a StoreWindow or a WeaponModWindow) and the window now under
 * the cursor together pick the action. For most of these pairs the code works out a largest
 * allowed quantity and hands it to QuantitySlider.Show with a label: Buy, Sell, Bind, Equip,
 * Remove or Move. A binder can instead open a compound enhancer window. Store windows are looked
 * up in StoreWindow.mStoreWindows by their WindowAction value, and stock counts come from
 * LevelManager.mPlayerInfo arrays indexed by weapon set and weapon type.
 */
using UnityEngine;

public class ItemCoverOverlay : MonoBehaviour
{
	public StoreWindowItemDragable m_DragablePrefab;

	[HideInInspector]
	public StoreWindowItemDragable m_DragableIcon;

	void Awake()
	{
		m_DragableIcon = Instantiate(m_DragablePrefab) as StoreWindowItemDragable;
		// Subscribing in Awake sends every mouse-up on the cloned icon to the handler below,
		// before any drag can happen.
		m_DragableIcon.OnMouseUp += new StoreWindowItemDragable.OnMouseUp_EventHandler(m_DragableIcon_OnMouseUp);
		// Parenting the clone under this overlay keeps it in this object's transform hierarchy.
		m_DragableIcon.transform.parent = transform;
	}

	void m_DragableIcon_OnMouseUp(StoreWindowItemDragable sender)
	{
		// Drops that come from any other kind of source window fall through both branches and do
		// nothing.
		if(sender.m_SourceWindow is StoreWindow)
		{
			int maxVal = 0;
			StoreWindow window = sender.m_SourceWindow as StoreWindow;

			switch(window.m_WindowAction)
			{			
			case StoreWindow.WindowAction.Buy:
				
				if(StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Sell].IsMouseInBounds())
				{
					// Binder-category items are capped at 25 per purchase. Every other type uses
					// its own maximum, so a type whose maximum is 10 gives the slider a cap of 10.
					int purchaseCount = 25;
					
					if(WeaponModWindowItem.GetCategoryForType(sender.m_WeaponType) != WeaponModWindow.ModCategory.Binder)
					{
						purchaseCount = UniversalProjectile.GetMaxQuantity(sender.m_WeaponType);
					}
							
					QuantitySlider.Show(purchaseCount, sender, 
					                    StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Sell], 
					                    window.m_WindowAction, "Buy");
				}
				
				break;
			
			case StoreWindow.WindowAction.Sell:
				
				if(StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Buy].IsMouseInBounds())
				{
					// A sale is capped at the quantity the source window lists for the type, with
					// the weapon type enum used as the index into m_Items.
					QuantitySlider.Show(window.m_Items[(int)sender.m_WeaponType].m_Quantity, sender, 
						StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Buy], 
						window.m_WindowAction, "Sell");
				}
				
				break;
			
			case StoreWindow.WindowAction.Equip:
				
				if(CompoundEnhancerWindow.IsAnyActive)
				{
					// While an enhancer window is open, dropping a binder onto it is ignored
					// without any message.
					if(WeaponModWindowItem.IsTypeBinder(sender.m_WeaponType))
					{
						return;
					}
					
					// The room left equals the active enhancer's own type count on the target
					// weapon set minus what that set already holds of the dragged type. The result
					// is then capped by the items the player owns. Example: 5 minus 2 gives 3;
					// owning 1 item lowers the cap to 1.
					int bindableModStack = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)CompoundEnhancerWindow.ActiveWindow.m_TargetWindow.m_WeaponSet, (int)CompoundEnhancerWindow.ActiveWindow.WeaponType] - 
						LevelManager.mPlayerInfo.m_WeaponModifiers[(int)CompoundEnhancerWindow.ActiveWindow.m_TargetWindow.m_WeaponSet, (int)sender.m_WeaponType];
					
					if(bindableModStack > LevelManager.mPlayerInfo.m_WeaponItems[(int)sender.m_WeaponType])
					{
						bindableModStack = LevelManager.mPlayerInfo.m_WeaponItems[(int)sender.m_WeaponType];
					}
					
					if(bindableModStack <= 0)
					{
						EventCaption.mSelf.Show("STACK LIMIT REACHED", Color.red);
						CompoundEnhancerWindow.ActiveWindow.AudioClip_Error();
						return;
					}
					
					QuantitySlider.Show(bindableModStack, sender, CompoundEnhancerWindow.ActiveWindow, StoreWindow.WindowAction.Equip, "Bind");
				}
				else
				{
					// Scans every mod window for the one under the cursor. The break below leaves
					// only the inner loop, so later rows are still checked.
					for(int ii = 0; ii < WeaponModWindow.mWeaponModWindows.GetLength(0); ii++)
					{
						for(int jj = 0; jj < WeaponModWindow.mWeaponModWindows.GetLength(1); jj++)
						{
							if(WeaponModWindow.mWeaponModWindows[ii, jj].IsMouseInBounds())
							{
								int sameType = jj;
								
								WeaponModWindow.ModCategory itemWindowType = WeaponModWindowItem.GetCategoryForType(sender.m_WeaponType);
								if(itemWindowType != WeaponModWindow.mWeaponModWindows[ii, jj].m_ModCategory)
								{
									sameType = (int)itemWindowType;
								}
								
								// The cap is the number of open slots for this type, lowered to
								// the quantity held. Example: 4 open slots with 2 held gives 2,
								// and 0 either way shows the stack-limit caption.
								int maxEquip = WeaponModWindow.mWeaponModWindows[ii, jj].CountOpenSlotsForType(sender.m_WeaponType);
								if(maxEquip > window.m_Items[(int)sender.m_WeaponType].m_Quantity)
								{
									maxEquip = window.m_Items[(int)sender.m_WeaponType].m_Quantity;
								}
								
								if(maxEquip == 0)
								{
									EventCaption.mSelf.Show("STACK LIMIT REACHED", Color.red);
									m_DragableIcon.Audio_PlayError();
								}
								else
								{
									QuantitySlider.Show(maxEquip, sender, 
										WeaponModWindow.mWeaponModWindows[ii, jj], 
										StoreWindow.WindowAction.Equip, "Equip");
								}
								
								break;
							}
						}
					}
				}
				
				break;
			}
		}
		else if(sender.m_SourceWindow is WeaponModWindow)
		{
			WeaponModWindow window = sender.m_SourceWindow as WeaponModWindow;
			
			if(StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip].IsMouseInBounds())
			{
				// Dropping an equipped mod back onto the Equip store window offers to remove up to
				// the full count equipped in that weapon set.
				QuantitySlider.Show(LevelManager.mPlayerInfo.m_WeaponModifiers[(int)window.m_WeaponSet, (int)sender.m_WeaponType], 
				                    sender, 
						StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip], 
							StoreWindow.WindowAction.Equip, "Remove");
				
				if(CompoundEnhancerWindow.IsAnyActive)
				{
					// The open enhancer window's quantities and icons are refreshed right after
					// the Remove slider is shown.
					CompoundEnhancerWindow.ActiveWindow.UpdateQuantities();
					CompoundEnhancerWindow.ActiveWindow.UpdateCompoundIcons();
				}
			}
			else
			{
				if(!CompoundEnhancerWindow.IsAnyActive)
				{
					bool enhancerMoved = false;
					
					for(int ii = 0; ii < WeaponModWindow.mWeaponModWindows.GetLength(0); ii++)
					{
						for(int jj = 0; jj < WeaponModWindow.mWeaponModWindows.GetLength(1); jj++)
						{
							// Only windows of a different weapon set count as move targets, so a
							// drop inside the same set moves nothing.
							if(WeaponModWindow.mWeaponModWindows[ii, jj].m_WeaponSet != window.m_WeaponSet)
							{
								if(WeaponModWindow.mWeaponModWindows[ii, jj].IsMouseInBounds())
								{
									int maxEquip = WeaponModWindow.mWeaponModWindows[ii, jj].CountOpenSlotsForType(sender.m_WeaponType);
									
									// The move cap is the open slots in the target window, lowered
									// to the count equipped in the source set.
									if(maxEquip > WeaponModWindowItem.GetEquippedCount(window.m_WeaponSet, sender.m_WeaponType))
									{
										maxEquip = WeaponModWindowItem.GetEquippedCount(window.m_WeaponSet, sender.m_WeaponType);
									}
									
									if(maxEquip == 0)
									{
										EventCaption.mSelf.Show("STACK LIMIT REACHED", Color.red);
										m_DragableIcon.Audio_PlayError();
									}
									else
									{
										QuantitySlider.Show(maxEquip, sender, 
											WeaponModWindow.mWeaponModWindows[ii, jj], 
											StoreWindow.WindowAction.Equip, "Move");
										
										enhancerMoved = true;
									}
								}
							}
						}
					}
					
					// When no Move slider was shown, a binder opens the compound enhancer window
					// for its tier (Double, Tri, Quad or Quint), with the source window and the
					// dragged icon passed in.
					if(!enhancerMoved)
					{
						if(WeaponModWindowItem.IsTypeBinder(sender.m_WeaponType))
						{
							switch(sender.m_WeaponType)
							{
							case WeaponButton.WeaponType.Enhancer_Compound_Double:
								CompoundEnhancerWindow.GetWindowForType(CompoundEnhancerWindow.BinderType.Dual).Show(window, sender);
								break;
							
							case WeaponButton.WeaponType.Enhancer_Compound_Tri:
								CompoundEnhancerWindow.GetWindowForType(CompoundEnhancerWindow.BinderType.Tri).Show(window, sender);
								break;
							
							case WeaponButton.WeaponType.Enhancer_Compound_Quad:
								CompoundEnhancerWindow.GetWindowForType(CompoundEnhancerWindow.BinderType.Quad).Show(window, sender);
								break;
							
							case WeaponButton.WeaponType.Enhancer_Compound_Quint:
								CompoundEnhancerWindow.GetWindowForType(CompoundEnhancerWindow.BinderType.Quint).Show(window, sender);
								break;
							}
						}
					}
				}
			}
			
			// Runs after every drop from a WeaponModWindow, whichever branch was taken.
			window.UpdateItemPositions();
		}	
	}

	void Update()
	{
	}
}
