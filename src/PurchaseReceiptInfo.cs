/*
 * Wraps a Unity IAP Product and parses its receipt JSON once, in the constructor, into read-only
 * strings. Store, TransactionID and Payload come from the outer receipt. For non-fake stores the
 * Payload string is parsed again as JSON to get json and signature. Any missing key becomes an
 * empty string, so properties set by the constructor are not null. Definition and ProductId read
 * through the held product on each access.
 */
using SimpleJSON;
using System.Diagnostics;
using UnityEngine.Purchasing;

public class PurchaseReceiptInfo
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string store;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string transactionId;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string payload;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string json;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string signature;

	private Product product;

	public string TransactionId
	{
		get
		{
			return transactionId;
		}
		private set
		{
			transactionId = value;
		}
	}

	public string Payload
	{
		get
		{
			return payload;
		}
		private set
		{
			payload = value;
		}
	}

	public string Store
	{
		get
		{
			return store;
		}
		private set
		{
			store = value;
		}
	}

	public string Json
	{
		get
		{
			return json;
		}
		private set
		{
			json = value;
		}
	}

	public string Signature
	{
		get
		{
			return signature;
		}
		private set
		{
			signature = value;
		}
	}

	public bool IsFakeStore
	{
		get
		{
			// Matches in any letter case, so "Fake" or "FAKE" also count as the fake store.
			return Store.ToLower() == "fake";
		}
	}

	public ProductDefinition Definition
	{
		get
		{
			return product.definition;
		}
	}

	public string ProductId
	{
		get
		{
			return Definition.id;
		}
	}

	public PurchaseReceiptInfo(Product product)
	{
		this.product = product;
		// The receipt must be non-empty; ToReceiptInfo only calls this constructor when it is.
		JSONNode jSONNode = JSON.Parse(this.product.receipt);
		Store = ((!jSONNode.HasValue("Store")) ? string.Empty : jSONNode["Store"].Value);
		TransactionId = ((!jSONNode.HasValue("TransactionID")) ? string.Empty : jSONNode["TransactionID"].Value);
		Payload = ((!jSONNode.HasValue("Payload")) ? string.Empty : jSONNode["Payload"].Value);
		// This check depends on Store, so Store must be assigned before this line runs.
		if (!IsFakeStore)
		{
			// For real stores the Payload value is itself a JSON document, so it is parsed a
			// second time.
			jSONNode = JSON.Parse(Payload);
			Json = ((!jSONNode.HasValue("json")) ? string.Empty : jSONNode["json"].Value);
			Signature = ((!jSONNode.HasValue("signature")) ? string.Empty : jSONNode["signature"].Value);
		}
		else
		{
			// Fake-store payloads are not parsed, and these are set to empty strings to keep them
			// non-null.
			Json = string.Empty;
			Signature = string.Empty;
		}
	}
}
