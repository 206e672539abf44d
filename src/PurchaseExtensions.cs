/*
 * Extension helpers for Unity IAP types. One turns a Product into a parsed receipt wrapper, and
 * the others render a product definition and the Apple and Google Play receipt types as
 * single-line bracketed text built with string.Format.
 */
using UnityEngine.Purchasing;

public static class PurchaseExtensions
{
	public static PurchaseReceiptInfo ToReceiptInfo(this Product product)
	{
		// A null or empty receipt yields null rather than a wrapper, so callers must null-check.
		// Any non-empty receipt is parsed by the PurchaseReceiptInfo constructor.
		return (!string.IsNullOrEmpty(product.receipt)) ? new PurchaseReceiptInfo(product) : null;
	}

	public static string FormatProductDefinition(this ProductDefinition definition)
	{
		return string.Format("[ProductDefinition: id={0}, storeSpecificId={1}, type={2}]", definition.id, definition.storeSpecificId, definition.type);
	}

	public static string FormatAppleReceipt(this UnityEngine.Purchasing.Security.AppleInAppPurchaseReceipt receipt)
	{
		return string.Format("[AppleInAppPurchaseReceipt: productID={0}, transactionID={1}, quantity={2}, purchaseDate={3}, originalTransactionIdentifier={4}, originalPurchaseDate={5}]", receipt.productID, receipt.transactionID, receipt.quantity, receipt.purchaseDate, receipt.originalTransactionIdentifier, receipt.originalPurchaseDate);
	}

	public static string FormatGooglePlayReceipt(this UnityEngine.Purchasing.Security.GooglePlayReceipt receipt)
	{
		return string.Format("[GooglePlayReceipt: productID={0}, transactionID={1}, packageName={2}, purchaseToken={3}, purchaseTime={4}, purchaseState={5}]", receipt.productID, receipt.transactionID, receipt.packageName, receipt.purchaseToken, receipt.purchaseDate, receipt.purchaseState);
	}
}
