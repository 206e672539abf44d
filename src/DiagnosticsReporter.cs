using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The purchase-event hub: a payment the store reports enters the ledger (PurchaseManager) as pending, the receipt
/// validator verifies it, and a verified payment is confirmed.
/// </summary>
public static class DiagnosticsReporter
{
	/// <summary>
	/// The receipt validator. Its address is this setting, pointing at this machine; the game sets its own.
	/// </summary>
	public static ValidatorSettings Validator = new ValidatorSettings { Url = "https://127.0.0.1/verifyReceipt" };

	public static void Initialize(IStoreConfigurer configurer)
	{
	}

	public static void ReportPurchase(PurchaseReceiptInfo receiptInfo)
	{
		NOMACHGKHED(receiptInfo.ProductId, receiptInfo.TransactionId, receiptInfo.Payload);
	}

	/// <summary>A payment for the product; a store that reports no transaction id gets a new one.</summary>
	public static void NOMACHGKHED(string productId, string transactionId, string receipt)
	{
		if (string.IsNullOrEmpty(transactionId))
			transactionId = "emu-" + Guid.NewGuid().ToString("N");
		PurchaseManager.AddPendingPayment(productId, transactionId, receipt, string.Empty);
	}

	public static void VerifyPurchase(PaymentInfo payment)
	{
		CoroutineManager.Instance.StartRoutine(Verify(payment));
	}

	public static void ConfirmPurchase(PaymentInfo payment)
	{
		PurchaseManager.ConfirmPayment(payment);
	}

	/// <summary>
	/// Posts the receipt to the validator, retrying an unanswered request. Status 0 verifies the payment, another
	/// status fails it; with no answer the payment stays unverified.
	/// </summary>
	private static IEnumerator Verify(PaymentInfo payment)
	{
		string error = null;
		for (int attempt = 0; attempt <= Validator.Retries; attempt++)
		{
			WWWForm form = new WWWForm();
			form.AddField("receipt-data", payment.Receipt);
			form.AddField("product-id", payment.ProductId);
			form.AddField("transaction-id", payment.PaymentId);
			WWW www = new WWW(Validator.Url, form);
			float deadline = Time.realtimeSinceStartup + Validator.TimeoutMs / 1000f;
			while (!www.isDone && Time.realtimeSinceStartup < deadline)
				yield return null;
			error = www.isDone ? www.error : "timed out";
			if (string.IsNullOrEmpty(error))
			{
				// An earlier request may have settled it meanwhile.
				if (!PurchaseManager.PendingPayments.Contains(payment))
					yield break;
				if ((string)JSON.Parse(www.text)["status"] == "0")
					PurchaseManager.VerifyPayment(payment);
				else
					PurchaseManager.FailPayment(payment);
				yield break;
			}
		}
		Debug.LogWarning("[Store] VerifyPurchaseFailed: " + payment.PaymentId + " " + error);
	}
}
