using AppStoresSupport;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Store;
using Xunit;

namespace Program.Tests.Purchases
{
	public class LedgerTests : EngineTest
	{
		internal sealed class Persister : IStatePersister
		{
			public int Saves;
			public void onIAPCompleted(bool changed) => Saves++;
		}

		[Fact]
		public void LedgerMovesPaymentsThroughTheirStatesAndAnswersQueries()
		{
			PurchaseManager.PendingPayments.Clear();
			PurchaseManager.CompletedPayments.Clear();
			var persister = new Persister();
			PurchaseManager.Initialize(persister, null, new ProductDefinition[0]);

			PaymentInfo first = PurchaseManager.AddPendingPayment("p", "t1", "r", "o");
			PaymentInfo second = PurchaseManager.AddPendingPayment("p", "t2", "r", "o");
			PaymentInfo failing = PurchaseManager.AddPendingPayment("q", "t3", "r", "o");
			PaymentInfo completing = PurchaseManager.AddPendingPayment("s", "t4", "r", "o");
			Assert.True(PurchaseManager.HasPendingPayment("p", "t1"));
			Assert.False(PurchaseManager.HasPendingPayment("p", "t9"));
			Assert.False(PurchaseManager.IsNewPayment(first));
			Assert.False(PurchaseManager.HasVerifiedPurchase);

			PurchaseManager.VerifyPayment(first);
			PurchaseManager.VerifyPayment(second);
			Assert.True(first.IsVerified && !first.IsConfirmed);
			PurchaseManager.FailPayment(failing);
			PurchaseManager.CompletePayment(completing);
			Assert.True(failing.IsFailed && PurchaseManager.HasCompletedPayment("q", "t3"));
			Assert.True(PurchaseManager.HasCompletedPayment("s") && !PurchaseManager.HasPendingPayment("s"));

			PurchaseManager.ProcessPendingPayments();
			Assert.Empty(PurchaseManager.PendingPayments);
			Assert.True(first.IsConfirmed && second.IsConfirmed);
			Assert.True(PurchaseManager.IsNewPayment(first));
			Assert.True(PurchaseManager.HasVerifiedPurchase);

			Assert.True(PurchaseManager.AddUnverifiedPayment("u", "t5", "r", "o").IsUnverified);
			Assert.True(PurchaseManager.AddVerifiedPayment("v", "t6", "r", "o", "sign").IsConfirmed);
			PaymentInfo flagged = PurchaseManager.AddFlaggedPayment("f", "t7", "r", "o", true);
			Assert.True(flagged.IsFailed && flagged.IsCheating);
			Assert.Equal(7, PurchaseManager.CompletedPayments.Count);
			Assert.Equal(13, persister.Saves);
		}

		[Fact]
		public void ReceiptInfoReadsTheStoreReceiptAndItsPayload()
		{
			var definition = new ProductDefinition { id = "coins", storeSpecificId = "com.x.coins", type = ProductType.Consumable };
			PurchaseReceiptInfo google = new Product
			{
				definition = definition,
				receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"GPA.1\",\"Payload\":\"{\\\"json\\\":\\\"{}\\\",\\\"signature\\\":\\\"s\\\"}\"}"
			}.ToReceiptInfo();
			Assert.Equal(("GooglePlay", "GPA.1", "{}", "s", "coins"), (google.Store, google.TransactionId, google.Json, google.Signature, google.ProductId));
			Assert.Equal("{\"json\":\"{}\",\"signature\":\"s\"}", google.Payload);

			PurchaseReceiptInfo fake = new Product { definition = definition, receipt = "{\"Store\":\"fake\",\"Payload\":\"{\\\"json\\\":\\\"x\\\"}\"}" }.ToReceiptInfo();
			Assert.True(fake.IsFakeStore);
			Assert.Equal(("", "", ""), (fake.TransactionId, fake.Json, fake.Signature));
			Assert.Null(new Product { definition = definition, receipt = "" }.ToReceiptInfo());

			Assert.Equal("[ProductDefinition: id=coins, storeSpecificId=com.x.coins, type=Consumable]", definition.FormatProductDefinition());
			Assert.StartsWith("[GooglePlayReceipt: productID=coins, transactionID=GPA.1, packageName=com.x,",
				new GooglePlayReceipt { productID = "coins", transactionID = "GPA.1", packageName = "com.x" }.FormatGooglePlayReceipt());
			Assert.StartsWith("[AppleInAppPurchaseReceipt: productID=coins, transactionID=1000, quantity=2,",
				new AppleInAppPurchaseReceipt { productID = "coins", transactionID = "1000", quantity = 2 }.FormatAppleReceipt());
		}

		[Fact]
		public void StoreSettingsBuildAnAppInfo()
		{
			var settings = new AppStoreSettings { UnityClientID = "cid", UnityClientKey = "ckey" };
			settings.XiaomiAppStoreSetting.AppID = "aid";
			settings.XiaomiAppStoreSetting.AppKey = "akey";
			settings.XiaomiAppStoreSetting.IsTestMode = true;
			AppInfo info = settings.BuildAppInfo01();
			Assert.Equal(("cid", "ckey", "aid", "akey", true), (info.clientId, info.clientKey, info.appId, info.appKey, info.debug));
		}
	}
}
