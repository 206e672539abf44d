#if UNITY_IOS
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
///   Store implementation for Apple platforms.
/// </summary>
public class AppleStore : IStoreController
{
    private IAppleConfiguration configuration;
    private IAppleExtensions extensions;

    public AppleStore(ProductDefinition[] products, Dictionary<string, object> config) : base(config)
    {
        Debug.Log("[Store_iOS] Init");
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        configuration = builder.Configure<IAppleConfiguration>();
        builder.AddProducts(products);
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// The store counts as initialized only when payments can be made on this device.
    /// </summary>
    public override bool IsInitialized
    {
        get
        {
            return base.IsInitialized && configuration.canMakePayments;
        }
    }

    /// <summary>
    /// Refreshes the application receipt by validating the user's current receipt on
    /// the device.  Please note that calling this function may prompt the user to
    /// input their store credentials.  This scenario can take place when the previous
    /// receipt has expired or is missing.
    /// </summary>
    public void ReloadAppReceipt()
    {
        if (IsInitialized)
        {
            extensions.RefreshAppReceipt(RefreshAppReceipt_Complete, RefreshAppReceipt_Error);
        }
    }

    public string AppReceiptText
    {
        get
        {
            return IsInitialized ? configuration.appReceipt : string.Empty;
        }
    }

    protected override void OnStoreInitialized(bool success)
    {
        if (success)
        {
            extensions = ExtensionProvider.GetExtension<IAppleExtensions>();

            extensions.RegisterPurchaseDeferredListener(OnPurchaseDeferred);
        }
    }

    /// <summary>
    ///  Rejects purchases that are already pending or completed, otherwise reports the purchase.
    /// </summary>
    protected override PurchaseProcessingResult ProcessPurchaseSuccess(PurchaseEventArgs e)
    {
        Debug.LogFormat("[Store_iOS] PurchaseSuccessEvent: {0}|{1}", e.purchasedProduct.definition.id, e.purchasedProduct.transactionID);
        var receiptInfo = PurchaseExtensions.ToReceiptInfo(e.purchasedProduct);
        if (receiptInfo == null)
        {
            Debug.Log("UnityReceipt == null!");
            PurchaseFailed(e.purchasedProduct, PurchaseFailureReason.SignatureInvalid);
            return PurchaseProcessingResult.Complete;
        }

        if (PurchaseManager.HasPendingPayment(receiptInfo.ProductId, receiptInfo.TransactionId)
            || PurchaseManager.HasCompletedPayment(receiptInfo.ProductId, receiptInfo.TransactionId))
        {
            Debug.Log("Try to purchase already pending/purchased transaction!");
            PurchaseFailed(e.purchasedProduct, PurchaseFailureReason.ExistingPurchasePending);
            return PurchaseProcessingResult.Complete;
        }

        if (receiptInfo.Definition.type == ProductType.NonConsumable)
        {
            if (PurchaseManager.HasPendingPayment(receiptInfo.ProductId, null))
            {
                Debug.Log("Try to purchase already pending nonconsumable product!");
                PurchaseFailed(e.purchasedProduct, PurchaseFailureReason.ExistingPurchasePending);
                return PurchaseProcessingResult.Complete;
            }
            else if (PurchaseManager.HasCompletedPayment(receiptInfo.ProductId, null))
            {
                Debug.Log("Try to purchase already purchased nonconsumable product!");
                // Just report duplicated purchase
                PurchaseFailed(e.purchasedProduct, PurchaseFailureReason.DuplicateTransaction);
                return PurchaseProcessingResult.Complete;
            }
        }
        DiagnosticsReporter.ReportPurchase(receiptInfo);
        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    ///  Called after a call to IAppleExtensions.RestoreTransactions().
    /// </summary>
    private void OnTransactionsRestored(bool success)
    {
        if (success)
        {
            Debug.Log("[Store_iOS] RestoreTransactionsSuccessEvent");
            onRestoreTransactionsSuccess.Invoke();
        }
        else
        {
            Debug.Log("[Store_iOS] RestoreTransactionsFailedEvent");
            onRestoreTransactionsFailed.Invoke();
        }
    }

    /// <summary>
    /// iOS Specific.
    /// This is called as part of Apple's 'Ask to buy' functionality,
    /// when a purchase is requested by a minor and referred to a parent
    /// for approval.
    ///
    /// When the purchase is approved or rejected, the normal purchase events
    /// will fire.
    /// </summary>
    /// <param name="item">Item.</param>
    private void OnPurchaseDeferred(Product item)
    {
        Debug.LogFormat("[Store_iOS] PurchaseDeffered: {0}", item.definition.id);
        onPurchaseDeferred.Invoke(item.definition.id);
    }

    /// <summary>
    /// iOS Specific
    /// The user can opt to simulate the ask to buy workflow, which means that all
    /// purchases will return as deferred.  This gives developers the opportunity to
    /// test their code against this iOS specific flow.
    /// </summary>
    public bool AskToBuySimulated
    {
        get
        {
            return IsInitialized ? extensions.simulateAskToBuy : false;
        }
        set
        {
            if (IsInitialized)
            {
                extensions.simulateAskToBuy = value;
            }
        }
    }

    /// <summary>
    /// Restores purchases previously made by this user
    /// </summary>
    public override void RestorePurchasesNow()
    {
        if (IsInitialized)
        {
            extensions.RestoreTransactions(OnTransactionsRestored);
        }
    }

    private void RefreshAppReceipt_Complete(string val)
    {
        Debug.Log("[Store_iOS] RefreshReceiptSuccessEvent");
        OnRefreshReceiptSuccess(AppReceiptText);
    }

    private void RefreshAppReceipt_Error()
    {
        Debug.Log("[Store_iOS] RefreshReceiptFailedEvent");
        OnRefreshAppReceiptFail();
    }
}
#endif
