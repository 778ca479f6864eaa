/*
 * Drives a slide-in dialog where the player types a new name, confirms it, sends it through a
 * connection object and, on success, stores it in UserLegionData. CreateObject loads the prefab
 * under the shared UI panel and runs Init, which caches the child widgets and wires the two
 * buttons. Open starts a state machine that Update advances each frame by polling wait timers, the
 * confirm dialog, the connection and the message window. SetState ends the old state before
 * starting the new one. Reaching NONE from CLOSE calls onFinish, then destroys or deactivates the
 * object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NameChangeInputWindow : MonoBehaviour {

	/// <summary>
	/// The window rests 700 units to the right of its on-screen spot and slides between OUT_POS and
	/// IN_POS.
	/// </summary>
	private static UnityEngine.Vector3 OUT_POS = Vector3.right * 700.0f;
	private static UnityEngine.Vector3 IN_POS = Vector3.zero;

	private GameObject view;
	private UIInput inputForm;

	private Dictionary<ButtonPattern, UI2DSprite> buttons = new Dictionary<ButtonPattern, UI2DSprite>();
	private Dictionary<ButtonPattern, GameObject> buttonEffects = new Dictionary<ButtonPattern, GameObject>();
	private Dictionary<TextIndex, UILabel> labels = new Dictionary<TextIndex, UILabel>();

	private enum ButtonPattern {
		EXEC, BACK
	}

	/// <summary>
	/// Open acts only from NONE and Close only from WAIT, so calls made in any other state are
	/// ignored.
	/// </summary>
	private State state = State.NONE;
	private enum State {
		NONE, OPEN, WAIT, CONFIRM, CONNECT, MESSAGE, CLOSE
	}
	private WaitTimeObject waitTime;
	private ConnectObject connectObject;
	private MessageWindow messageWindow;
	private SelectWindow selectWindow;
	/// <summary>
	/// Set only on a successful rename; MESSAGE runs it once and clears it.
	/// </summary>
	private Action onFinishMessage = null;
	/// <summary>
	/// Seconds before the open or close tween starts; OPEN resets it to 0, and each button sets 0.3
	/// so a close after a press starts 0.3 s later.
	/// </summary>
	private float delayTime = 0;

	private enum TextIndex {
		TITLE,
		MESSAGE,
		NOW,
		NAME,
	}
	
	
	/// <summary>
	/// Must run before Open, because it fills the dictionaries and parks the window off screen in
	/// NONE; a missing child makes the chained lookup throw.
	/// </summary>
	void Init(bool selfDestroy)
	{
		this.selfDestroy = selfDestroy;

		Transform windowTransform = transform.FindChild("View");
		view = windowTransform.gameObject;

		Transform buttonsTransform = view.transform.FindChild("Buttons");
		buttons.Add(ButtonPattern.EXEC, buttonsTransform.FindChild("ButtonExec").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.BACK, buttonsTransform.FindChild("ButtonBack").gameObject.GetComponent<UI2DSprite>());

		Transform labelsTransform = view.transform.FindChild("Labels");
		labels.Add(TextIndex.TITLE, labelsTransform.FindChild("LabelTitle").gameObject.GetComponent<UILabel>());
		labels.Add(TextIndex.MESSAGE, labelsTransform.FindChild("LabelMessage").gameObject.GetComponent<UILabel>());
		labels.Add(TextIndex.NOW, labelsTransform.FindChild("LabelNow").gameObject.GetComponent<UILabel>());
		labels.Add(TextIndex.NAME, labelsTransform.FindChild("LabelName").gameObject.GetComponent<UILabel>());

		inputForm = view.transform.FindChild("InputForm").gameObject.GetComponent<UIInput>();

		Transform buttonTransform = buttons[ButtonPattern.EXEC].transform;
		buttonEffects.Add(ButtonPattern.EXEC, buttonTransform.FindChild("NGUIButtonEffect").gameObject);

		UIEventListener.Get(buttons[ButtonPattern.EXEC].gameObject).onClick = this.OnEventButtonExec;
		UIEventListener.Get(buttons[ButtonPattern.BACK].gameObject).onClick = this.OnEventButtonBack;

		// The name label is filled only here and is not refreshed afterwards.
		SetNowName();
		
		transform.localPosition = OUT_POS;
		
		state = State.NONE;
	}
	
	
	void Update()
	{
		if (state == State.OPEN) {
			if (waitTime != null && waitTime.checkWaitTime()) {
				SetState(State.WAIT);
			}
		}
		else if (state == State.WAIT) {
		}
		else if (state == State.CONFIRM) {
			// Button index 0 goes on to CONNECT; any other choice shows the view again and returns
			// to WAIT.
			if (selectWindow.checkFinish()) {
				if (selectWindow.getSelectButton() == 0) {
					SetState(State.CONNECT);
				}
				else {
					view.SetActive(true);
					SetButtonColliderEnable(true);
					SetState(State.WAIT);
				}
			}
		}
		else if (state == State.CONNECT) {
			if (connectObject.checkFinish()) {
				// Result 0 with result state 1 stores the typed name and queues a close after the
				// message. Result 0 with another state, or result 1, returns to WAIT. Any other
				// result keeps polling next frame.
				if (connectObject.getConnectResult() == 0) {
					if (connectObject.getResultState() == 1) {
						UserLegionData.Get().userName = inputForm.value;
						onFinishMessage += () => {
							view.SetActive(true);
							SetState(State.CLOSE);
						};
						messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "名前を変更しました。", 180, true);
						SetState(State.MESSAGE);
					} else {
						view.SetActive(true);
						SetButtonColliderEnable(true);
						SetState(State.WAIT);
					}
				} else if (connectObject.getConnectResult() == 1) {
					view.SetActive(true);
					SetButtonColliderEnable(true);
					SetState(State.WAIT);
				}
			}
		}
		else if (state == State.MESSAGE) {
			// onFinishMessage is set only on the success path, so the too-short message takes the
			// else branch back to WAIT.
			if (messageWindow.checkFinish()) {
				if (onFinishMessage != null) {
					onFinishMessage();
					onFinishMessage = null;
				} else {
					view.SetActive(true);
					SetButtonColliderEnable(true);
					SetState(State.WAIT);
				}
			}
		}
		else if (state == State.CLOSE) {
			if (waitTime != null && waitTime.checkWaitTime()) {
				SetState(State.NONE);
			}
		}
	}
	
	/// <summary>
	/// FinishState runs against the old state before the new one starts; for example, OPEN to WAIT
	/// runs only the OPEN cleanup that re-enables the colliders.
	/// </summary>
	void SetState(State nextState)
	{
		FinishState(nextState);
		state = nextState;
		StartState();
	}
	
	private void FinishState(State nextState)
	{
		if (state == State.OPEN) {
			SetButtonColliderEnable(true);
		}
		else if (state == State.WAIT) {
		}
		else if (state == State.CONFIRM) {
		}
		else if (state == State.CONNECT) {
		}
		else if (state == State.MESSAGE) {
		}
		else if (state == State.CLOSE) {
			// onFinish runs once and is cleared. With selfDestroy false the window is only hidden,
			// stays in NONE and can be opened again.
			if (onFinish != null) {
				onFinish();
				onFinish = null;
			}
			if (selfDestroy) {
				UnityEngine.Object.Destroy(gameObject);
			} else {
				gameObject.SetActive(false);
			}
		}
	}
	
	private void StartState()
	{
		// Inputs stay disabled while sliding in; the timer equals tween delay plus duration, 0.3 s
		// here since delayTime is 0.
		if (state == State.OPEN) {
			delayTime = 0;

			gameObject.SetActive(true);
			SetButtonColliderEnable(false);
			transform.localPosition = OUT_POS;

			MyTween.Add(gameObject, 0.3f, delayTime, MyTween.Loop.ONCE)
				.Move(IN_POS, null);
			
			waitTime = WaitTimeObject.startTime(0.3f + delayTime);
		}
		else if (state == State.WAIT) {
		}
		else if (state == State.CONFIRM) {
			SetButtonColliderEnable(false);
			view.gameObject.SetActive(false);
		}
		else if (state == State.CONNECT) {
			// The typed name goes into the static field before the connection object is created.
			ConnectObject.exec_check_word_name = inputForm.value;
			connectObject = ConnectObject.createObject(gameObject, 22, null, null, false);
		}
		else if (state == State.MESSAGE) {
			SetButtonColliderEnable(false);
			view.gameObject.SetActive(false);
		}
		else if (state == State.CLOSE) {
			// Example: after Back, delayTime is 0.3, so the tween runs from 0.3 s to 0.6 s and the
			// 0.6 s timer then moves CLOSE to NONE.
			SetButtonColliderEnable(false);
			
			MyTween.Add(gameObject, 0.3f, delayTime, MyTween.Loop.ONCE)
				.Move(OUT_POS, new MyTween.Easing(MyTween.EaseBackIn));
			
			waitTime = WaitTimeObject.startTime(0.3f + delayTime);
		}
	}


	private void SetNowName() {
		labels[TextIndex.NAME].text = UserLegionData.Get().userName;
	}

	
	public void Open()
	{
		if (state == State.NONE) {
			SetState(State.OPEN);
		}
	}
	
	
	public void Close()
	{
		if (state == State.WAIT) {
			SetState(State.CLOSE);
		}
	}
	
	/// <summary>
	/// Button colliders and the input form's collider are switched together, so no click or typing
	/// reaches the window during tweens and dialogs.
	/// </summary>
	private void SetButtonColliderEnable(bool enable)
	{
		foreach(UI2DSprite sp in buttons.Values) {
			sp.gameObject.collider.enabled = enable;
		}
		inputForm.collider.enabled = enable;
	}
	
	public Action onFinish { get; set; }
	private bool selfDestroy = true;
	
	public static NameChangeInputWindow CreateObject(bool selfDestroy = true)
	{
		Transform parentTransform = GlobalData.Get().uiPanel.transform;
		
		string prefabName = "Prefabs/Common/NameChangeInputWindow";
		
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName),new Vector3(0,0,0), parentTransform.transform.localRotation);
		
		// Setting parent keeps the world pose, so the prefab's local position, rotation and scale
		// are saved first and restored after.
		Vector3 pos = obj.transform.localPosition;
		Quaternion rot = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		obj.transform.parent = parentTransform.transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = rot;
		obj.transform.localScale = scale;
		
		NameChangeInputWindow window = obj.GetComponent<NameChangeInputWindow>();
		window.Init(selfDestroy);
		
		return window;
	}
	
	
	private void OnEventButtonBack(GameObject go)
	{
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}
		delayTime = 0.3f;
		Close();
	}
	
	private void OnEventButtonExec(GameObject go)
	{
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}
		delayTime = 0.3f;
		// The press effect is shown, then hidden again by a coroutine after 0.5 s.
		buttonEffects[ButtonPattern.EXEC].SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonEffects[ButtonPattern.EXEC], false, 0.5f));

		string name = inputForm.value;
		// A name of zero or one character, such as "A", only gets a message; "AB" goes on to a
		// confirm dialog showing the name.
		if (name.Length <= 1) {
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "名前が短すぎます", 180, true);
			SetState(State.MESSAGE);
		}
		else {
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "下記の名前で登録を行いますか？\n\n" + name, false, true);
			SetState(State.CONFIRM);
		}
	}
}
