/*
 * Defines the store-neutral purchase API and the data types it reports. Subclasses override Init,
 * RequestProductData, Purchase and RestorePurchases, and call the Raise methods to deliver
 * results. Those results go to callbacks kept in static fields, so every subclass shares one
 * product-list handler and one purchase handler. StoreTransactionData and StoreProductData copy
 * Google Play purchase and SKU details into these neutral shapes.
 */
using System.Collections.Generic;

using UnityEngine;

using Prime31;

public abstract class PurchaseManager : MonoBehaviour
{
    #region Delegates
    /// <summary>
    /// Receives completed purchases while no purchase completion callback is stored, and only for
    /// transactions in the Purchased state.
    /// </summary>
    public delegate void AsyncPurchaseCompletionDelegate(StoreTransactionData transaction);
    public delegate void ProductListReceivedDelegate(List<StoreProductData> productData, string error);
    public delegate void PurchaseCompletionDelegate(StoreTransactionState state, StoreTransactionData transaction, string message);
    #endregion

    #region Callbacks
    public static AsyncPurchaseCompletionDelegate asyncPurchaseCompletionAction;
    /// <summary>
    /// Set by the RequestProductData and Purchase overrides; because these fields are static, each
    /// new call replaces the handler for all instances.
    /// </summary>
    protected static ProductListReceivedDelegate _productListReceivedAction;
    protected static PurchaseCompletionDelegate _purchaseCompletionAction;
    #endregion

    public virtual void Init()
    {
    }

    public virtual void RequestProductData(string[] productIDs, ProductListReceivedDelegate completionHandler = null)
    {
    }

    public virtual void Purchase(string id, PurchaseCompletionDelegate callback, bool consumable = true)
    {
    }

    public virtual void RestorePurchases()
    {
    }

    #region For the overridden classes
    /// <summary>
    /// Success reports pass a null error and failures pass a null list, so handlers can tell them
    /// apart by which argument is null.
    /// </summary>
    public virtual void RaiseOnProductListReceived(List<StoreProductData> products)
    {
        if (_productListReceivedAction != null)
        {
            _productListReceivedAction(products, null);
        }
    }

    public virtual void RaiseOnProductListRequestFailed(string error)
    {
        if (_productListReceivedAction != null)
        {
            _productListReceivedAction(null, error);
        }
    }

    /// <summary>
    /// Example: with a stored completion callback, a Refunded transaction goes to it with its
    /// state; without one, only a Purchased transaction goes to asyncPurchaseCompletionAction, and
    /// any other is dropped.
    /// </summary>
    public virtual void RaiseOnPurchaseSuccess(StoreTransactionData transaction)
    {
        if (_purchaseCompletionAction != null)
        {
            _purchaseCompletionAction(transaction.transactionState, transaction, transaction.message);
        }
        else if (transaction.transactionState == StoreTransactionState.Purchased && asyncPurchaseCompletionAction != null)
        {
            asyncPurchaseCompletionAction(transaction);
        }
    }

    /// <summary>
    /// Reports cancellation as Failed with no transaction; the identifier argument is not used.
    /// </summary>
    public virtual void RaiseOnPurchaseCancelled(string transactionIdentifier, string error)
    {
        if (_purchaseCompletionAction != null)
        {
            _purchaseCompletionAction(StoreTransactionState.Failed, null, error);    
        }
    }

    /// <summary>
    /// As with cancellation, the identifier is ignored, and only the error reaches the callback,
    /// together with a null transaction.
    /// </summary>
    public virtual void RaiseOnPurchaseFailed(string transactionIdentifier, string error)
    {
        if (_purchaseCompletionAction != null)
        {
            _purchaseCompletionAction(StoreTransactionState.Failed, null, error);    
        }
    }

    /// <summary>
    /// Pending purchases reach the callback in the Purchasing state with no transaction.
    /// </summary>
    public virtual void RaiseOnPurchasePending(string transactionIdentifier, string message)
    {
        if (_purchaseCompletionAction != null)
        {
            _purchaseCompletionAction(StoreTransactionState.Purchasing, null, message);    
        }
    }
    #endregion
}

/// <summary>
/// Store-neutral transaction record; the Google constructor leaves message, quantity, downloads and
/// the receipt field at their defaults, so RaiseOnPurchaseSuccess passes a null message for such
/// records.
/// </summary>
public class StoreTransactionData
{
    public string productIdentifier;
    public string transactionIdentifier;
    public string base64EncodedTransactionReceipt;
    public int quantity;
    public int downloads;
    public StoreTransactionState transactionState;
    public string purchaseToken;
    public string packageName;
    public string developerPayload;
    public string type;
    public long purchaseTime;
    public string signature;
    public string originalJson;
    public string message;

    public StoreTransactionData(GooglePurchase transaction)
    {
        this.productIdentifier = transaction.productId;
        this.transactionIdentifier = transaction.orderId;
        this.purchaseToken = transaction.purchaseToken;
        this.packageName = transaction.packageName;
        this.developerPayload = transaction.developerPayload;
        this.type = transaction.type;
        this.purchaseTime = transaction.purchaseTime;
        this.signature = transaction.signature;
        this.originalJson = transaction.originalJson;

        // Maps the three handled Google states, with Cancelled counted as Failed; any other state
        // leaves transactionState at its default value.
        switch (transaction.purchaseState)
        {
            case GooglePurchase.GooglePurchaseState.Purchased:
                transactionState = StoreTransactionState.Purchased;
                break;

            case GooglePurchase.GooglePurchaseState.Cancelled:
                transactionState = StoreTransactionState.Failed;
                break;

            case GooglePurchase.GooglePurchaseState.Refunded:
                transactionState = StoreTransactionState.Refunded;
                break;
        }
    }
}

/// <summary>
/// Store-neutral product details; the two-argument constructor sets only the ID and uses the given
/// price for both price and formattedPrice.
/// </summary>
public class StoreProductData
{
    public string productIdentifier;
    public string title;
    public string description;
    public string price;
    public string priceString;
    public string currencySymbol;
    public string currencyCode;
    public string formattedPrice;
    public string type;
    public long priceAmountMicros;

    public string countryCode;
    public string downloadContentVersion;
    public List<long> downloadContentLengths = new List<long>();
    public bool downloadable;

    public StoreProductData(string _productIdentifier, string _price)
    {
        this.productIdentifier = _productIdentifier;
        this.price = _price;
        this.formattedPrice = _price;
    }

    public StoreProductData(GoogleSkuInfo prod)
    {
        this.productIdentifier = prod.productId;
        this.title = prod.title;
        this.type = prod.type;
        this.description = prod.description;
        this.currencyCode = prod.priceCurrencyCode;
        this.priceAmountMicros = prod.priceAmountMicros;
        // Converts micros to units, e.g. 1990000 micros times 0.000001 gives about 1.99. The
        // result is a float string whose digits follow float precision and the current culture;
        // the store's own formatted text stays in priceString and formattedPrice.
        this.price = (((float)prod.priceAmountMicros)*0.000001f).ToString();
        this.priceString = prod.price;
        this.formattedPrice = prod.price;
    }

    public override string ToString()
    {
        // Only the ID, title, price, description and currency code appear in the text.
        return string.Format("[IAPProduct[: productId: {0}, title: {1}, price: {2}, description: {3}, priceCurrencyCode: {4}]", productIdentifier, title, price, description, currencyCode);
    }
}
