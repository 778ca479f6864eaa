/*
 * Shows the name and description of a map object type, taken from a static table, in a popup over
 * a half-transparent backdrop. CreateObject builds it under the shared UI panel and runs Init; the
 * caller then uses SetData and SetStart, and waits with CheckFinished or onFinish. The state goes
 * NONE, START for a 0.3 s opening, WAIT until a tap or SetEnd, END for a 0.3 s closing, then NONE.
 * Update moves only the two timed states on, and leaving END destroys the object or hides it for
 * reuse, per selfDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マップオブジェクトの詳細ウインドウ
/// Tapping a map object that has an explanation opens this window; a tap on the screen closes it.
/// </summary>
public class MapObjectDetailWindow : MonoBehaviour
{
	private enum State
	{
		NONE = 0,
		START,
		WAIT,
		END,
	}

	// 説明のあるオブジェクト　タイプID → 名前、説明
	private static Dictionary<int, string[]> infoList = new Dictionary<int, string[]>()
	{
		{ MapObject.TYPE_ID_MAGICCIRCLE,				new string[]{ "回復の魔法陣", "ターン開始時、上にいるユニットのHPが30％回復します" } },
		{ MapObject.TYPE_ID_MAGICCIRCLE_BIG_2x2,		new string[]{ "回復の魔法陣", "ターン開始時、上にいるユニットのHPが30％回復します" } },
		{ MapObject.TYPE_ID_MAGICCIRCLE_BIG_3x3,		new string[]{ "回復の魔法陣", "ターン開始時、上にいるユニットのHPが30％回復します" } },
		{ MapObject.TYPE_ID_MAGICCIRCLE_GUARD,			new string[]{ "防衛の魔法陣", "守るべき地点です" } },
		{ MapObject.TYPE_ID_MAGICCIRCLE_GUARD_BIG_2x2,	new string[]{ "防衛の魔法陣", "守るべき地点です" } },
		{ MapObject.TYPE_ID_MAGICCIRCLE_GUARD_BIG_3x3,	new string[]{ "防衛の魔法陣", "守るべき地点です" } },
		{ MapObject.TYPE_ID_MAGICCIRCLE_REPAIR,			new string[]{ "修理の魔法陣", "上に止まったユニットの武器の耐久が回復します" } },
		{ MapObject.TYPE_ID_MAGICCIRCLE_REPAIR_BIG_2x2,	new string[]{ "修理の魔法陣", "上に止まったユニットの武器の耐久が回復します" } },
		{ MapObject.TYPE_ID_MAGICCIRCLE_REPAIR_BIG_3x3,	new string[]{ "修理の魔法陣", "上に止まったユニットの武器の耐久が回復します" } },
		{ MapObject.TYPE_ID_MAGICCIRCLE_WARP,			new string[]{ "ワープの魔法陣", "上に止まったユニットは別の場所へ移動します" } },
		{ MapObject.TYPE_ID_GOAL,						new string[]{ "目的地", "味方ユニットが到達する地点です" } },
		{ MapObject.TYPE_ID_ENEMY_GOAL,					new string[]{ "敵の目的地", "敵ユニットに到達されると敗北します" } },
	};

	private GameObject view;
	private UI2DSprite fadeSp;
	private BoxCollider fadeCollider;
	private State state;
	private WaitTimeObject waitTime;
	protected UILabel labelName;
	protected UILabel labelDetail;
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

		// Cleared here, so onFinish must be set after CreateObject returns.
		this.onFinish = null;
		this.state = State.NONE;
	}

	void Update()
	{
		// WAIT has no timer; only a tap or SetEnd leaves it.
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
		// This tests the old state, so the closing work runs as Update moves END to NONE; onFinish
		// is cleared after its call so it fires once. Destroy takes effect at the end of the
		// frame, so state still becomes NONE and CheckFinished turns true.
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
			// END turned the collider off, which matters when a hidden window is started again.
			this.fadeCollider.enabled = true;
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0f, 0);
			}
			// The backdrop fades from 0 to 0.7 while the view grows from zero to full size, both
			// in 0.3 s, the same time the wait uses.
			MyTween.Add(this.fadeSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE).FadeUIWidget(0.0f, 0.7f, null);
			this.view.transform.localScale = Vector3.zero;
			MyTween.Add(this.view, 0.3f, 0, MyTween.Loop.ONCE).Scale(Vector3.one);
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (this.state == State.END)
		{
			// With the collider off, further taps can't call SetEnd again during the close.
			this.fadeCollider.enabled = false;
			MyTween.Add(this.fadeSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE).FadeUIWidget(0.0f, null);
			MyTween.Add(this.view, 0.3f, 0, MyTween.Loop.ONCE).Scale(Vector3.zero);
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	/// <summary>
	/// 説明のあるオブジェクトか.
	/// </summary>
	public static bool checkInfoObject(int typeId)
	{
		return infoList.ContainsKey(typeId);
	}

	public void SetData(MapObject mapObject)
	{
		// The indexer throws KeyNotFoundException for a type missing from the table, so callers
		// check with checkInfoObject first.
		string[] info = infoList[mapObject.getTypeId()];
		this.labelName.text = info[0];
		this.labelDetail.text = info[1];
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
		// NONE is also the state before SetStart, so this is true right after creation.
		return this.state == State.NONE;
	}

	public static MapObjectDetailWindow CreateObject(bool selfDestroy = true)
	{
		return CreateObject<MapObjectDetailWindow>("Prefabs/MapUI/MapObjectDetailWindow", selfDestroy);
	}

	/// <summary>
	/// Subclasses can pass another prefab path; the prefab must carry a component of type T.
	/// </summary>
	protected static T CreateObject<T>(string path, bool selfDestroy) where T : MapObjectDetailWindow
	{
		Transform parent = GlobalData.Get().uiPanel.transform;

		GameObject obj = (GameObject)Instantiate(Resources.Load(path), new Vector3(0, 0, 0), parent.transform.localRotation);

		Vector3 tempPos = obj.transform.localPosition;
		Quaternion tempRot = obj.transform.localRotation;
		Vector3 tempScale = obj.transform.localScale;

		// Setting parent keeps the world placement, so the saved values are written back to make
		// them local to the panel.
		obj.transform.parent = parent.transform;

		obj.transform.localPosition = tempPos;
		obj.transform.localRotation = tempRot;
		obj.transform.localScale = tempScale;

		T window = obj.GetComponent<T>();
		window.Init(selfDestroy);

		return window;
	}

	/// <summary>
	/// The backdrop collider is on from START, so a tap during the opening also starts the close.
	/// </summary>
	private void OnTouchScreen(GameObject go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0.0f, 0.0f, 1.0f, 0f, 0);
		}
		this.SetEnd();
	}
}
