// Stand-in for the Google Play in-app billing plug-in (its static GoogleIAB facade, the GoogleIABManager
// that raises the billing callbacks as static events, and the GooglePurchase / GoogleSkuInfo records).
// There is no store on this machine: the stand-in answers UNPAID. A purchase fails through
// purchaseFailedEvent, an inventory query finds nothing bought, a consume fails (nothing owned).
// Only a test's own call (internal, visible to Tests) can raise a successful purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string orderId;
	public string productId;
	public string originalJson;
	public string signature;
}

public class GoogleSkuInfo
{
}

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
	internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void RaisePurchaseFailed(string message, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(message, response); }
	internal static void RaiseConsumePurchaseFailed(string message) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(message); }
}

public static class GoogleIAB
{
	// The billing service's "item unavailable" response code.
	internal const int ResultItemUnavailable = 4;

	public static void init(string publicKey)
	{
		GoogleIABManager.RaiseBillingSupported();
	}

	public static void unbindService()
	{
	}

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku)
	{
		GoogleIABManager.RaisePurchaseFailed("Purchase unavailable: no billing service (" + sku + ")", ResultItemUnavailable);
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku);
	}

	// Test-only: the store reports a completed purchase.
	internal static void CompletePurchaseForTest(GooglePurchase purchase)
	{
		GoogleIABManager.RaisePurchaseSucceeded(purchase);
	}
}
