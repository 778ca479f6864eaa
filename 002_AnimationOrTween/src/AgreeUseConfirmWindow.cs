/*
 * Shows a terms-of-use window that slides in from the right. From it the player can open the terms
 * in a web view and then answer yes or no, after which it slides out again. CreateObject
 * instantiates the prefab under the shared UI panel, and Init wires up its child buttons. Open
 * starts a small state machine that SetState advances by running FinishState for the old state and
 * StartState for the new one. Update moves on only when a WaitTimeObject timer runs out, while
 * button handlers and the web view callback drive the other transitions. The answer is read
 * through CheckSelect and CheckYesButton, which are filled in just before onFinish fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class AgreeUseConfirmWindow : MonoBehaviour
{
	/// <summary>
	/// Message pieces: the new-version text puts MESSAGE_LABEL_ADD_NEW between prefix and suffix,
	/// and the normal text is prefix plus suffix.
	/// </summary>
	private const string MESSAGE_LABEL_PREFIX = "伝説のレギオンをご利用いただくには\n";
	private const string MESSAGE_LABEL_ADD_NEW = "新しい";
	private const string MESSAGE_LABEL_SUFFIX = "「利用規約」に同意していただく\n必要がございます。\n\n「利用規約」をよくご確認のうえ\n「同意する」ボタンを押して\nゲームをお楽しみください。";

	/// <summary>
	/// NONE is idle and is the only state Open accepts. OPEN and TMP_OEPN are slide-in tweens that
	/// end in WAIT. TMP_CLOSE is slid out while the terms web view is shown. CLOSE is the final
	/// slide-out that ends in NONE.
	/// </summary>
	private enum State
	{
		NONE,
		OPEN,
		WAIT,
		TMP_OEPN,
		TMP_CLOSE,
		CLOSE,
	}

	private enum ButtonPattern
	{
		AGREEMENT,
		YES,
		NO,
	}

	/// <summary>
	/// Both dictionaries are filled once by Init with the same three keys, so a second Init on the
	/// same object would throw on the duplicate keys.
	/// </summary>
	private Dictionary<ButtonPattern, GameObject> buttons = new Dictionary<ButtonPattern, GameObject>();
	private Dictionary<ButtonPattern, GameObject> buttonEffects = new Dictionary<ButtonPattern, GameObject>();
	private UILabel messageLabel;

	/// <summary>
	/// The off-screen position is 700 local units right of the panel centre, and IN_POS is the
	/// centre.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.right * 700;
	private static readonly Vector3 IN_POS = Vector3.zero;

	private State state = State.NONE;
	/// <summary>
	/// Timer for the current tween; Update polls it to decide when OPEN, TMP_OEPN and CLOSE end.
	/// </summary>
	private WaitTimeObject waitTime;
	/// <summary>
	/// One-shot callbacks: onClose runs when CLOSE ends and onTmpClose when the TMP_CLOSE tween
	/// ends, and each is cleared after running.
	/// </summary>
	private System.Action onClose = null;
	private System.Action onTmpClose = null;
	/// <summary>
	/// selectFlg means an answer was given and yesFlg says which one; Open resets both and the
	/// onClose callbacks set them.
	/// </summary>
	private bool selectFlg = false;
	private bool yesFlg = false;

	/// <summary>
	/// Delay before a tween starts. The button handlers set 0.3 so the slide-out waits for the
	/// press effect, and OPEN and TMP_OEPN reset it to 0.
	/// </summary>
	private float delayTime = 0;
	/// <summary>
	/// When true the object is destroyed after closing; otherwise it is only deactivated and can be
	/// opened again.
	/// </summary>
	private bool selfDestroy = true;

	/// <summary>
	/// Called once after onClose when the window has finished closing, then cleared.
	/// </summary>
	public System.Action onFinish
	{
		get;
		set;
	}

	//=========================================================================
	/// <summary>
	/// ウィンドウの初期化
	/// </summary>
	//=========================================================================
	private void Init(bool newVersionFlg, bool selfDestroy)
	{
		this.selfDestroy = selfDestroy;

		// The prefab must contain children named ButtonAgree, ButtonYes, ButtonNo and
		// MessageLabel, and each button needs an NGUIButtonEffect child, or the .gameObject
		// lookups below fail.
		Transform root = transform;

		//-------------------------------------------------------------
		buttons.Add(ButtonPattern.AGREEMENT, root.FindChild("ButtonAgree").gameObject);
		buttons.Add(ButtonPattern.YES, root.FindChild("ButtonYes").gameObject);
		buttons.Add(ButtonPattern.NO, root.FindChild("ButtonNo").gameObject);

		messageLabel = root.FindChild("MessageLabel").gameObject.GetComponent<UILabel>();

		// newVersionFlg only inserts MESSAGE_LABEL_ADD_NEW into the text.
		if(newVersionFlg)
		{
			messageLabel.text = MESSAGE_LABEL_PREFIX + MESSAGE_LABEL_ADD_NEW + MESSAGE_LABEL_SUFFIX;
		}
		else
		{
			messageLabel.text = MESSAGE_LABEL_PREFIX + MESSAGE_LABEL_SUFFIX;
		}

		Transform target = null;

		target = buttons[ButtonPattern.AGREEMENT].transform;
		buttonEffects.Add(ButtonPattern.AGREEMENT, target.FindChild("NGUIButtonEffect").gameObject);

		target = buttons[ButtonPattern.YES].transform;
		buttonEffects.Add(ButtonPattern.YES, target.FindChild("NGUIButtonEffect").gameObject);

		target = buttons[ButtonPattern.NO].transform;
		buttonEffects.Add(ButtonPattern.NO, target.FindChild("NGUIButtonEffect").gameObject);
		//-------------------------------------------------------------
		
		UIEventListener.Get(buttons[ButtonPattern.AGREEMENT].gameObject).onClick = OnEventButtonAgree;
		UIEventListener.Get(buttons[ButtonPattern.YES].gameObject).onClick = OnEventButtonYes;
		UIEventListener.Get(buttons[ButtonPattern.NO].gameObject).onClick = OnEventButtonNo;

		// Starts hidden off-screen in NONE, and nothing shows until Open is called.
		transform.localPosition = OUT_POS;
		state = State.NONE;
	}

	//=========================================================================
	// アップデート
	//=========================================================================
	void Update()
	{
		// OPEN and TMP_OEPN move to WAIT once their timer runs out, and CLOSE moves to NONE. WAIT
		// and TMP_CLOSE are left only through a click or the web view callback, and NONE is not
		// handled.
		switch (state)
		{
		case State.OPEN:
			if (waitTime != null && waitTime.checkWaitTime())
				SetState(State.WAIT);
			break;
		case State.WAIT:
			break;
		case State.TMP_OEPN:
			if (waitTime != null && waitTime.checkWaitTime())
				SetState(State.WAIT);
			break;
		case State.TMP_CLOSE:
			break;
		case State.CLOSE:
			if (waitTime != null && waitTime.checkWaitTime())
				SetState(State.NONE);
			break;
		}
	}

	//=========================================================================
	/// <summary>
	/// 状態の設定(終了と同時に開始を行う)
	/// </summary>
	//=========================================================================
	private void SetState(State nextState)
	{
		// FinishState runs while state still holds the old value, so the CLOSE callbacks run with
		// state CLOSE; an Open called from onFinish therefore returns without effect.
		FinishState(nextState);
		state = nextState;
		StartState();
	}

	//=========================================================================
	/// <summary>
	/// 状態の終了
	/// </summary>
	//=========================================================================
	private void FinishState(State nextState)
	{
		switch (state)
		{
		// Colliders come back on only when a slide-in finishes, so the buttons can't be pressed
		// while the window moves.
		case State.OPEN:
			SetButtonColliderEnable(true);
			break;
		case State.WAIT:
			// no operation.
			break;
		case State.TMP_OEPN:
			SetButtonColliderEnable(true);
			break;
		case State.TMP_CLOSE:
			// no operation.
			break;
		case State.CLOSE:
			// onClose runs before onFinish, so the flags it sets are already readable inside
			// onFinish.
			if (onClose != null)
			{
				onClose();
				onClose = null;
			}
			if (onFinish != null)
			{
				onFinish();
				onFinish = null;
			}
			// With selfDestroy false the object is only deactivated, and SetState then sets NONE
			// so Open can show it again.
			if (selfDestroy)
			{
				Destroy(gameObject);
			}
			else
			{
				gameObject.SetActive(false);
			}
			break;
		}
	}

	//=========================================================================
	/// <summary>
	/// 状態の開始
	/// </summary>
	//=========================================================================
	private void StartState()
	{
		switch (state)
		{
		// Activation is needed for reuse after a non-destroying close. The window snaps to OUT_POS
		// and slides in over 0.3 s, and the timer waits exactly that long.
		case State.OPEN:
			gameObject.SetActive(true);
			SetButtonColliderEnable(false);

			delayTime = 0f;
			transform.localPosition = OUT_POS;
			MyTween.Add(gameObject, 0.3f, delayTime).Move(IN_POS);
			waitTime = WaitTimeObject.startTime(0.3f+delayTime);
			break;
		case State.WAIT:
			// no operation.
			break;
		// Return from the web view: the window slides back from OUT_POS, and its colliders stay
		// off until WAIT.
		case State.TMP_OEPN:
			delayTime = 0f;
			MyTween.Add(gameObject, 0.3f, delayTime).Move(IN_POS);
			waitTime = WaitTimeObject.startTime(0.3f+delayTime);
			break;
		// No timer is set here; this state is left only when the web view's onFinish calls
		// SetState(TMP_OEPN).
		case State.TMP_CLOSE:
			SetButtonColliderEnable(false);
			MyTween t = MyTween.Add(gameObject, 0.3f, delayTime).Move(OUT_POS, MyTween.EaseBackIn);
			if (onTmpClose != null)
				t.OnFinish += () => 
				{
					onTmpClose();
					onTmpClose = null;
				};
			break;
		// With the 0.3 s delay set by the Yes and No handlers, the timer runs 0.3 + 0.3 = 0.6 s
		// before Update sets NONE.
		case State.CLOSE:
			MyTween.Add(gameObject, 0.3f, delayTime).Move(OUT_POS, MyTween.EaseBackIn);
			waitTime = WaitTimeObject.startTime(0.3f+delayTime);
			break;
		}
	}

	//=========================================================================
	/// <summary>
	/// 確認結果の取得
	/// </summary>
	//=========================================================================
	public bool CheckSelect()
	{
		// Becomes true only once a Yes or No close has completed.
		return selectFlg;
	}

	//=========================================================================
	/// <summary>
	/// はいボタンの確認結果の取得
	/// </summary>
	//=========================================================================
	public bool CheckYesButton()
	{
		return yesFlg;
	}

	//=========================================================================
	// ウィンドウの表示(Open)
	//=========================================================================
	public void 	Open()
	{
		// Ignored unless idle, so calls while the window is showing or closing do nothing.
		if (state != State.NONE) 
			return;

		selectFlg = false;
		yesFlg = false;
		SetState(State.OPEN);
	}

	//=========================================================================
	/// <summary>
	/// ウインドの非表示(Close)
	/// </summary>
	//=========================================================================
	public void Close()
	{
		// Accepted only in WAIT; during a slide or while the web view is up the call does nothing.
		if (state != State.WAIT)
			return;

		SetState(State.CLOSE);
	}

	//=========================================================================
	/// <summary>
	/// 表示時にクリックできないようにコリジョンを無効化しておく
	/// </summary>
	//=========================================================================
	void SetButtonColliderEnable(bool enable)
	{
		// Each button must carry a collider; false is set during every slide so clicks are
		// ignored.
		foreach(GameObject go in buttons.Values)
		{
			go.collider.enabled = enable;
		}
	}

	//=========================================================================
	/// <summary>
	/// ウィンドウの生成
	/// </summary>
	//=========================================================================
	public static AgreeUseConfirmWindow CreateObject(bool newVersionFlg = false, bool selfDestroy = true)
	{
		// The window is parented to the shared UI panel from GlobalData, and the prefab is loaded
		// from Resources by path.
		Transform root = GlobalData.Get().uiPanel.transform;
		
		string assetPath = "Prefabs/Common/AgreeUseConfirmWindow";
		GameObject obj = Instantiate(Resources.Load(assetPath), new Vector3(0f, 0f, 0f), root.transform.localRotation) as GameObject;
		
		// Setting parent keeps the world transform and so changes the local values, so these are
		// saved and restored after reparenting.
		Vector3 pos     = obj.transform.localPosition;
		Quaternion rot  = obj.transform.localRotation;
		Vector3 scale   = obj.transform.localScale;
		obj.transform.parent = root.transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = rot;
		obj.transform.localScale    = scale;
		
		AgreeUseConfirmWindow ret = obj.GetComponent<AgreeUseConfirmWindow>();
		// Init must run before Open, because it fills the dictionaries and handlers the states
		// use.
		ret.Init(newVersionFlg, selfDestroy);
		
		return ret;
	}

	//=========================================================================
	/// <summary>
	/// 同意確認ボタン押下.
	/// </summary>
	/// <param name="go">ゲームオブジェクト</param>
	//=========================================================================
	void OnEventButtonAgree(GameObject go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0f, 0f, 1f, 0f, 0 );
		}

		// Shows the press effect and hides it again 0.5 s later.
		buttonEffects[ButtonPattern.AGREEMENT].SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonEffects[ButtonPattern.AGREEMENT], false, 0.5f));
		
		// When the slide-out tween ends, opens the terms page in an 800 by 560 web view, and once
		// that window finishes, TMP_OEPN slides this window back in.
		onTmpClose += () => 
		{
			WebViewWindow window = WebViewWindow.CreateObject (
					DefineData.GetPostUrlWeb() + "WebView/Agreement/rule.html",
					800, 560, true);
			window.onFinish += () => SetState(State.TMP_OEPN);
			window.Open ();
		};

		// The slide-out starts 0.3 s after the press.
		delayTime = 0.3f;
		SetState(State.TMP_CLOSE);
	}

	//=========================================================================
	/// <summary>
	/// 確認はいボタン押下.
	/// </summary>
	/// <param name="go">ゲームオブジェクト</param>
	//=========================================================================
	void OnEventButtonYes(GameObject go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0f, 0f, 1f, 0f, 0 );
		}
		
		buttonEffects[ButtonPattern.YES].SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonEffects[ButtonPattern.YES], false, 0.5f));
		
		// The answer is recorded only when the close completes, not at the click.
		onClose += () => 
		{
			selectFlg = true;
			yesFlg = true;
		};

		delayTime = 0.3f;
		Close();
	}

	//=========================================================================
	/// <summary>
	/// 確認いいえボタン押下.
	/// </summary>
	/// <param name="go">ゲームオブジェクト</param>
	//=========================================================================
	void OnEventButtonNo(GameObject go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL, 0f, 0f, 1f, 0f, 0 );
		}
		
		buttonEffects[ButtonPattern.NO].SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonEffects[ButtonPattern.NO], false, 0.5f));

		// Records a No answer: selectFlg becomes true while yesFlg stays false.
		onClose += () => 
		{
			selectFlg = true;
			yesFlg = false;
		};

		delayTime = 0.3f;
		Close();
	}
}
