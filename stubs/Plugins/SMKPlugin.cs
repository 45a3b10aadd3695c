// Stand-in for the native SMK billing plugin: billing exists, every payment answers failed and validatePaid
// answers 0; only a test's own call may set answerPaid.
using System;

public static class SMKPlugin
{
	public static bool answerPaid;
	private static int orders;

	public class FrontPayResult
	{
		public string orderNo;
		public string transNo;
		public string productIdentifier;
	}

	public static void init(string gameName, string senderId)
	{
		checkSMKExist();
	}

	public static void checkSMKExist()
	{
		IABAndroidManager.Raise(SMKPluginMsgManager.checkSMKExistDelegateEvent, true);
	}

	public static void pay(string productIdentifier)
	{
		if (!answerPaid) {
			IABAndroidManager.Raise(SMKPluginMsgManager.payFailedDelegateEvent, "not paid");
			return;
		}
		orders++;
		FrontPayResult result = new FrontPayResult();
		result.orderNo = "order" + orders;
		result.transNo = "trans" + orders;
		result.productIdentifier = productIdentifier;
		IABAndroidManager.Raise(SMKPluginMsgManager.paySucceededDelegateEvent, result);
	}

	public static void validatePaid(string orderNo, string transNo, string productIdentifier)
	{
		if (SMKPluginMsgManager.validatePaidDelegateEvent != null) {
			SMKPluginMsgManager.validatePaidDelegateEvent(productIdentifier, orderNo, transNo, answerPaid ? 1 : 0);
		}
	}
}

public static class SMKPluginMsgManager
{
	public static Action<bool> checkSMKExistDelegateEvent;
	public static Action<string> payFailedDelegateEvent;
	public static Action<SMKPlugin.FrontPayResult> paySucceededDelegateEvent;
	public static Action<string, string, string, int> validatePaidDelegateEvent;
	public static Action<string> duplicatePaidDelegateEvent;
}
