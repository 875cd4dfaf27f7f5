// Stand-in for the Nimble SDK's store (MTX), errors and notification center (native device SDK).
// The catalogue lists the store items of the game's own master data (ConfigStore.configGoogleItem).
// The store answers UNPAID: PurchaseItem fails with BILLING_NOT_AVAILABLE, as on a device without
// billing. Only a test may set NimbleBridge_MTX.TestReceipt, after which purchases complete with that
// receipt and go through the grant / finalize steps. Results reach the game one frame later.
using System;
using System.Collections.Generic;
using System.Globalization;
using FOX3api;

public class NimbleBridge_Error
{
	readonly bool isNull;
	readonly int code;
	readonly string reason;

	internal NimbleBridge_Error() { isNull = true; }

	internal NimbleBridge_Error(NimbleBridge_MTXError.Code code, string reason)
	{
		this.code = (int)code;
		this.reason = reason;
	}

	public bool IsNull() { return isNull; }
	public int GetCode() { return code; }
	public string GetReason() { return reason; }
	public NimbleBridge_Error GetCause() { return null; }
}

public class NimbleBridge_MTXCatalogItem
{
	public enum Type
	{
		UNKNOWN,
		CONSUMABLE
	}

	readonly string sku;
	readonly float price;

	internal NimbleBridge_MTXCatalogItem(string sku, float price)
	{
		this.sku = sku;
		this.price = price;
	}

	public string GetSku() { return sku; }
	public string GetTitle() { return sku; }
	public float GetPriceDecimal() { return price; }
	public string GetPriceWithCurrencyAndFormat() { return price.ToString("#,0.##", CultureInfo.InvariantCulture); }
	public Type GetItemType() { return Type.CONSUMABLE; }
}

public class NimbleBridge_MTXTransaction
{
	readonly string transactionId;
	readonly string sku;
	readonly string receipt;
	readonly Dictionary<string, object> additionalInfo = new Dictionary<string, object>();

	internal NimbleBridge_MTXTransaction(string sku, string receipt)
	{
		transactionId = Guid.NewGuid().ToString("N");
		this.sku = sku;
		this.receipt = receipt;
	}

	public string GetTransactionId() { return transactionId; }
	public string GetItemSku() { return sku; }
	public string GetReceipt() { return receipt; }
	public NimbleBridge_Error GetError() { return new NimbleBridge_Error(); }
	public Dictionary<string, object> GetAdditionalInfoDictionary() { return additionalInfo; }
}

public class NimbleBridge_MTX
{
	// Test hook: null (the default) keeps every purchase unpaid.
	public static string TestReceipt;

	static readonly NimbleBridge_MTX component = new NimbleBridge_MTX();
	readonly List<NimbleBridge_MTXTransaction> pending = new List<NimbleBridge_MTXTransaction>();

	public static NimbleBridge_MTX GetComponent() { return component; }

	public void RefreshAvailableCatalogItems()
	{
		NimbleBridge_CallbackHelper.Post(() => NimbleBridge_NotificationCenter.Notify("nimble.notification.mtx.refreshcatalogfinished"));
	}

	public void RestorePurchasedTransactions()
	{
		NimbleBridge_CallbackHelper.Post(() => NimbleBridge_NotificationCenter.Notify("nimble.notification.mtx.restorepurchasedtransactionsfinished"));
	}

	public NimbleBridge_MTXCatalogItem[] GetAvailableCatalogItems()
	{
		var items = new List<NimbleBridge_MTXCatalogItem>();
		var db = ServerMasterData.GetDatabase();
		if (db != null && db.ConfigStore != null && db.ConfigStore.configGoogleItem != null)
		{
			foreach (ConfigGoogleItem item in db.ConfigStore.configGoogleItem) items.Add(new NimbleBridge_MTXCatalogItem(item.id, item.cost));
		}
		return items.ToArray();
	}

	public NimbleBridge_MTXTransaction[] GetPendingTransactions() { return pending.ToArray(); }
	public NimbleBridge_MTXTransaction[] GetRecoveredTransactions() { return new NimbleBridge_MTXTransaction[0]; }

	public NimbleBridge_Error PurchaseItem(string sku, MTXTransactionCallback unverifiedReceiptCallback, MTXTransactionCallback purchaseCompleteCallback)
	{
		if (TestReceipt == null) return new NimbleBridge_Error(NimbleBridge_MTXError.Code.BILLING_NOT_AVAILABLE, "billing is not available on this device");
		var t = new NimbleBridge_MTXTransaction(sku, TestReceipt);
		pending.Add(t);
		NimbleBridge_CallbackHelper.Post(() => { unverifiedReceiptCallback(t); purchaseCompleteCallback(t); });
		return new NimbleBridge_Error();
	}

	public NimbleBridge_Error ResumeTransaction(string transactionId, MTXTransactionCallback unverifiedReceiptCallback, MTXTransactionCallback purchaseCompleteCallback, MTXTransactionCallback itemGrantedCallback, MTXTransactionCallback finalizeCallback)
	{
		return Answer(transactionId, purchaseCompleteCallback, false);
	}

	public NimbleBridge_Error ItemGranted(string transactionId, NimbleBridge_MTXCatalogItem.Type itemType, MTXTransactionCallback callback)
	{
		return Answer(transactionId, callback, false);
	}

	public NimbleBridge_Error FinalizeTransaction(string transactionId, MTXTransactionCallback callback)
	{
		return Answer(transactionId, callback, true);
	}

	NimbleBridge_Error Answer(string transactionId, MTXTransactionCallback callback, bool finish)
	{
		var t = pending.Find(p => p.GetTransactionId() == transactionId);
		if (t == null) return new NimbleBridge_Error(NimbleBridge_MTXError.Code.UNRECOGNIZED_TRANSACTION_ID, "unknown transaction " + transactionId);
		if (finish) pending.Remove(t);
		NimbleBridge_CallbackHelper.Post(() => callback(t));
		return new NimbleBridge_Error();
	}
}

public class NimbleBridge_NotificationListener
{
	internal readonly NotificationCallback callback;

	public NimbleBridge_NotificationListener(NotificationCallback callback)
	{
		this.callback = callback;
	}
}

public class NimbleBridge_NotificationCenter
{
	static readonly Dictionary<string, List<NimbleBridge_NotificationListener>> listeners = new Dictionary<string, List<NimbleBridge_NotificationListener>>();

	public static void RegisterListener(string name, NimbleBridge_NotificationListener listener)
	{
		NimbleBridge_CallbackHelper.Get(); // the SDK's "NimbleCallbackHelper" object is there once the game talks to it
		List<NimbleBridge_NotificationListener> list;
		if (!listeners.TryGetValue(name, out list)) listeners[name] = list = new List<NimbleBridge_NotificationListener>();
		list.Add(listener);
	}

	// The store's notifications carry result "1" (success).
	internal static void Notify(string name)
	{
		List<NimbleBridge_NotificationListener> list;
		if (!listeners.TryGetValue(name, out list)) return;
		foreach (var l in list.ToArray()) l.callback(name, new Dictionary<string, object> { { "result", "1" } }, l);
	}
}
