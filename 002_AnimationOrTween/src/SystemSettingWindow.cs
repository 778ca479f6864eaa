/*
 * A settings panel that slides in from 700 units to the right, lets the player toggle BGM, SE and
 * vibration flags kept in UserSystemData, and slides out again. CreateObject loads the prefab,
 * parents it to the UI panel and calls Init, which caches the buttons, their on/off labels and
 * press effects and wires the click handlers. Open and Close drive states NONE, OPEN, WAIT, CLOSE
 * and back to NONE, and Update advances OPEN and CLOSE when their timers run out. Finishing CLOSE
 * runs onFinish once, then destroys or hides the object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class SystemSettingWindow : MonoBehaviour
{
	private enum State
	{
		NONE	= 0,
		OPEN,
		WAIT,
		CLOSE,
	};

	private enum ButtonPattern
	{
		SOUND_BGM	= 0,
		SOUND_SE,
		VIBRATION,
		BACK
	};

	/// <summary>
	/// Invoked when the close slide ends and then cleared, so it fires at most once per assignment.
	/// </summary>
	public Action onFinish { get; set; }

	static readonly Vector3 OUT_POS = Vector3.right * 700;
	static readonly Vector3 IN_POS = Vector3.zero;

	State state;
	WaitTimeObject waitTime;
	/// <summary>
	/// Delay before the close slide starts. Back sets it to 0.3, so the CLOSE timer runs 0.3 + 0.3
	/// = 0.6 s, and opening resets it to 0.
	/// </summary>
	float delayTime;

	Dictionary<ButtonPattern, UI2DSprite> buttons = new Dictionary<ButtonPattern, UI2DSprite>();
	Dictionary<ButtonPattern, GameObject> buttonEffects = new Dictionary<ButtonPattern, GameObject> ();
	/// <summary>
	/// Index 0 is the TextOffSp sprite and index 1 is the TextOnSp sprite, and only the one
	/// matching the flag is active. BACK has no entry.
	/// </summary>
	Dictionary<ButtonPattern, List<UI2DSprite>> buttonOnOffSp = new Dictionary<ButtonPattern, List<UI2DSprite>> ();

	/// <summary>
	/// When true, the object is destroyed once closing ends. When false it is only deactivated, so
	/// the same instance can be opened again.
	/// </summary>
	bool selfDestroy = true;
	
	
	/// <summary>
	/// Must run before Open, because every dictionary lookup below and in the handlers depends on
	/// it. A second call throws, since Dictionary.Add rejects keys that already exist. A stored
	/// flag counts as on only when it equals 1.
	/// </summary>
	void Init (bool selfDestroy)
	{
		this.selfDestroy = selfDestroy;
		Transform buttonRoot = transform.FindChild ("Buttons");


		buttons.Add (ButtonPattern.SOUND_BGM, buttonRoot.FindChild ("ButtonBgm").gameObject.GetComponent<UI2DSprite> ());
		buttons.Add (ButtonPattern.SOUND_SE, buttonRoot.FindChild ("ButtonSe").gameObject.GetComponent<UI2DSprite> ());
		buttons.Add (ButtonPattern.VIBRATION, buttonRoot.FindChild ("ButtonVib").gameObject.GetComponent<UI2DSprite> ());
		buttons.Add (ButtonPattern.BACK, buttonRoot.FindChild ("ButtonBack").gameObject.GetComponent<UI2DSprite> ());

		foreach (KeyValuePair<ButtonPattern, UI2DSprite> kvp in buttons) {
			if (kvp.Key == ButtonPattern.BACK) {
				continue;
			}

			List<UI2DSprite> l = new List<UI2DSprite> ();
			l.Add (kvp.Value.transform.FindChild ("TextOffSp").gameObject.GetComponent<UI2DSprite> ());
			l.Add (kvp.Value.transform.FindChild ("TextOnSp").gameObject.GetComponent<UI2DSprite> ());
			buttonOnOffSp.Add (kvp.Key, l);
		}

		Transform buttonPushEffectRoot = buttons [ButtonPattern.SOUND_BGM].transform;
		buttonEffects.Add (ButtonPattern.SOUND_BGM, buttonPushEffectRoot.FindChild ("NGUIButtonEffect").gameObject);

		buttonPushEffectRoot = buttons [ButtonPattern.SOUND_SE].transform;
		buttonEffects.Add (ButtonPattern.SOUND_SE, buttonPushEffectRoot.FindChild ("NGUIButtonEffect").gameObject);

		buttonPushEffectRoot = buttons [ButtonPattern.VIBRATION].transform;
		buttonEffects.Add (ButtonPattern.VIBRATION, buttonPushEffectRoot.FindChild ("NGUIButtonEffect").gameObject);


		UIEventListener.Get (buttons [ButtonPattern.SOUND_BGM].gameObject).onClick = OnEventButtonBgm;
		UIEventListener.Get (buttons [ButtonPattern.SOUND_SE].gameObject).onClick = OnEventButtonSe;
		UIEventListener.Get (buttons [ButtonPattern.VIBRATION].gameObject).onClick = OnEventButtonVibration;
		UIEventListener.Get (buttons [ButtonPattern.BACK].gameObject).onClick = OnEventButtonBack;


		bool isBgmOn = UserSystemData.Get ().soundBgmFlg == 1;

		bool isSeOn = UserSystemData.Get ().soundSeFlg == 1;

		bool isVibrationOn = UserSystemData.Get ().vibrationFlag == 1;

		buttonOnOffSp [ButtonPattern.SOUND_BGM] [0].gameObject.SetActive (!isBgmOn);
		buttonOnOffSp [ButtonPattern.SOUND_BGM] [1].gameObject.SetActive (isBgmOn);
		buttonOnOffSp [ButtonPattern.SOUND_SE] [0].gameObject.SetActive (!isSeOn);
		buttonOnOffSp [ButtonPattern.SOUND_SE] [1].gameObject.SetActive (isSeOn);
		buttonOnOffSp [ButtonPattern.VIBRATION] [0].gameObject.SetActive (!isVibrationOn);
		buttonOnOffSp [ButtonPattern.VIBRATION] [1].gameObject.SetActive (isVibrationOn);

		transform.localPosition = OUT_POS;
		state = State.NONE;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only the moving states poll a timer. WAIT and NONE change only through Open and Close.
		switch (state) {
		case State.OPEN:
			if (waitTime != null && waitTime.checkWaitTime ()) {
				SetState (State.WAIT);
			}
			break;
		case State.CLOSE:
			if (waitTime != null && waitTime.checkWaitTime ()) {
				SetState (State.NONE);
			}
			break;
		}
	}
	
	void SetState (State nextState)
	{
		// FinishState runs while state still holds the old value, so it handles the state being
		// left. StartState then handles the new one.
		FinishState (nextState);
		state = nextState;
		StartState ();
	}

	void FinishState (State nextState)
	{
		// Leaving OPEN re-enables the buttons that were disabled for the slide-in. CLOSE is left
		// on the switch to NONE.
		switch (state) {
		case State.OPEN:
			SetButtonColliderEnable (true);
			break;
		case State.CLOSE:
			if (onFinish != null) {
				onFinish ();
				onFinish = null;
			}
			
			if (selfDestroy) {
				Destroy (gameObject);
			} else {
				gameObject.SetActive (false);
			}
			break;
		}
	}

	void StartState ()
	{
		switch (state) {
		case State.OPEN:
			delayTime = 0;
			gameObject.SetActive (true);
			SetButtonColliderEnable (false);
			transform.localPosition = OUT_POS;
			MyTween.Add (gameObject, 0.3f, delayTime, MyTween.Loop.ONCE).Move (IN_POS);
			// The timer covers the tween's duration plus its delay, so Update leaves the state
			// only after the slide has ended.
			waitTime = WaitTimeObject.startTime (0.3f + delayTime);
			break;
		case State.CLOSE:
			SetButtonColliderEnable (false);
			MyTween.Add (gameObject, 0.3f, delayTime, MyTween.Loop.ONCE).Move (OUT_POS, MyTween.EaseBackIn);
			waitTime = WaitTimeObject.startTime (0.3f + delayTime);
			break;
		}
	}
	
	public void Open ()
	{
		// Ignored unless the panel is idle, so repeated calls during a slide do nothing.
		if (state == State.NONE) {
			SetState (State.OPEN);
		}
	}

	
	public void Close ()
	{
		// Only a fully opened panel can start closing. Calls made during a slide are dropped.
		if (state == State.WAIT) {
			SetState (State.CLOSE);
		}
	}

	
	void SetButtonColliderEnable (bool enable)
	{
		foreach (UI2DSprite b in buttons.Values) {
			b.gameObject.collider.enabled = enable;
		}
	}

	/// <summary>
	/// Returns an initialized window that has not been opened yet, so callers still call Open.
	/// </summary>
	public static SystemSettingWindow CreateObject (bool selfDestroy = true)
	{
		Transform parent = GlobalData.Get ().uiPanel.transform;
		string path = "Prefabs/Common/SystemSettingWindow";
		GameObject obj = (GameObject)Instantiate (Resources.Load (path), new Vector3 (0, 0, 0), parent.transform.localRotation);
		// Assigning transform.parent keeps the world transform and would change these local
		// values. Saving them first and reapplying them afterward keeps the prefab's own local
		// position, rotation and scale relative to the panel.
		Vector3 pos = obj.transform.localPosition;
		Quaternion rot = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = rot;
		obj.transform.localScale = scale;

		SystemSettingWindow window = obj.GetComponent<SystemSettingWindow> ();
		window.Init (selfDestroy);
		
		return window;
	}

	void OnEventButtonBack (GameObject go)
	{
		if (GlobalData.Get ().soundManager != null) {
			GlobalData.Get ().soundManager.playSe (SoundManager.SE_CANCEL);
		}

		delayTime = 0.3f;
		Close ();
	}


	void OnEventButtonBgm (GameObject go)
	{
		if (GlobalData.Get ().soundManager != null)
		{
			GlobalData.Get ().soundManager.playSe (SoundManager.SE_DECISION_SHORT);
		}

		// Toggles between 0 and 1: 0 gives 1, and 1 gives 2 % 2 = 0. The new value is saved before
		// the volume is applied.
		int flag = UserSystemData.Get().soundBgmFlg;
		flag = (flag + 1) % 2;
		UserSystemData.Get().soundBgmFlg = flag;
		UserSystemData.Get().Save();

		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.setVolumeBgm(UserSystemData.Get().soundBgmFlg);
		}

		buttonEffects [ButtonPattern.SOUND_BGM].SetActive (true);
		// Shows the press effect, then hides it again after 1 s through a coroutine on this
		// component.
		StartCoroutine (Util.DelaySetActive (buttonEffects [ButtonPattern.SOUND_BGM], false, 1.0f));

		buttonOnOffSp [ButtonPattern.SOUND_BGM] [0].gameObject.SetActive (flag == 0);
		buttonOnOffSp [ButtonPattern.SOUND_BGM] [1].gameObject.SetActive (flag == 1);
	}

	void OnEventButtonSe (GameObject go)
	{
		if (GlobalData.Get ().soundManager != null)
		{
			GlobalData.Get ().soundManager.playSe (SoundManager.SE_DECISION_SHORT);
		}

		int flag = UserSystemData.Get().soundSeFlg;
		flag = (flag + 1) % 2;
		UserSystemData.Get().soundSeFlg = flag;
		UserSystemData.Get().Save();

		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.setVolumeSe(UserSystemData.Get().soundSeFlg);
		}

		buttonEffects [ButtonPattern.SOUND_SE].SetActive (true);
		StartCoroutine (Util.DelaySetActive (buttonEffects [ButtonPattern.SOUND_SE], false, 1.0f));

		buttonOnOffSp [ButtonPattern.SOUND_SE] [0].gameObject.SetActive (flag == 0);
		buttonOnOffSp [ButtonPattern.SOUND_SE] [1].gameObject.SetActive (flag == 1);
	}

	void OnEventButtonVibration (GameObject go)
	{
		if (GlobalData.Get ().soundManager != null)
		{
			GlobalData.Get ().soundManager.playSe (SoundManager.SE_DECISION_SHORT);
		}

		// Unlike the sound handlers, this one starts the press effect before the flag changes, and
		// no manager call follows the save.
		buttonEffects [ButtonPattern.VIBRATION].SetActive (true);
		StartCoroutine (Util.DelaySetActive (buttonEffects [ButtonPattern.VIBRATION], false, 1.0f));

		int flag = UserSystemData.Get().vibrationFlag;
		flag = (flag + 1) % 2;
		UserSystemData.Get().vibrationFlag = flag;
		UserSystemData.Get().Save();

		buttonOnOffSp [ButtonPattern.VIBRATION] [0].gameObject.SetActive (flag == 0);
		buttonOnOffSp [ButtonPattern.VIBRATION] [1].gameObject.SetActive (flag == 1);
	}
}
