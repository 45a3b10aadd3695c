/*
 * Runs in-app purchases for the shop through one of two store plugins, IABAndroid or SMKPlugin, as
 * a step machine moved forward by Update and by the plugins' callback events. Public calls such as
 * MsgRequestPurchase start the connection from UNAVAILABLE and queue the request. Update then
 * walks STOP, WAIT_INIT, FINISH_INIT, WAIT_BILLING_AVAILABLE and FINISH_BILLING_AVAILABLE to IDLE,
 * where queued requests are replayed in order. A purchase waits in WAIT_PURCHASE, SMK payments add
 * a timed validation loop, and a success is reported to the StartFactory component on the same
 * object. Status lines are kept in a short log that OnGUI draws on screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemMallManager : MonoBehaviour {
	private const bool VALIDATE_RECEIPT_IN_SANDBOX_SERVER = false;
	/// <summary>
	/// Seconds to wait in STOP before starting a plugin; request handlers back-date shopStepTime by
	/// this amount so that the wait is skipped.
	/// </summary>
	private const float CONNECT_SERVER_DELAY = 3f;
	/// <summary>
	/// Seconds between an SMK pay success, or a failed validation, and the next validatePaid call.
	/// </summary>
	private const float VALIDATE_PAY_RESULT_DELAY = 9f;
	/// <summary>
	/// Retries allowed after a failed validation; with 3, up to four validatePaid calls are made
	/// before the purchase is failed.
	/// </summary>
	private const float VALIDATE_PAY_TRY = 3;
	/// <summary>
	/// Most status lines kept for display; adding a fourth drops the oldest.
	/// </summary>
	private const int MAX_RESULT_LIST = 3;
	/// <summary>
	/// Longest status line kept; longer messages are cut to their first 60 characters.
	/// </summary>
	private const int MAX_LINE_LENGTH = 60;
	/// <summary>
	/// Reference layout size: the GUI area keeps this 2:3 aspect, and rect positions are given in
	/// these units.
	/// </summary>
	private const int BASE_GUI_WIDTH = 640;
	private const int BASE_GUI_HEIGHT = 960;
	/// <summary>
	/// Process-wide flags copied into the instance in Start; when gInitTest is true, STOP goes
	/// straight to FINISH_INIT without starting a plugin.
	/// </summary>
	private static bool gInitTest = false;
	private static bool gCanMakePayments = false;
	private bool initTest = false;
	private bool canMakePayments = false;
	/// <summary>
	/// Starting at UNAVAILABLE means no plugin is touched until a purchase or restore is requested.
	/// </summary>
	private ShopStepEnum shopStep = ShopStepEnum.UNAVAILABLE;
	/// <summary>
	/// Time of the last step change, from Time.realtimeSinceStartup; the connect delay, validation
	/// delay and idle timeout are all measured from it.
	/// </summary>
	private float shopStepTime = 0f;
	/// <summary>
	/// Set when a restore is asked for before the connection exists; IDLE runs it once the queued
	/// purchases are done.
	/// </summary>
	private bool restoreTransaction = false;
	
	public enum AndroidPayMethod {
		GOOGLE_MARKET,
		SMK
	}
	public AndroidPayMethod androidPayMethod = AndroidPayMethod.GOOGLE_MARKET;
	private string encAndroidKey = "nmBlbGtnoLKDLHGLTDD=DDFJTDC@r<G5jnw.TDD@bFFNLHGL\u007FpFtsLB<]o|RB|S\\ajDJgGuAL0`oPq|T<\u007FRSFGKV1}miMla\u007FlB6}RBW0JJCQow6}Bh]2]`_`VBNRLNgpw3awWoRj*D3m}AVbAnp34PHPRo5DchRsnLlbJ\\}QGuSg1HAs4sR\u007F7\u007FN2fww3D4KJl_k*=Vvs\u007F1G6n\u007FOjB@NlMvIGSbOGatQ74p0<@OftcRBDwV5fJPTs_i|tgQpNh3insr0|j.s_FW3]fikB.oLQT]L7qV3tt4bLURkMLO_HR<pRdmuqwufks0KGpi}OrCOH|fF0raK3}UVCq@6A1|aDl04q@mMm_A4O_Wb@1i}*oSBG7<4\\.u`nLUlkIhb5UpQA!bx53Ac!TDGDrpAL";
	/// <summary>
	/// Number of characters rebuilt from encAndroidKey in Update.
	/// </summary>
	private int androidKeyLen = 392;
	private string gameName = "Armorslays";
	private string senderId = "YOUR_SENDER_ID";
	public static string productPrefix = "com.albelix.armorslays.";
	/// <summary>
	/// Set by the single SMK reconnect try from FAILED_END; nothing here clears it, so later
	/// requests in FAILED_END only log.
	/// </summary>
	private bool recheckedSMKExist = false;
	/// <summary>
	/// Failed validations so far for the current SMK payment; reset when a new payment succeeds and
	/// after the final failure.
	/// </summary>
	private int validateTryCount = 0;
	/// <summary>
	/// Payment details held from paySucceededEvent until Update passes them to
	/// SMKPlugin.validatePaid.
	/// </summary>
	private SMKPlugin.FrontPayResult frontPayResult = null;
	
	/// <summary>
	/// The title and consumable arrays below match these identifiers by index, so all three must
	/// keep the same order and length.
	/// </summary>
	private string[] requestProductIdentifiers = {
		"com.albelix.armorslays.equip0",
		"com.albelix.armorslays.equip1",
		"com.albelix.armorslays.equip2",
		"com.albelix.armorslays.equip3",
		"com.albelix.armorslays.equip4",
		"com.albelix.armorslays.equip5",
		"com.albelix.armorslays.equip6",
		"com.albelix.armorslays.equip7",
		"com.albelix.armorslays.equip8",
		"com.albelix.armorslays.equip9",
		"com.albelix.armorslays.equip10",
		"com.albelix.armorslays.equip11",
		"com.albelix.armorslays.equip12",
		"com.albelix.armorslays.equip13",
		"com.albelix.armorslays.equip14",
		"com.albelix.armorslays.equip15",
		"com.albelix.armorslays.money150000",
		"com.albelix.armorslays.buymoney150000"
	};
	private string[] requestProductTitle = {
		"IronGuard",
		"IronGunner",
		"IronRaider",
		"Boost Vulcain",
		"Ion Thruster",
		"Turbo Rocket",
		"Shock Gun P (L)",
		"Charged Particle Cannon P (L)",
		"Vulcan Phalanx S (L)",
		"Micro Beam Pos S (L)",
		"Shock Gun P (R)",
		"Charged Particle Cannon P (R)",
		"Vulcan Phalanx S (R)",
		"Micro Beam Pod S (R)",
		"Electromagnetic Armor",
		"IronCreed",
		"$150000",
		"$150000"
	};
	private bool[] requestProductIsConsumable = {
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		true,
		true
	};
	
	/// <summary>
	/// Product identifiers, and the "!STOP!" marker, waiting for IDLE; one is taken per frame in
	/// insertion order.
	/// </summary>
	private List<string> delayPurchaseQueue;
	private List<string> logMessageList;
	private string concatLogMessage;
	private float lastLogMessageTime;
	private StartFactory factoryScript;
	/// <summary>
	/// Position in the 640x960 reference layout; OnGUI treats y as the label's bottom edge.
	/// </summary>
	public Rect logMessageLRRect = new Rect(5, 955, 600, 54);
	
	private void Start()
	{
		// Both plugins' events are hooked whatever androidPayMethod is set to, so
		// billingSupportedEvent, purchaseFailed and purchaseSuccessful each serve two sources.
		IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
		IABAndroidManager.purchaseSucceededEvent += purchaseSuccessful;
		IABAndroidManager.purchaseCancelledEvent += purchaseCancelled;
		IABAndroidManager.purchaseRefundedEvent += purchaseRefunded;
		IABAndroidManager.purchaseFailedEvent += purchaseFailed;
		IABAndroidManager.transactionsRestoredEvent += restoreTransactionsFinished;
		IABAndroidManager.transactionRestoreFailedEvent += restoreTransactionsFailed;
		
		SMKPluginMsgManager.checkSMKExistDelegateEvent += billingSupportedEvent;
		SMKPluginMsgManager.payFailedDelegateEvent += purchaseFailed;
		SMKPluginMsgManager.paySucceededDelegateEvent += paySucceededEvent;
		SMKPluginMsgManager.validatePaidDelegateEvent += validatePaidDelegateEvent;
		SMKPluginMsgManager.duplicatePaidDelegateEvent += purchaseSuccessful;
		
		initTest = false;
		shopStep = ShopStepEnum.UNAVAILABLE;
		initTest = gInitTest;
		canMakePayments = gCanMakePayments;
		shopStepTime = Time.realtimeSinceStartup;
		lastLogMessageTime = Time.time;
		delayPurchaseQueue = new List<string>();
		// Must share a GameObject with StartFactory, because purchaseSuccessful reports through
		// it.
		factoryScript = GetComponent("StartFactory") as StartFactory;
	}
	
	private void OnDisable()
	{
		IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
		IABAndroidManager.purchaseSucceededEvent -= purchaseSuccessful;
		IABAndroidManager.purchaseCancelledEvent -= purchaseCancelled;
		IABAndroidManager.purchaseRefundedEvent -= purchaseRefunded;
		IABAndroidManager.purchaseFailedEvent -= purchaseFailed;
		IABAndroidManager.transactionsRestoredEvent -= restoreTransactionsFinished;
		IABAndroidManager.transactionRestoreFailedEvent -= restoreTransactionsFailed;
		SMKPluginMsgManager.checkSMKExistDelegateEvent -= billingSupportedEvent;
		SMKPluginMsgManager.payFailedDelegateEvent -= purchaseFailed;
		SMKPluginMsgManager.paySucceededDelegateEvent -= paySucceededEvent;
		SMKPluginMsgManager.validatePaidDelegateEvent -= validatePaidDelegateEvent;
		SMKPluginMsgManager.duplicatePaidDelegateEvent -= purchaseSuccessful;
	}
	
	private void Update()
	{
		// Each frame advances at most one step; a step with no case here waits for a plugin
		// callback or an outside call to change it.
		switch (shopStep) {
		case ShopStepEnum.STOP:
			// An init already known to have succeeded skips starting the plugin; otherwise the
			// plugin is started once CONNECT_SERVER_DELAY has passed.
			if (initTest) {
				shopStep = ShopStepEnum.FINISH_INIT;
				shopStepTime = Time.realtimeSinceStartup;				
			} else if (Time.realtimeSinceStartup > shopStepTime + CONNECT_SERVER_DELAY && requestProductIdentifiers.Length > 0) {
				shopStep = ShopStepEnum.WAIT_INIT;
				shopStepTime = Time.realtimeSinceStartup;
				LogMessage("starting In App Billing");
				if (androidPayMethod == AndroidPayMethod.GOOGLE_MARKET) {
					// XOR with 13 changes only the low four bits of the index, so characters are
					// swapped inside each block of 16 (position 0 is read from 13, and 13 from 0);
					// each character is then XORed with 5.
					char[] key = new char[androidKeyLen];
					for (int i = 0; i < androidKeyLen; i++) {
						key[i] = (char)(encAndroidKey[i ^ 13] ^ 5);
					}
					string androidKey = new string(key);
					IABAndroid.init(androidKey);
				} else if (androidPayMethod == AndroidPayMethod.SMK) {
					SMKPlugin.init(gameName, senderId);
				}
			}
			break;
		case ShopStepEnum.FINISH_INIT :
			// A failed init drops every queued purchase and any pending restore, and leaves
			// FAILED_END for MsgRequestPurchase to handle.
			if (!initTest) {
				shopStep = ShopStepEnum.FAILED_END;
				shopStepTime = Time.realtimeSinceStartup;
				LogMessage("In app billing not supported");
				delayPurchaseQueue.Clear();
				restoreTransaction = false;
			} else {
				LogMessage("In app billing supported");
				// Skips the availability check when an earlier check already succeeded.
				if (canMakePayments) {
					shopStep = ShopStepEnum.FINISH_BILLING_AVAILABLE;
					shopStepTime = Time.realtimeSinceStartup;
				} else {
					shopStep = ShopStepEnum.WAIT_BILLING_AVAILABLE;
					shopStepTime = Time.realtimeSinceStartup;
					LogMessage("start connecting to In app billing server");
					if (androidPayMethod == AndroidPayMethod.GOOGLE_MARKET) {
						IABAndroid.startCheckBillingAvailableRequest();
					} else if (androidPayMethod == AndroidPayMethod.SMK) {
						SMKPlugin.checkSMKExist();
					}
				}
			}
			break;
		case ShopStepEnum.FINISH_BILLING_AVAILABLE:
			// Unavailable billing falls back to UNAVAILABLE, so the next request restarts the
			// whole connection.
			if (!canMakePayments) {
				shopStep = ShopStepEnum.UNAVAILABLE;
				shopStepTime = Time.realtimeSinceStartup;
				LogMessage("In app billing currently not available");
				delayPurchaseQueue.Clear();
				restoreTransaction = false;
			} else {
				shopStep = ShopStepEnum.IDLE;
				shopStepTime = Time.realtimeSinceStartup;
				LogMessage("In app billing server is connected");
			}
			break;
		case ShopStepEnum.VALIDATE_PURCHASE:
			if (Time.realtimeSinceStartup > shopStepTime + VALIDATE_PAY_RESULT_DELAY) {
				shopStep = ShopStepEnum.WAIT_VALIDATE_PURCHASE;
				shopStepTime = Time.realtimeSinceStartup;
				LogMessage("validating purchased status");
				SMKPlugin.validatePaid(frontPayResult.orderNo, frontPayResult.transNo, frontPayResult.productIdentifier);
			}
		break;
		case ShopStepEnum.FINISH_RESTORE_TRANSACTION :
			shopStep = ShopStepEnum.IDLE;
			shopStepTime = Time.realtimeSinceStartup;
			break;
		case ShopStepEnum.FINISH_PURCHASE :
			shopStep = ShopStepEnum.IDLE;
			shopStepTime = Time.realtimeSinceStartup;
			break;
		case ShopStepEnum.IDLE :
			// Work is taken in this order: one queued item per frame, then a pending restore; with
			// nothing to do for more than 120 seconds, the billing service is stopped.
			if (delayPurchaseQueue.Count > 0) {
				string requestProductIdentifier = delayPurchaseQueue[0];
				delayPurchaseQueue.RemoveAt(0);
				// This marker is queued by MsgStopBillingService when the shop was busy.
				if (requestProductIdentifier.Equals("!STOP!")) {
					MsgStopBillingService();
				} else {
					MsgRequestPurchase(requestProductIdentifier);
				}
			} else if (restoreTransaction) {
				restoreTransaction = false;
				MsgRestoreCompleteTransaction();
			} else {
				if (Time.realtimeSinceStartup - shopStepTime > 120) {
					MsgStopBillingService();
				}
			}
			break;
		}
	}
	
	public void OnGUI() {
		// Messages stay on screen for 10 seconds after the latest LogMessage call.
		if (!string.IsNullOrEmpty(concatLogMessage) && Time.time - lastLogMessageTime < 10.0f) {
			Rect parentRect = getGUIRect();
			GUI.BeginGroup(parentRect);
			
			Rect logRect = ScaleRectLeftTop(logMessageLRRect, parentRect);
			// Moves the label up by its height so that the scaled y marks its bottom edge; in a
			// 960-high area, y 955 becomes 901.
			logRect.y -= logRect.height;
			GUI.Label(logRect, concatLogMessage);
			
			GUI.EndGroup();
		}
	}
	
	/// <summary>
	/// True only in IDLE; GetShopIdle also counts the stopped and unavailable steps.
	/// </summary>
	public bool IsIdle() {
		return shopStep == ShopStepEnum.IDLE;
	}
	
	public void LogMessage(string logStr) {
		if (logMessageList == null) {
			logMessageList = new List<string>();
		}
		// Drops the oldest line at MAX_RESULT_LIST and cuts the new one to MAX_LINE_LENGTH (a
		// 75-character message keeps its first 60), then rebuilds the joined text and restarts the
		// display timer.
		if (logMessageList.Count >= MAX_RESULT_LIST) {
			logMessageList.RemoveAt(0);
		}
		if (logStr.Length < MAX_LINE_LENGTH) {
			logMessageList.Add(logStr);
		} else {
			logMessageList.Add(logStr.Remove(MAX_LINE_LENGTH));
		}
		concatLogMessage = string.Join("\n", logMessageList.ToArray());
		lastLogMessageTime = Time.time;
	}
		
	/// <summary>
	/// Returns the title at the identifier's index; an unknown identifier is returned unchanged, so
	/// it still prints.
	/// </summary>
	public string translateProductTitle(string productIdentifier) {
		for (int pi = 0; pi < requestProductIdentifiers.Length; pi++) {
			if (productIdentifier.Equals(requestProductIdentifiers[pi])) {
				return requestProductTitle[pi];
			}
		}
		return productIdentifier;
	}

	public bool isValidProduct(string productIdentifier) {
		for (int pi = 0; pi < requestProductIdentifiers.Length; pi++) {
			if (productIdentifier.Equals(requestProductIdentifiers[pi])) {
				return true;
			}
		}
		return false;
	}
	
	public bool isProductIdentifierConsumable
	(string productIdentifier) {
		// Unknown identifiers count as non-consumable, and the loop stops at the end of the
		// shorter array.
		for (int pi = 0; pi < requestProductIdentifiers.Length && pi < requestProductIsConsumable.Length; pi++) {
			if (productIdentifier.Equals(requestProductIdentifiers[pi])) {
				return requestProductIsConsumable[pi];
			}
		}
		return false;
	}
	
	/// <summary>
	/// From UNAVAILABLE it starts connecting and queues the product; from FAILED_END, SMK gets one
	/// reconnect try; from IDLE, the purchase goes to the active plugin. In any other step the
	/// request is only logged and dropped.
	/// </summary>
	public void MsgRequestPurchase(string productIdentifier) {
		Debug.Log("MsgRequestPurchase " + productIdentifier);
		if (shopStep == ShopStepEnum.UNAVAILABLE) {
			shopStep = ShopStepEnum.STOP;
			// Back-dating by CONNECT_SERVER_DELAY lets the STOP wait in Update pass on the next
			// frame.
			shopStepTime = Time.realtimeSinceStartup - CONNECT_SERVER_DELAY;
			delayPurchaseQueue.Add(productIdentifier);
		} else if (shopStep == ShopStepEnum.FAILED_END) {
			if (androidPayMethod == AndroidPayMethod.SMK && !recheckedSMKExist) {
				recheckedSMKExist = true;
				// Jumps to WAIT_BILLING_AVAILABLE, so a positive reply reaches IDLE without a new
				// init; the product itself is not queued.
				shopStep = ShopStepEnum.WAIT_BILLING_AVAILABLE;
				shopStepTime = Time.realtimeSinceStartup;
				LogMessage("try reconnecting to In app billing server");
				SMKPlugin.checkSMKExist();
				
			} else {
				LogMessage("products are not available for sale");
			}
		} else if (shopStep == ShopStepEnum.IDLE) {
			if (!isValidProduct(productIdentifier)) {
				LogMessage("product is not available for sale");
			} else {
				LogMessage("purchasing " + translateProductTitle(productIdentifier) + " ...");
				shopStep = ShopStepEnum.WAIT_PURCHASE;
				shopStepTime = Time.realtimeSinceStartup;
				if (androidPayMethod == AndroidPayMethod.GOOGLE_MARKET) {
					IABAndroid.purchaseProduct(productIdentifier);
				} else if (androidPayMethod == AndroidPayMethod.SMK) {
					SMKPlugin.pay(productIdentifier);
				}
			}
		} else if (shopStep == ShopStepEnum.STOP && !canMakePayments) {
			LogMessage("cannot make payment");
		} else {
			LogMessage("busy connecting to server, please try again later");
		}
	}
	
	/// <summary>
	/// Stopped steps ignore the call. IDLE shuts down at once and clears the cached flags so the
	/// next request starts again from init. Busy steps queue "!STOP!" for IDLE to handle.
	/// </summary>
	public void MsgStopBillingService() {
		switch (shopStep) {
		case ShopStepEnum.STOP:
		case ShopStepEnum.UNAVAILABLE:
		case ShopStepEnum.FAILED_END:
			break;
		case ShopStepEnum.IDLE:
			shopStep = ShopStepEnum.UNAVAILABLE;
			shopStepTime = Time.realtimeSinceStartup;
			// Only GOOGLE_MARKET has a stop call; with SMK, only the state is reset.
			if (androidPayMethod == AndroidPayMethod.GOOGLE_MARKET) {
				LogMessage("end In App Billing");
				IABAndroid.stopBillingService();
			}
			canMakePayments = false;
			initTest = false;
			break;
		default:
			delayPurchaseQueue.Add("!STOP!");
			break;
		}
	}

	/// <summary>
	/// Both plugins send their support replies here; the step decides whether a reply is the init
	/// result or the availability result, and replies in any other step are only logged.
	/// </summary>
	private void billingSupportedEvent(bool isSupported) {
		if (shopStep == ShopStepEnum.WAIT_INIT) {
			initTest = isSupported;
			shopStep = ShopStepEnum.FINISH_INIT;
			shopStepTime = Time.realtimeSinceStartup;
		} else if (shopStep == ShopStepEnum.WAIT_BILLING_AVAILABLE) {
			canMakePayments = isSupported;
			shopStep = ShopStepEnum.FINISH_BILLING_AVAILABLE;
			shopStepTime = Time.realtimeSinceStartup;
		} else {
			LogMessage("billingSupportedEvent " + isSupported);
		}
	}
	
	/// <summary>
	/// Also called by validatePaidDelegateEvent; it ends a purchase only in WAIT_PURCHASE.
	/// </summary>
	private void purchaseFailed(string error) {
		LogMessage("purchase failed: " + error);
		if (shopStep == ShopStepEnum.WAIT_PURCHASE) {
			shopStep = ShopStepEnum.FINISH_PURCHASE;
			shopStepTime = Time.realtimeSinceStartup;
		}
	}		
	
	private void purchaseCancelled(string productIdentifier) {
		LogMessage("purchase cancelled");
		if (shopStep == ShopStepEnum.WAIT_PURCHASE) {
			shopStep = ShopStepEnum.FINISH_PURCHASE;
			shopStepTime = Time.realtimeSinceStartup;
		}
	}
	
	/// <summary>
	/// A pay success is not final: the result is stored, and VALIDATE_PURCHASE has Update confirm
	/// it after a delay.
	/// </summary>
	private void paySucceededEvent(SMKPlugin.FrontPayResult frontPayResult) {
		LogMessage("received purchase ok status, please wait a while");
		if (shopStep == ShopStepEnum.WAIT_PURCHASE) {
			shopStep = ShopStepEnum.VALIDATE_PURCHASE;
			shopStepTime = Time.realtimeSinceStartup;
			validateTryCount = 0;
			this.frontPayResult = frontPayResult;
		}
	}
	
	/// <summary>
	/// Returns to WAIT_PURCHASE first so that purchaseFailed and purchaseSuccessful close the
	/// purchase. With VALIDATE_PAY_TRY 3, failures at counts 0, 1 and 2 retry, and the failure at
	/// count 3 ends it.
	/// </summary>
	private void validatePaidDelegateEvent(string productIdentifier, string orderNo, string transNo, int validate) {
		LogMessage("validate purchase result: " + (validate == 1));
		if (shopStep == ShopStepEnum.WAIT_VALIDATE_PURCHASE) {
			shopStep = ShopStepEnum.WAIT_PURCHASE;
			if (validate == 0) {
				if (validateTryCount >= VALIDATE_PAY_TRY) {
					purchaseFailed("validate failed");
					validateTryCount = 0;
				} else {
					purchaseFailed("validate failed, retrying, please wait");
					// Overrides the FINISH_PURCHASE that purchaseFailed just set, to start another
					// delayed check.
					shopStep = ShopStepEnum.VALIDATE_PURCHASE;
					shopStepTime = Time.realtimeSinceStartup;
					validateTryCount ++;
				}
			} else {
				purchaseSuccessful(productIdentifier);
			}
		}
	}
	
	/// <summary>
	/// Reports the product to StartFactory as "identifier,1" in every step, including
	/// duplicate-payment replies, but closes the step only from WAIT_PURCHASE.
	/// </summary>
	private void purchaseSuccessful(string productIdentifier) {
		int productCount = 1;
		
		LogMessage(translateProductTitle(productIdentifier) + " is purchased");
		if (shopStep == ShopStepEnum.WAIT_PURCHASE) {
			shopStep = ShopStepEnum.FINISH_PURCHASE;
			shopStepTime = Time.realtimeSinceStartup;
		}
		factoryScript.MsgProductPurchased(productIdentifier + "," + productCount);
	}
	
	private void purchaseRefunded(string productIdentifier) {
		LogMessage("purchase is refunded");
		if (shopStep == ShopStepEnum.WAIT_PURCHASE) {
			shopStep = ShopStepEnum.FINISH_PURCHASE;
			shopStepTime = Time.realtimeSinceStartup;
		}
	}
	
	/// <summary>
	/// Failure and success of a restore both return the shop to IDLE on the next frame through
	/// FINISH_RESTORE_TRANSACTION.
	/// </summary>
	private void restoreTransactionsFailed(string error) {
		LogMessage("restore transaction failed: " + error);
		if (shopStep == ShopStepEnum.WAIT_RESTORE_TRANSACTION) {
			shopStep = ShopStepEnum.FINISH_RESTORE_TRANSACTION;
			shopStepTime = Time.realtimeSinceStartup;
		}
	}
	
	private void restoreTransactionsFinished() {
		LogMessage("finish restoring transaction");
		if (shopStep == ShopStepEnum.WAIT_RESTORE_TRANSACTION) {
			shopStep = ShopStepEnum.FINISH_RESTORE_TRANSACTION;
			shopStepTime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// From UNAVAILABLE the restore is deferred through restoreTransaction; from IDLE it goes to
	/// IABAndroid whatever androidPayMethod is set to.
	/// </summary>
	public void MsgRestoreCompleteTransaction() {
		if (shopStep == ShopStepEnum.UNAVAILABLE) {
			shopStep = ShopStepEnum.STOP;
			shopStepTime = Time.realtimeSinceStartup - CONNECT_SERVER_DELAY;
			restoreTransaction = true;
		} else if (shopStep == ShopStepEnum.IDLE) {
			shopStep = ShopStepEnum.WAIT_RESTORE_TRANSACTION;
			shopStepTime = Time.realtimeSinceStartup;
			LogMessage("start restoring transaction");
			IABAndroid.restoreTransactions();
		} else if (shopStep == ShopStepEnum.STOP && !canMakePayments) {
			LogMessage("cannot make payment");
		} else {
			LogMessage("busy connecting to server, please try again later");
		}
	}
	
	/// <summary>
	/// Largest 640:960 area that fits the screen: full width on taller screens, otherwise full
	/// height and centred; a 768x1024 screen gives x 43, width 682, height 1024.
	/// </summary>
	private static Rect getGUIRect() {
		if (Screen.width * BASE_GUI_HEIGHT <= Screen.height * BASE_GUI_WIDTH) {
			return new Rect(0, 0, Screen.width, Screen.width * BASE_GUI_HEIGHT / BASE_GUI_WIDTH);
		} else {
			float guiWidth = Screen.height * BASE_GUI_WIDTH / BASE_GUI_HEIGHT;
			return new Rect((Screen.width - guiWidth) / 2, 0, guiWidth, Screen.height);
		}
	}
	
	/// <summary>
	/// Only the position is scaled into the parent area; width and height stay in pixels.
	/// </summary>
	private static Rect ScaleRectLeftTop(Rect srcRect, Rect multiRect) {
		return new Rect(srcRect.x * multiRect.width / BASE_GUI_WIDTH,
			srcRect.y * multiRect.height / BASE_GUI_HEIGHT, srcRect.width, srcRect.height);
	}
	
	/// <summary>
	/// Also true in STOP, UNAVAILABLE and FAILED_END, where no purchase, restore or check is
	/// waiting on a plugin.
	/// </summary>
	public bool GetShopIdle()
	{
		switch (shopStep)
		{
		case ShopStepEnum.STOP:
		case ShopStepEnum.UNAVAILABLE:
		case ShopStepEnum.FAILED_END:
		case ShopStepEnum.IDLE:
			return true;
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Of the steps used here, WAIT_ steps are left by plugin callbacks and FINISH_ steps by the
	/// next Update.
	/// </summary>
	private enum ShopStepEnum {
		STOP, UNAVAILABLE, FAILED_END, WAIT_INIT, FINISH_INIT,
		WAIT_BILLING_AVAILABLE, FINISH_BILLING_AVAILABLE,
		WAIT_PRODUCT_LIST, FINISH_PRODUCT_LIST,
		WAIT_VALIDATE_STORED_RECEIPT, FINISH_VALIDATE_STORED_RECEIPT,
		IDLE,
		WAIT_RESTORE_TRANSACTION, FINISH_RESTORE_TRANSACTION, WAIT_PURCHASE, VALIDATE_PURCHASE, WAIT_VALIDATE_PURCHASE, FINISH_PURCHASE,
		WAIT_VALIDATE_NEW_RECEIPT, FINISH_VALIDATE_NEW_RECEIPT
	};
}
