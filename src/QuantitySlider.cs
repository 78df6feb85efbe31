/*
 * Runs a modal quantity picker for store drag-and-drop, opened through the static Show on the
 * single instance that Awake records in mSelf. Show works out the upper limit from the action, the
 * item's category and the player's gold, moves the ScrollBar to a count of 1 and disables the
 * store windows' scroll bars. Each OnScroll event turns the bar position into m_Qty and refreshes
 * the quantity and cost captions. OK or Cancel hides the picker. OK also hands a positive m_Qty to
 * the drag source's CompleteDrop, then refreshes any active CompoundEnhancerWindow.
 */
using UnityEngine;

public class QuantitySlider : MonoBehaviour {
	/// <summary>
	/// Set in Awake and used by every static call, so Show only works once this object's Awake has
	/// run.
	/// </summary>
	public static QuantitySlider mSelf;
	public ScrollBar m_ScrollBar;
	public TextMesh m_ActionText;
	public TextMesh m_QuantityText;
	public TextMesh m_CostText;
	public TextMesh m_TitleText;
	public Clickable3DObject m_Button_Ok;
	public Clickable3DObject m_Button_Cancel;
	private StoreWindowItemDragable m_DropSource;
	public MeshRenderer m_Icon;
	private AtlasSprite m_IconAtlasSprite;
	/// <summary>
	/// Passed back unchanged to m_DropSource.CompleteDrop when OK is pressed.
	/// </summary>
	private object m_DropTarget;
	public AudioClip m_IncrementChange;
	/// <summary>
	/// Last quantity that played the increment sound, so dragging within one count stays silent.
	/// </summary>
	private int m_LastValue;
	private int m_Price;
	private int m_Qty;
	private StoreWindow.WindowAction m_Action;
	public int m_MaxQuantity = 10;
	private Transform[] m_Transforms;

	void Awake(){
		mSelf = this;
		
		m_ScrollBar.OnScroll += m_ScrollBar_OnScroll;
		m_ScrollBar.OnNext += m_ScrollBar_OnNext;
		m_QuantityText.text = "1";
		m_Button_Ok.OnMouseUp += m_Button_Ok_OnMouseUp;
		m_Button_Cancel.OnMouseUp  += m_Button_Cancel_OnMouseUp;
		m_IconAtlasSprite = m_Icon.GetComponent<AtlasSprite>();
		// Cached once, so children added later are not matched. GetComponentsInChildren also
		// returns this object's own transform.
		m_Transforms = GetComponentsInChildren<Transform>();
		// Handlers are attached before deactivating, so the picker starts hidden but is ready for
		// Show.
		mSelf.gameObject.SetActive(false);


	}
	public bool IsChildOfTransform(Transform tf){
		for( int i = 0; i < m_Transforms.Length; i++){
			if ( m_Transforms[i].Equals(tf) ) return true;
		}
		return false;
	}

	private void m_ScrollBar_OnNext(ScrollBar sender, bool up) {
		if ( up ){
			// The bar counts from its top or left end, so IncrementUp lowers the count by one and
			// IncrementDown raises it, both clamped to 0..m_MaxQuantity.
			sender.IncrementUp(m_MaxQuantity);
		}else{ 
			sender.IncrementDown(m_MaxQuantity);
		}
	}

	void m_Button_Cancel_OnMouseUp(object sender, int fingerID) {
		Hide();
	}

	void m_Button_Ok_OnMouseUp(object sender, int fingerID) {
		// Hiding first restores the store scroll bars before CompleteDrop and the enhancer refresh
		// run. A quantity of 0 hides the picker without a drop.
		Hide();

		if ( m_Qty > 0 ){
			m_DropSource.CompleteDrop(m_DropTarget, m_Qty);
		}

		if ( CompoundEnhancerWindow.IsAnyActive ){
			CompoundEnhancerWindow.ActiveWindow.UpdateQuantities();
			CompoundEnhancerWindow.ActiveWindow.UpdateCompoundIcons();
		}
	}

	private void Audio_PlayIncrement(){
		if ( m_IncrementChange != null && SharedCode.GameOptions.mSoundOn ){
			AudioSource.PlayClipAtPoint(m_IncrementChange, this.transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}

	public static void Show( int max, StoreWindowItemDragable item, object dropTarget, StoreWindow.WindowAction action, string actionTitle ){
		bool isSpecial = false;
		// Special items get a limit of 1 and a read-only caption.
		StoreWindow.StoreItemSubCategory cat = StoreWindowItem.GetSubCategoryForType(item.m_WeaponType);
		// buy specific
		if ( action == StoreWindow.WindowAction.Buy ){
			if ( cat == StoreWindow.StoreItemSubCategory.Special ){
				isSpecial = true;
				max = 1;
			}else if ( LevelManager.mPlayerInfo.m_Gold / item.m_Price > 0 ){
				int goldMax = LevelManager.mPlayerInfo.m_Gold / item.m_Price;
				if ( cat == StoreWindow.StoreItemSubCategory.Single_Use || max == -1 ){
					max = goldMax;
				}else if ( goldMax < max ){
					max =  goldMax;
				}
			}
		}
		// A remaining -1 means no limit and becomes 100. The clamp then keeps max within 0..1000.
		if ( max == -1 ) max = 100;
		max = Mathf.Clamp(max, 0, 1000);
		mSelf.m_TitleText.text = StoreWindow.GetItemTitle(item.m_WeaponType);
		mSelf.m_ActionText.text = actionTitle;
		mSelf.m_LastValue = 1;
		mSelf.m_MaxQuantity = max;
		mSelf.m_DropSource = item;
		mSelf.m_DropTarget = dropTarget;
		mSelf.m_QuantityText.text = "x 0";
		mSelf.gameObject.SetActive(true);
		
		mSelf.m_ScrollBar.Initialize();
		mSelf.m_ScrollBar.ResetScrollButton();
		// This raises OnScroll, which sets m_Qty and the captions for the new max.
		mSelf.m_ScrollBar.SetPositionForCount(1, max);
		mSelf.SetType(item.m_WeaponType);
		mSelf.m_Price = item.m_Price;
		mSelf.m_Action = action;
		// Runs again because the OnScroll above used the previous item's m_Price and m_Action.
		mSelf.UpdateCostCaption(isSpecial);
		for ( int i = 0; i < StoreWindow.mStoreWindows.Length; i++){
			StoreWindow.mStoreWindows[i].m_ScrollBar.enabled = false;
		}
		if ( isSpecial ){
			mSelf.m_QuantityText.text = "Special items are not for sale\nmust be discovered in game.";
			mSelf.m_QuantityText.renderer.sharedMaterial = ScrollingTextManager.GetMaterialForColor(ScrollingTextManager.MaterialColor.Cyan);
			mSelf.m_Button_Ok.enabled = false ;
			mSelf.m_ScrollBar.gameObject.SetActive(false);
		}else{
			mSelf.m_QuantityText.renderer.sharedMaterial = ScrollingTextManager.GetMaterialForColor(ScrollingTextManager.MaterialColor.White);
			mSelf.m_Button_Ok.enabled = true ;
			mSelf.m_ScrollBar.gameObject.SetActive(true);
			//override the custom qantity on tutorial level.
			if ( LevelManager.mSelf != null && LevelManager.mSelf.m_IsTutorialLevel ) max = 1;
			// Limits of 0 or 1 skip the dialog and confirm at once with the m_Qty that
			// SetPositionForCount produced.
			if ( max <= 1 ){
				mSelf.m_Button_Ok_OnMouseUp(mSelf, 1); // do it immediatly
			}
		}
	}

	private void SetType( WeaponButton.WeaponType type ){
		m_IconAtlasSprite.ApplyMesh ( Atlas_WeaponIcons.GetSpriteNameString(WeaponButton.GetSpriteNameEnumForType(type)) );
	}

	public void Hide(){
		for ( int i = 0; i < StoreWindow.mStoreWindows.Length; i++){
			StoreWindow.mStoreWindows[i].m_ScrollBar.enabled = true;
		}
		mSelf.gameObject.SetActive(false);
	}

	void m_ScrollBar_OnScroll(ScrollBar sender, ScrollBarButton button, float scrollPercentage) {
		// Truncates, so 0.37 of a max of 10 gives 3.
		m_Qty = (int)(scrollPercentage * m_MaxQuantity);
		m_QuantityText.text = "x " + m_Qty.ToString("N0");
		UpdateCostCaption(false);

		if ( m_LastValue != m_Qty ){
			m_LastValue = m_Qty;
			Audio_PlayIncrement();
		}
	}

	private void UpdateCostCaption(bool bReadOnly){
		switch (m_Action) {
		case StoreWindow.WindowAction.Buy:
			m_CostText.renderer.enabled = true;
			if ( bReadOnly ){
				m_CostText.text = "Not for Sale";
			}else{
				// "C0" is currency with no decimals, so price 50 times quantity 3 shows as 150 in
				// the current culture's currency format.
				m_CostText.text = (m_Price * m_Qty).ToString("C0");
			}
			break;
		case StoreWindow.WindowAction.Sell:
			m_CostText.renderer.enabled = true;
			m_CostText.text = (m_Price * m_Qty).ToString("C0");
			break;
		default:
			m_CostText.renderer.enabled = false;
			break;
		}
	}

	void Update(){

	}
}
