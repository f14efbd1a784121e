/*
 * Forwards the static GoogleIABManager billing events to an IABListenerInterface, which is the
 * GlobalMain set in the inspector. For purchased or refunded items, the callback's boolean answer
 * decides whether the product is consumed. An inventory query replays recent unfinished purchases
 * through a separate init path and consumes stale or cancelled ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// All IAP event listner is collected in this public class.
/// 
/// IABEventListenerBehaviour class is an interface replacement class for Prime31 IabEventListener class.
/// </summary>

public class IABEventListenerBehaviour : MonoBehaviour {
	public GlobalMain mGm;
	/// <summary>
	/// While this is null, callbacks are skipped and purchased or refunded items are left
	/// unconsumed; the inventory handler still consumes stale and cancelled ones.
	/// </summary>
	private IABListenerInterface mIABCallBack;
	
	/// <summary>
	/// Start repeats this assignment, so either one fills the callback if mGm is set by then.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(this);
		
		if(mIABCallBack == null  && mGm != null) {
			mIABCallBack = mGm;
		}
	}
	
	void Start() {
		if(mIABCallBack == null  && mGm != null) {
			mIABCallBack = mGm;
		}
	}
	
	/// <summary>
	/// The manager events are static, so each subscription here must be matched in OnDisable, or a
	/// disabled or destroyed listener would still be invoked.
	/// </summary>
	void OnEnable() {
		// Listen to all events
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	void OnDisable() {
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	void billingSupportedEvent() {
		Debug.Log("IABEventListenerBehaviour: billingSupportedEvent");
		if(mIABCallBack != null) {
			mIABCallBack.InAppBillingSupportEent(true);
		}
	}
	
	void billingNotSupportedEvent(string error) {
		Debug.Log("IABEventListenerBehaviour: billingNotSupportedEvent: " + error);
		if(mIABCallBack != null) {
			mIABCallBack.InAppBillingSupportEent(false);
		}
	}
	
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
		Debug.Log("IABEventListenerBehaviour: queryInventorySucceededEvent");
		
		Utils.logObject(purchases);
		Utils.logObject(skus);

		// Cancelled purchases are consumed at once. Others less than one whole day old are
		// replayed through purchaseInitSucceededEvent, and older ones are consumed without a
		// report. purchaseTime is in milliseconds from the Unix epoch, hence the division by 1000:
		// a purchase 23 hours old gives Days 0 and is replayed, one 30 hours old gives Days 1 and
		// is consumed.
		foreach (GooglePurchase p in purchases)
		{ 
			if(p.purchaseState != GooglePurchase.GooglePurchaseState.Cancelled) {
				// purchases older than one day are consumed
				DateTime dt_2001 = new DateTime(1970, 1, 1, 0, 0, 0);
				var dtt = dt_2001.AddSeconds(p.purchaseTime/1000);
				
				if((DateTime.UtcNow - dtt).Days < 1) {
					//it is not time out. Process init purchase
					Debug.Log("IABEventListenerBehaviour: inventory processign unprocessed order " + p);
					purchaseInitSucceededEvent(p);
				} else {
					GoogleIAB.consumeProduct(p.productId);
				}
			} else {
				GoogleIAB.consumeProduct(p.productId);	
			}			
		}

	}
	
	void queryInventoryFailedEvent(string error) {
		Debug.Log("IABEventListenerBehaviour: queryInventoryFailedEvent: " + error);
		
		if(mIABCallBack != null) {
			mIABCallBack.InAppQueryInventoryFailedEvent();
		}						
	}

	/// <summary>
	/// Only logs; no callback runs and nothing is consumed here.
	/// </summary>
	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature) {
		Debug.Log("IABEventListenerBehaviour: purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
	}
	
	/// <summary>
	/// Used only for inventory replay. It calls the InInit callbacks, which are separate from the
	/// live-purchase ones, and consumes only when that callback returns true; cancelled purchases
	/// are filtered out before this.
	/// </summary>
	void purchaseInitSucceededEvent(GooglePurchase purchase) {
		Debug.Log("IABEventListenerBehaviour: purchaseSucceededEvent: " + purchase);		
		
		if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
			if(mIABCallBack != null && mIABCallBack.InInitAppProductPurchase(purchase.productId, purchase.orderId)) {
				GoogleIAB.consumeProduct(purchase.productId);
			}
		}
		if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Refunded) {
			if(mIABCallBack != null && mIABCallBack.InInitAppProductRefund(purchase.productId, purchase.orderId)) {
				GoogleIAB.consumeProduct(purchase.productId);
			}
		}
	}	
	
	/// <summary>
	/// Live purchase results: an item is consumed only when the callback returns true, so a false
	/// answer leaves it owned and open to the inventory handler on a later query.
	/// </summary>
	void purchaseSucceededEvent(GooglePurchase purchase) {
		Debug.Log("IABEventListenerBehaviour: purchaseSucceededEvent: " + purchase);

		if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
			if(mIABCallBack != null && mIABCallBack.InAppProductPurchase(purchase.productId, purchase.orderId)) {
				GoogleIAB.consumeProduct(purchase.productId);
			}
		}
		if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Cancelled) {
			if(mIABCallBack != null) {
				mIABCallBack.InAppProductCancelled();
			}
		}
		if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Refunded) {
			if(mIABCallBack != null && mIABCallBack.InAppProductRefund(purchase.productId, purchase.orderId)) {
				GoogleIAB.consumeProduct(purchase.productId);
			}
		}
	}
	
	/// <summary>
	/// The error text and response code are only logged; the callback learns of the failure without
	/// details.
	/// </summary>
	void purchaseFailedEvent(string error, int response) {
		Debug.Log("purchaseFailedEvent: " + error + ", response: " + response);
		if(mIABCallBack != null) {
			mIABCallBack.InAppPurchaseFailedEvent();
		}
	}
	
	void consumePurchaseSucceededEvent(GooglePurchase purchase) {
		Debug.Log("IABEventListenerBehaviour: consumePurchaseSucceededEvent: " + purchase);
	}
	
	void consumePurchaseFailedEvent(string error) {
		Debug.Log("IABEventListenerBehaviour: consumePurchaseFailedEvent: " + error);
	}
}
