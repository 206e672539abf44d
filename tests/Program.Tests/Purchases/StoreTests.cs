using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Program.Tests.WebRequests;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Program.Tests.Purchases
{
	public class StoreTests : EngineTest
	{
		readonly LedgerTests.Persister persister = new LedgerTests.Persister();
		readonly List<string> logs = new List<string>();

		public StoreTests()
		{
			PurchaseManager.PendingPayments.Clear();
			PurchaseManager.CompletedPayments.Clear();
			Application.logMessageReceived += (text, stack, type) => logs.Add(text);
		}

		public override void Dispose()
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
			UnityPurchasing.PaidForTests = false;
			DiagnosticsReporter.Validator = new ValidatorSettings { Url = "https://127.0.0.1/verifyReceipt" };
			base.Dispose();
		}

		void Initialize() => PurchaseManager.Initialize(persister, null, new[] { new ProductDefinition { id = "coins", type = ProductType.Consumable } });

		[Fact]
		public void EmulatorPurchaseEntersTheLedgerAfterTwoSecondsAndStaysUnverifiedByTheRefusingValidator()
		{
			Initialize();
			PurchaseManager.StoreController.InitiatePurchase("coins");
			Assert.Contains("[Store] MakePurchase: coins", logs);
			EngineHost.Run(15, 0.1f);
			Assert.DoesNotContain("[Store_Emulator] PaymentSuccess: coins", logs);
			EngineHost.Run(10, 0.1f);
			Assert.Contains("[Store_Emulator] PaymentSuccess: coins", logs);
			PaymentInfo payment = Assert.Single(PurchaseManager.PendingPayments);
			Assert.Equal("coins", payment.ProductId);
			Assert.False(string.IsNullOrEmpty(payment.PaymentId));
			Assert.Equal(1, persister.Saves);
			Assert.True(PurchaseManager.HasStoreExtension);

			PurchaseManager.ProcessPendingPayments();
			Assert.True(EngineHost.RunUntil(() => logs.Exists(l => l.StartsWith("[Store] VerifyPurchaseFailed: " + payment.PaymentId)), 20f));
			Assert.Same(payment, Assert.Single(PurchaseManager.PendingPayments));
			Assert.True(payment.IsUnverified);
		}

		[Fact]
		public void EmulatorRestoresAndRetrievesProductsAfterTheDelay()
		{
			Initialize();
			int restored = 0, retrieved = 0;
			PurchaseManager.StoreController.onRestoreTransactionsSuccess.AddListener(() => restored++);
			PurchaseManager.StoreController.onProductsRetrieved.AddListener(() => retrieved++);
			PurchaseManager.StoreController.RestoreTransactions();
			PurchaseManager.StoreController.StartProductRetrieval("coins");
			EngineHost.Run(15, 0.1f);
			Assert.Equal((0, 0), (restored, retrieved));
			EngineHost.Run(10, 0.1f);
			Assert.Equal((1, 1), (restored, retrieved));
			Assert.Contains("[Store_Emulator] RestoreTransactionsEvent", logs);
		}

		[Fact]
		public void AppleStoreDeclinesUnpaidAndTakesAPaidPurchaseOnce()
		{
			Application.platform = RuntimePlatform.IPhonePlayer;
			Initialize();
			var failed = new List<string>();
			int restored = 0;
			IStoreController store = PurchaseManager.StoreController;
			store.onPurchaseFailed.AddListener(failed.Add);
			store.onRestoreTransactionsSuccess.AddListener(() => restored++);
			Assert.True(store.IsInitialized);
			Assert.False(PurchaseManager.HasStoreExtension);
			Assert.True(store.HasExtension<AppleStore>());

			store.InitiatePurchase("coins");
			Assert.Equal(new[] { "coins" }, failed);
			Assert.Empty(PurchaseManager.PendingPayments);

			UnityPurchasing.PaidForTests = true;
			store.InitiatePurchase("coins");
			PaymentInfo payment = Assert.Single(PurchaseManager.PendingPayments);
			Assert.Equal("coins", payment.ProductId);
			Assert.Contains("[Store_iOS] PurchaseSuccessEvent: coins|" + payment.PaymentId, logs);

			store.RestoreTransactions();
			Assert.Single(PurchaseManager.PendingPayments);
			Assert.Contains("Try to purchase already pending/purchased transaction!", logs);
			Assert.Equal(1, restored);
			Assert.Equal(2, failed.Count);
		}

		[Fact]
		public void ValidatorVerdictVerifiesOrFailsAndVerifiedPaymentsAreConfirmed()
		{
			Initialize();
			using var validator = new LocalHttpServer(async c =>
			{
				string body = await new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEndAsync();
				await LocalHttpServer.Reply(c, body.Contains("transaction-id=good") ? "{\"status\":0}" : "{\"status\":21002}");
			});
			DiagnosticsReporter.Validator.Url = validator.Url + "verifyReceipt";
			PaymentInfo good = PurchaseManager.AddPendingPayment("coins", "good", "r1", "");
			PaymentInfo bad = PurchaseManager.AddPendingPayment("coins", "bad", "r2", "");
			PurchaseManager.ProcessPendingPayments();
			Assert.True(EngineHost.RunUntil(() => good.IsVerified && bad.IsFailed, 20f));
			Assert.Equal(new[] { bad }, PurchaseManager.CompletedPayments);

			PurchaseManager.ProcessPendingPayments();
			Assert.Empty(PurchaseManager.PendingPayments);
			Assert.True(good.IsConfirmed);
			Assert.True(PurchaseManager.HasCompletedPayment("coins", "good"));
		}
	}
}
