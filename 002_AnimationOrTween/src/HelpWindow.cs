/*
 * Runs a slide-in help menu as a per-frame state machine: SetState runs FinishState for the old
 * state and StartState for the new one, and Update advances the timed states. The Help button
 * closes the window fully, and its page is opened from onClose once the slide-out timer ends. The
 * four agreement buttons slide the window out only temporarily and open a web view window from the
 * tween's finish callback. When that web view finishes, the window slides back in and waits again.
 * Back closes the window and fires onFinish.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpWindow : MonoBehaviour {
	private static readonly Vector3 OUT_POS = Vector3.right * 700f;
	private static readonly Vector3 IN_POS = Vector3.zero;

	/// <summary>
	/// Every value is toggled by SetButtonColliderEnable; BACK has no buttonEffects entry.
	/// </summary>
	private Dictionary<ButtonPattern, UI2DSprite> buttons = new Dictionary<ButtonPattern, UI2DSprite>();
	private Dictionary<ButtonPattern, GameObject> buttonEffects = new Dictionary<ButtonPattern, GameObject>();
	private bool selfDestroy = true;

	public System.Action onFinish{ get; set; }

	private enum ButtonPattern {
		HELP,
		RULE,
		TRADE,
		PAYMENT,
		POLICY,
		BACK,
	}

	/// <summary>
	/// TMP_OEPN and TMP_CLOSE cover the temporary slide-out while a web view is open. Update never
	/// leaves TMP_CLOSE; only a web view's onFinish callback does.
	/// </summary>
	private enum State {
		NONE,

		OPEN,
		WAIT,
		TMP_OEPN,
		TMP_CLOSE,
		CLOSE,
	}
	private State state;
	private WaitTimeObject waitTime;
	/// <summary>
	/// Run once when CLOSE ends, before onFinish, then cleared.
	/// </summary>
	private System.Action onClose;
	/// <summary>
	/// Run once when the TMP_CLOSE slide-out tween finishes, then cleared.
	/// </summary>
	private System.Action onTmpClose;

	private float delayTime;

	/// <summary>
	/// Must run before Open; the fixed child names must all exist in the prefab.
	/// </summary>
	private void Init( bool selfDestroy )
	{
		this.selfDestroy = selfDestroy;
		var ts = transform.FindChild( "Buttons" );
		buttons.Add( ButtonPattern.HELP, ts.FindChild( "ButtonHelp" ).gameObject.GetComponent<UI2DSprite>() );
		buttons.Add( ButtonPattern.RULE, ts.FindChild( "ButtonRule" ).gameObject.GetComponent<UI2DSprite>() );
		buttons.Add( ButtonPattern.TRADE, ts.FindChild( "ButtonTrade" ).gameObject.GetComponent<UI2DSprite>() );
		buttons.Add( ButtonPattern.PAYMENT, ts.FindChild( "ButtonPayment" ).gameObject.GetComponent<UI2DSprite>() );
		buttons.Add( ButtonPattern.POLICY, ts.FindChild( "ButtonPolicy" ).gameObject.GetComponent<UI2DSprite>() );
		buttons.Add( ButtonPattern.BACK, ts.FindChild( "ButtonBack" ).gameObject.GetComponent<UI2DSprite>() );

		ts = buttons[ButtonPattern.HELP].transform;
		buttonEffects.Add( ButtonPattern.HELP, ts.FindChild( "NGUIButtonEffect" ).gameObject );
		ts = buttons[ButtonPattern.RULE].transform;
		buttonEffects.Add( ButtonPattern.RULE, ts.FindChild( "NGUIButtonEffect" ).gameObject );
		ts = buttons[ButtonPattern.TRADE].transform;
		buttonEffects.Add( ButtonPattern.TRADE, ts.FindChild( "NGUIButtonEffect" ).gameObject );
		ts = buttons[ButtonPattern.PAYMENT].transform;
		buttonEffects.Add( ButtonPattern.PAYMENT, ts.FindChild( "NGUIButtonEffect" ).gameObject );
		ts = buttons[ButtonPattern.POLICY].transform;
		buttonEffects.Add( ButtonPattern.POLICY, ts.FindChild( "NGUIButtonEffect" ).gameObject );

		UIEventListener.Get(buttons[ButtonPattern.HELP].gameObject).onClick = OnEventButtonHelp;
		UIEventListener.Get(buttons[ButtonPattern.RULE].gameObject).onClick = OnEventButtonRule;
		UIEventListener.Get(buttons[ButtonPattern.TRADE].gameObject).onClick = OnEventButtonTrade;
		UIEventListener.Get(buttons[ButtonPattern.PAYMENT].gameObject).onClick = OnEventButtonPayment;
		UIEventListener.Get(buttons[ButtonPattern.POLICY].gameObject).onClick = OnEventButtonPolicy;
		UIEventListener.Get(buttons[ButtonPattern.BACK].gameObject).onClick = OnEventButtonBack;

		transform.localPosition = OUT_POS;

		state = State.NONE;
	}

	void Update()
	{
		if( state == State.OPEN ) {
			if( waitTime != null && waitTime.checkWaitTime() )
				SetState( State.WAIT );
		}
		else if( state == State.WAIT ) {
		}
		else if( state == State.TMP_OEPN ) {
			// Back from a web view: WAIT resumes when the slide-in timer elapses.
			if( waitTime != null && waitTime.checkWaitTime() )
				SetState( State.WAIT );
		}
		else if( state == State.TMP_CLOSE ) {
		}
		else if( state == State.CLOSE ) {
			if( waitTime != null && waitTime.checkWaitTime() )
				SetState( State.NONE );
		}
	}

	void SetState( State nextState )
	{
		FinishState( nextState );

		state = nextState;

		StartState();
	}

	void FinishState( State nextState )
	{
		if( state == State.OPEN ) {
			SetButtonColliderEnable( true );
		}
		else if( state == State.WAIT ) {
		}
		else if( state == State.TMP_OEPN ) {
			// Input was switched off in TMP_CLOSE and stays off through the slide back in; it is
			// restored here.
			SetButtonColliderEnable( true );
		}
		else if( state == State.TMP_CLOSE ) {
		}
		else if( state == State.CLOSE ) {
			// Runs before the object is destroyed or deactivated, so queued actions still fire.
			if( onClose != null ) {
				onClose();
				onClose = null;
			}
			if( onFinish != null ) {
				onFinish();
				onFinish = null;
			}

			if( selfDestroy )
				Destroy( gameObject );
			else
				gameObject.SetActive( false );
		}
	}

	void StartState()
	{
		if( state == State.OPEN ) {
			delayTime = 0f;

			gameObject.SetActive( true );

			SetButtonColliderEnable( false );

			transform.localPosition = OUT_POS;
			MyTween.Add( gameObject, 0.3f, delayTime, MyTween.Loop.ONCE ).Move( IN_POS, null );

			waitTime = WaitTimeObject.startTime( 0.3f + delayTime );
		}
		else if( state == State.WAIT ) {
		}
		else if( state == State.TMP_OEPN ) {
			// No reactivation or repositioning: the object is still active at OUT_POS after
			// TMP_CLOSE, so the tween moves it from there.
			delayTime = 0f;

			MyTween.Add( gameObject, 0.3f, delayTime, MyTween.Loop.ONCE ).Move( IN_POS, null );

			waitTime = WaitTimeObject.startTime( 0.3f + delayTime );
		}
		else if( state == State.TMP_CLOSE ) {
			SetButtonColliderEnable( false );

			// No timer is started, unlike CLOSE. The finish hook is attached only if an action is
			// queued, and it clears that action after running.
			var tw = MyTween.Add( gameObject, 0.3f, delayTime, MyTween.Loop.ONCE ).Move( OUT_POS, MyTween.EaseBackIn );
			if( onTmpClose != null ) {
				tw.OnFinish += () =>
				{
					onTmpClose();
					onTmpClose = null;
				};
			}
		}
		else if( state == State.CLOSE ) {
			SetButtonColliderEnable( false );

			MyTween.Add( gameObject, 0.3f, delayTime, MyTween.Loop.ONCE ).Move( OUT_POS, MyTween.EaseBackIn );
			waitTime = WaitTimeObject.startTime( 0.3f + delayTime );
		}
	}

	private void SetButtonColliderEnable( bool enable )
	{
		// Locks or unlocks every button by toggling its collider.
		foreach( var button in buttons.Values )
			button.gameObject.collider.enabled = enable;
	}

	public void Open()
	{
		if( state == State.NONE )
			SetState( State.OPEN );
	}

	public void Close()
	{
		// Accepted only from WAIT.
		if( state == State.WAIT )
			SetState( State.CLOSE );
	}

	/// <summary>
	/// Reparenting keeps the world transform, so the prefab's local position, rotation and scale
	/// are restored afterwards. Init is called only here.
	/// </summary>
	public static HelpWindow CreateObject( bool selfDestroy = true )
	{
		Transform parent = GlobalData.Get().uiPanel.transform;

		string prefabPath = "Prefabs/Common/HelpWindow";
		GameObject obj = (GameObject)Instantiate( Resources.Load( prefabPath ), new Vector3( 0, 0, 0 ), parent.transform.localRotation );
		Vector3 pos = obj.transform.localPosition;
		Quaternion quat = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = quat;
		obj.transform.localScale = scale;

		HelpWindow window = obj.GetComponent<HelpWindow>();
		window.Init( selfDestroy );

		return window;
	}

	void OnEventButtonBack( GameObject go )
	{
		if( GlobalData.Get().soundManager != null )
			GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL );

		// Goes straight to CLOSE without the WAIT check that Close applies.
		delayTime = 0.3f;
		SetState( State.CLOSE );
	}

	void OnEventButtonHelp( GameObject go )
	{
		if( GlobalData.Get().soundManager != null )
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );

		// Delays the slide-out by 0.3 s, so the CLOSE timer runs 0.6 s.
		delayTime = 0.3f;

		buttonEffects[ButtonPattern.HELP].SetActive( true );
		StartCoroutine( Util.DelaySetActive( buttonEffects[ButtonPattern.HELP], false, 0.5f ) );

		// Appended to any pending onClose; it runs when CLOSE finishes.
		onClose += () => {
			Application.OpenURL( DefineData.GetPostUrlWeb() + "WebView/Help/index.html" );
		};

		SetState( State.CLOSE );
	}

	void OnEventButtonRule( GameObject go )
	{
		if( GlobalData.Get().soundManager != null )
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );

		delayTime = 0.3f;

		buttonEffects[ButtonPattern.RULE].SetActive( true );
		StartCoroutine( Util.DelaySetActive( buttonEffects[ButtonPattern.RULE], false, 0.5f ) );

		// Runs after the slide-out. It opens a web view for the rule page, and when that view
		// finishes, this window moves to TMP_OEPN and slides back in.
		onTmpClose += () => {
			WebViewWindow window = WebViewWindow.CreateObject( DefineData.GetPostUrlWeb() + "WebView/Agreement/rule.html", 800, 560, true );
			window.onFinish += () => {
				SetState( State.TMP_OEPN );
			};
			window.Open();
		};

		SetState( State.TMP_CLOSE );
	}

	void OnEventButtonTrade( GameObject go )
	{
		if( GlobalData.Get().soundManager != null )
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );

		delayTime = 0.3f;

		buttonEffects[ButtonPattern.TRADE].SetActive( true );
		StartCoroutine( Util.DelaySetActive( buttonEffects[ButtonPattern.TRADE], false, 0.5f ) );

		// Same flow as the rule button, for the trade page.
		onTmpClose += () => {
			WebViewWindow window = WebViewWindow.CreateObject( DefineData.GetPostUrlWeb() + "WebView/Agreement/trade.html", 800, 560, true );
			window.onFinish += () => {
				SetState( State.TMP_OEPN );
			};
			window.Open();
		};

		SetState( State.TMP_CLOSE );
	}

	void OnEventButtonPayment( GameObject go )
	{
		if( GlobalData.Get().soundManager != null )
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );

		delayTime = 0.3f;

		buttonEffects[ButtonPattern.PAYMENT].SetActive( true );
		StartCoroutine( Util.DelaySetActive( buttonEffects[ButtonPattern.PAYMENT], false, 0.5f ) );

		// Same flow as the rule button, for the payment page.
		onTmpClose += () => {
			WebViewWindow window = WebViewWindow.CreateObject( DefineData.GetPostUrlWeb() + "WebView/Agreement/payment.html", 800, 560, true );
			window.onFinish += () => {
				SetState( State.TMP_OEPN );
			};
			window.Open();
		};

		SetState( State.TMP_CLOSE );
	}

	void OnEventButtonPolicy( GameObject go )
	{
		if( GlobalData.Get().soundManager != null )
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );

		delayTime = 0.3f;

		buttonEffects[ButtonPattern.POLICY].SetActive( true );
		StartCoroutine( Util.DelaySetActive( buttonEffects[ButtonPattern.POLICY], false, 0.5f ) );

		// Same flow as the rule button, for the policy page.
		onTmpClose += () => {
			WebViewWindow window = WebViewWindow.CreateObject( DefineData.GetPostUrlWeb() + "WebView/Agreement/policy.html", 800, 560, true );
			window.onFinish += () => {
				SetState( State.TMP_OEPN );
			};
			window.Open();
		};

		SetState( State.TMP_CLOSE );
	}
}
