/*
 * Turns Android in-app billing callbacks from IABAndroidManager into this class's own events and
 * allows only one purchase at a time. The class is not a MonoBehaviour, so its owner must call
 * OnEnable and OnDisable in pairs to attach and detach the handlers. PurchaseProduct sets a busy
 * flag and stores the product ID. Success, cancel and failure callbacks report through
 * OnInAppProductPurchase and then clear that flag, while the restore callbacks set or clear it.
 */
using UnityEngine;
namespace AssemblyCSharp
{
	public class StoreKitHandler
	{
		public bool IsInappBillingAllowed = false;
		/// <summary>
		/// True from the start of a purchase until a success, cancel or failure callback; while it
		/// is set, PurchaseProduct refuses new requests.
		/// </summary>
		private bool mIsPurhaseStarted = false;
		/// <summary>
		/// Holds the last requested product ID; the cancel and failure handlers report this ID
		/// rather than the one the callback passes.
		/// </summary>
		private string mPurchaseProductID = string.Empty;
		
		public event InAppBillingSupportEent OnInAppBillingSupportEent;
		public event InAppProductPurchase OnInAppProductPurchase;
		public event InAppProductCancelled OnInAppProductCancelled;
		public event InAppProductError OnInAppProductError;

		public StoreKitHandler(){}
		
		public void OnEnable () {
			IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
			IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEvent;
			IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
			IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent;
			IABAndroidManager.purchaseRefundedEvent += purchaseRefundedEvent;
			IABAndroidManager.purchaseFailedEvent += purchaseFailedEvent;
			IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent;
			IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEvent;
		}

		/// <summary>
		/// Must remove exactly the handlers OnEnable added; otherwise the static events keep this
		/// object reachable and keep calling it.
		/// </summary>
		public void OnDisable () {
			IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
			IABAndroidManager.purchaseSignatureVerifiedEvent -= purchaseSignatureVerifiedEvent;
			IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent;
			IABAndroidManager.purchaseRefundedEvent -= purchaseRefundedEvent;
			IABAndroidManager.purchaseFailedEvent -= purchaseFailedEvent;
			IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent;
			IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailedEvent;
		}

		private void billingSupportedEvent( bool isSupported )
		{
			Logger.DEBUG ("INAPPBILLING", "billingSupportedEvent( " + isSupported + " )");
			// Events with no subscribers are null, so every raise is guarded.
			if(OnInAppBillingSupportEent != null){
				OnInAppBillingSupportEent(isSupported);
			}
		}

		private void purchaseSignatureVerifiedEvent( string signedData, string signature )
		{
			Logger.DEBUG ("INAPPBILLING", "purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature);
		}

		public void PurchaseProduct( string productId )
		{
			if (!mIsPurhaseStarted) {
				Logger.DEBUG ("INAPPBILLING", "BEGIN PurchaseProduct. productID: " + productId);
				mIsPurhaseStarted = true;
				mPurchaseProductID = productId;
				IABAndroid.purchaseProduct (productId);
			}else{
				// A second request made while one is pending gets an immediate false result for
				// the new product, and the pending purchase stays as it is.
				Logger.DEBUG ("INAPPBILLING", "FAILED PurchaseProduct. productID: " + productId);
				if(OnInAppProductPurchase != null){
					OnInAppProductPurchase(productId, string.Empty, false);
				}
			}
		}

		private void purchaseSucceededEvent( string productId )
		{
			Logger.DEBUG ("INAPPBILLING", "purchaseSucceededEvent: " + productId);
			if(OnInAppProductPurchase != null){
				// A success reports the ID passed by the callback, not the stored ID.
				OnInAppProductPurchase(productId, string.Empty, true);
			}
			mIsPurhaseStarted = false;
		}

		private void purchaseCancelledEvent( string productId )
		{
			Logger.DEBUG ("INAPPBILLING", "purchaseCancelledEvent: " + productId);
			if(OnInAppProductPurchase != null){
				// A cancel raises the generic false result first and then the cancel event.
				OnInAppProductPurchase(mPurchaseProductID, string.Empty, false);
			}
			if(OnInAppProductCancelled != null){
				OnInAppProductCancelled(mPurchaseProductID);
			}
			mIsPurhaseStarted = false;
		}

		private void purchaseRefundedEvent( string productId )
		{
			Logger.DEBUG ("INAPPBILLING", "purchaseRefundedEvent: " + productId);
		}

		private void purchaseFailedEvent( string productId )
		{
			Logger.DEBUG ("INAPPBILLING", "purchaseFailedEvent: " + productId);
			if(OnInAppProductPurchase != null){
				// A failure raises the generic false result first and then the error event.
				OnInAppProductPurchase(mPurchaseProductID, string.Empty, false);
			}
			if(OnInAppProductError != null){
				OnInAppProductError(mPurchaseProductID);
			}
			mIsPurhaseStarted = false;
		}

		private void transactionsRestoredEvent()
		{
			Logger.DEBUG ("INAPPBILLING", "transactionsRestoredEvent");
			// A restore marks the handler busy, so PurchaseProduct refuses requests until a
			// success, cancel, failure or restore failure clears the flag.
			if (!mIsPurhaseStarted) {
				mIsPurhaseStarted = true;
			}
		}

		private void transactionRestoreFailedEvent( string error )
		{
			Logger.DEBUG ("INAPPBILLING", "transactionRestoreFailedEvent: " + error);
			if (mIsPurhaseStarted) {
				mIsPurhaseStarted = false;
			}
		}
	}
}
