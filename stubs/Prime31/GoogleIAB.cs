// Stand-in for Prime31's Google Play billing plug-in. It answers as the store does for a player who
// has paid nothing: billing is supported, the inventory holds the asked skus and no purchases, a
// purchase fails and a consume fails, as nothing is owned. Answers arrive in the next frame, as the
// plug-in's do. Only a test's own call (Report, Owned) can make it report a purchase, a refund or a
// cancellation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

		public string productId;
		public string orderId;
		public long purchaseTime;
		public GooglePurchaseState purchaseState;

		public override string ToString() { return "<GooglePurchase> " + productId + ", order: " + orderId + ", state: " + purchaseState + ", time: " + purchaseTime; }
	}

	public class GoogleSkuInfo
	{
		public string productId;

		public override string ToString() { return "<GoogleSkuInfo> " + productId; }
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(obj is System.Collections.IEnumerable list ? "[" + string.Join(", ", list.Cast<object>()) + "]" : obj);
		}
	}

	public static class GoogleIABManager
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

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void InventoryQueried(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
		internal static void PurchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
		internal static void PurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
		internal static void ConsumeSucceeded(GooglePurchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }
		internal static void ConsumeFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
	}

	public static class GoogleIAB
	{
		/// <summary>What the store holds for the player and has not consumed: only a test adds to it.</summary>
		internal static readonly List<GooglePurchase> Owned = new List<GooglePurchase>();

		/// <summary>Every call the game made, in order.</summary>
		internal static readonly List<string> Calls = new List<string>();

		static void Record(string call)
		{
			Calls.Add(call);
			Debug.Log("GoogleIAB." + call);
		}

		public static void init(string publicKey)
		{
			Record("init");
			Engine.Post(GoogleIABManager.BillingSupported);
		}

		public static void queryInventory(string[] skus)
		{
			Record("queryInventory " + string.Join(" ", skus));
			List<GooglePurchase> purchases = Owned.ToList();
			List<GoogleSkuInfo> skuInfos = skus.Select(s => new GoogleSkuInfo { productId = s }).ToList();
			Engine.Post(() => GoogleIABManager.InventoryQueried(purchases, skuInfos));
		}

		public static void purchaseProduct(string sku)
		{
			Record("purchaseProduct " + sku);
			Engine.Post(() => GoogleIABManager.PurchaseFailed("Purchase of " + sku + " was not paid", 6));
		}

		public static void consumeProduct(string sku)
		{
			Record("consumeProduct " + sku);
			GooglePurchase purchase = Owned.FirstOrDefault(p => p.productId == sku);
			Owned.Remove(purchase);
			Engine.Post(() =>
			{
				if (purchase != null)
					GoogleIABManager.ConsumeSucceeded(purchase);
				else
					GoogleIABManager.ConsumeFailed(sku + " is not owned");
			});
		}

		public static void unbindService() { Record("unbindService"); }

		/// <summary>For a test: the store reports a purchase, refund or cancellation now.</summary>
		internal static void Report(GooglePurchase purchase)
		{
			if (purchase.purchaseState != GooglePurchase.GooglePurchaseState.Cancelled)
				Owned.Add(purchase);
			GoogleIABManager.PurchaseSucceeded(purchase);
		}

		internal static void Reset()
		{
			Owned.Clear();
			Calls.Clear();
		}
	}
}
