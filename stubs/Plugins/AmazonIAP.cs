// Stand-in for the Amazon in-app purchasing plug-in (its static AmazonIAP facade, the AmazonIAPManager
// that raises the store callbacks as static events, and the AmazonItem / AmazonReceipt records).
// There is no store on this machine: the stand-in answers UNPAID. A purchase fails through
// purchaseFailedEvent; the item data request reports every sku unavailable (no store catalogue).
// Only a test's own call (internal, visible to Tests) can raise a successful purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AmazonItem
{
	public string sku;
	public string price;
}

public class AmazonReceipt
{
	public string sku;
	public string token;
}

public class AmazonIAPManager : MonoBehaviour
{
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> onGetUserIdResponseEvent;
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;

	internal static void RaiseItemDataRequestFinished(List<string> unavailableSkus, List<AmazonItem> availableItems) { if (itemDataRequestFinishedEvent != null) itemDataRequestFinishedEvent(unavailableSkus, availableItems); }
	internal static void RaisePurchaseFailed(string reason) { if (purchaseFailedEvent != null) purchaseFailedEvent(reason); }
	internal static void RaisePurchaseSuccessful(AmazonReceipt receipt) { if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(receipt); }
}

public static class AmazonIAP
{
	public static void initiateItemDataRequest(string[] skus)
	{
		AmazonIAPManager.RaiseItemDataRequestFinished(new List<string>(skus), new List<AmazonItem>());
	}

	public static void initiatePurchaseRequest(string sku)
	{
		AmazonIAPManager.RaisePurchaseFailed("FAILED");
	}

	// Test-only: the store reports a completed purchase.
	internal static void CompletePurchaseForTest(AmazonReceipt receipt)
	{
		AmazonIAPManager.RaisePurchaseSuccessful(receipt);
	}
}
