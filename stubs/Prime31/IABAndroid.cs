// Stand-in for Prime31's older Android billing plug-in (IABAndroid), as StoreKitHandler uses it: a
// purchase fails in the next frame, as nothing is paid. Only a test's own call (Report...) can make it
// report a purchase or a cancellation.
using System;
using UnityEngine;

public static class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSignatureVerifiedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseRefundedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	internal static void PurchaseSucceeded(string productId) { purchaseSucceededEvent?.Invoke(productId); }
	internal static void PurchaseCancelled(string productId) { purchaseCancelledEvent?.Invoke(productId); }
	internal static void PurchaseFailed(string productId) { purchaseFailedEvent?.Invoke(productId); }
}

public static class IABAndroid
{
	internal static string lastPurchase;

	public static void purchaseProduct(string productId)
	{
		lastPurchase = productId;
		Debug.Log("IABAndroid.purchaseProduct " + productId);
		Engine.Post(() => IABAndroidManager.PurchaseFailed(productId));
	}

	/// <summary>For a test: the store reports a paid purchase now.</summary>
	internal static void ReportPurchase(string productId) { IABAndroidManager.PurchaseSucceeded(productId); }

	/// <summary>For a test: the player cancelled the purchase.</summary>
	internal static void ReportCancel(string productId) { IABAndroidManager.PurchaseCancelled(productId); }

	internal static void Reset() { lastPurchase = null; }
}
