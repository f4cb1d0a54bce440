// Stand-in for Stan's Android Native billing. It connects, lists no products unless a test adds some,
// and answers every purchase unpaid (a failed result). Only a test's own call to PayPurchases(true)
// makes purchases pay.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchaseTemplate
{
	public string OrderId = string.Empty;
	public string SKU = string.Empty;
}

public class GoogleProductTemplate
{
	public string SKU = string.Empty;
	public string LocalizedPrice = string.Empty;
}

public class BillingResult
{
	public int response;
	public GooglePurchaseTemplate Purchase;

	public BillingResult(int response, GooglePurchaseTemplate purchase) { this.response = response; Purchase = purchase; }

	public bool IsSuccess { get { return response == 0; } }
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
}

public class AndroidInAppPurchaseManager
{
	const int Ok = 0, Error = 6;
	public static Action<BillingResult> ActionBillingSetupFinished = delegate { };
	public static Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
	public static Action<BillingResult> ActionProductPurchased = delegate { };
	public static Action<BillingResult> ActionProductConsumed = delegate { };
	static AndroidInAppPurchaseManager client = new AndroidInAppPurchaseManager();
	public AndroidInventory Inventory = new AndroidInventory();
	bool paying;
	int orders;

	public static AndroidInAppPurchaseManager Client { get { return client; } }

	internal static void ResetState()
	{
		client = new AndroidInAppPurchaseManager();
		ActionBillingSetupFinished = delegate { };
		ActionRetrieveProducsFinished = delegate { };
		ActionProductPurchased = delegate { };
		ActionProductConsumed = delegate { };
	}

	// For tests only.
	public void PayPurchases(bool pay) { paying = pay; }

	/// <summary>
	/// In this stub, setup reports success inside the call and never fails. The Google Play billing
	/// service connects asynchronously and can answer with an error.
	/// </summary>
	public void Connect() { ActionBillingSetupFinished(new BillingResult(Ok, null)); }

	// The store answers later, as the plug-in does.
	public void RetrieveProducDetails() { Engine.Later(() => ActionRetrieveProducsFinished(new BillingResult(Ok, null))); }

	public void Purchase(string SKU)
	{
		if (!paying)
		{
			Debug.Log("[Billing] " + SKU + ": not paid");
			ActionProductPurchased(new BillingResult(Error, new GooglePurchaseTemplate { SKU = SKU }));
			return;
		}
		orders++;
		Debug.Log("[Billing] " + SKU + ": paid");
		ActionProductPurchased(new BillingResult(Ok, new GooglePurchaseTemplate { SKU = SKU, OrderId = "GPA.test-" + orders }));
	}

	public void Consume(string SKU)
	{
		// Here any SKU is consumed with Ok, even one never bought. Google Play billing answers an
		// item that is not owned with an error.
		ActionProductConsumed(new BillingResult(Ok, new GooglePurchaseTemplate { SKU = SKU, OrderId = "GPA.test-" + orders }));
	}
}
