using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

/// <summary>
/// Base of the stores (EmulatorStore, AppleStore and StoreControllerImpl, which forwards to one of them): purchase,
/// restore and product requests, the Unity IAP listener, and the events the game listens to.
/// </summary>
public abstract class IStoreController : IStoreListener
{
	public UnityEvent<string> onPurchaseStarted = new UnityEvent<string>();
	public UnityEvent<string> onPurchaseFailed = new UnityEvent<string>();
	public UnityEvent<string> onPurchaseDeferred = new UnityEvent<string>();
	public UnityEvent onProductsRetrieved = new UnityEvent();
	public UnityEvent onRestoreTransactionsSuccess = new UnityEvent();
	public UnityEvent onRestoreTransactionsFailed = new UnityEvent();
	public UnityEvent<string> onRefreshReceiptSuccess = new UnityEvent<string>();
	public UnityEvent onRefreshReceiptFailed = new UnityEvent();

	private UnityEngine.Purchasing.IStoreController controller;

	protected IStoreController(Dictionary<string, object> config)
	{
	}

	protected IExtensionProvider ExtensionProvider { get; private set; }

	/// <summary>Whether Unity IAP has initialized this store.</summary>
	public virtual bool IsInitialized
	{
		get { return controller != null; }
	}

	public virtual bool IsAvailable
	{
		get { return IsInitialized; }
	}

	public virtual void InitiatePurchase(string productId)
	{
		Debug.LogFormat("[Store] MakePurchase: {0}", productId);
		ELIIDGBLJGF(productId);
		controller.InitiatePurchase(productId);
	}

	/// <summary>Restore and RestorePurchasesNow are one request under two names: a store overrides one of them.</summary>
	public virtual void RestoreTransactions()
	{
		RestorePurchasesNow();
	}

	public virtual void RestorePurchasesNow()
	{
		RestoreTransactions();
	}

	/// <summary>Unity IAP fetched the products at initialization, so they are there at once.</summary>
	public virtual void StartProductRetrieval(params string[] productIds)
	{
		CPOONDNDKEC();
	}

	public virtual bool HasExtension<T>()
	{
		return this is T;
	}

	/// <summary>A purchase of the product has started.</summary>
	protected void ELIIDGBLJGF(string productId)
	{
		onPurchaseStarted.Invoke(productId);
	}

	/// <summary>The products have been retrieved.</summary>
	protected void CPOONDNDKEC()
	{
		onProductsRetrieved.Invoke();
	}

	/// <summary>The restore has finished.</summary>
	protected void MJABMDHMPBO()
	{
		onRestoreTransactionsSuccess.Invoke();
	}

	protected virtual void OnStoreInitialized(bool success)
	{
	}

	protected virtual PurchaseProcessingResult ProcessPurchaseSuccess(PurchaseEventArgs e)
	{
		return PurchaseProcessingResult.Complete;
	}

	protected void PurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.LogFormat("[Store] PurchaseFailed: {0}|{1}", product.definition.id, reason);
		onPurchaseFailed.Invoke(product.definition.id);
	}

	protected void OnRefreshReceiptSuccess(string receipt)
	{
		onRefreshReceiptSuccess.Invoke(receipt);
	}

	protected void OnRefreshAppReceiptFail()
	{
		onRefreshReceiptFailed.Invoke();
	}

	/// <summary>The wrapped store raises its events to the listeners of the store that wraps it.</summary>
	internal void ShareEventsWith(IStoreController owner)
	{
		onPurchaseStarted = owner.onPurchaseStarted;
		onPurchaseFailed = owner.onPurchaseFailed;
		onPurchaseDeferred = owner.onPurchaseDeferred;
		onProductsRetrieved = owner.onProductsRetrieved;
		onRestoreTransactionsSuccess = owner.onRestoreTransactionsSuccess;
		onRestoreTransactionsFailed = owner.onRestoreTransactionsFailed;
		onRefreshReceiptSuccess = owner.onRefreshReceiptSuccess;
		onRefreshReceiptFailed = owner.onRefreshReceiptFailed;
	}

	void IStoreListener.OnInitialized(UnityEngine.Purchasing.IStoreController storeController, IExtensionProvider extensions)
	{
		Debug.Log("[Store] OnInitialized");
		controller = storeController;
		ExtensionProvider = extensions;
		OnStoreInitialized(true);
	}

	PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
	{
		return ProcessPurchaseSuccess(e);
	}

	void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		PurchaseFailed(product, reason);
	}
}
