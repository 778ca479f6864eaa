/*
 * Runs a window where the player buys packs of gold bars with real money, driven by a state
 * machine. CreateObject instantiates the prefab and calls Init, which binds the buttons, fills up
 * to six rows from the purchase master list and subscribes to store results; SetStart then opens
 * it. Update polls timers and server connections for the current state, and SetState finishes the
 * old state before starting the new one. A real purchase runs CONNECT_GET, PURCHASE, OnPurchased,
 * CONNECT_PURCHASE_WAIT, CONNECT_EXEC and then MESSAGE. Closing runs BACK_END, END and NONE, which
 * isFinished reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JemBuyListWindow : MonoBehaviour
{
	const int LIST_NUM = 6;

	/// <summary>
	/// Default message window height. Three-line messages add 68 to it, giving 180 + 68 = 248.
	/// </summary>
	int WINDOW_DEFAULT_WIDTH = 600;
	int WINDOW_DEFAULT_HEIGHT = 180;
	/// <summary>
	/// Base gear offset from the window centre. With the extra 34 used for tall messages, the gears
	/// sit at +89 and -89.
	/// </summary>
	int WINDOW_GEAR_DEFAULT_HEIGHT = 55;

	/// <summary>
	/// Set by SetStart. When false, the open and close states skip the backdrop fade tweens and
	/// only scale the view.
	/// </summary>
	bool fadeFlag = true;

	public GameObject listWindow;
	public UISprite messageWindow;
	public GameObject buttonDebug;
	/// <summary>
	/// Message window parts, found in Init and reused by every message state.
	/// </summary>
	UILabel messageLabel;
	GameObject messageWindowGearTop;
	GameObject messageWindowGearBottom;
	BoxCollider messageWindowCollider;

	GameObject view;
	UI2DSprite fadeSp;

	/// <summary>
	/// Parallel lists, where index i is row List(i+1). The same index is used for
	/// mstPurchaseDataList and for onButtonId 0 to 5.
	/// </summary>
	List<GameObject> purchaseList = new List<GameObject>();
	List<UILabel> getNumTextList = new List<UILabel>();
	List<UILabel> needPriceTextList = new List<UILabel>();
	UILabel buttnLabel;

	/// <summary>
	/// Pressed-effect children of each button. They are shown on tap and hidden again on START and
	/// when the app resumes.
	/// </summary>
	GameObject buyButtonDecision_1;
	GameObject buyButtonDecision_2;
	GameObject buyButtonDecision_3;
	GameObject buyButtonDecision_4;
	GameObject buyButtonDecision_5;
	GameObject buyButtonDecision_6;
	GameObject ruleButtonDecision;
	GameObject ruleButtonDecision2;
	GameObject backButtonDecision;


	/// <summary>
	/// Invoked when END is left, before the window is destroyed or deactivated.
	/// </summary>
	public System.Action onFinish { get; set; }

	enum State
	{
		NONE = 0,
		START,
		WAIT,
		MESSAGE,
		CONNECT_GET,
		PURCHASE,
		CONNECT_PURCHASE_WAIT,
		CONNECT_EXEC,
		CONNECT_DEBUG,
		WINDOW_ACTIVE,
		WINDOW_NONE_ACTIVE,
		CHILD_LOCK_MESSAGE,
		WAIT_BUTTON_DECISION,
		HAVE_GOLD_MAX_ERROR,
		BACK_END,
		END,
	};

	/// <summary>
	/// Changed only through SetState. It is NONE after Init until SetStart is called.
	/// </summary>
	State state;
	/// <summary>
	/// Timer polled by Update. The message states set it to null after enabling the tap collider,
	/// so the timer is not checked again.
	/// </summary>
	WaitTimeObject waitTime = null;

	UserStatusWindow2 userStatusWindow2 = null;
	ConnectObject connectObject = null;

	UILabel titleText_1;
	UILabel titleText_2;

	/// <summary>
	/// Purchase offers in row order, indexed by onButtonId. Rows past its count are hidden.
	/// </summary>
	List<PurchaseMasterData.Data> mstPurchaseDataList;

	InAppPurchase iap;
	/// <summary>
	/// When true, Buy goes to CONNECT_DEBUG, which sends a fixed receipt to the server without any
	/// store purchase.
	/// </summary>
	bool debugPurchaseFlg = false;
	/// <summary>
	/// Kept from OnPurchased so that PurchaseConsum can tell a restored purchase from a new one.
	/// </summary>
	InAppPurchase.Result resultStatus;
	/// <summary>
	/// Code of the last pressed button: 0 to 5 are rows, 6 is back, 7 is the trade rules and 8 is
	/// the payment rules. WAIT_BUTTON_DECISION dispatches on it.
	/// </summary>
	int onButtonId;
	Dictionary<string, string> resumedItems;

	/// <summary>
	/// When the app returns from pause, hides every pressed effect so none stays lit. Each
	/// reference is null-checked because the callback can arrive before Init has set them.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		//アプリがポーズされたなら処理なし
		if (pause) { return; }

		if(buyButtonDecision_1 != null) { buyButtonDecision_1.SetActive(false); }
		if(buyButtonDecision_2 != null) { buyButtonDecision_2.SetActive(false); }
		if(buyButtonDecision_3 != null) { buyButtonDecision_3.SetActive(false); }
		if(buyButtonDecision_4 != null) { buyButtonDecision_4.SetActive(false); }
		if(buyButtonDecision_5 != null) { buyButtonDecision_5.SetActive(false); }
		if(buyButtonDecision_6 != null) { buyButtonDecision_6.SetActive(false); }
		if (ruleButtonDecision != null) { ruleButtonDecision.SetActive(false); }
		if (ruleButtonDecision2 != null) { ruleButtonDecision2.SetActive(false); }
		if (backButtonDecision != null) { backButtonDecision.SetActive(false); }
	}

	/// <summary>
	/// Must run once before SetStart; CreateObject calls it. All children are looked up by fixed
	/// names, so a renamed prefab child throws here.
	/// </summary>
	void Init(UserStatusWindow2 userStatusWindow2, bool selfDestroy)
	{
		this.userStatusWindow2 = userStatusWindow2;
		this.selfDestroy = selfDestroy;
		fadeSp = transform.FindChild("Fade").gameObject.GetComponent<UI2DSprite>();
		view = transform.FindChild("View").gameObject;

		GameObject obj;

		Transform parent;
		Transform buttonParent;

		Transform trans = view.transform.FindChild("ListWindow").FindChild("Frame").FindChild("TitleWindow");
		titleText_1 = trans.FindChild("LabelTitle_1").GetComponent<UILabel>();
		titleText_2 = trans.FindChild("LabelTitle_2").GetComponent<UILabel>();

		titleText_1.text = "金塊の購入";
		// Shows the currently held count. START refreshes it each time the window opens.
		titleText_2.text = "現在の所持数 " + UserLegionData.Get().getChargeMoneyHand() + "個";

		parent = listWindow.transform.FindChild("List");

		// Each row block binds the button, its effect and its two labels, in the same order, so
		// that the list indices stay aligned.
		obj = parent.FindChild("List1").FindChild("Button").gameObject;
		UIEventListener.Get(obj).onClick = new UIEventListener.VoidDelegate(OnButtonEventBuy1);
		buyButtonDecision_1 = obj.transform.FindChild("NGUIButtonEffect").gameObject;
		purchaseList.Add(obj);
		buttonParent = parent.FindChild("List1").FindChild("Label");
		getNumTextList.Add(buttonParent.FindChild("LabelNum").gameObject.GetComponent<UILabel>());
		needPriceTextList.Add(buttonParent.FindChild("LabelValue").gameObject.GetComponent<UILabel>());

		obj = parent.FindChild("List2").FindChild("Button").gameObject;
		UIEventListener.Get(obj).onClick = new UIEventListener.VoidDelegate(OnButtonEventBuy2);
		buyButtonDecision_2 = obj.transform.FindChild("NGUIButtonEffect").gameObject;
		purchaseList.Add(obj);
		buttonParent = parent.FindChild("List2").FindChild("Label");
		getNumTextList.Add(buttonParent.FindChild("LabelNum").gameObject.GetComponent<UILabel>());
		needPriceTextList.Add(buttonParent.FindChild("LabelValue").gameObject.GetComponent<UILabel>());

		obj = parent.FindChild("List3").FindChild("Button").gameObject;
		UIEventListener.Get(obj).onClick = new UIEventListener.VoidDelegate(OnButtonEventBuy3);
		buyButtonDecision_3 = obj.transform.FindChild("NGUIButtonEffect").gameObject;
		purchaseList.Add(obj);
		buttonParent = parent.FindChild("List3").FindChild("Label");
		getNumTextList.Add(buttonParent.FindChild("LabelNum").gameObject.GetComponent<UILabel>());
		needPriceTextList.Add(buttonParent.FindChild("LabelValue").gameObject.GetComponent<UILabel>());

		obj = parent.FindChild("List4").FindChild("Button").gameObject;
		UIEventListener.Get(obj).onClick = new UIEventListener.VoidDelegate(OnButtonEventBuy4);
		buyButtonDecision_4 = obj.transform.FindChild("NGUIButtonEffect").gameObject;
		purchaseList.Add(obj);
		buttonParent = parent.FindChild("List4").FindChild("Label");
		getNumTextList.Add(buttonParent.FindChild("LabelNum").gameObject.GetComponent<UILabel>());
		needPriceTextList.Add(buttonParent.FindChild("LabelValue").gameObject.GetComponent<UILabel>());

		obj = parent.FindChild("List5").FindChild("Button").gameObject;
		UIEventListener.Get(obj).onClick = new UIEventListener.VoidDelegate(OnButtonEventBuy5);
		buyButtonDecision_5 = obj.transform.FindChild("NGUIButtonEffect").gameObject;
		purchaseList.Add(obj);
		buttonParent = parent.FindChild("List5").FindChild("Label");
		getNumTextList.Add(buttonParent.FindChild("LabelNum").gameObject.GetComponent<UILabel>());
		needPriceTextList.Add(buttonParent.FindChild("LabelValue").gameObject.GetComponent<UILabel>());

		obj = parent.FindChild("List6").FindChild("Button").gameObject;
		UIEventListener.Get(obj).onClick = new UIEventListener.VoidDelegate(OnButtonEventBuy6);
		buyButtonDecision_6 = obj.transform.FindChild("NGUIButtonEffect").gameObject;
		purchaseList.Add(obj);
		buttonParent = parent.FindChild("List6").FindChild("Label");
		getNumTextList.Add(buttonParent.FindChild("LabelNum").gameObject.GetComponent<UILabel>());
		needPriceTextList.Add(buttonParent.FindChild("LabelValue").gameObject.GetComponent<UILabel>());

		parent = listWindow.transform.FindChild("Frame");

		Transform backTrans = listWindow.transform.FindChild("BackButton");
		obj = backTrans.gameObject;
		UIEventListener.Get(obj).onClick = new UIEventListener.VoidDelegate(OnButtonEventClose);

		Transform tradeTrans = parent.FindChild("Window_2");
		obj = tradeTrans.gameObject;
		UIEventListener.Get(obj).onClick = new UIEventListener.VoidDelegate(OnEventButtonTrade);

		Transform paymentTrans = parent.FindChild("Window_3");
		obj = paymentTrans.gameObject;
		UIEventListener.Get(obj).onClick = new UIEventListener.VoidDelegate(OnEventButtonPayment);

		messageWindowCollider = messageWindow.gameObject.GetComponent<BoxCollider>();
		// A tap on the message window closes the message. Its collider is disabled while a message
		// opens and is enabled 0.2 s later.
		UIEventListener.Get(messageWindowCollider.gameObject).onClick = new UIEventListener.VoidDelegate(OnButtonEventMessageEnd);
		messageLabel = messageWindow.transform.Find("MessageLabel").gameObject.GetComponent<UILabel>();
		messageWindow.height = WINDOW_DEFAULT_HEIGHT;
		messageWindowGearTop = messageWindow.transform.Find("GearTop").gameObject;
		messageWindowGearBottom = messageWindow.transform.Find("GearBottom").gameObject;



		ruleButtonDecision = tradeTrans.FindChild("NGUIButtonEffect").gameObject;
		ruleButtonDecision2 = paymentTrans.FindChild("NGUIButtonEffect").gameObject;
		backButtonDecision = backTrans.FindChild("NGUIButtonEffect").gameObject;

		//通常時は通らない処理だが、デバッグの場合はダミーのIAPフラグを立て可能になるようにする
		if (Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE)
		{
			// Inside this branch isDebugBuild is true, so dummy purchasing starts switched on.
			debugPurchaseFlg = Debug.isDebugBuild;
			buttnLabel = buttonDebug.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
			UIEventListener.Get(buttonDebug).onClick = new UIEventListener.VoidDelegate(OnButtonEventDebugSwitch);

			if (debugPurchaseFlg)
			{
				buttnLabel.text = "ダミー";
			}
			else
			{
				buttnLabel.text = "本番";
			}
		}

		//購入リストを取得する
		mstPurchaseDataList = PurchaseMasterData.Get.GetList();

		// Fills the six rows from the master list. For example, 4 entries show rows 0 to 3 with
		// labels such as "100個" and "￥price", and hide rows 4 and 5. Entries past the sixth get no
		// row.
		for (int i = 0; i < 6; ++i)
		{
			if (i < mstPurchaseDataList.Count)
			{
				purchaseList[i].SetActive(true);
				getNumTextList[i].text = mstPurchaseDataList[i].targetCount + "個";
				needPriceTextList[i].text = "￥" + mstPurchaseDataList[i].priceReal;
			}
			else
			{
				purchaseList[i].SetActive(false);
			}
		}

		iap = InAppPurchase.instance;
		// Unsubscribed only in FinishState(END) when selfDestroy is set. A window that is only
		// deactivated stays subscribed.
		iap.onPurchased += OnPurchased;
		state = State.NONE;
	}

	/// <summary>
	/// Polls the active state once per frame. Transitions come from timers, connection results,
	/// button handlers and the store callback.
	/// </summary>
	void Update()
	{
		if (state == State.START)
		{
			// The 0.3 s open animation has ended, so input is now accepted in WAIT.
			if (waitTime != null && waitTime.checkWaitTime() == true)
			{
				SetState(State.WAIT);
			}
		}
		else if(state == State.WAIT)
		{
			//特に何もしない。画面をタッチされたらstateが変更される。
		}
		else if (state == State.MESSAGE)
		{
			// Enables the tap collider only after 0.2 s, so a tap made before then cannot close
			// the message at once.
			if (waitTime != null && waitTime.checkWaitTime() == true)
			{
				messageWindowCollider.enabled = true;
				waitTime = null;
			}
		}
		else if (state == State.CONNECT_GET)
		{
			// A connect result of 0 means success. Any other result, or a reply without
			// purchase_info, shows the failure message.
			if (connectObject.checkFinish() == true)
			{
				if (connectObject.getConnectResult() == 0)
				{
					Dictionary<string, object> dicRecvPram = connectObject.parseMsg;

					if (dicRecvPram.ContainsKey("purchase_info"))
					{
						Dictionary<string, object> data = (Dictionary<string,object>)dicRecvPram[ "purchase_info" ];
						transactionId = (string)data["transaction_id"];

						//登録しておかないと途中でアプリが終了したときに購入が完了しないので、今回購入しているアプリの情報を保存する
						PurchaseData.Record record = new PurchaseData.Record(mstPurchaseDataList[onButtonId].id, transactionId, null, mstPurchaseDataList[onButtonId].productId);
						PurchaseData.AddPurchaseRecord(record);
						PurchaseData.Save();

						SetState(State.PURCHASE);
					}
					else
					{
						messageLabel.text = "購入に失敗しました";
						SetState(State.MESSAGE);
					}
				}
				else
				{
					messageLabel.text = "購入に失敗しました";
					SetState(State.MESSAGE);
				}
			}
		}
		else if(state == State.PURCHASE)
		{
			//IAPの結果返却待ち
		}
		else if(state == State.CONNECT_PURCHASE_WAIT)
		{
		}
		else if (state == State.CONNECT_EXEC)
		{
			// On success, the stored record is removed and the status window is refreshed. On
			// failure, the record stays saved. Both outcomes go to MESSAGE.
			if (connectObject.checkFinish() == true)
			{
				if (connectObject.getConnectResult() == 0)
				{
					//金塊を購入しました
					if (GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe(SoundManager.SE_REGISTER,0,0,1,0f,0);
					}

					messageLabel.text = "金塊を" + mstPurchaseDataList[onButtonId].targetCount + "個 購入しました";

					//リストからさっきの購入情報を削除してセーブ
					PurchaseData.RemovePurchaseRecord(transactionId);
					PurchaseData.Save();

					if (userStatusWindow2 != null)
					{
						userStatusWindow2.UpdateText();
					}
				}
				else
				{
					messageLabel.text = "購入に失敗しました";
				}

				SetState(State.MESSAGE);
			}
		}
		else if (state == State.CONNECT_DEBUG)
		{
			// Same as CONNECT_EXEC, but no PurchaseData record is touched, because the debug path
			// never adds one.
			if (connectObject.checkFinish() == true)
			{
				if (connectObject.getConnectResult() == 0)
				{
					//金塊を購入しました
					if (GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe(SoundManager.SE_REGISTER,0,0,1,0f,0);
					}

					messageLabel.text = "金塊を" + mstPurchaseDataList[onButtonId].targetCount + "個 購入しました";

					if (userStatusWindow2 != null)
					{
						userStatusWindow2.UpdateText();
					}
				}
				else
				{
					messageLabel.text = "購入に失敗しました";
				}

				SetState(State.MESSAGE);
			}
		}
		else if (state == State.WINDOW_ACTIVE)
		{
			// The view has scaled back in over 0.3 s after the web view closed, so input resumes.
			if (waitTime != null && waitTime.checkWaitTime() == true)
			{
				SetState(State.WAIT);
			}
		}
		else if (state == State.WINDOW_NONE_ACTIVE)
		{
			//特に何もしない。
		}
		else if (state == State.CHILD_LOCK_MESSAGE)
		{
			if (waitTime != null && waitTime.checkWaitTime() == true)
			{
				messageWindowCollider.enabled = true;
				waitTime = null;
			}
		}
		else if(state == State.BACK_END)
		{
			if (waitTime != null && waitTime.checkWaitTime() == true)
			{
				SetState(State.END);
			}
		}
		else if(state == State.END)
		{
			if (waitTime != null && waitTime.checkWaitTime() == true)
			{
				SetState(State.NONE);
			}
		}
		else if(state == State.WAIT_BUTTON_DECISION)
		{
			// The 0.5 s wait lets the pressed effect show before acting on onButtonId.
			if(waitTime != null && waitTime.checkWaitTime() == true)
			{
				if (onButtonId == 7)
				{
					ruleButtonDecision.SetActive(false);
					SetState(JemBuyListWindow.State.WINDOW_NONE_ACTIVE);
					// Shrinks the list view and opens an 800x560 web page. Closing the page
					// returns through WINDOW_ACTIVE, which scales the view back in.
					WebViewWindow webWindow = WebViewWindow.CreateObject(DefineData.GetPostUrlWeb() + "WebView/Agreement/trade.html", 800, 560, true);
					webWindow.Open();
					webWindow.onFinish += () => { SetState(JemBuyListWindow.State.WINDOW_ACTIVE); };
				}
				else if (onButtonId == 8)
				{
					ruleButtonDecision2.SetActive(false);
					SetState(JemBuyListWindow.State.WINDOW_NONE_ACTIVE);
					WebViewWindow webWindow = WebViewWindow.CreateObject(DefineData.GetPostUrlWeb() + "WebView/Agreement/payment.html", 800, 560, true);
					webWindow.Open();
					webWindow.onFinish += () => { SetState(JemBuyListWindow.State.WINDOW_ACTIVE); };
				}
				else if(onButtonId == 6)
				{
					SetEnd();
				}
				else
				{
					// Codes 0 to 5 are purchase rows.
					Buy(onButtonId);
				}
			}
		}
		else if(state == State.HAVE_GOLD_MAX_ERROR)
		{
			if(waitTime != null && waitTime.checkWaitTime() == true)
			{
				messageWindowCollider.enabled = true;
				waitTime = null;
			}
		}
	}

	/// <summary>
	/// The order matters: FinishState still sees the old value in state, and StartState sees the
	/// new one.
	/// </summary>
	void SetState(State nextState)
	{
		FinishState(nextState);

		state = nextState;

		StartState();
	}

	/// <summary>
	/// Cleanup for the state being left. It switches on the old state only; nextState is not read.
	/// </summary>
	void FinishState(State nextState)
	{
		if (state == State.START)
		{
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.MESSAGE)
		{
			// Leaving a message restores the list and hides the message window.
			listWindow.SetActive(true);
			messageWindow.gameObject.SetActive(false);
			if (Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE)
			{
				buttonDebug.SetActive(true);
			}
		}
		else if (state == State.CONNECT_GET)
		{
		}
		else if(state == State.PURCHASE)
		{
		}
		else if(state == State.CONNECT_PURCHASE_WAIT)
		{
		}
		else if (state == State.CONNECT_EXEC)
		{
			// CONNECT_GET hid the view during the purchase, so it is shown again here.
			view.SetActive(true);
		}
		else if (state == State.CONNECT_DEBUG)
		{
			view.SetActive(true);
		}
		else if (state == State.WINDOW_ACTIVE)
		{
		}
		else if (state == State.WINDOW_NONE_ACTIVE)
		{
		}
		else if (state == State.CHILD_LOCK_MESSAGE)
		{
		}
		else if (state == State.BACK_END)
		{
		}
		else if (state == State.END)
		{
			// END is only left towards NONE, so this teardown runs on the frame after END starts.
			if(onFinish != null)
			{
				onFinish();
			}
			if(selfDestroy)
			{
				iap.onPurchased -= OnPurchased;
				GameObject.Destroy(gameObject);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		else if(state == State.WAIT_BUTTON_DECISION)
		{
		}
		else if(state == State.HAVE_GOLD_MAX_ERROR)
		{
			listWindow.SetActive(true);
			messageWindow.gameObject.SetActive(false);
		}
	}

	void StartState()
	{
		// Opening: hides all pressed effects, scales the view up from 0 over 0.3 s and, if
		// enabled, fades the backdrop to alpha 0.7. It also refreshes the held count.
		// HAVE_GOLD_MAX_ERROR returns here as well.
		if (state == State.START)
		{
			gameObject.SetActive(true);
			listWindow.SetActive(true);
			messageWindow.gameObject.SetActive(false);
			if (Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE)
			{
				buttonDebug.SetActive(true);
			}
			buyButtonDecision_1.SetActive(false);
			buyButtonDecision_2.SetActive(false);
			buyButtonDecision_3.SetActive(false);
			buyButtonDecision_4.SetActive(false);
			buyButtonDecision_5.SetActive(false);
			buyButtonDecision_6.SetActive(false);
			ruleButtonDecision.SetActive(false);
			ruleButtonDecision2.SetActive(false);
			backButtonDecision.SetActive(false);
			if (fadeFlag)
			{
				MyTween.Add(fadeSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE).FadeUIWidget(0.0f, 0.7f);
			}
			view.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			MyTween.Add(view, 0.3f, 0, MyTween.Loop.ONCE).Scale(new Vector3(1.0f, 1.0f, 1.0f));
			titleText_2.text = "現在の所持数 " + UserLegionData.Get().getChargeMoneyHand() + "個";
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.MESSAGE)
		{
			// The view may still be hidden from the connection states.
			if (view.activeSelf == false)
			{
				view.SetActive(true);
			}
			listWindow.SetActive(false);
			messageWindow.gameObject.SetActive(true);
			messageWindowCollider.enabled = false;
			if (Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE)
			{
				buttonDebug.SetActive(false);
			}
			waitTime = WaitTimeObject.startTime(0.2f);
		}
		else if (state == State.CONNECT_GET)
		{
			// Asks the server for a transaction for the chosen item and hides the view while
			// waiting.
			Dictionary<string, object> dicSendPram = new Dictionary<string, object>();

			dicSendPram.Add("item", mstPurchaseDataList[onButtonId].itemId);

			connectObject = ConnectObject.createObject(gameObject, (int)ConnectObject.Connect.JEMUSHOP_GET, null, null, false);
			connectObject.dicSendParam = dicSendPram;

			view.SetActive(false);
		}
		else if(state == State.PURCHASE)
		{
			//IAPしてもらう
			iap.Buy(mstPurchaseDataList[onButtonId].productId);
		}
		else if(state == State.CONNECT_PURCHASE_WAIT)
		{
			StartCoroutine(PurchaseConsum());
		}
		else if (state == State.CONNECT_EXEC)
		{
			// The receipt comes from OnPurchased and the transaction id comes from CONNECT_GET.
			Dictionary<string, object> dicSendPram = new Dictionary<string, object>();

			dicSendPram.Add("item", mstPurchaseDataList[onButtonId].itemId);
			dicSendPram.Add("receipt", resultReceipt);
			dicSendPram.Add("transaction_id", transactionId);

			connectObject = ConnectObject.createObject(gameObject, (int)ConnectObject.Connect.JEMUSHOP_EXEC, null, null, false);
			connectObject.dicSendParam = dicSendPram;
		}
		else if (state == State.CONNECT_DEBUG)
		{
			// Replaces the receipt with a fixed value. transactionId is whatever value is left
			// over from earlier.
			resultReceipt = DefineData.dummyCode;

			Dictionary<string, object> dicSendPram = new Dictionary<string, object>();

			dicSendPram.Add("item", mstPurchaseDataList[onButtonId].itemId);
			dicSendPram.Add("receipt", resultReceipt);
			dicSendPram.Add("transaction_id", transactionId);

			connectObject = ConnectObject.createObject(gameObject, (int)ConnectObject.Connect.JEMUSHOP_EXEC, null, null, false);
			connectObject.dicSendParam = dicSendPram;

			view.SetActive(false);
		}
		else if (state == State.WINDOW_ACTIVE)
		{
			view.gameObject.SetActive(true);
			view.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			MyTween.Add(view, 0.3f, 0, MyTween.Loop.ONCE).Scale(new Vector3(1.0f, 1.0f, 1.0f));
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.WINDOW_NONE_ACTIVE)
		{
			// The view is deactivated only after its 0.3 s shrink tween ends.
			MyTween tween = MyTween.Add(view, 0.3f, 0, MyTween.Loop.ONCE).Scale(new Vector3(0.0f, 0.0f, 0.0f));
			tween.OnFinish += delegate {
				view.gameObject.SetActive(false);
			};
		}
		else if (state == State.CHILD_LOCK_MESSAGE)
		{
			// Entered from SetStart instead of START when the child lock flag is 1. Closing this
			// message leads to END, so the list is never shown.
			gameObject.SetActive(true);
			listWindow.SetActive(false);
			if (fadeFlag)
			{
				MyTween.Add(fadeSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE).FadeUIWidget(0.0f, 0.7f);
			}
			view.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			MyTween.Add(view, 0.3f, 0, MyTween.Loop.ONCE).Scale(new Vector3(1.0f, 1.0f, 1.0f));
			messageLabel.text = "チャイルドロックがONになっているため\n購入することができません。\n購入を行う場合はOFFにしてください。";
			messageWindow.height = WINDOW_DEFAULT_HEIGHT + 68;
			messageWindow.gameObject.SetActive(true);
			messageWindowCollider.enabled = false;
			int gearHeight = 34;
			// Moves the gears to +89 and -89 to frame the taller 248-high window.
			messageWindowGearTop.transform.localPosition = Vector3.up * (gearHeight + WINDOW_GEAR_DEFAULT_HEIGHT);
			messageWindowGearBottom.transform.localPosition = Vector3.down * (gearHeight + WINDOW_GEAR_DEFAULT_HEIGHT);
			if (Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE)
			{
				buttonDebug.SetActive(false);
			}
			waitTime = WaitTimeObject.startTime(0.2f);
		}
		else if (state == State.BACK_END)
		{
			// Fades the backdrop to 0 and shrinks the view. END follows after 0.3 s.
			if (fadeFlag)
			{
				MyTween.Add(fadeSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE).FadeUIWidget(0.0f);
			}
			MyTween.Add(view, 0.3f, 0, MyTween.Loop.ONCE).Scale(new Vector3(0.0f, 0.0f, 0.0f));
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.END)
		{
			// A zero wait, so the next Update moves to NONE and runs the END teardown.
			waitTime = WaitTimeObject.startTime(0.0f);
		}
		else if(state == State.WAIT_BUTTON_DECISION)
		{
			waitTime = WaitTimeObject.startTime(0.5f);
		}
		else if(state == State.HAVE_GOLD_MAX_ERROR)
		{
			// Tapping this message goes back to START rather than END, so the list reopens.
			gameObject.SetActive(true);
			listWindow.SetActive(false);
			if(fadeFlag)
			{
				MyTween.Add(fadeSp.gameObject,0.3f,0,MyTween.Loop.ONCE).FadeUIWidget(0.0f,0.7f);
			}
			view.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
			MyTween.Add(view, 0.3f, 0, MyTween.Loop.ONCE).Scale(new Vector3(1.0f, 1.0f, 1.0f));
			messageLabel.text = "その数の金塊を購入することはできません\n金塊の持てる数(" + DefineData.MAXNUM_COIN + "個)を超えてしまいます";
			messageWindow.height = WINDOW_DEFAULT_HEIGHT + 68;
			messageWindow.gameObject.SetActive(true);
			messageWindowCollider.enabled = false;
			int gearHeight = 34;
			messageWindowGearTop.transform.localPosition = Vector3.up * (gearHeight + WINDOW_GEAR_DEFAULT_HEIGHT);
			messageWindowGearBottom.transform.localPosition = Vector3.down * (gearHeight + WINDOW_GEAR_DEFAULT_HEIGHT);
			if(Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE)
			{
				buttonDebug.SetActive(false);
			}
			waitTime = WaitTimeObject.startTime(0.2f);
		}
	}

	// 金塊の購入処理。
	private IEnumerator PurchaseConsum()
	{
		// A restored purchase must complete its resume before the item is consumed.
		if (resultStatus == InAppPurchase.Result.Restored)
		{
			InAppPurchase.instance.CompleteResume();
		}

		InAppPurchase.instance.Consume(resultId);

		// Waits one frame at a time until the store has finished consuming. The server is only
		// told about the purchase after that.
		while (InAppPurchase.instance.isConsume)
		{
			yield return null;
		}

		//アイテム消費完了後にサーバに通信
		SetState(State.CONNECT_EXEC);
	}

	/// <summary>
	/// Resets the backdrop alpha to 0 before any fade. A child lock flag of 1 shows the lock
	/// message instead of the list.
	/// </summary>
	public void SetStart(bool _fadeFlag = true)
	{
		fadeFlag = _fadeFlag;
		fadeSp.alpha = 0f;
		if (UserSystemData.Get().childLockFlg == 1)
		{
			SetState(State.CHILD_LOCK_MESSAGE);
		}
		else
		{
			SetState(State.START);
		}
	}

	public void SetEnd()
	{
		SetState(State.BACK_END);
	}

	// 処理が終了しているかどうかを取得する。
	public bool isFinished()
	{
		// Also true before SetStart, because Init leaves the state at NONE.
		return state == State.NONE;
	}


	/**
	 * 指定された番号の金塊を購入する
	 */
	void Buy(int index)
	{
		// The held count plus the pack size may equal the limit but not exceed it. For example,
		// with a limit of 1000 and 950 held, a 50 pack is allowed and a 51 pack shows the error.
		if (DefineData.MAXNUM_COIN < (mstPurchaseDataList[onButtonId].targetCount + UserLegionData.Get().getChargeMoneyHand()))
		{
			SetState(State.HAVE_GOLD_MAX_ERROR);
		}
		else if (debugPurchaseFlg == true)
		{
			SetState(State.CONNECT_DEBUG);
		}
		else
		{
			SetState(State.CONNECT_GET);
		}
	}


	// 購入に使用するデータ。
	string transactionId = string.Empty;
	/// <summary>
	/// Product id and receipt from the last store result, set by OnPurchased.
	/// </summary>
	string resultId = string.Empty;
	string resultReceipt = string.Empty;

	/// <summary>
	/// Set by Init. When false, END only deactivates the window so it can be opened again.
	/// </summary>
	bool selfDestroy = true;

	/**
	 * 金塊の購入リストウインドウオブジェクトを生成する
	 */
	public static JemBuyListWindow CreateObject(GameObject parent, UserStatusWindow2 userStatusWindow2 = null, bool selfDestroy = true)
	{
		string resourceName = "Prefabs/Common/JemBuyListWindow";
		// Loaded from Resources, so the prefab must sit under that path.
		GameObject obj = GameObject.Instantiate(Resources.Load(resourceName), new Vector3(0.0f, 0.0f, 0.0f), parent.transform.localRotation) as GameObject;

		// Setting transform.parent keeps the world transform. Restoring the saved values keeps the
		// prefab's own local position, rotation and scale under the new parent.
		Vector3 pos = obj.transform.localPosition;
		Quaternion rotate = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = rotate;
		obj.transform.localScale = scale;

		JemBuyListWindow com = obj.GetComponent<JemBuyListWindow>();

		com.Init(userStatusWindow2, selfDestroy);

		return com;
	}
	/// <summary>
	/// Acts only in WAIT, so taps during animations, messages or a purchase are ignored. The row
	/// index becomes onButtonId.
	/// </summary>
	private void OnButtonEventBuy1(GameObject go)
	{
		if(state == State.WAIT)
		{
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0f,0);
			}
			buyButtonDecision_1.SetActive(true);
			onButtonId = 0;
			SetState(State.WAIT_BUTTON_DECISION);
		}
	}
	private void OnButtonEventBuy2(GameObject go)
	{
		if(state == State.WAIT)
		{
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0f,0);
			}
			buyButtonDecision_2.SetActive(true);
			onButtonId = 1;
			SetState(State.WAIT_BUTTON_DECISION);
		}
	}
	private void OnButtonEventBuy3(GameObject go)
	{
		if(state == State.WAIT)
		{
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0f,0);
			}
			buyButtonDecision_3.SetActive(true);
			onButtonId = 2;
			SetState(State.WAIT_BUTTON_DECISION);
		}
	}
	private void OnButtonEventBuy4(GameObject go)
	{
		if(state == State.WAIT)
		{
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0f,0);
			}
			buyButtonDecision_4.SetActive(true);
			onButtonId = 3;
			SetState(State.WAIT_BUTTON_DECISION);
		}
	}
	private void OnButtonEventBuy5(GameObject go)
	{
		if(state == State.WAIT)
		{
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0f,0);
			}
			buyButtonDecision_5.SetActive(true);
			onButtonId = 4;
			SetState(State.WAIT_BUTTON_DECISION);
		}
	}
	private void OnButtonEventBuy6(GameObject go)
	{
		if(state == State.WAIT)
		{
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0f,0);
			}
			buyButtonDecision_6.SetActive(true);
			onButtonId = 5;
			SetState(State.WAIT_BUTTON_DECISION);
		}
	}

	/// <summary>
	/// Code 6 makes WAIT_BUTTON_DECISION call SetEnd after the 0.5 s pause.
	/// </summary>
	void OnButtonEventClose(GameObject go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL,0,0,1,0f,0);
		}
		backButtonDecision.SetActive(true);
		onButtonId = 6;
		SetState(State.WAIT_BUTTON_DECISION);
	}

	/// <summary>
	/// Code 7 opens the trade rules page after the pause.
	/// </summary>
	void OnEventButtonTrade(GameObject go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0f,0);
		}
		ruleButtonDecision.SetActive(true);
		onButtonId = 7;
		SetState(State.WAIT_BUTTON_DECISION);
	}
	/// <summary>
	/// Code 8 opens the payment rules page after the pause.
	/// </summary>
	void OnEventButtonPayment(GameObject go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0f,0);
		}
		ruleButtonDecision2.SetActive(true);
		onButtonId = 8;
		SetState(State.WAIT_BUTTON_DECISION);
	}

	void OnButtonEventMessageEnd(GameObject go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0f, 0);
		}
		
		// A limit error returns to the list. Every other message closes the window.
		if(state == State.HAVE_GOLD_MAX_ERROR)
		{
			SetState(State.START);
		}
		else
		{
			SetState(State.END);
		}
	}

	void OnButtonEventDebugSwitch(GameObject go)
	{
		// Switches between dummy and real purchasing. The label shows the current mode.
		debugPurchaseFlg = (debugPurchaseFlg == true) ? false : true;
		
		if (debugPurchaseFlg)
		{
			buttnLabel.text = "ダミー";
		}
		else
		{
			buttnLabel.text = "本番";
		}
	}

	/**
	 * 購入結果を取得
	 */
	public void OnPurchased( InAppPurchase.Result result, string id, string receipt )
	{
		resultId = id;
		resultReceipt = receipt;
		resultStatus = result;

		switch( result )
		{
		case InAppPurchase.Result.Success:
		case InAppPurchase.Result.Restored:
			if (!string.IsNullOrEmpty(transactionId))
			{
				PurchaseData.Record record = PurchaseData.GetPurchaseRecordFromTransitionId(transactionId);
				record.receipt = resultReceipt;
				PurchaseData.Save();
			}
			SetState(State.CONNECT_PURCHASE_WAIT);
			break;
		case InAppPurchase.Result.Cancel:
			// A three-line message: the window grows to 248 and the gears move to +89 and -89.
			messageLabel.text = "購入がキャンセルされました。\n購入内容が反映されていない場合は\nアプリの再起動をお試し下さい。";
			messageWindow.height = WINDOW_DEFAULT_HEIGHT + 68;
			int gearHeight = 34;
			messageWindowGearTop.transform.localPosition = Vector3.up * (gearHeight + WINDOW_GEAR_DEFAULT_HEIGHT);
			messageWindowGearBottom.transform.localPosition = Vector3.down * (gearHeight + WINDOW_GEAR_DEFAULT_HEIGHT);
			SetState(State.MESSAGE);
			break;
		default:
			// Any result other than success, restore or cancel throws.
			throw new System.Exception( "invalid result=" + result );
		}
	}
}
