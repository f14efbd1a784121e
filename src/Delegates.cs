/// <summary>
/// Delegates for menu and race events, with no parameters, and for in-app billing callbacks that
/// pass a product id; the purchase callback also passes a receipt and a success flag.
/// </summary>
public delegate void LevelSelected();

public delegate void PlayButtonClick();

public delegate void PlayCoinTakenSound();

public delegate void PlayStartEndGong();

public delegate void RaceFinished();

/// <summary>
/// Billing results that StoreKitHandler raises to its listeners.
/// </summary>
public delegate void InAppBillingSupportEent(bool isSupported);

public delegate void InAppProductPurchase(string productId, string receipt, bool isSucceeded);

public delegate void InAppProductCancelled(string productId);

public delegate void InAppProductError(string productId);
