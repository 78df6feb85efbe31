/*
 * Runs the in-app purchase store overlay for whichever billing back end AppGlobal.mBillingMethod
 * selects. Awake attaches handlers to the Amazon or Google billing events and starts the first
 * request, and OnDestroy removes the same handlers. Purchase callbacks send receipts to the server
 * through WebInterface.StartSaveSKTrans, or grant restored items through
 * AddInsTileWindow.HandlePurchase. Every step is written to the SharedCode.AddIns event log, which
 * OnDisable uploads. Two XML lists are kept in prefs: a transaction log that Initialize resends,
 * and pending consumables that ValidatePendingConsumables consumes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class AddInsOverlay : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if more than one instance wakes, the last one to run Awake is kept.
    /// </summary>
    public static AddInsOverlay mSelf;

    public AddInsWindow m_Purchased;
    public AddInsWindow m_Store;
    public TextMesh m_StoreMessage;
    public bool m_DebugMode;

	public Clickable3DObject m_Button_ClearAddIns;
	public Clickable3DObject m_Button_Support;
	public Clickable3DObject m_Button_Account;
	public Clickable3DObject m_Button_Redeem;

	/// <summary>
	/// Prefs key for the XML transaction list (a Transactions root with Trans children) that
	/// SaveTransaction appends to, DeleteTransaction removes from and SendFailedTransactions
	/// resends.
	/// </summary>
	private const string mTransLogKey = "translog";
	/// <summary>
	/// Prefs key for the XML list of Unmanaged product and order id pairs that are waiting to be
	/// consumed.
	/// </summary>
	private const string mPendingConsumeablesKey = "psc";	

	public enum BillingMethod
	{
		Android,
		Amazon,
		MoVend,
		StoreKit,
		WindowsMetro,
		BuyPP,
	}
	
	/// <summary>
	/// Walks every AddInType value from 0 up to, but not including, the Length entry, skips hidden
	/// types and maps each one to its name. For example, if types 0 to 3 exist and type 2 is
	/// hidden, the result is the names of 0, 1 and 3 in enum order. A new array is built on each
	/// read.
	/// </summary>
	public static string[] AddInSkus
	{
		get
		{
			List<string> vSkus = new List<string>();
			
			for (int i = 0; i < (int)AddInsWindow.AddInType.Length; i++)
			{
				if (!AddInsWindow.IsTypeHidden((AddInsWindow.AddInType)i))
					vSkus.Add(AddInsWindowItem.GetTypeName((AddInsWindow.AddInType)i));
			}
			
			return vSkus.ToArray();
		}
	}
	
	/// <summary>
	/// Does the same walk as AddInSkus but keeps only types in the Unmanaged category; Initialize
	/// passes this subset to the Google inventory query.
	/// </summary>
	public static string[] AddInSkus_Consumable
	{
		get
		{
			List<string> vSkus = new List<string>();
			
			for (int i = 0; i < (int)AddInsWindow.AddInType.Length; i++)
			{
				if (!AddInsWindow.IsTypeHidden((AddInsWindow.AddInType)i) &&
					AddInsWindow.GetCategoryForType((AddInsWindow.AddInType)i) == AddInsWindow.AddInCategory.Unmanaged)
					vSkus.Add(AddInsWindowItem.GetTypeName((AddInsWindow.AddInType)i));
			}
			
			return vSkus.ToArray();
		}
	}

    [HideInInspector]
    public List<AmazonItem> m_AvailableItems = new List<AmazonItem>();

    /// <summary>
    /// Assigned only in Awake's Amazon branch, so the Amazon retry in Initialize depends on Awake
    /// having run first.
    /// </summary>
    private string[] productIDs;

    private string m_PublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    /// <summary>
    /// Each += below has a matching -= in OnDestroy. These are static events, so a handler added
    /// here and not removed there would still point at this object after it is destroyed. The
    /// MoVend, StoreKit and WindowsMetro branches attach nothing.
    /// </summary>
    private void Awake()
    {		
		mSelf = this;

		m_Button_ClearAddIns.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_ClearAddIns_OnMouseUp);
        m_Button_Support.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Support_OnMouseUp);
        m_Button_Account.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Account_OnMouseUp);
		m_Button_Redeem.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Redeem_OnMouseUp);

        if (Application.isEditor)
            Debug.Log("Current billing method: " + AppGlobal.mBillingMethod);

        switch (AppGlobal.mBillingMethod)
        {
            case BillingMethod.MoVend:

                break;

            case BillingMethod.Amazon:

                AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedEvent;
                AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEvent;
                AmazonIAPManager.purchaseFailedEvent += amazonPurchaseFailedEvent;
                AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEvent;
                AmazonIAPManager.purchaseUpdatesRequestFailedEvent += purchaseUpdatesRequestFailedEvent;
                AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseUpdatesRequestSuccessfulEvent;
                AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEvent;
                AmazonIAPManager.onGetUserIdResponseEvent += onGetUserIdResponseEvent;
                			
				// Keeps the visible SKUs so that Initialize can repeat the same request.
				productIDs = AddInSkus;

                // The reply comes back later through itemDataRequestFinishedEvent or
                // itemDataRequestFailedEvent.
                AmazonIAP.initiateItemDataRequest(productIDs);

                break;

            case BillingMethod.Android:

                GoogleIABManager.billingNotSupportedEvent += GoogleIABManager_billingNotSupportedEvent;
                GoogleIABManager.billingSupportedEvent += GoogleIABManager_billingSupportedEvent;
                GoogleIABManager.consumePurchaseFailedEvent += GoogleIABManager_consumePurchaseFailedEvent;
                GoogleIABManager.consumePurchaseSucceededEvent += GoogleIABManager_consumePurchaseSucceededEvent;
                GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += GoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
                GoogleIABManager.purchaseFailedEvent += GoogleIABManager_purchaseFailedEvent;
                GoogleIABManager.purchaseSucceededEvent += GoogleIABManager_purchaseSucceededEvent;
                GoogleIABManager.queryInventoryFailedEvent += GoogleIABManager_queryInventoryFailedEvent;
                GoogleIABManager.queryInventorySucceededEvent += GoogleIABManager_queryInventorySucceededEvent;

                // The handlers are attached before init, so a supported or not-supported reply
                // raised by init reaches them.
                GoogleIAB.init(m_PublicKey);

                break;

            case BillingMethod.StoreKit:

                break;

            case BillingMethod.WindowsMetro:

                break;
        }
    }

	/// <summary>
	/// Shown only outside the editor, like ShowLoadingMessage; OnEnable hides the message again.
	/// </summary>
	public void  ShowLoadFailedMessage()
	{
		if (!Application.isEditor)
		{
			m_StoreMessage.text = "Failed to Load the Store.\nPlease check your internet connection.";
			m_StoreMessage.gameObject.SetActive(true);
		}
	}

    void m_Button_Redeem_OnMouseUp(object sender, int fingerID)
    {
		// The Redeem, Account and Support handlers ignore clicks while an inventory dialog is
		// showing; the Clear handler has no such check.
		if (InventoryHUD_BG.IsDialogShowing)
			return;

		InputPromoCodeDialog.mSelf.Show(null);
    }

    void m_Button_Account_OnMouseUp(object sender, int fingerID)
    {
		if (InventoryHUD_BG.IsDialogShowing)
			return;

        switch (AppGlobal.mBillingMethod)
        {
            case BillingMethod.MoVend:

                break;

            case BillingMethod.Amazon:

                break;

            case BillingMethod.Android:

                break;

            case BillingMethod.StoreKit:
            case BillingMethod.WindowsMetro:
                break;
        }
    }

    void m_Button_Support_OnMouseUp(object sender, int fingerID)
    {
		if (InventoryHUD_BG.IsDialogShowing)
			return;
		
		AddInsSupportDialog.mSelf.Show();
    }

    void m_Button_ClearAddIns_OnMouseUp(object sender, int fingerID)
    {
		// Resets every stored add-in value; OnEnable makes this button visible only in the editor.
		SharedCode.AddIns.ResetAllValues();
    }

    // Use this for initialization
    void Start()
    {

    }

    void Store_licenseChangedEvent()
    {

    }

    private string FormatCaption(string caption, int limit)
    {
        string formattedCaption = string.Empty;
        string[] words = caption.Split(" ".ToCharArray());

        int currentWidth = 0;

        for (int i = 0; i < words.Length; i++)
        {
            currentWidth += words[i].Length;

            if ((currentWidth >= limit) || (words[i].Contains("\n")))
            {
                currentWidth = 0;
                if (!words[i].Contains("\n"))
                    formattedCaption += "\n";
            }

            formattedCaption += words[i] + " ";
        }

        return formattedCaption;
    }

    void ShowLoadingMessage()
    {
        if (!Application.isEditor)
        {
            m_StoreMessage.text = "Loading Store...";
            m_StoreMessage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// For Amazon, it asks for item data again only when none has arrived yet, and shows the
    /// loading text while it waits. For Android, it queries inventory for the consumable SKUs, and
    /// the answer arrives in GoogleIABManager_queryInventorySucceededEvent. Both queries are
    /// asynchronous, so the steps after them run before their results are known.
    /// </summary>
    public void Initialize()
    {
        if (AppGlobal.mBillingMethod == BillingMethod.Amazon)
        {
            if (m_AvailableItems.Count <= 0)
            {
                AmazonIAP.initiateItemDataRequest(productIDs);
                ShowLoadingMessage();
            }
        }
        else if (AppGlobal.mBillingMethod == BillingMethod.Android)
        {
            GoogleIAB.queryInventory(AddInSkus_Consumable);
        }

		AddInsTileWindow.mSelf.Initialize();
		
		// MoVend and BuyPP have no case here, so receipt validation starts only for the four
		// methods listed.
		switch (AppGlobal.mBillingMethod)
		{
            case BillingMethod.Android:
            case BillingMethod.Amazon:
            case BillingMethod.StoreKit:
            case BillingMethod.WindowsMetro:
				WebInterface.mSelf.StartValidateReceipts();
			break;
		}
		
		// Resends every stored transaction. Entries stay in the log until DeleteTransaction
		// matches them, so repeated Initialize calls can send the same entries again.
		SendFailedTransactions();
    }

    // Update is called once per frame
    void Update()
    {

    }

	void OnEnable()
	{
		// The Clear button is shown only when running in the editor.
		m_Button_ClearAddIns.gameObject.SetActive(Application.isEditor);
		
        m_StoreMessage.gameObject.SetActive(false);
		
		// The Account button is hidden for every method except MoVend, which keeps whatever state
		// the scene gives it.
		switch (AppGlobal.mBillingMethod)
		{
			case BillingMethod.MoVend:

			break;
			
			default:
				m_Button_Account.gameObject.SetActive(false);
			break;
		}
		
	}
	
	/// <summary>
	/// Attempts are cleared before the event log is read. The log is uploaded only when it is not
	/// empty, so closing the overlay with nothing logged sends nothing.
	/// </summary>
	void OnDisable()
	{
        SharedCode.AddIns.ClearAttempts();

        string vEventLog = SharedCode.AddIns.GetEventLog();

		if (!string.IsNullOrEmpty(vEventLog))
			WebInterface.mSelf.StartUploadIABEvent(vEventLog);
	}

    /// <summary>
    /// Undoes Awake's subscriptions; for Android the billing service is unbound before the handlers
    /// are detached.
    /// </summary>
    void OnDestroy()
    {
        switch (AppGlobal.mBillingMethod)
        {
            case BillingMethod.MoVend:

                break;
            case BillingMethod.Amazon:

                AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedEvent;
                AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEvent;
                AmazonIAPManager.purchaseFailedEvent -= amazonPurchaseFailedEvent;
                AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEvent;
                AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= purchaseUpdatesRequestFailedEvent;
                AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseUpdatesRequestSuccessfulEvent;
                AmazonIAPManager.onSdkAvailableEvent -= onSdkAvailableEvent;
                AmazonIAPManager.onGetUserIdResponseEvent -= onGetUserIdResponseEvent;

                break;
            case BillingMethod.Android:

                GoogleIAB.unbindService();

                GoogleIABManager.billingNotSupportedEvent -= GoogleIABManager_billingNotSupportedEvent;
                GoogleIABManager.billingSupportedEvent -= GoogleIABManager_billingSupportedEvent;
                GoogleIABManager.consumePurchaseFailedEvent -= GoogleIABManager_consumePurchaseFailedEvent;
                GoogleIABManager.consumePurchaseSucceededEvent -= GoogleIABManager_consumePurchaseSucceededEvent;
                GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= GoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
                GoogleIABManager.purchaseFailedEvent -= GoogleIABManager_purchaseFailedEvent;
                GoogleIABManager.purchaseSucceededEvent -= GoogleIABManager_purchaseSucceededEvent;
                GoogleIABManager.queryInventoryFailedEvent -= GoogleIABManager_queryInventoryFailedEvent;
                GoogleIABManager.queryInventorySucceededEvent -= GoogleIABManager_queryInventorySucceededEvent;

                break;
            case BillingMethod.StoreKit:

                break;
            case BillingMethod.WindowsMetro:

                break;
        }
    }
	
	
	//MoVend

    void MoVendAndroidManager_productPurchaseFailedEvent(string productId, string purchaseType)
    {		
		SharedCode.AddIns.ErrorsOccurred = true;
		
        SharedCode.AddIns.LogEvent("MoVend productPurchaseFailed", "productId:" + AddInsWindow.GetTypeForMoVendProductID(productId).ToString() + " purchaseType:" + purchaseType);
    }

    void MoVendAndroidManager_productPurchaseCancelledEvent(string productId, string purchaseType)
    {		
        SharedCode.AddIns.LogEvent("MoVend productPurchaseCancelled", "productId:" + productId + " purchaseType:" + purchaseType);
		SharedCode.AddIns.LogPurchaseCancellation(AddInsWindow.GetTypeForMoVendProductID(productId));
    }

    void MoVendAndroidManager_productPurchasedEvent(string productId, string purchaseType)
    {		
		SharedCode.AddIns.LogEvent("MoVend productPurchased", "productId:" + productId + " purchaseType:" + purchaseType);
		
		AddInsWindowItem.HandlePurchase(AddInsWindow.GetTypeForMoVendProductID(productId).ToString(), 1);
    }

	//Android

    void GoogleIABManager_queryInventorySucceededEvent(List<GooglePurchase> arg1, List<GoogleSkuInfo> arg2)
    {
		try
		{
			foreach (GooglePurchase vPurchase in arg1)
			{
				if (AddInsWindow.GetCategoryForType(AddInsWindowItem.GetTypeForName(vPurchase.productId)) == AddInsWindow.AddInCategory.Unmanaged)
				{
					SavePendingConsumable(vPurchase.productId, vPurchase.orderId);
				}
				else
				{
					if (SharedCode.AddIns.GetPurchasedAddins(AddInsWindowItem.GetTypeForName(vPurchase.productId)) == 0)
						AddInsTileWindow.HandlePurchase(vPurchase.productId, 1, vPurchase.orderId);
				}
			}
	
	        // Logged after the loop, so this line is skipped if any purchase throws.
	        SharedCode.AddIns.LogEvent("GoogleIABManager_queryInventorySucceededEvent", "arg1: " + arg1.Count + " arg2: " + arg2.Count);
		}
		catch (System.Exception vException)
		{
			WebInterface.StartUploadError(vException);
		}
    }

    void GoogleIABManager_queryInventoryFailedEvent(string obj)
    {
        SharedCode.AddIns.LogEvent("GoogleIABManager_queryInventoryFailedEvent", "obj: " + obj);
    }

    /// <summary>
    /// Nothing is granted here. The product id, the original JSON and the signature are sent to the
    /// server as one string joined by a fixed separator. The last argument is false, while
    /// SendFailedTransactions passes true for its resends.
    /// </summary>
    void GoogleIABManager_purchaseSucceededEvent(GooglePurchase obj)
    {
		try
		{
			string vSignedData = obj.productId;
			string vSignature = obj.signature;
			string vResultInAppJson = obj.originalJson;

			WebInterface.mSelf.StartSaveSKTrans(vSignedData, vResultInAppJson + "|LVG|" + vSignature, 1, false);
			
		    SharedCode.AddIns.LogEvent("GoogleIABManager_purchaseSucceededEvent", "signedData: " + vSignedData + ", originalJson: " + vResultInAppJson + ", signature: " + vSignature);
		}
		catch (System.Exception vException)
		{
			WebInterface.StartUploadError(vException);
		}
    }

    /// <summary>
    /// Sets the shared error flag and logs the plugin's arguments with the current billing-support
    /// flag. It shows a red caption only if an EventCaption instance exists, then plays the failure
    /// sound.
    /// </summary>
    void GoogleIABManager_purchaseFailedEvent(string arg1, int arg2)
    {
        SharedCode.AddIns.ErrorsOccurred = true;

        SharedCode.AddIns.LogEvent("GoogleIABManager_purchaseFailedEvent", "arg1 = " + arg1 + " arg2 = " + arg2 + " billingSupport: " + AddInsWindow.mIsBillingSupported);

        if (EventCaption.mSelf != null)
            EventCaption.mSelf.Show("Purchase Failed!", Color.red);

		MusicController.PlayEffect(MusicController.EffectClip.AddInPurchaseFailed, SharedCode.GameOptions.SoundVolume);
    }

    /// <summary>
    /// Shows the validation dialog while the purchase waits to be verified.
    /// </summary>
    void GoogleIABManager_purchaseCompleteAwaitingVerificationEvent(string arg1, string arg2)
    {
        StoreKitValidationDialog.Show();
        
        SharedCode.AddIns.LogEvent("GoogleIABManager_purchaseCompleteAwaitingVerificationEvent", "arg1 = " + arg1 + " arg2 = " + arg2);
    }

    void GoogleIABManager_consumePurchaseSucceededEvent(GooglePurchase obj)
    {
		try
		{
            SharedCode.AddIns.LogEvent("GoogleIABManager_consumePurchaseSucceededEvent", "obj.productId = " + obj.productId);
		}
		catch (System.Exception vException)
		{
			WebInterface.StartUploadError(vException);
		}
    }

    void GoogleIABManager_consumePurchaseFailedEvent(string obj)
    {
        SharedCode.AddIns.LogEvent("GoogleIABManager_consumePurchaseFailedEvent", " obj = " + obj);
    }

    /// <summary>
    /// Marks billing as both initialized and supported and hides any loading or failure text. The
    /// not-supported handler sets initialized but leaves supported false, so the two flags together
    /// separate "no answer yet" from "answered no".
    /// </summary>
    void GoogleIABManager_billingSupportedEvent()
    {		
		try
		{
			SharedCode.AddIns.LogEvent("Android billingSupportedEvent", true.ToString());
			
			AddInsWindow.mIsBillingInitialized = true;
			AddInsWindow.mIsBillingSupported = true;

	        m_StoreMessage.gameObject.SetActive(false);

	        SharedCode.AddIns.LogEvent("GoogleIABManager_billingSupportedEvent", string.Empty);
		}
		catch (System.Exception vException)
		{
			WebInterface.StartUploadError(vException);
		}
    }

    void GoogleIABManager_billingNotSupportedEvent(string obj)
    {
		try
		{
			SharedCode.AddIns.LogEvent("Android billingSupportedEvent", false.ToString());
			
			AddInsWindow.mIsBillingInitialized = true;
			AddInsWindow.mIsBillingSupported = false;

	        SharedCode.AddIns.LogEvent("GoogleIABManager_billingNotSupportedEvent", string.Empty);
		}
		catch (System.Exception vException)
		{
			WebInterface.StartUploadError(vException);
		}
    }
	
	// Amazon

    void itemDataRequestFailedEvent()
    {		
		SharedCode.AddIns.ErrorsOccurred = true;
		
        SharedCode.AddIns.LogEvent("Amazon itemDataRequestFailedEvent", string.Empty);
    }

    /// <summary>
    /// The list may be null, as the checks below allow; the log records each list's count or the
    /// word null.
    /// </summary>
    void itemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems)
    {        
        m_AvailableItems = availableItems;

        string vLog = "availableItems: ";

        if (availableItems != null)
            vLog += availableItems.Count; 
        else
            vLog += "null";

        vLog += "unavailableSkus: ";

        if (unavailableSkus != null)
            vLog += unavailableSkus.Count;
        else
            vLog += "null";

        SharedCode.AddIns.LogEvent("Amazon itemDataRequestFinishedEvent", vLog);

       SharedCode.AddIns.ErrorsOccurred = true;
    }

    void amazonPurchaseFailedEvent(string reason)
    {
        SharedCode.AddIns.ErrorsOccurred = true;
		
        SharedCode.AddIns.LogEvent("Amazon purchaseFailedEvent", "reason=" + reason);
    }

    /// <summary>
    /// Shows the validation dialog, then sends the SKU and receipt token to the server with the
    /// same call and flag that the Google success path uses.
    /// </summary>
    void purchaseSuccessfulEvent(AmazonReceipt receipt)
    {
        StoreKitValidationDialog.Show();

        WebInterface.mSelf.StartSaveSKTrans(receipt.sku, receipt.token, 1, false);
		
        SharedCode.AddIns.LogEvent("Amazon purchaseSuccessfulEvent", receipt.sku);
    }

    void purchaseUpdatesRequestFailedEvent()
    {
        SharedCode.AddIns.ErrorsOccurred = true;
		
        SharedCode.AddIns.LogEvent("Amazon purchaseUpdatesRequestFailedEvent", string.Empty);
    }

    /// <summary>
    /// Restores non-consumables: each receipt whose type is not Unmanaged is granted, with an empty
    /// order id, only when the local count is 0. Consumable receipts are ignored here. Exceptions
    /// go to the event log, not to the error upload.
    /// </summary>
    void purchaseUpdatesRequestSuccessfulEvent(List<string> revokedSkus, List<AmazonReceipt> receipts)
    {
        SharedCode.AddIns.ErrorsOccurred = true;
		
        SharedCode.AddIns.LogEvent("Amazon purchaseUpdatesRequestSuccessfulEvent", "revokedSkus.Count = " + revokedSkus.Count + " receipts.Count = " + receipts.Count);

		try
		{
	        if ((receipts != null) && (receipts.Count > 0))
	        {
				foreach (AmazonReceipt vReceipt in receipts)
				{
					AddInsWindow.AddInType vAddInType = AddInsWindowItem.GetTypeForName(vReceipt.sku);
					
					if (!(AddInsWindow.GetCategoryForType(vAddInType) == AddInsWindow.AddInCategory.Unmanaged))
					{			
						if (SharedCode.AddIns.GetPurchasedAddins(vAddInType) == 0)
							AddInsTileWindow.HandlePurchase(vReceipt.sku, 1, string.Empty);
					}
					
				}
	        }
		}
		catch (System.Exception vException)
		{
	        SharedCode.AddIns.LogEvent("Amazon purchaseUpdatesRequestSuccessfulEvent", "ex.Message = " + vException.Message);
		}
    }

    /// <summary>
    /// Sets only the initialized flag, not mIsBillingSupported, and hides the store message.
    /// </summary>
    void onSdkAvailableEvent(bool isTestMode)
    {
		AddInsWindow.mIsBillingInitialized = true;
		
		SharedCode.AddIns.LogEvent("Amazon onSdkAvailableEvent", "isTestMode = " + isTestMode);

        m_StoreMessage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the Amazon user id globally for other code to read.
    /// </summary>
    void onGetUserIdResponseEvent(string userId)
    {
        AppGlobal.mAmazonUserID = userId;
        SharedCode.AddIns.LogEvent("Amazon onGetUserIdResponseEvent", userId);
    }
	
    /// <summary>
    /// Reads the log, falling back to an empty Transactions root when none is stored. It appends
    /// one Trans element with the escaped product id, the escaped receipt and the quantity, then
    /// writes the whole document back. For example, after one call on empty prefs the stored XML
    /// holds a single Trans child.
    /// </summary>
    public static void SaveTransaction(string productID, string receipt, int quantity)
    {
        XmlDocument doc1 = new XmlDocument();

        string TransStr = SharedCode.Prefs_ReadXml(mTransLogKey, "<Transactions/>", false);

        doc1.LoadXml(TransStr);

        XmlNode node = doc1.CreateElement("Trans");
        SharedCode.SetAttributeValue(node, "productid", EscapeXML(productID));
        SharedCode.SetAttributeValue(node, "receipt", EscapeXML(receipt));
        SharedCode.SetAttributeValue(node, "quantity", quantity.ToString());

        doc1.DocumentElement.AppendChild(node);

        SharedCode.Prefs_WriteString(mTransLogKey, doc1.OuterXml);
    }

    /// <summary>
    /// The ampersand is replaced first so that entities made by the later replacements are not
    /// escaped again. For example, "a&lt;b" becomes "a&amp;lt;b" rather than "a&amp;amp;lt;b".
    /// </summary>
    private static string EscapeXML(string xml)
    {
        xml = xml.Replace("&", "&amp;");
        xml = xml.Replace("<", "&lt;");
        xml = xml.Replace(">", "&gt;");
        xml = xml.Replace("\"", "&quot;");

        return xml;
    }

    /// <summary>
    /// Scans the children in order and removes only the first one whose product id, receipt and
    /// quantity all match, so duplicates need one call each. Prefs are rewritten only when a match
    /// is found.
    /// </summary>
    public static void DeleteTransaction(string productID, string receipt, int quantity)
    {
        XmlDocument doc1 = new XmlDocument();

        string TransStr = SharedCode.Prefs_ReadXml(mTransLogKey, "<Transactions/>");

        doc1.LoadXml(TransStr);

        XmlNode node = null;

        foreach (XmlNode item in doc1.DocumentElement.ChildNodes)
        {
            if ((SharedCode.GetAttributeValue(item, "productid") == productID) &&
                (SharedCode.GetAttributeValue(item, "receipt") == receipt) &&
                (SharedCode.GetAttributeValue_Int(item, "quantity") == quantity))
            {
                node = item;
                break;
            }
        }

        if (node != null)
        {
            doc1.DocumentElement.RemoveChild(node);
            SharedCode.Prefs_WriteString(mTransLogKey, doc1.OuterXml);
        }
    }

    /// <summary>
    /// Only reads the log; each entry is sent again with the resend flag set to true and stays
    /// stored.
    /// </summary>
    public static void SendFailedTransactions()
    {
        XmlDocument doc1 = new XmlDocument();

        string TransStr = SharedCode.Prefs_ReadXml(mTransLogKey, "<Transactions/>", false);

        doc1.LoadXml(TransStr);

        if (doc1.DocumentElement.HasChildNodes)
            foreach (XmlNode item in doc1.DocumentElement.ChildNodes)
            {
                WebInterface.mSelf.StartSaveSKTrans(SharedCode.GetAttributeValue(item, "productid"), SharedCode.GetAttributeValue(item, "receipt"), SharedCode.GetAttributeValue_Int(item, "quantity"), true);
            }
    }

    /// <summary>
    /// Loads the pending list from prefs and searches it; returns null when nothing matches or when
    /// loading throws, and uploads the exception.
    /// </summary>
    public static XmlNode GetPendingConsumableByProductID(string productID, string orderID)
    {
        try
        {
            XmlDocument doc1 = new XmlDocument();
            string vTransXml = SharedCode.Prefs_ReadXml(mPendingConsumeablesKey, "<Transactions/>", false);
            doc1.LoadXml(vTransXml);

            return GetPendingConsumableByProductID(productID, orderID, ref doc1);
        }
        catch (System.Exception vException)
        {
            WebInterface.StartUploadError(vException);
        }

        return null;
    }

    public static XmlNode GetPendingConsumableByProductID(string productID, string orderID, ref XmlDocument doc)
    {
        try
        {
            // Selects the first Trans child whose productid and orderid attributes both equal the
            // escaped inputs, or returns null when none does.
            return doc.DocumentElement.SelectSingleNode("Trans[@productid='" + System.Security.SecurityElement.Escape(productID) + "' and @orderid='" + System.Security.SecurityElement.Escape(orderID) + "']");
        }
        catch (System.Exception vException)
        {
            WebInterface.StartUploadError(vException);
        }

        return null;
    }

    /// <summary>
    /// Acts only on Unmanaged types. An existing product and order pair is not added twice, and
    /// prefs are written only when a new node is appended. Returns true whether the pair was new or
    /// already stored, and false for other categories or when an exception occurs.
    /// </summary>
    public static bool SavePendingConsumable(string productID, string orderID)
    {
        if (AddInsWindow.GetCategoryForType(AddInsWindowItem.GetTypeForName(productID)) == AddInsWindow.AddInCategory.Unmanaged)
        {
            try
            {
                XmlDocument doc1 = new XmlDocument();
                string vTransXml = SharedCode.Prefs_ReadXml(mPendingConsumeablesKey, "<Transactions/>", false);
                doc1.LoadXml(vTransXml);

                XmlNode vTransNode = GetPendingConsumableByProductID(productID, orderID, ref doc1);

                if (vTransNode == null)
                {
                    vTransNode = doc1.CreateElement("Trans");
                    SharedCode.SetAttributeValue(vTransNode, "productid", System.Security.SecurityElement.Escape(productID));
                    SharedCode.SetAttributeValue(vTransNode, "orderid", System.Security.SecurityElement.Escape(orderID));
                    doc1.DocumentElement.AppendChild(vTransNode);

                    SharedCode.Prefs_WriteString(mPendingConsumeablesKey, doc1.OuterXml);
                }

                return true;
            }
            catch (System.Exception vException)
            {
                WebInterface.StartUploadError(vException);
            }
        }

        return false;
    }

    /// <summary>
    /// Asks Google to consume each stored product id, ignoring the order id, then empties the list
    /// without waiting for the consume results. Those results are only logged by the consume
    /// handlers.
    /// </summary>
    public void ValidatePendingConsumables()
    {
        try
        {
            XmlDocument doc1 = new XmlDocument();
            string vTransXml = SharedCode.Prefs_ReadXml(mPendingConsumeablesKey, "<Transactions/>", false);
            doc1.LoadXml(vTransXml);

			if (doc1.DocumentElement.HasChildNodes)
			{
                foreach (XmlNode node in doc1.DocumentElement.ChildNodes)
                {
                    GoogleIAB.consumeProduct(SharedCode.GetAttributeValue(node, "productid"));
                }

                SharedCode.Prefs_WriteString(mPendingConsumeablesKey, "<Transactions/>");
			}
        }
        catch (System.Exception vException)
        {
            WebInterface.StartUploadError(vException);
        }
    }
}
