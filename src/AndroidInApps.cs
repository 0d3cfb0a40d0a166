/*
 * Implements the PurchaseManager contract on Android through the Prime31 GoogleIAB plugin and
 * turns its events into the base class's Raise callbacks. Init starts billing. Once billing is
 * supported, any product request made earlier is queried. A successful inventory query stores the
 * owned purchases and SKUs, subscribes the purchase listeners and reports the product list.
 * Purchases only start after both steps, and only for SKUs that query returned. A purchase whose
 * developer payload is the non-consumable marker is reported at once; any other payload is
 * consumed first and reported when the consume succeeds.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Prime31;

public class AndroidInApps : PurchaseManager
{
    private const string ANDROID_APP_BILLING_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_BILLING_PUBLIC_KEY";
    /// <summary>
    /// Developer payload markers sent with each purchase; purchaseSucceededEvent and
    /// RestorePurchases read them back to decide whether a product must be consumed.
    /// </summary>
    private const string CONSUMABLE = "consumable";
    private const string NO_CONSUMABLE = "noconsumable";

    /// <summary>
    /// initialized becomes true when billing is supported and inventoryQueried on the first
    /// successful inventory query; neither is reset, and both gate purchases and listener
    /// subscription.
    /// </summary>
    private bool initialized = false;
    private bool inventoryQueried = false;
    private bool listenersSubscribed = false;
    /// <summary>
    /// Product IDs requested before billing was ready; they are queried when billingSupportedEvent
    /// fires and cleared once a query succeeds or fails.
    /// </summary>
    private string[] skusToQuery;
    /// <summary>
    /// Results of the last successful inventory query: owned purchases feed RestorePurchases, and
    /// SKU details feed IsAValidInApp.
    /// </summary>
    private List<GooglePurchase> purchasesQueried;
    private List<GoogleSkuInfo> skusQueried;
    /// <summary>
    /// Product passed to the last started purchase, used as the identifier when purchase or consume
    /// failures are reported.
    /// </summary>
    private string lastValidInAppId;

    #region Unity lifecycle
    /// <summary>
    /// Has no effect until billing is initialized and inventory queried; after a disable and
    /// re-enable it restores the purchase listeners, since those flags stay true.
    /// </summary>
    void OnEnable()
    {
        SubscribeListeners();
    }

    void OnDisable()
    {
        UnsubscribeListeners();
    }
    #endregion

    public override void Init()
    {
        if (Debug.isDebugBuild)
        {
            GoogleIAB.enableLogging(true);
        }
        else
        {
            GoogleIAB.enableLogging(false);
        }

        // Both billing handlers are attached before GoogleIAB.init so the result event can reach
        // them; each handler detaches both, so they run once per Init.
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;

        GoogleIAB.init(ANDROID_APP_BILLING_PUBLIC_KEY);
    }

    private void QueryInventory(string[] skus)
    {
        // A null or empty array starts no query, so no inventory handler fires and the stored
        // completion callback is never called.
        if (skus != null && skus.Length > 0)
        {
            // These handlers are one-shot: whichever result arrives detaches both of them.
            GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            GoogleIAB.queryInventory(skus);
        }
        else
        {
            Debug.LogError("AndroidInApps, skus array is null or its length is zero");
        }
    }

    private void SubscribeListeners()
    {
        // listenersSubscribed prevents adding the same handlers twice when both OnEnable and the
        // inventory result call this.
        if (initialized && inventoryQueried && !listenersSubscribed)
        {
            GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

            listenersSubscribed = true;
        }
    }

    private void UnsubscribeListeners()
    {
        if (listenersSubscribed)
        {
            GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;

            listenersSubscribed = false;
        }
    }

    #region Purchase related events
    private void billingSupportedEvent()
    {
        initialized = true;

        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;

        // Replays a RequestProductData call that arrived before billing was ready.
        if (skusToQuery != null)
        {
            QueryInventory(skusToQuery);
        }
    }

    /// <summary>
    /// Only logs the error; no callback is raised, so a request parked in skusToQuery stays
    /// unanswered.
    /// </summary>
    private void billingNotSupportedEvent(string error)
    {
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;

        if (Debug.isDebugBuild)
        {
            Debug.LogError("AndroidInApps, billing not supported: " + error);
        }
    }

    private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        inventoryQueried = true;

        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;

        skusToQuery = null;

        purchasesQueried = purchases;
        skusQueried = skus;

        // Purchase events are handled only from here on, after purchasesQueried and skusQueried
        // are set for RestorePurchases and IsAValidInApp.
        SubscribeListeners();

        // Each Google SKU becomes one StoreProductData in the same order; owned purchases are not
        // part of the reported list.
        List<StoreProductData> productList = new List<StoreProductData>(skus.Count);
        for (int i = 0, l = skus.Count; i < l; i++)
        {
            productList.Add(new StoreProductData(skus[i]));
        }

        RaiseOnProductListReceived(productList);
    }

    private void queryInventoryFailedEvent(string error)
    {
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;

        skusToQuery = null;
        if (Debug.isDebugBuild)
        {
            Debug.LogError("AndroidInApps, query inventory failed: " + error);
        }
            
        // Calls the stored completion handler with a null list and the error text.
        RaiseOnProductListRequestFailed(error);
    }

    private void purchaseSucceededEvent(GooglePurchase purchase)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("purchaseSucceededEvent: " + purchase);
        }

        // Example: Purchase("x", cb, false) sends "noconsumable", so success is raised here; with
        // consumable true the product is consumed, and consumePurchaseSucceededEvent raises
        // success instead.
        if (purchase.developerPayload == NO_CONSUMABLE)
            RaiseOnPurchaseSuccess(new StoreTransactionData(purchase));
        else
            GoogleIAB.consumeProduct(purchase.productId);

    }

    private void purchaseFailedEvent(string error, int response)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("purchaseFailedEvent: " + error + ", response: " + response);
        }

        // Reports the last product passed to Purchase and appends the numeric response code to the
        // message.
        RaiseOnPurchaseFailed(lastValidInAppId, error + ", response: " + response);
    }

    private void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("consumePurchaseSucceededEvent: " + purchase);
        }

        // Completes a consumable purchase; it also fires for consumes started by RestorePurchases,
        // so those reach the same success callbacks.
        RaiseOnPurchaseSuccess(new StoreTransactionData(purchase));
    }

    private void consumePurchaseFailedEvent(string error)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("consumePurchaseFailedEvent: " + error);
        }

        RaiseOnPurchaseFailed(lastValidInAppId, error);
    }
    #endregion

    public override void RequestProductData(string[] productIDs, ProductListReceivedDelegate completionHandler = null)
    {
        // The handler goes into a static field shared by all PurchaseManager subclasses, so a
        // later request replaces an earlier handler.
        PurchaseManager._productListReceivedAction = completionHandler;

        if (initialized)
        {
            QueryInventory(productIDs);
        }
        else
        {
            // Deferred until billingSupportedEvent; a second call before then replaces the stored
            // IDs.
            skusToQuery = productIDs;
        }
    }

    public override void Purchase(string inapp, PurchaseCompletionDelegate callback, bool consumable = true)
    {
        // Stored before validation so the failure path below also reaches this callback.
        PurchaseManager._purchaseCompletionAction = callback;

        // A purchase needs billing initialized, inventory queried and an ID known from that query;
        // otherwise the failure is reported at once with the given ID.
        if (initialized && inventoryQueried && IsAValidInApp(inapp))
        {
            lastValidInAppId = inapp;
            // The payload marker chosen here decides later whether the purchase is consumed before
            // success is reported.
            GoogleIAB.purchaseProduct(inapp, consumable ? CONSUMABLE : NO_CONSUMABLE);
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("AndroidInApps, initialized: + " + initialized + ", inventoryQueried: " + inventoryQueried + ", inapp valid?: " + inapp);
            }
            RaiseOnPurchaseFailed(inapp, "purchase failed");
        }
    }

    /// <summary>
    /// Consumes owned products whose payload is the consumable marker, as recorded by the last
    /// inventory query; success for each arrives through consumePurchaseSucceededEvent.
    /// Non-consumable purchases are not reported, and nothing happens before an inventory query has
    /// succeeded.
    /// </summary>
    public override void RestorePurchases()
    {
        if (purchasesQueried != null && purchasesQueried.Count > 0)
        {
            for (int i = 0, l = purchasesQueried.Count; i < l; i++)
            {
                if (purchasesQueried[i] != null &&
                    !string.IsNullOrEmpty(purchasesQueried[i].productId) &&
                    !string.IsNullOrEmpty(purchasesQueried[i].developerPayload) &&
                    purchasesQueried[i].developerPayload == CONSUMABLE
                    )
                {
                    GoogleIAB.consumeProduct(purchasesQueried[i].productId);
                }
            }
        }
    }

    #region Private Methods
    /// <summary>
    /// Returns false for a null or empty ID; otherwise true when the ID matches the last started
    /// purchase or any productId in skusQueried. Example: with SKUs a and b queried, "b" is found
    /// on the second loop step. skusQueried must be set, which Purchase ensures through
    /// inventoryQueried.
    /// </summary>
    bool IsAValidInApp(string inapp)
    {
        bool isAValidInApp = false;

        if (!string.IsNullOrEmpty(inapp))
        {
            if (!string.IsNullOrEmpty(lastValidInAppId) && lastValidInAppId == inapp)
            {
                isAValidInApp = true;
            }
            else
            {
                for (int i = 0, l = skusQueried.Count; i < l; i++)
                {
                    if (skusQueried[i].productId == inapp)
                    {
                        isAValidInApp = true;
                        break;
                    }
                }
            }
        }

        return isAValidInApp;
    }
    #endregion
}
