using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store the game talks to: AppleStore on an iPhone, else the emulator store. It forwards each request to it,
/// and the store's events reach this one's listeners.
/// </summary>
public class StoreControllerImpl : IStoreController
{
	private readonly IStoreController store;

	public StoreControllerImpl(ProductDefinition[] definitions, Dictionary<string, object> extensionInfo) : base(extensionInfo)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			store = new AppleStore(definitions, extensionInfo);
		else
			store = new EmulatorStore(definitions, extensionInfo);
		store.ShareEventsWith(this);
	}

	public override bool IsInitialized
	{
		get { return store.IsInitialized; }
	}

	public override bool IsAvailable
	{
		get { return store.IsAvailable; }
	}

	public override void InitiatePurchase(string productId)
	{
		store.InitiatePurchase(productId);
	}

	public override void RestoreTransactions()
	{
		store.RestoreTransactions();
	}

	public override void RestorePurchasesNow()
	{
		store.RestorePurchasesNow();
	}

	public override void StartProductRetrieval(params string[] productIds)
	{
		store.StartProductRetrieval(productIds);
	}

	public override bool HasExtension<T>()
	{
		return store is T;
	}
}
