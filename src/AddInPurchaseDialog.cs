using UnityEngine;

/// <summary>
/// Details of one add-in with its price and a Buy button. Buy starts the purchase with the store
/// AppGlobal.mBillingMethod names; the store answers through its own events (AddInsOverlay), and a
/// completed purchase hides this dialog (AddInsTileWindow.PurchaseComplete).
/// </summary>
public class AddInPurchaseDialog : MonoBehaviour
{
	public static AddInPurchaseDialog mSelf;
	
	public TextMesh m_Title;
	public TextMesh m_Details;
	public TextMesh m_Note;
	public TextMesh m_Price;
	public Clickable3DObject m_Button_Buy;
	public Clickable3DObject m_Button_Cancel;
	
	private AddInsWindow.AddInType m_AddInType = AddInsWindow.AddInType.Length;
	
	void Awake()
	{
		mSelf = this;
		
		m_Button_Buy.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Buy_OnMouseUp);
		m_Button_Cancel.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Cancel_OnMouseUp);
	}
	
	void OnDestroy()
	{
		mSelf = null;
	}
	
	/// <summary>
	/// An active permanent add-in is shown without the Buy button.
	/// </summary>
	public void Show(AddInsWindow.AddInType type, bool isActiveItem)
	{
		m_AddInType = type;
		gameObject.SetActive(true);
		
		m_Title.text = AddInsWindow.GetItemTitle(type);
		m_Details.text = AddInsWindow.GetItemDetails(type);
		m_Note.text = AddInsWindow.GetItemNote(type);
		m_Price.text = isActiveItem ? "Active" : AddInsTileWindow.mSelf.m_AddInsTiles[(int)type].m_Price.text;
		
		m_Button_Buy.gameObject.SetActive(!isActiveItem);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	void m_Button_Cancel_OnMouseUp(object sender, int fingerID)
	{
		if (StoreKitValidationDialog.mSelf != null && StoreKitValidationDialog.mSelf.gameObject.active)
			return;
		
		SharedCode.AddIns.LogPurchaseCancellation(m_AddInType);
		Hide();
	}
	
	void m_Button_Buy_OnMouseUp(object sender, int fingerID)
	{
		if (StoreKitValidationDialog.mSelf != null && StoreKitValidationDialog.mSelf.gameObject.active)
			return;
		
		string vSku = AddInsWindowItem.GetTypeName(m_AddInType);
		
		SharedCode.AddIns.LogEvent("PurchaseStarted", vSku + " billingMethod: " + AppGlobal.mBillingMethod);
		
		switch (AppGlobal.mBillingMethod)
		{
			case AddInsOverlay.BillingMethod.Android:
				GoogleIAB.purchaseProduct(vSku);
				break;
				
			case AddInsOverlay.BillingMethod.Amazon:
				AmazonIAP.initiatePurchaseRequest(vSku);
				break;
				
			default:
				// No store of this build can take the purchase.
				SharedCode.AddIns.ErrorsOccurred = true;
				SharedCode.AddIns.LogEvent("PurchaseFailed", vSku + " billing not available");
				
				if (EventCaption.mSelf != null)
					EventCaption.mSelf.Show("Purchase Failed!", Color.red);
				
				MusicController.PlayEffect(MusicController.EffectClip.AddInPurchaseFailed, SharedCode.GameOptions.SoundVolume);
				break;
		}
	}
}
