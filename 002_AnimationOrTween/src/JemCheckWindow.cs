/*
 * Shows a panel with a heading and the player's purchased and free counts, sliding it in from the
 * right and back out when its back button is pressed. CreateObject instantiates the prefab under
 * the shared UI panel and runs Init, which wires the button and builds the labels. Open, which
 * works only when idle, fills the counts and runs OPEN; Update moves to WAIT when the slide ends.
 * Close, which works only in WAIT, runs CLOSE; when that timer ends, leaving CLOSE runs onFinish
 * once and then destroys or hides the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class JemCheckWindow : MonoBehaviour
{
	private enum State
	{
		NONE = 0,
		
		OPEN,
		WAIT,
		CLOSE,
	}

	/// <summary>
	/// While hidden the window sits 700 units to the right; it slides to its parent's origin to
	/// show.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.right * 700.0f;
	private static readonly Vector3 IN_POS = Vector3.zero;
	private enum ButtonPattern{
		BACK = 0
	} ;
	private enum TextIndex{
		MESSAGE = 0,
		PAYMENT,
		FREE,
		NOTE_MINUTES,
	}
	
	/// <summary>
	/// Run once when closing completes and then cleared, so each open/close cycle needs it set
	/// again.
	/// </summary>
	public System.Action onFinish { get; set; }
	
	private State state = State.NONE;
	private WaitTimeObject waitTime;
	private Dictionary<ButtonPattern, UI2DSprite> buttons = new Dictionary<ButtonPattern, UI2DSprite>();
	private Dictionary<ButtonPattern, GameObject> buttonEffects = new Dictionary<ButtonPattern, GameObject>();

	/// <summary>
	/// Delay before the slide tween starts. OPEN resets it to 0, and the back button sets it to 0.3
	/// before closing.
	/// </summary>
	private	float delayTime;
	private	Dictionary<TextIndex, NGUILabel> dicText =  new Dictionary<TextIndex, NGUILabel>();

	// --------------------------------------------------------------
	private bool selfDestroy = true;
	/// <summary>
	/// Called only from CreateObject. It must run once per instance, because a second
	/// Dictionary.Add with the BACK key throws.
	/// </summary>
	private void Init (bool selfDestroy)
	{
		this.selfDestroy = selfDestroy;

		// Button
		buttons.Add (ButtonPattern.BACK, transform.FindChild ("BackButton").gameObject.GetComponent<UI2DSprite> ());
		buttonEffects.Add (ButtonPattern.BACK, buttons[ButtonPattern.BACK].transform.FindChild ("NGUIButtonEffect").gameObject);

		UIEventListener.Get (buttons [ButtonPattern.BACK].gameObject).onClick = OnEventButtonBack;
		
        //文字を作成
        CreateText();

		// Starting off-screen keeps the window out of view until Open slides it in.
		transform.localPosition = OUT_POS;
		
		state = State.NONE;
	}
	
	// --------------------------------------------------------------
	void Update ()
	{
		if (state == State.OPEN) {
			if (waitTime != null && waitTime.checkWaitTime ()) {
				SetState (State.WAIT);
			}
		} else if (state == State.WAIT) {
		} else if (state == State.CLOSE) {
			if (waitTime != null && waitTime.checkWaitTime ()) {
				SetState (State.NONE);
			}
		}
	}
	
	// --------------------------------------------------------------
	private void SetState (State nextState)
	{
		FinishState (nextState);
		
		state = nextState;
		
		StartState ();
	}
	
	// --------------------------------------------------------------
	private void FinishState (State nextState)
	{
		// Leaving OPEN turns back on the collider that StartState turned off, so the back button
		// responds only after the slide-in ends.
		if (state == State.OPEN) {
			SetButtonColliderEnable (true);
		} else if (state == State.WAIT) {
		} else if (state == State.CLOSE) {
			// The callback runs before the object is destroyed or hidden, and is cleared so it
			// cannot run twice.
			if (onFinish != null) {
				onFinish ();
				onFinish = null;
			}
			
			// With selfDestroy false the object is only deactivated and the state becomes NONE, so
			// the same window can be opened again.
			if (selfDestroy) {
				Destroy (this.gameObject);
			} else {
				this.gameObject.SetActive (false);
			}
		}
	}
	
	// --------------------------------------------------------------
	private void StartState ()
	{
		if (state == State.OPEN) {
			delayTime = 0.0f;
			this.gameObject.SetActive (true);
			SetButtonColliderEnable(false);
			transform.localPosition = OUT_POS;
			MyTween.Add (this.gameObject, 0.3f, delayTime, MyTween.Loop.ONCE).Move (IN_POS);

			waitTime = WaitTimeObject.startTime (0.3f + delayTime);
		} else if (state == State.WAIT) {
		} else if (state == State.CLOSE) {
			MyTween.Add (this.gameObject, 0.3f, delayTime, MyTween.Loop.ONCE).Move (OUT_POS, MyTween.EaseBackIn);

			// The timer equals the delay plus the tween length; closing from the back button gives
			// 0.3 + 0.3 = 0.6s before NONE.
			waitTime = WaitTimeObject.startTime (0.3f + delayTime);
		}
	}

    // --------------------------------------------------------------
    /// <summary>
    /// テキストを作成する
    /// </summary>
	private void CreateText ()
    {
        // メッセージ
		NGUILabel label = NGUILabel.CreateObject(this.gameObject, "所持金塊の内訳", 0, 90, 5);
		label.setFontSize (26);
		label.setDepth (120);
		label.setWidth (500);
		label.setHeight (60);
		label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
		dicText.Add(TextIndex.MESSAGE, label);

		// The payment and free labels start empty; SetParam fills them on each Open.
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 0, 40, 5);
		label.setFontSize (26);
		label.setDepth (120);
		label.setWidth (500);
		label.setHeight (60);
		label.setFontColor(Color.yellow);
        label.setEffectOutline(Color.black);
		dicText.Add(TextIndex.PAYMENT, label);

		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 0, 0, 5);
		label.setFontSize (26);
		label.setDepth (120);
		label.setWidth (500);
		label.setHeight (60);
		label.setFontColor(Color.yellow);
        label.setEffectOutline(Color.black);
		dicText.Add(TextIndex.FREE, label);

		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 0, -40, 5);
		label.setFontSize (24);
		label.setDepth (120);
		label.setWidth (500);
		label.setHeight (60);
		label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
		dicText.Add(TextIndex.NOTE_MINUTES, label);
    }

	private void SetParam ()
	{
		// The counts are read from GlobalData on every Open, so the panel shows the values current
		// at that moment.
		dicText [TextIndex.PAYMENT].setText ("購入分：" + GlobalData.Get ().paymentGoldNum + "個");
		dicText [TextIndex.FREE].setText ("無料分：" + GlobalData.Get ().freeGoldNum + "個");
	}

	// --------------------------------------------------------------
	private void SetButtonColliderEnable (bool enable)
	{
		foreach (UI2DSprite button in buttons.Values) {
			button.gameObject.collider.enabled = enable;
		}
	}
	
	// -----------------------------------------------------------------
	public void Open ()
	{
		// Ignored unless idle, so repeated calls cannot restart the slide-in.
		if (state == State.NONE) {
			SetParam ();
			SetState (State.OPEN);
		}
	}
	
	// --------------------------------------------------------------
	public void Close ()
	{
		// A close requested during the slide-in is ignored.
		if (state == State.WAIT) {
			SetState (State.CLOSE);
		}
	}
	
	// -----------------------------------------------------------------
	public static JemCheckWindow CreateObject (bool selfDestroy = true)
	{
		Transform uiTransform = GlobalData.Get ().uiPanel.transform;

		string resourcepath = "Prefabs/Common/JemCheckWindow";
		// The prefab is created at the world origin with the panel's local rotation and is then
		// reparented below.
		GameObject obj = (GameObject)Instantiate (Resources.Load (resourcepath), new Vector3 (0.0f, 0.0f, 0.0f), uiTransform.transform.localRotation);

		// The local position, rotation and scale are saved and written back after reparenting,
		// because assigning transform.parent keeps the world transform and would change these
		// local values.
		Vector3 objtrans = obj.transform.localPosition;
		Quaternion objrot = obj.transform.localRotation;
		Vector3 objscale = obj.transform.localScale;
		
		obj.transform.parent = uiTransform.transform;
		obj.transform.localPosition = objtrans;
		obj.transform.localRotation = objrot;
		obj.transform.localScale = objscale;
		
		JemCheckWindow commonWindow = obj.GetComponent<JemCheckWindow> ();
		commonWindow.Init (selfDestroy);
		
		return commonWindow;
	}
	
	// --------------------------------------------------------------
	private void OnEventButtonBack (GameObject go)
	{
		if (GlobalData.Get ().soundManager != null) {
			GlobalData.Get ().soundManager.playSe (SoundManager.SE_CANCEL, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}
		// Delays the slide-out by 0.3s, which makes the close timer 0.6s.
		delayTime = 0.3f;
		Close ();
	}
}
