/*
 * Drives a slide-in menu panel through a small state machine: CreateObject instantiates and
 * parents the prefab, Init wires the buttons, and then Open slides the panel in while Update moves
 * between states as timers, dialogs and a network call finish. After Init, each state change goes
 * through SetState, which runs FinishState for the old state and StartState for the new one.
 * Button colliders are off while the panel moves. Sub-window buttons slide the panel out, run
 * onTmpClose to open another window, and slide back in when that window finishes. Closing calls
 * onFinish and then destroys or deactivates the object, while the save button confirms, connects
 * and returns to the title scene.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class OtherWindow : MonoBehaviour
{
	/** ボタンの種類. */
	private enum ButtonPattern
	{
		/** 通知. */
		NORTIFICATION,
		/** オプション設定. */
		OPTION_SETTING,
		/** ギフトコード. */
		GIFT_CODE,
		/** メール. */
		MAIL,
		/** ヘルプ. */
		HELP,
		/** セーブし終了. */
		SAVE_APP_QUIT,
		/** 戻る. */
		BACK,
		/** デバッグ. */
		DEBUG
	}
	
	/// <summary>
	/// WAIT is the idle state in which Close is accepted. TMP_CLOSE and TMP_OEPN are the slide-out
	/// and slide-in around a sub-window.
	/// </summary>
	private enum State
	{
		NONE,
		OPEN,
		WAIT,
		TMP_OEPN,
		TMP_CLOSE,
		SAVE_QUIT_CONFIRM,
		SAVE_CONNECT,
		APP_QUIT,
		CLOSE
	}
		
	/// <summary>
	/// Local offset of the hidden panel, 700 units right of IN_POS. Init parks the panel here, and
	/// every slide-out tween targets it.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.right * 700f;
	private static readonly Vector3 IN_POS = Vector3.zero;
	
	private State state = State.NONE;
	/// <summary>
	/// Timer created on entry to OPEN, TMP_OEPN and CLOSE and polled by Update. It is not cleared
	/// after expiring, so each of those states must replace it on entry.
	/// </summary>
	private WaitTimeObject waitTime = null;
	private ConnectObject connectObject = null;
	private SelectWindow selectWindow = null;
	private MessageWindow messageWindow = null;
	/// <summary>
	/// Run once when the TMP_CLOSE slide-out tween ends, then cleared so the next button's += does
	/// not stack handlers.
	/// </summary>
	private Action onTmpClose = null;
	/// <summary>
	/// Invoked once from FinishState(CLOSE) and then cleared. Handlers added before the close run
	/// in the order they were added.
	/// </summary>
	public Action onFinish { get; set; }
	private UserStatusWindow2 userStatusWindow2 = null;
	private GameObject fadeObj = null;
	/// <summary>
	/// When false, closing only deactivates the object, so the same instance can reach Open again
	/// from NONE without a new Init.
	/// </summary>
	private bool selfDestroy = true;
	/// <summary>
	/// Start delay for the next slide-out tween. Button handlers set 0.3 s so the press effect
	/// shows first, and OPEN and TMP_OEPN reset it to 0. Example: Back gives a CLOSE wait of 0.3 +
	/// 0.3 = 0.6 s.
	/// </summary>
	private float delayTime = 0f;
	
	private Dictionary<ButtonPattern, UI2DSprite> buttons = new Dictionary<ButtonPattern, UI2DSprite>();
	private Dictionary<ButtonPattern, GameObject> buttonEffects = new Dictionary<ButtonPattern, GameObject>();
	private NGUINumbersIconsObject notificationNumObj = null;
	
	/// <summary>
	/// Dictionary.Add throws on a repeated key, so this must run once per instance, as CreateObject
	/// does.
	/// </summary>
	private void Init(UserStatusWindow2 userStatusWindow2, bool selfDestroy, GameObject fadeObj)
	{
		this.userStatusWindow2 = userStatusWindow2;
		this.selfDestroy = selfDestroy; 
		this.fadeObj = fadeObj;
		
		//--------------------------------
		// ボタン読み込み
		//--------------------------------
		Transform buttonRoot = transform.FindChild("Buttons");
		
		buttons.Add(ButtonPattern.NORTIFICATION, buttonRoot.FindChild("ButtonNotification").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.OPTION_SETTING, buttonRoot.FindChild("ButtonOption").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.GIFT_CODE, buttonRoot.FindChild("ButtonGiftCode").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.MAIL, buttonRoot.FindChild("ButtonMail").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.HELP, buttonRoot.FindChild("ButtonHelp").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.SAVE_APP_QUIT, buttonRoot.FindChild("ButtonQuit").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.BACK, buttonRoot.FindChild("ButtonBack").gameObject.GetComponent<UI2DSprite>());
		
		// ギフトコード配置
		if (UserLegionData.Get().preCodeFlag) {
			buttons[ButtonPattern.GIFT_CODE].gameObject.SetActive(true);
			Util.set_y(buttons[ButtonPattern.NORTIFICATION].gameObject, 200f);
			Util.set_y(buttons[ButtonPattern.OPTION_SETTING].gameObject, 120f);
			Util.set_y(buttons[ButtonPattern.GIFT_CODE].gameObject, 40f);
			Util.set_y(buttons[ButtonPattern.MAIL].gameObject, -40f);
			Util.set_y(buttons[ButtonPattern.HELP].gameObject, -120f);
			Util.set_y(buttons[ButtonPattern.SAVE_APP_QUIT].gameObject, -200f);
			Util.set_y(buttons[ButtonPattern.BACK].gameObject, -280f);
		}
		else {
			buttons[ButtonPattern.GIFT_CODE].gameObject.SetActive(false);
			Util.set_y(buttons[ButtonPattern.NORTIFICATION].gameObject, 200f);
			Util.set_y(buttons[ButtonPattern.OPTION_SETTING].gameObject, 100f);
			Util.set_y(buttons[ButtonPattern.MAIL].gameObject, 0f);
			Util.set_y(buttons[ButtonPattern.HELP].gameObject, -100f);
			Util.set_y(buttons[ButtonPattern.SAVE_APP_QUIT].gameObject, -200f);
			Util.set_y(buttons[ButtonPattern.BACK].gameObject, -280f);		
		}
		
		// The debug button is looked up only in debug builds whose post-URL flag isn't the release
		// value. Otherwise it stays out of buttons, and SetButtonColliderEnable never touches it.
		if (Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			buttons.Add(ButtonPattern.DEBUG, buttonRoot.FindChild("ButtonDebug").gameObject.GetComponent<UI2DSprite>());
			UIEventListener.Get(buttons[ButtonPattern.DEBUG].gameObject).onClick = this.OnEventDebug;
			buttons[ButtonPattern.DEBUG].gameObject.SetActive(true);
		}
		
		// Back and Debug get no effect entry, so their handlers must not index buttonEffects.
		buttonEffects.Add(ButtonPattern.NORTIFICATION, buttons[OtherWindow.ButtonPattern.NORTIFICATION].transform.FindChild("NGUIButtonEffect").gameObject);
		buttonEffects.Add(ButtonPattern.OPTION_SETTING, buttons[OtherWindow.ButtonPattern.OPTION_SETTING].transform.FindChild("NGUIButtonEffect").gameObject);
		buttonEffects.Add(ButtonPattern.GIFT_CODE, buttons[OtherWindow.ButtonPattern.GIFT_CODE].transform.FindChild("NGUIButtonEffect").gameObject);
		buttonEffects.Add(ButtonPattern.MAIL, buttons[OtherWindow.ButtonPattern.MAIL].transform.FindChild("NGUIButtonEffect").gameObject);
		buttonEffects.Add(ButtonPattern.HELP, buttons[OtherWindow.ButtonPattern.HELP].transform.FindChild("NGUIButtonEffect").gameObject);
		buttonEffects.Add(ButtonPattern.SAVE_APP_QUIT, buttons[OtherWindow.ButtonPattern.SAVE_APP_QUIT].transform.FindChild("NGUIButtonEffect").gameObject);
		
		// 通知数字
		{
			notificationNumObj = buttons[ButtonPattern.NORTIFICATION].transform.FindChild("NGUINumbersIcons").gameObject.GetComponent<NGUINumbersIconsObject>();
			notificationNumObj.Init();
		}
		
		//--------------------------------
		// イベント登録
		//--------------------------------
		UIEventListener.Get(buttons[ButtonPattern.NORTIFICATION].gameObject).onClick = this.OnEventNotification;
		UIEventListener.Get(buttons[ButtonPattern.OPTION_SETTING].gameObject).onClick = this.OnEventOptionSetting;
		UIEventListener.Get(buttons[ButtonPattern.GIFT_CODE].gameObject).onClick = this.OnGiftCode;
		UIEventListener.Get(buttons[ButtonPattern.MAIL].gameObject).onClick = this.OnEventMail;
		UIEventListener.Get(buttons[ButtonPattern.HELP].gameObject).onClick = this.OnEventHelp;
		UIEventListener.Get(buttons[ButtonPattern.SAVE_APP_QUIT].gameObject).onClick = this.OnEventSaveAppQuit;
		UIEventListener.Get(buttons[ButtonPattern.BACK].gameObject).onClick = this.OnEventButtonBack;
		
		// The panel starts hidden in NONE, and nothing moves until a caller invokes Open.
		transform.localPosition = OUT_POS;
		state = State.NONE;
	}
	
	/// <summary>
	/// Advances timed and polled states once per frame. WAIT, TMP_CLOSE and APP_QUIT do nothing
	/// here because they are left through button handlers, tween callbacks or a scene load.
	/// </summary>
	private void Update()
	{
		if (state == State.OPEN) {
			if (waitTime != null && waitTime.checkWaitTime()) {
				SetState(State.WAIT);
			}
		}
		else if (state == State.WAIT) {
		}
		else if (state == State.TMP_OEPN) {
			if (waitTime != null && waitTime.checkWaitTime()) {
				SetState(State.WAIT);
			}
		}
		else if (state == State.TMP_CLOSE) {
		}
		else if (state == State.SAVE_QUIT_CONFIRM) {
			
			// selectWindow is created on entry to this state, so it is set here. Index 0 proceeds
			// to the save connection, and any other index slides the menu back in.
			if (selectWindow.checkFinish()) {
				if (selectWindow.getSelectButton() == 0) {
					// セーブして終了する
					SetState(State.SAVE_CONNECT);
				}
				else {
					// 一枚紙を戻す
					SetState(State.TMP_OEPN);
				}
			}
		}
		else if (state == State.SAVE_CONNECT) {
			
			// Moves to APP_QUIT only when the connection result is 0 and the result state is 1.
			// Any other outcome returns the player to the menu through TMP_OEPN.
			if (connectObject.checkFinish()) {
				if (connectObject.getConnectResult() == 0) {
					if (connectObject.getResultState() == 1) {
						// アプリ終了
						SetState(State.APP_QUIT);
					}
					else {
						// 一枚紙を戻す
						SetState(State.TMP_OEPN);
					}
				}
				else {
					// 一枚紙を戻す
					SetState(State.TMP_OEPN);
				}
			}
		}
		else if (state == State.APP_QUIT) {
		}
		else if (state == State.CLOSE) {
			if (waitTime != null && waitTime.checkWaitTime()) {
				SetState(State.NONE);
			}
		}
	}
	
	/// <summary>
	/// FinishState must see the old state and StartState the new one. Swapping this order would run
	/// the wrong exit and entry actions.
	/// </summary>
	private void SetState(State nextState)
	{
		FinishState(nextState);
		
		state = nextState;
		
		StartState();
	}
	
	private void FinishState(State nextState)
	{
		// Colliders turned off on entry to OPEN are turned back on only when the slide-in ends.
		// The same holds for TMP_OEPN after TMP_CLOSE or the save button turned them off.
		if (state == State.OPEN) {
			SetButtonColliderEnable(true);
		}
		else if (state == State.WAIT) {
		}
		else if (state == State.TMP_OEPN) {
			SetButtonColliderEnable(true);
		}
		else if (state == State.TMP_CLOSE) {
		}
		else if (state == State.SAVE_QUIT_CONFIRM) {
		}
		else if (state == State.SAVE_CONNECT) {
		}
		else if (state == State.CLOSE) {
			// Hides the banner shown on entry to OPEN, fires onFinish once, then tears down.
			// Destroy takes effect at the end of the frame, so SetState can still set state to
			// NONE afterward.
			if (GlobalData.Get().nendAdBanner != null) {
				GlobalData.Get().nendAdBanner.Hide();
			}
			if (onFinish != null) {
				onFinish();
				onFinish = null;
			}
			if (selfDestroy) {
				Destroy(gameObject);
			}
			else {
				gameObject.SetActive(false);
			}
		}
	}
	
	private void StartState()
	{
		if (state == State.OPEN) {
			delayTime = 0f;
			
			// This matters when selfDestroy is false, because an earlier close left the object
			// inactive.
			gameObject.SetActive(true);
			SetButtonColliderEnable(false);
			
			transform.localPosition = OUT_POS;
			MyTween.Add(gameObject, 0.3f, delayTime).Move(IN_POS);
			
			int notificationNum = UserMessageData.Get().getUnreadMessageList().Count;
			// A count of 0 is passed as -1, while 3 unread messages pass 3.
			notificationNumObj.SetButtonNumber(notificationNum > 0 ? notificationNum : -1);
			
			waitTime = WaitTimeObject.startTime(0.3f + delayTime);
			
			if (GlobalData.Get().nendAdBanner != null) {
				GlobalData.Get().nendAdBanner.Show();
			}
		}
		else if (state == State.WAIT) {
		}
		else if (state == State.TMP_OEPN) {
			delayTime = 0f;
			
			MyTween.Add(gameObject, 0.3f, delayTime).Move(IN_POS);
			
			waitTime = WaitTimeObject.startTime(0.3f + delayTime);
		}
		else if (state == State.TMP_CLOSE) {
			SetButtonColliderEnable(false);
			// No timer is set here, because the state is left only when the sub-window opened by
			// onTmpClose reports back by setting TMP_OEPN.
			MyTween tween = MyTween.Add(gameObject, 0.3f, delayTime).Move(OUT_POS, MyTween.EaseBackIn);
			tween.OnFinish += () => {
				if (onTmpClose != null) {
					onTmpClose();
					onTmpClose = null;
				}
			};
		}
		else if (state == State.SAVE_QUIT_CONFIRM) {
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "保存してタイトル画面へ戻りますか？");
		}
		else if (state == State.SAVE_CONNECT) {
			// Update polls this object each frame for completion and its results.
			connectObject = ConnectObject.createObject(gameObject, 34);
		}
		else if (state == State.APP_QUIT) {
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "保存しました。\nタイトル画面へ戻ります。", 180, true);
			// When fadeObj is set, the title scene loads only after a 0.3 s fade to full alpha.
			// Without it, the BGM is stopped and the scene loads at once.
			messageWindow.onFinish += () => {
				if (fadeObj != null) {
					MyTween t = MyTween.Add(fadeObj, 0.3f, 0f);
					t.FadeUIWidget(1f);
					t.OnFinish += () => {
						SceneTransition.LoadLevel("SceneTitle");
					};
					if (GlobalData.Get().soundManager != null) {
						GlobalData.Get().soundManager.stopBgm();
						GlobalData.Get().soundManager.stopBgmField();
						GlobalData.Get().soundManager.clearTitleBgm();
					}
				}
				else {
					if (GlobalData.Get().soundManager != null) {
						GlobalData.Get().soundManager.stopBgm();
						GlobalData.Get().soundManager.stopBgmField();
						GlobalData.Get().soundManager.clearTitleBgm();
					}
					SceneTransition.LoadLevel("SceneTitle");
				}
			};
		}
		else if (state == State.CLOSE) {
			SetButtonColliderEnable(false);
			MyTween.Add(gameObject, 0.3f, delayTime).Move(OUT_POS, MyTween.EaseBackIn);
			
			// Update returns to NONE once this timer covers the delay plus the 0.3 s tween.
			waitTime = WaitTimeObject.startTime(0.3f + delayTime);
		}
	}
	
	/// <summary>
	/// ボタンのON、OFFを設定する
	/// </summary>
	private void SetButtonColliderEnable(bool enable)
	{
		// Covers every cached button, including Debug when present. Each one needs a collider, or
		// the enabled assignment throws.
		foreach (UI2DSprite button in buttons.Values) {
			button.gameObject.collider.enabled = enable;
		}
	}

	#region メーラー起動用
	
	/// <summary>
	/// メーラー起動.
	/// </summary>
	/// <param name="address">送信メールアドレス.</param>
	/// <param name="subject">件名(必要であれば).</param>
	/// <param name="body">本文(必要であれば).</param>
	private void MailTo(string address, string subject, string body)
	{
		StringBuilder sb = new StringBuilder();
		
		// Line breaks are escaped for the mailto URL, so "a\nb" becomes "a%0A%0Db". Address and
		// subject are appended as given.
		body = body.Replace("\n", "%0A%0D");
		
		sb.Append("mailto:");
		sb.Append(address);
		sb.Append("?subject=");
		sb.Append(subject);
		sb.Append("&body=");
		sb.Append(body);
		
		Application.OpenURL(sb.ToString());
	}

	#endregion
	
	#region 外部接続用
	
	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		// Ignored unless the panel is fully closed, so repeated calls while it is opening have no
		// effect.
		if (state == State.NONE) {
			SetState(State.OPEN);
		}
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		// Accepted only from WAIT, so calls during a slide, dialog or connection are ignored.
		if (state == State.WAIT) {
			SetState(State.CLOSE);
		}
	}
	
	/// <summary>
	/// 閉じたか確認
	/// </summary>
	public bool CheckClosed()
	{
		return state == State.NONE;
	}
	
	#endregion
	
	#region 静的関数
	
	/// <summary>
	/// 作る
	/// </summary>
	public static OtherWindow CreateObject
	(
		UserStatusWindow2 userStatusWindow2 = null,
		bool selfDestroy = true,
		GameObject fadeObj = null
	)
	{
		Transform parent = GlobalData.Get().uiPanel.transform;
		
		string path = "Prefabs/Common/OtherWindow";
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(path), Vector3.zero, parent.transform.localRotation);
		
		// Local values are saved before reparenting and restored after it. Assigning
		// transform.parent keeps world values, which would otherwise change the prefab's local
		// position, rotation and scale.
		Vector3 _p = obj.transform.localPosition;
		Quaternion _r = obj.transform.localRotation;
		Vector3 _s = obj.transform.localScale;
		
	    obj.transform.parent = parent.transform;
		
		obj.transform.localPosition = _p;
		obj.transform.localRotation = _r;
		obj.transform.localScale = _s;
		
		OtherWindow ret = obj.GetComponent<OtherWindow>();
		ret.Init(userStatusWindow2, selfDestroy, fadeObj);
		
		return ret;
	}
	
	#endregion
	
	#region イベント
	
	/// <summary>
	/// 戻る
	/// </summary>
	private void OnEventButtonBack(GameObject go)
	{
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0, 0, 1, 0, 0);
		}
		// The delay lets the cancel sound play before the slide-out, and Close acts only in WAIT.
		delayTime = 0.3f;
		Close();
	}
	
	/// <summary>
	/// 通知
	/// </summary>
	private void OnEventNotification(GameObject go)
	{
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0, 0);
		}
		delayTime = 0.3f;
		
		// エフェクト設定
		buttonEffects[OtherWindow.ButtonPattern.NORTIFICATION].SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonEffects[OtherWindow.ButtonPattern.NORTIFICATION], false, 0.5f));
		
		// Setting CLOSE directly skips Close's WAIT check. The scene load is added after any
		// caller's onFinish handler, so both run when the close ends.
		onFinish += () => {
			SceneTransition.LoadLevel("SceneInfomation");
		};
		SetState(State.CLOSE);
	}
	
	/// <summary>
	///オプション設定
	/// </summary>
	private void OnEventOptionSetting(GameObject go)
	{
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0, 0);
		}
		delayTime = 0.3f;
		buttonEffects[OtherWindow.ButtonPattern.OPTION_SETTING].SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonEffects[OtherWindow.ButtonPattern.OPTION_SETTING], false, 0.3f));
		
		// The option window opens only after the slide-out ends, and its onFinish slides this
		// panel back in.
		onTmpClose += () => {
			OptionSettingWindow win = OptionSettingWindow.CreateObject(userStatusWindow2, true);
			win.onFinish += () => {
				SetState(State.TMP_OEPN);
			};
			win.Open();
		};
		SetState(State.TMP_CLOSE);
	}
	
	/// <summary>
	/// ギフトコード入力
	/// </summary>
	private void OnGiftCode(GameObject go)
	{
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0);
		}
		delayTime = 0.3f;
		buttonEffects[OtherWindow.ButtonPattern.GIFT_CODE].SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonEffects[OtherWindow.ButtonPattern.GIFT_CODE], false, 0.5f));
		
		onTmpClose += () => {
			GiftCodeInputWindow win = GiftCodeInputWindow.CreateObject(true);
			win.onFinish += () => {
				// 通知ボタンの更新
				int notificationNum = UserMessageData.Get().getUnreadMessageList().Count;
				notificationNumObj.SetButtonNumber(notificationNum > 0 ? notificationNum : -1);
				SetState(State.TMP_OEPN);
			};
			win.Open();
		};
		SetState(State.TMP_CLOSE);
	}
	
	/// <summary>
	/// メール
	/// </summary>
	private void OnEventMail(GameObject go)
	{
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0, 0);
		}
		buttonEffects[OtherWindow.ButtonPattern.MAIL].SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonEffects[OtherWindow.ButtonPattern.MAIL], false, 0.5f));
		
		// Opens the mail client without a state change, so the panel stays in WAIT with its
		// buttons live.
		Util.MailTo("support@mail.example", "【レギオン】お問い合わせ", DefineData.SUPPORT_MAIL_BODY);
	}
	
	/// <summary>
	/// ヘルプ
	/// </summary>
	private void OnEventHelp(GameObject go)
	{
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0, 0);
		}
		delayTime = 0.3f;
		buttonEffects[OtherWindow.ButtonPattern.HELP].SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonEffects[OtherWindow.ButtonPattern.HELP], false, 0.5f));
		
		onTmpClose += () => {
			HelpWindow win = HelpWindow.CreateObject(true);
			win.onFinish += () => {
				SetState(State.TMP_OEPN);
			};
			win.Open();
		};
		SetState(State.TMP_CLOSE);
	}
	
	/// <summary>
	/// セーブして終了
	/// </summary>
	private void OnEventSaveAppQuit(GameObject go)
	{
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0, 0);
		}
		delayTime = 0.3f;
		
		// The panel slides out without a state change and stays in WAIT until the tween callback
		// enters SAVE_QUIT_CONFIRM.
		SetButtonColliderEnable(false);
		buttonEffects[OtherWindow.ButtonPattern.SAVE_APP_QUIT].SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonEffects[OtherWindow.ButtonPattern.SAVE_APP_QUIT], false, 0.5f));
		
		MyTween tween = MyTween.Add(gameObject, 0.3f, delayTime).Move(OUT_POS, MyTween.EaseBackIn);
		tween.OnFinish += () => {
			SetState(State.SAVE_QUIT_CONFIRM);
		};
	}
	
	/// <summary>
	/// デバッグ
	/// </summary>
	private void OnEventDebug(GameObject go)
	{
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0, 0);
		}
		// Loading the scene directly skips FinishState(CLOSE), so the banner is hidden here and
		// onFinish is not called.
		if (GlobalData.Get().nendAdBanner != null) {
			GlobalData.Get().nendAdBanner.Hide();
		}
		SceneTransition.LoadLevel("SceneDebug");
	}
	
	#endregion
}
