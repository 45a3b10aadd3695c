// Stand-in for the native SMK billing plugin: billing exists, every payment answers failed and validatePaid answers 0.
using System;

public static class SMKPlugin
{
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
		IABAndroidManager.Raise(SMKPluginMsgManager.payFailedDelegateEvent, "not paid");
	}

	public static void validatePaid(string orderNo, string transNo, string productIdentifier)
	{
		if (SMKPluginMsgManager.validatePaidDelegateEvent != null) {
			SMKPluginMsgManager.validatePaidDelegateEvent(productIdentifier, orderNo, transNo, 0);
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
