// Stand-in for the native Android in-app billing plugin: billing is supported, every purchase answers unpaid
// (cancelled) and a restore finds nothing; only a test's own call may set answerPaid.
using System;

public static class IABAndroid
{
	public static bool answerPaid;

	public static void init(string publicKey)
	{
		IABAndroidManager.Raise(IABAndroidManager.billingSupportedEvent, true);
	}

	public static void startCheckBillingAvailableRequest()
	{
		IABAndroidManager.Raise(IABAndroidManager.billingSupportedEvent, true);
	}

	public static void purchaseProduct(string productId)
	{
		IABAndroidManager.Raise(answerPaid ? IABAndroidManager.purchaseSucceededEvent : IABAndroidManager.purchaseCancelledEvent, productId);
	}

	public static void stopBillingService()
	{
	}

	public static void restoreTransactions()
	{
		if (IABAndroidManager.transactionsRestoredEvent != null) {
			IABAndroidManager.transactionsRestoredEvent();
		}
	}
}

public static class IABAndroidManager
{
	public static Action<bool> billingSupportedEvent;
	public static Action<string> purchaseSucceededEvent;
	public static Action<string> purchaseCancelledEvent;
	public static Action<string> purchaseRefundedEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action transactionsRestoredEvent;
	public static Action<string> transactionRestoreFailedEvent;

	internal static void Raise<T>(Action<T> handlers, T value)
	{
		if (handlers != null) {
			handlers(value);
		}
	}
}
