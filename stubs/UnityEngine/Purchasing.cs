// Stand-in for Unity IAP (UnityEngine.Purchasing and .Security): products, the listener and controller interfaces, the
// configuration builder, UnityPurchasing.Initialize and the Apple configuration and extensions. It is a billing
// stand-in that answers unpaid: every purchase fails with PaymentDeclined and a restore finds nothing. Only the tests
// may set it to paid (PaidForTests is internal, visible to the test assembly alone); a paid purchase gets a new
// transaction id and a receipt, is handed to ProcessPurchase, and comes back again on a restore.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

[assembly: InternalsVisibleTo("Program.Tests")]

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum PurchaseFailureReason { PaymentDeclined, SignatureInvalid, ExistingPurchasePending, DuplicateTransaction }

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
		public ProductType type;
	}

	public class Product
	{
		public ProductDefinition definition;
		/// <summary>The store's receipt as JSON {"Store", "TransactionID", "Payload"}; null until bought.</summary>
		public string receipt;
		public string transactionID;
	}

	public class PurchaseEventArgs
	{
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; }
	}

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IAppleConfiguration
	{
		bool canMakePayments { get; }
		string appReceipt { get; }
	}

	public interface IAppleExtensions
	{
		bool simulateAskToBuy { get; set; }
		void RefreshAppReceipt(Action<string> successCallback, Action errorCallback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
		void RestoreTransactions(Action<bool> callback);
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly AppStoreStandIn store = new AppStoreStandIn();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

		public T Configure<T>() => (T)(object)store;

		public void AddProducts(IEnumerable<ProductDefinition> products)
		{
			foreach (ProductDefinition product in products) store.products[product.id] = product;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Set by the tests alone: purchases are paid while it is true.</summary>
		internal static bool PaidForTests;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			builder.store.listener = listener;
			listener.OnInitialized(builder.store, builder.store);
		}
	}

	/// <summary>The store behind the interfaces: declines payment unless a test has set it to paid.</summary>
	internal sealed class AppStoreStandIn : IStoreController, IExtensionProvider, IAppleConfiguration, IAppleExtensions
	{
		internal readonly Dictionary<string, ProductDefinition> products = new Dictionary<string, ProductDefinition>();
		internal IStoreListener listener;
		readonly List<Product> bought = new List<Product>();
		Action<Product> deferredListener;

		public bool canMakePayments => true;
		public string appReceipt => string.Empty;
		public bool simulateAskToBuy { get; set; }

		public T GetExtension<T>() => (T)(object)this;

		public void InitiatePurchase(string productId)
		{
			products.TryGetValue(productId, out ProductDefinition definition);
			var product = new Product { definition = definition ?? new ProductDefinition { id = productId, storeSpecificId = productId } };
			if (simulateAskToBuy)
			{
				deferredListener?.Invoke(product);
				return;
			}
			if (!UnityPurchasing.PaidForTests)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.transactionID = Guid.NewGuid().ToString("N");
			string payload = Convert.ToBase64String(Encoding.UTF8.GetBytes(productId + ":" + product.transactionID));
			product.receipt = "{\"Store\":\"AppleAppStore\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + payload + "\"}";
			bought.Add(product);
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			foreach (Product product in bought.ToArray())
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			callback(true);
		}

		// The stand-in holds no app receipt to refresh.
		public void RefreshAppReceipt(Action<string> successCallback, Action errorCallback) => errorCallback();

		public void RegisterPurchaseDeferredListener(Action<Product> callback) => deferredListener = callback;
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class AppleInAppPurchaseReceipt
	{
		public string productID;
		public string transactionID;
		public int quantity;
		public DateTime purchaseDate;
		public string originalTransactionIdentifier;
		public DateTime originalPurchaseDate;
	}

	public class GooglePlayReceipt
	{
		public string productID;
		public string transactionID;
		public string packageName;
		public string purchaseToken;
		public DateTime purchaseDate;
		public int purchaseState;
	}
}
