using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 状態異常の詳細ウインドウ
/// Tapping an abnormal state icon opens this window with the state's name and effect; a tap on the
/// screen closes it.
/// </summary>
public class NGUIAbnormalStateDetailWindow : MonoBehaviour
{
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
	private State state;
	private WaitTimeObject waitTime;
	private UILabel labelName;
	private UILabel labelDetail;
	private bool selfDestroy = true;

	public Action onFinish { get; set; }

	private void Init(bool selfDestroy)
	{
		this.selfDestroy = selfDestroy;

		Transform self = this.transform;
		this.fadeSp = self.FindChild("Fade").gameObject.GetComponent<UI2DSprite>();
		this.fadeCollider = this.fadeSp.gameObject.GetComponent<BoxCollider>();
		UIEventListener.Get(this.fadeSp.gameObject).onClick = this.OnTouchScreen;

		this.view = self.FindChild("View").gameObject;
		Transform labelRoot = this.view.transform.FindChild("Labels");
		this.labelName = labelRoot.FindChild("LabelName").gameObject.GetComponent<UILabel>();
		this.labelDetail = labelRoot.FindChild("LabelDetail").gameObject.GetComponent<UILabel>();

		this.onFinish = null;
		this.state = State.NONE;
	}

	void Update()
	{
		if (this.state == State.START)
		{
			if (this.waitTime.checkWaitTime())
			{
				this.SetState(State.WAIT);
			}
		}
		else if (this.state == State.END)
		{
			if (this.waitTime.checkWaitTime())
			{
				this.SetState(State.NONE);
			}
		}
	}

	private void SetState(State nextState)
	{
		if (this.state == State.END)
		{
			if (this.onFinish != null)
			{
				this.onFinish();
				this.onFinish = null;
			}
			if (this.selfDestroy)
			{
				Destroy(this.gameObject);
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}
		this.state = nextState;

		if (this.state == State.START)
		{
			this.gameObject.SetActive(true);
			this.fadeCollider.enabled = true;
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0f, 0);
			}
			MyTween.Add(this.fadeSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE).FadeUIWidget(0.0f, 0.7f, null);
			this.view.transform.localScale = Vector3.zero;
			MyTween.Add(this.view, 0.3f, 0, MyTween.Loop.ONCE).Scale(Vector3.one);
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (this.state == State.END)
		{
			this.fadeCollider.enabled = false;
			MyTween.Add(this.fadeSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE).FadeUIWidget(0.0f, null);
			MyTween.Add(this.view, 0.3f, 0, MyTween.Loop.ONCE).Scale(Vector3.zero);
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	public void SetData(int abnormalStateType)
	{
		if (abnormalStateType == DefineData.ABNORMAL_STATE_SLEEP)
		{
			this.labelName.text = "睡眠";
			this.labelDetail.text = "目が覚めるまで行動できません";
		}
		else if (abnormalStateType == DefineData.ABNORMAL_STATE_POISON)
		{
			this.labelName.text = "毒";
			this.labelDetail.text = "ターン開始時にダメージを受けます";
		}
		else if (abnormalStateType == DefineData.ABNORMAL_STATE_DARK)
		{
			this.labelName.text = "暗闇";
			this.labelDetail.text = "命中率が下がります";
		}
		else if (abnormalStateType == DefineData.ABNORMAL_STATE_STAN)
		{
			this.labelName.text = "スタン";
			this.labelDetail.text = "行動できません";
		}
	}

	public void SetStart()
	{
		this.SetState(State.START);
	}

	public void SetEnd()
	{
		this.SetState(State.END);
	}

	public bool CheckFinished()
	{
		return this.state == State.NONE;
	}

	public static NGUIAbnormalStateDetailWindow CreateObject(bool selfDestroy = true)
	{
		Transform parent = GlobalData.Get().uiPanel.transform;

		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/MapUI/NGUIAbnormalStateDetailWindow"), new Vector3(0, 0, 0), parent.transform.localRotation);

		Vector3 tempPos = obj.transform.localPosition;
		Quaternion tempRot = obj.transform.localRotation;
		Vector3 tempScale = obj.transform.localScale;

		obj.transform.parent = parent.transform;

		obj.transform.localPosition = tempPos;
		obj.transform.localRotation = tempRot;
		obj.transform.localScale = tempScale;

		NGUIAbnormalStateDetailWindow window = obj.GetComponent<NGUIAbnormalStateDetailWindow>();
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
}
