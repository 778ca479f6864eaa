/*
 * Shows a given text in a window that slides in from the right, waits for its Back button and
 * slides out again. CreateObject loads the prefab under the UI panel and runs Init, which builds
 * the text label and parks the window off screen. Open, Update and SetState then step through
 * NONE, OPEN, WAIT and CLOSE, using 0.3 s timers that match the tweens. Leaving CLOSE calls
 * onFinish once, then destroys or deactivates the object.
 */
using UnityEngine;
using System;

public class NewsTextWindow : MonoBehaviour {

	private const int GEAR_OFFSET_Y = -30;

	private static UnityEngine.Vector3 OUT_POS = Vector3.right * 700.0f;
	private static UnityEngine.Vector3 IN_POS = Vector3.zero;

	UISprite windowSp;
	UI2DSprite buttonBack;
	private NGUILabel textLabel;

	private State state = State.NONE;
	private enum State {
		NONE, OPEN, WAIT, CLOSE
	}
	private WaitTimeObject waitTime;
	private string text;
	
	void Init(string text, bool selfDestroy)
	{
		this.selfDestroy = selfDestroy;
		
		windowSp = transform.FindChild("WindowSp").gameObject.GetComponent<UISprite>();
		buttonBack = transform.FindChild("ButtonBack").gameObject.GetComponent<UI2DSprite>();
		UIEventListener.Get(buttonBack.gameObject).onClick = this.OnEventButtonBack;

		// The label is created as a child of this window at local (0, 370), then sized 560 by 600
		// with size-23 outlined text drawn at depth 120.
		textLabel = NGUILabel.CreateObject(gameObject, text, 0f, 370f, 2);
		textLabel.setWidth(560);
		textLabel.setHeight(600);
		textLabel.setFontColor(Color.white); // 文字のカラー
		textLabel.setEffectOutline(Color.black);
		textLabel.setFontSize(23);
		textLabel.setDepth(120);
		
		// The window starts off screen in NONE, so Open must be called to show it.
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
		else if (state == State.CLOSE) {
			if (waitTime != null && waitTime.checkWaitTime()) {
				SetState(State.NONE);
			}
		}
	}
	
	void SetState(State nextState)
	{
		FinishState(nextState);
		state = nextState;
		StartState();
	}
	
	private void FinishState(State nextState)
	{
		// Back stays disabled during the 0.3 s slide-in and is re-enabled only when OPEN ends.
		if (state == State.OPEN) {
			buttonBack.gameObject.collider.enabled = true;
		}
		else if (state == State.WAIT) {
		}
		else if (state == State.CLOSE) {
			if (onFinish != null) {
				onFinish();
				onFinish = null;
			}
			// With selfDestroy false the window is only hidden and, back in NONE, can be opened
			// again.
			if (selfDestroy) {
				UnityEngine.Object.Destroy(gameObject);
			} else {
				gameObject.SetActive(false);
			}
		}
	}
	
	private void StartState()
	{
		if (state == State.OPEN) {
			gameObject.SetActive(true);
			buttonBack.gameObject.collider.enabled = false;
			transform.localPosition = OUT_POS;

			MyTween.Add(gameObject, 0.3f, 0, MyTween.Loop.ONCE)
				.Move(IN_POS, null);
			
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.WAIT) {
		}
		else if (state == State.CLOSE) {
			buttonBack.gameObject.collider.enabled = false;
			
			MyTween.Add(gameObject, 0.3f, 0, MyTween.Loop.ONCE)
				.Move(OUT_POS, new MyTween.Easing(MyTween.EaseBackIn));
			
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}
	
	public void Open()
	{
		if (state == State.NONE) {
			SetState(State.OPEN);
		}
	}
	
	
	public void Close()
	{
		// Close works only from WAIT, so a Back click during a slide is ignored.
		if (state == State.WAIT) {
			SetState(State.CLOSE);
		}
	}
	
	public Action onFinish { get; set; }
	private bool selfDestroy = true;
	
	public static NewsTextWindow CreateObject(string text, bool selfDestroy = true)
	{
		Transform parentTransform = GlobalData.Get().uiPanel.transform;
		
		string prefabName = "Prefabs/Common/NewsTextWindow";
		
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName),new Vector3(0,0,0), parentTransform.transform.localRotation);
		
		Vector3 pos = obj.transform.localPosition;
		Quaternion rot = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		// Assigning parent keeps the world pose, so the saved local values are put back to keep
		// the prefab's layout under the panel.
		obj.transform.parent = parentTransform.transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = rot;
		obj.transform.localScale = scale;
		
		NewsTextWindow window = obj.GetComponent<NewsTextWindow>();
		window.Init(text, selfDestroy);
		
		return window;
	}
	
	
	private void OnEventButtonBack(GameObject go)
	{
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}
		Close();
	}
}
