/*
 * Runs a slide-in gift-code entry window as a per-frame state machine. CreateObject instantiates
 * the prefab under the shared UI panel and calls Init, Open slides the window in, and Update polls
 * timers, dialogs and connection objects each frame to pick the next state. Every transition goes
 * through SetState, which runs the old state's cleanup in FinishState and then the new state's
 * setup in StartState. Pressing Exec asks for confirmation, and accepting sends the code. A
 * success result triggers a second request and a message, after which the window slides out and
 * fires onFinish.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftCodeInputWindow : MonoBehaviour {
	/// <summary>
	/// Off-screen rest position, 700 units right in local space; opening tweens from here to IN_POS
	/// and closing tweens back.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.right * 700f;
	private static readonly Vector3 IN_POS = Vector3.zero;

	private GameObject view;
	/// <summary>
	/// Keyed by button role; SetButtonColliderEnable walks every value, so any button added here is
	/// locked and unlocked with the rest.
	/// </summary>
	private Dictionary<ButtonPattern, UI2DSprite> buttons = new Dictionary<ButtonPattern, UI2DSprite>();
	/// <summary>
	/// Only EXEC has an effect entry, so looking up BACK here would throw KeyNotFoundException.
	/// </summary>
	private Dictionary<ButtonPattern, GameObject> buttonEffects = new Dictionary<ButtonPattern, GameObject>();
	private Dictionary<TextIndex, UILabel> labels = new Dictionary<TextIndex, UILabel>();
	private UIInput inputForm;
	/// <summary>
	/// Last input value seen in WAIT, used to detect edits; giftCodeDraw is the copy shown in the
	/// code label, confirmed and sent.
	/// </summary>
	private string giftCode;
	private string giftCodeDraw;
	/// <summary>
	/// When CLOSE ends, true destroys the object; false only deactivates it, and since state then
	/// returns to NONE, Open can show it again.
	/// </summary>
	private bool selfDestroy = true;

	/// <summary>
	/// Called at most once per assignment, when CLOSE ends, then cleared.
	/// </summary>
	public System.Action onFinish{ get; set; }

	private enum ButtonPattern {
		EXEC,
		BACK,
	}

	private enum TextIndex {
		TITLE,
		MESSAGE,
		CODE,
	}

	/// <summary>
	/// Normal path: NONE, OPEN, WAIT; from WAIT, Exec leads through CONFIRM and CONNECT, optionally
	/// CONNECT_GET_MESSAGE and MESSAGE, and Close leads to CLOSE and back to NONE.
	/// </summary>
	private enum State {
		NONE,

		OPEN,
		WAIT,
		CONFIRM,
		CONNECT,
		CONNECT_GET_MESSAGE,
		MESSAGE,
		CLOSE,
	}
	private State state;
	private WaitTimeObject waitTime;
	private ConnectObject connectObject;
	private MessageWindow messageWindow;
	private SelectWindow selectWindow;
	/// <summary>
	/// Run once when the message window finishes; if null, MESSAGE instead returns to WAIT with
	/// input restored.
	/// </summary>
	private System.Action onFinishMessage;

	/// <summary>
	/// Start delay for the slide tweens, also added to their timers; OPEN resets it to 0 and the
	/// button handlers set it to 0.3.
	/// </summary>
	private float delayTime;

	/// <summary>
	/// Must run before Open. Children are found by fixed names, so a prefab lacking any of them
	/// fails here with a null reference.
	/// </summary>
	private void Init( bool selfDestroy )
	{
		this.selfDestroy = selfDestroy;
		var ts = gameObject.transform.FindChild( "View" );
		view = ts.gameObject;

		ts = view.transform.FindChild( "Buttons" );
		buttons.Add( ButtonPattern.EXEC, ts.FindChild( "ButtonExec" ).gameObject.GetComponent<UI2DSprite>() );
		buttons.Add( ButtonPattern.BACK, ts.FindChild( "ButtonBack" ).gameObject.GetComponent<UI2DSprite>() );

		ts = view.transform.FindChild( "Labels" );
		labels.Add( TextIndex.TITLE, ts.FindChild( "LabelTitle" ).gameObject.GetComponent<UILabel>() );
		labels.Add( TextIndex.MESSAGE, ts.FindChild( "LabelMessage" ).gameObject.GetComponent<UILabel>() );
		labels.Add( TextIndex.CODE, ts.FindChild( "LabelCode" ).gameObject.GetComponent<UILabel>() );

		inputForm = view.transform.FindChild( "InputForm" ).gameObject.GetComponent<UIInput>();

		ts = buttons[ButtonPattern.EXEC].transform;
		buttonEffects.Add( ButtonPattern.EXEC, ts.FindChild( "NGUIButtonEffect" ).gameObject );

		UIEventListener.Get(buttons[ButtonPattern.EXEC].gameObject).onClick = OnEventButtonExec;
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
			// The first value seen only primes giftCode; only later differing values update
			// giftCodeDraw and the label.
			if( inputForm.value != null ) {
				if( giftCode == null ) {
					giftCode = inputForm.value;
				}
				else if( giftCode.CompareTo( inputForm.value ) != 0 ) {
					giftCode = inputForm.value;
					giftCodeDraw = giftCode;
					labels[TextIndex.CODE].text = giftCodeDraw;
				}
			}
		}
		else if( state == State.CONFIRM ) {
			// Button index 0 accepts; any other index shows the view again and returns to WAIT.
			if( selectWindow.checkFinish() ) {
				if( selectWindow.getSelectButton() == 0 )
					SetState( State.CONNECT );
				else {
					view.SetActive( true );
					SetButtonColliderEnable( true );
					SetState( State.WAIT );
				}
			}
		}
		else if( state == State.CONNECT ) {
			if( connectObject.checkFinish() ) {
				// Result 0 with result state 1 queues the close behind a message; result 0 with
				// another state, or result 1, returns to WAIT. Any other result makes no
				// transition here.
				if( connectObject.getConnectResult() == 0 ) {
					if( connectObject.getResultState() == 1 ) {
						// Once the message is dismissed, the view reappears and the window slides
						// out; += appends to any pending action.
						onFinishMessage += () =>
						{
							view.SetActive( true );
							SetState( State.CLOSE );
						};
						SetState( State.CONNECT_GET_MESSAGE );
					}
					else {
						view.SetActive( true );
						SetButtonColliderEnable( true );
						SetState( State.WAIT );
					}
				}
				else if( connectObject.getConnectResult() == 1 ) {
					view.SetActive( true );
					SetButtonColliderEnable( true );
					SetState( State.WAIT );
				}
			}
		}
		else if( state == State.CONNECT_GET_MESSAGE ) {
			if( connectObject.checkFinish() ) {
				// Shown when the second request finishes, without checking its result.
				messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject,
				                                           "プレゼントコードを送信しました", 180, true );
				SetState( State.MESSAGE );
			}
		}
		else if( state == State.MESSAGE ) {
			if( messageWindow.checkFinish() ) {
				if( onFinishMessage != null ) {
					onFinishMessage();
					onFinishMessage = null;
				}
				else {
					view.SetActive( true );
					SetButtonColliderEnable( true );
					SetState( State.WAIT );
				}
			}
		}
		else if( state == State.CLOSE ) {
			if( waitTime != null && waitTime.checkWaitTime() )
				SetState( State.NONE );
		}
	}

	void SetState( State nextState )
	{
		// FinishState must still see the old state, and StartState reads the new one, so this
		// order is required.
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
		else if( state == State.CONFIRM ) {
		}
		else if( state == State.CONNECT ) {
		}
		else if( state == State.CONNECT_GET_MESSAGE ) {
		}
		else if( state == State.MESSAGE ) {
		}
		else if( state == State.CLOSE ) {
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

			// Input stays off during the slide-in; leaving OPEN re-enables it.
			SetButtonColliderEnable( false );

			transform.localPosition = OUT_POS;
			MyTween.Add( gameObject, 0.3f, delayTime, MyTween.Loop.ONCE ).Move( IN_POS, null );

			// Timer equals tween length plus delay, e.g. 0.3 + 0 = 0.3 s, so WAIT starts as the
			// slide ends.
			waitTime = WaitTimeObject.startTime( 0.3f + delayTime );
		}
		else if( state == State.WAIT ) {
		}
		else if( state == State.CONFIRM ) {
			SetButtonColliderEnable( false );
			// Hidden while the confirmation dialog is up; each path back to WAIT shows it again.
			view.gameObject.SetActive( false );
		}
		else if( state == State.CONNECT ) {
			// The code reaches the request through a static field set before the connection object
			// is created.
			ConnectObject.exec_code_input_code = giftCodeDraw;
			connectObject = ConnectObject.createObject( gameObject, 51, null, null, false );
		}
		else if( state == State.CONNECT_GET_MESSAGE ) {
			connectObject = ConnectObject.createObject( gameObject, 9, null, null, false );
		}
		else if( state == State.MESSAGE ) {
			SetButtonColliderEnable( false );
			view.gameObject.SetActive( false );
		}
		else if( state == State.CLOSE ) {
			SetButtonColliderEnable( false );

			// Coming from Back, delayTime is 0.3, so the slide starts after 0.3 s and the timer
			// runs 0.6 s.
			MyTween.Add( gameObject, 0.3f, delayTime, MyTween.Loop.ONCE ).Move( OUT_POS, MyTween.EaseBackIn );
			waitTime = WaitTimeObject.startTime( 0.3f + delayTime );
		}
	}

	public void Open()
	{
		if( state == State.NONE )
			SetState( State.OPEN );
	}

	public void Close()
	{
		// Accepted only from WAIT, so Back does nothing during the slide-in, confirmation or a
		// request.
		if( state == State.WAIT )
			SetState( State.CLOSE );
	}

	private void SetButtonColliderEnable( bool enable )
	{
		foreach( var button in buttons.Values )
			button.gameObject.collider.enabled = enable;

		inputForm.collider.enabled = enable;
	}

	public static GiftCodeInputWindow CreateObject( bool selfDestroy = true )
	{
		// Reparenting keeps the world transform, so the prefab's local position, rotation and
		// scale are saved and restored around it. Init is called only here.
		Transform parent = GlobalData.Get().uiPanel.transform;

		string prefabPath = "Prefabs/Common/GiftCodeInputWindow";
		GameObject obj = (GameObject)Instantiate( Resources.Load( prefabPath ), new Vector3( 0, 0, 0 ), parent.transform.localRotation );
		Vector3 pos = obj.transform.localPosition;
		Quaternion quat = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = quat;
		obj.transform.localScale = scale;

		GiftCodeInputWindow window = obj.GetComponent<GiftCodeInputWindow>();
		window.Init( selfDestroy );

		return window;
	}

	void OnEventButtonBack( GameObject go )
	{
		if( GlobalData.Get().soundManager != null )
			GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL );

		delayTime = 0.3f;
		Close();
	}

	void OnEventButtonExec( GameObject go )
	{
		if( GlobalData.Get().soundManager != null )
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT );

		delayTime = 0.3f;

		buttonEffects[ButtonPattern.EXEC].SetActive( true );
		StartCoroutine( Util.DelaySetActive( buttonEffects[ButtonPattern.EXEC], false, 0.5f ) );

		// Confirms giftCodeDraw, the same value CONNECT sends.
		var code = giftCodeDraw;
		selectWindow = SelectWindow.CreateObject( GlobalData.Get().uiPanel.gameObject,
		                                         "下記のプレゼントコードを送信しますか？\n\n" + code, 328, true );

		SetState( State.CONFIRM );
	}
}
