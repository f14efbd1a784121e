/*
 * Contract for an in-app billing listener; its purchase and refund methods take an id and a recipe
 * string, return bool, and come both plain and as InInit variants.
 */
using UnityEngine;

public interface IABListenerInterface  
{
	void InAppBillingSupportEent(bool support);

	bool InAppProductPurchase(string id, string recipe);

	bool InAppProductRefund(string id, string recipe);

	void InAppQueryInventoryFailedEvent();

	void InAppPurchaseFailedEvent();

	void InAppProductCancelled();
	
	bool InInitAppProductPurchase(string id, string recipe);
	
	bool InInitAppProductRefund(string id, string recipe);
}
