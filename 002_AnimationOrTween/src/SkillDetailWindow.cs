/*
 * Shows a skill's name and description in a popup over a dimming fade that closes when tapped.
 * CreateObject parents the prefab under GlobalData's uiPanel and calls Init; callers then call
 * SetData and SetStart, and later poll CheckFinished. SetState first runs FinishState for the
 * state being left, then StartState for the new one. START and END each run 0.3 s tweens plus a
 * WaitTimeObject, and Update moves START to WAIT and END to NONE when that timer expires. Leaving
 * END calls onFinish once, then destroys or only deactivates the object depending on selfDestroy,
 * so a kept window can be shown again with SetStart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキルの詳細ウインドウ
/// </summary>
public class SkillDetailWindow : MonoBehaviour
{
	private enum LabelEnum
	{
		NAME,
		RARE,
		RARE_VALUE,
		USE_CNT,
		USE_CNT_VALUE,
		DETAIL,
	}

	private enum State
	{
		NONE = 0,
		START,
		WAIT,
		END,
	}

	private GameObject view;
	private UI2DSprite fadeSp;
	private BoxCollider fadeCollider;
	private UI2DSprite windowSp;
	private State state;
	private WaitTimeObject waitTime;
	/// <summary>
	/// Init gives only NAME and DETAIL an entry, so SetData writes just those two labels.
	/// </summary>
	private Dictionary<LabelEnum, UILabel> labels = new Dictionary<LabelEnum, UILabel>();
	private bool selfDestroy = true;

	/// <summary>
	/// Init sets this to null, so it must be assigned after CreateObject; it is cleared after being
	/// called and has to be set again before each reuse.
	/// </summary>
	public Action onFinish { get; set; }
	/// <summary>
	/// Reset to true in Init only, so a false value stays for later SetStart calls.
	/// </summary>
	public bool startSeFlg { get; set; }

	private void Init(bool selfDestroy)
	{
		this.selfDestroy = selfDestroy;

		Transform self = this.transform;
		this.fadeSp = self.FindChild("Fade").gameObject.GetComponent<UI2DSprite>();
		this.fadeCollider = this.fadeSp.gameObject.GetComponent<BoxCollider>();
		// Tapping the fade plays the cancel sound and starts END.
		UIEventListener.Get(this.fadeSp.gameObject).onClick = this.OnTouchScreen;

		this.view = self.FindChild("View").gameObject;
		self = this.view.transform;
		this.windowSp = self.FindChild("WindowSp").gameObject.GetComponent<UI2DSprite>();

		Transform labelRoot = self.FindChild("Labels");
		this.labels.Add(LabelEnum.NAME, labelRoot.FindChild("LabelName").gameObject.GetComponent<UILabel>());
		this.labels.Add(LabelEnum.DETAIL, labelRoot.FindChild("LabelDetail").gameObject.GetComponent<UILabel>());

		this.startSeFlg = true;
		this.onFinish = null;
		this.state = State.NONE;
	}

	void Update()
	{
		switch (this.state)
		{
			case State.START:
				{
					// waitTime is the 0.3 s timer started by StartState; when it expires, START
					// gives way to WAIT.
					if (this.waitTime != null && this.waitTime.checkWaitTime())
					{
						this.SetState(State.WAIT);
					}
					break;
				}
			case State.WAIT:
				{
					break;
				}
			case State.END:
				{
					if (this.waitTime != null && this.waitTime.checkWaitTime())
					{
						// Moving to NONE runs FinishState(END), which performs the teardown.
						this.SetState(State.NONE);
					}
					break;
				}
		}
	}

	private void SetState(State nextState)
	{
		// FinishState sees the old state, so END's teardown runs on leaving END, not on entering
		// it.
		this.FinishState(nextState);
		this.state = nextState;
		this.StartState();
	}

	private void FinishState(State nextState)
	{
		switch (this.state)
		{
			case State.START:
				{
					break;
				}
			case State.WAIT:
				{
					break;
				}
			case State.END:
				{
					if (this.onFinish != null)
					{
						this.onFinish();
						this.onFinish = null;
					}

					// With selfDestroy false the object is only deactivated, so Update stops and
					// SetStart can show it again.
					if (this.selfDestroy)
					{
						Destroy(this.gameObject);
					}
					else
					{
						this.gameObject.SetActive(false);
					}
					break;
				}
		}
	}

	private void StartState()
	{
		switch (this.state)
		{
			case State.START:
				{
					this.gameObject.SetActive(true);
					// The collider lets the fade receive taps; END disables it so a second tap
					// cannot restart END.
					this.fadeCollider.enabled = true;
					//開始のSE
					if (this.startSeFlg && GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0f, 0);
					}
					// The fade goes from alpha 0 to 0.7 while the view grows from zero to full
					// scale, both over 0.3 s.
					MyTween.Add(this.fadeSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE).FadeUIWidget(0.0f, 0.7f, null);
					this.view.transform.localScale = Vector3.zero;
					MyTween.Add(this.view, 0.3f, 0, MyTween.Loop.ONCE).Scale(Vector3.one);
					this.waitTime = WaitTimeObject.startTime(0.3f);
					break;
				}
			case State.WAIT:
				{
					break;
				}
			case State.END:
				{
					//だんだん見えなくしていく
					this.fadeCollider.enabled = false;
					// Fades to alpha 0 and shrinks the view over the same 0.3 s as the timer, so
					// NONE follows once the tweens have run.
					MyTween.Add(this.fadeSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE).FadeUIWidget(0.0f, null);
					MyTween.Add(this.view, 0.3f, 0, MyTween.Loop.ONCE).Scale(Vector3.zero);
					this.waitTime = WaitTimeObject.startTime(0.3f);
					break;
				}
		}
	}

	/// <summary>
	/// スキルデータをセットする.
	/// </summary>
	public void SetData(int skillId, int useCnt = -1)
	{
		// Looks the skill up in SkillMasterData and passes the record to the overload below.
		SkillMasterData.Data mstData = SkillMasterData.Get(skillId);
		this.SetData(mstData, useCnt);
	}

	public void SetData(SkillMasterData.Data mstData, int useCnt = -1)
	{
		this.labels[LabelEnum.NAME].text = mstData.name;

		this.labels[LabelEnum.DETAIL].text = mstData.info;
	}

	/// <summary>
	/// 開始.
	/// </summary>
	public void SetStart()
	{
		this.SetState(State.START);
	}

	/// <summary>
	/// 終了.
	/// </summary>
	public void SetEnd()
	{
		this.SetState(State.END);
	}

	/// <summary>
	/// 終了しているかチェック.
	/// </summary>
	public bool CheckFinished()
	{
		return this.state == State.NONE;
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public static SkillDetailWindow CreateObject(bool selfDestroy = true)
	{
		Transform parent = GlobalData.Get().uiPanel.transform;
		string path = "Prefabs/Common/SkillDetailWindow";

		GameObject obj = (GameObject)Instantiate(Resources.Load(path), new Vector3(0, 0, 0), parent.transform.localRotation);

		//位置、スケールを待避して変化しないように修正
		Vector3 tempPos = obj.transform.localPosition;
		Quaternion tempRot = obj.transform.localRotation;
		Vector3 tempScale = obj.transform.localScale;

		obj.transform.parent = parent.transform;

		//位置、スケールを元に戻す
		obj.transform.localPosition = tempPos;
		obj.transform.localRotation = tempRot;
		obj.transform.localScale = tempScale;

		//ここから処理
		SkillDetailWindow window = obj.GetComponent<SkillDetailWindow>();
		window.Init(selfDestroy);

		return window;
	}

	private void OnTouchScreen(GameObject go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0.0f, 0.0f, 1.0f, 0f, 0);
		}

		this.SetEnd();
	}

	public void setY(float _y)
	{
		Util.set_y(this.gameObject, _y);
		// fadeSp is a child of this object and gets the opposite y, e.g. setY(80) puts the window
		// at 80 and the fade at -80.
		Util.set_y(this.fadeSp.gameObject, -_y);
	}
}
