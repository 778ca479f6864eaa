/*
 * Shows the user status bar at the top of the screen. Awake places the window from the screen
 * height and moves its left and right anchors just past the screen edges. On the first Update, the
 * INIT state builds the labels in a separate container on the shared UI panel, fills them from
 * UserLegionData and moves to OPEN. After that, each frame UpdateActionText refreshes action
 * power, its recovery timer and the action gauge. The labels live outside this transform, so the
 * layer, visibility and depth methods handle them separately from the sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserStatusWindow2 : MonoBehaviour
{
	private enum State
	{
		NONE	= 0,
		INIT	= 1,
		OPEN	= 2,
		WAIT	= 3,
		CLOSE	= 4,
	}
	private enum TextIndex
	{
		USER_NAME		= 0,
		LEVEL			= 1,
		AP				= 2,
		AP_RECOVERY_TIME	= 3,
		EXP				= 4,
		GOLD			= 5,
		SILVER			= 6,
		TITLE			= 7,
	}
	/// <summary>
	/// Height kept for the bar. Awake subtracts it from the screen height and halves the result to
	/// get the window's y.
	/// </summary>
	private const int OFFSET_POS_Y = 136;

	/// <summary>
	/// Starts in INIT so that the first Update builds the labels.
	/// </summary>
	private UserStatusWindow2.State	state		= UserStatusWindow2.State.INIT;
	/// <summary>
	/// Position fixed in Awake. SetOffsetPos adds its offset to this value, not to the current
	/// position.
	/// </summary>
	private Vector3 initPos = Vector3.zero;
	private GameObject leftPosObj;
	private GameObject rightPosObj;

	/// <summary>
	/// Stays empty until CreateText runs, which is why the label lookups outside UpdateText check
	/// ContainsKey first.
	/// </summary>
	private Dictionary<UserStatusWindow2.TextIndex, NGUILabel>	dicText = new Dictionary<UserStatusWindow2.TextIndex, NGUILabel>();
	private SpriteRenderer apMeter;
	private SpriteRenderer expMeter;

	//ステータス更新フラグ
	private bool actionPowerUpdateFlag;
	//ステータス更新フラグ

	public GameObject touchArea;
	private GameObject labels;

	private void Awake()
	{
		leftPosObj = transform.FindChild( "LeftPosObj").gameObject;
		rightPosObj = transform.FindChild ("RightPosObj").gameObject;

		apMeter = leftPosObj.transform.FindChild( "LeftApMeterSp").gameObject.GetComponent<SpriteRenderer>();
		expMeter = leftPosObj.transform.FindChild( "LeftExpMeterSp").gameObject.GetComponent<SpriteRenderer>();

		initPos = transform.localPosition;
		// With a screen height of 960 the window's y is (960 − 136) / 2 = 412.
		initPos.y = (GlobalData.Get().screenHeight - OFFSET_POS_Y) / 2;
		transform.localPosition = initPos;

		// With a screen width of 640 the anchors end up at x = −321 and x = 321, one unit past
		// each half-width.
		float sideOffset = (GlobalData.Get().screenWidth / 2) + 1;
		leftPosObj.transform.localPosition = Vector3.left * sideOffset;
		rightPosObj.transform.localPosition = Vector3.right * sideOffset;
	}
	
	private void Init()
	{
		// The container is parented to the shared UI panel at world origin, with unit scale, on
		// the NGUILayer layer. It is not a child of this object.
		labels = new GameObject();
		labels.name = "UserStatusWindowLabels";
		labels.transform.parent = GlobalData.Get().uiPanel.transform;
		labels.transform.position = Vector3.zero;
		labels.transform.localScale = Vector3.one;
		labels.layer = LayerMask.NameToLayer("NGUILayer");
		CreateText();
		SetActionGauge();
		SetExpGauge();
	}

	// Update is called once per frame
	void Update () {
		// Init and UpdateText run before UpdateActionText below, so its first call finds the
		// action power labels.
		if(state == UserStatusWindow2.State.INIT)
		{
			Init();
			UpdateText();
			SetState(UserStatusWindow2.State.OPEN);
		}
		else if(state == UserStatusWindow2.State.OPEN)
		{
		}
		else if(state == UserStatusWindow2.State.WAIT)
		{
		}
		else if(state == UserStatusWindow2.State.CLOSE)
		{
		}

		UpdateActionText();
	}
	
	private void SetState(UserStatusWindow2.State nextState)
	{
		// FinishState sees the old state and StartState sees the new one. None of their branches
		// run any code, so SetState only changes the stored state.
		FinishState( nextState);
		state = nextState;
		StartState();
	}
	
	private void FinishState(UserStatusWindow2.State nextState)
	{
		if( state == UserStatusWindow2.State.NONE)
		{
		}
		else if(state == UserStatusWindow2.State.INIT)
		{
		}
		else if(state == UserStatusWindow2.State.OPEN)
		{
		}
		else if(state == UserStatusWindow2.State.WAIT)
		{
		}
		else if(state == UserStatusWindow2.State.CLOSE)
		{
		}
	}
	
	private void StartState()
	{
		if( state == UserStatusWindow2.State.NONE)
		{
		}
		else if(state == UserStatusWindow2.State.INIT)
		{
		}
		else if(state == UserStatusWindow2.State.OPEN)
		{
		}
		else if(state == UserStatusWindow2.State.WAIT)
		{
		}
		else if(state == UserStatusWindow2.State.CLOSE)
		{
		}
	}

	private void CreateText(){
		// Clearing first keeps Add from throwing on a duplicate key if this runs again.
		dicText.Clear();

		GameObject parentObj = this.labels;
		NGUILabel label;
		// Labels are placed from the window's local position plus the left anchor's. With the
		// window at (0, 412) and the anchor at (−321, 0), the name label lands at (−191, 450).
		// These positions are computed once, so SetOffsetPos does not move the labels.
		Vector3 offsetPos = this.transform.localPosition + this.leftPosObj.transform.localPosition;
		//名前
		label = NGUILabel.CreateObject(parentObj, string.Empty, offsetPos.x+ 130.0f, offsetPos.y + 38.0f, 3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(210);
		label.setHeight(23);
		dicText.Add(UserStatusWindow2.TextIndex.USER_NAME, label);

		//レベル
		label = NGUILabel.CreateObject(parentObj, string.Empty, offsetPos.x + 50.0f, offsetPos.y + 18.0f, 5);
		label.setFontSize(36);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(40);
		dicText.Add(UserStatusWindow2.TextIndex.LEVEL, label);

		//行動力
		label = NGUILabel.CreateObject(parentObj, string.Empty, offsetPos.x + 188.0f, offsetPos.y + 2.0f, 5);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(23);
		dicText.Add(UserStatusWindow2.TextIndex.AP, label);

		//行動力回復時間
		label = NGUILabel.CreateObject(parentObj, string.Empty, offsetPos.x+ 445.0f, offsetPos.y + 22.0f, 5);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(23);
		dicText.Add(UserStatusWindow2.TextIndex.AP_RECOVERY_TIME, label);

		//経験値
		label = NGUILabel.CreateObject(parentObj, string.Empty, offsetPos.x + 60.0f, offsetPos.y - 52.0f, 5);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(20);
		dicText.Add(UserStatusWindow2.TextIndex.EXP, label);

		//ジェム
		label = NGUILabel.CreateObject(parentObj, string.Empty, offsetPos.x + 230.0f, offsetPos.y - 25.0f, 3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(23);
		dicText.Add(UserStatusWindow2.TextIndex.GOLD, label);

		//残金
		label = NGUILabel.CreateObject(parentObj, string.Empty, offsetPos.x + 344.0f, offsetPos.y - 25.0f, 3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(110);
		label.setHeight(23);
		dicText.Add(UserStatusWindow2.TextIndex.SILVER, label);

		//タイトル
		label = NGUILabel.CreateObject(parentObj, string.Empty, offsetPos.x + 496.0f, offsetPos.y + 48.0f, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(160);
		label.setHeight(23);
		dicText.Add(UserStatusWindow2.TextIndex.TITLE, label);
	}
	
	public void SetViewActive(bool active){
		SetTextActive(active);
		gameObject.SetActive(active);
	}
	
	public void SetTextActive(bool active){
		foreach(NGUILabel label in dicText.Values){
			label.gameObject.SetActive(active);
		}
	}
	
	//テキスト更新
	public void UpdateText(){
			dicText[UserStatusWindow2.TextIndex.USER_NAME].setText(UserLegionData.Get().userName);
			dicText[UserStatusWindow2.TextIndex.LEVEL].setText(UserLegionData.Get().getUserLevel().ToString());
			// Charge money is shown against the fixed DefineData.MAXNUM_COIN cap.
			dicText[UserStatusWindow2.TextIndex.GOLD].setText(UserLegionData.Get().getChargeMoneyHand().ToString() + "/" + DefineData.MAXNUM_COIN);
			dicText[UserStatusWindow2.TextIndex.SILVER].setText(UserLegionData.Get().getMoneyHand().ToString());
		//EXP
		if( UserLegionData.Get().userLevel < DefineData.MAX_USER_LEVEL){//ユーザレベル最大値ではないとき
				dicText[UserStatusWindow2.TextIndex.EXP].setFontColor(1);
				dicText[UserStatusWindow2.TextIndex.EXP].setText(UserLegionData.Get().getUserExp() + "/" + UserLegionData.Get().getUserExpMax());
		}
		else{
				dicText[UserStatusWindow2.TextIndex.EXP].setFontColor(5);
				dicText[UserStatusWindow2.TextIndex.EXP].setText("CAP");
		}
	}
	
	public void UpdateActionText(){
		// Refreshes on the first call regardless, then only when updateRecoveryTime reports true.
		if(!actionPowerUpdateFlag || UserLegionData.Get().updateRecoveryTime()){
			if(dicText.ContainsKey(UserStatusWindow2.TextIndex.AP)){
				int actionPower = UserLegionData.Get().getActionPowerNow();
				if( actionPower < 0)
				{// ５分に一回復値あいまい原因
					// Negative action power is displayed as 0.
					actionPower = 0;
				}
				dicText[UserStatusWindow2.TextIndex.AP].setText(actionPower + "/" + UserLegionData.Get().getActionPowerMax());
			}
			
			if(dicText.ContainsKey(UserStatusWindow2.TextIndex.AP_RECOVERY_TIME)){
				int time = UserLegionData.Get().getRecoveryTime();
				// Splits seconds into minutes and seconds padded to two digits; e.g. 307 seconds
				// becomes 05:07.
				int timeM = time / 60;
				int timeS = time % 60;
				dicText[UserStatusWindow2.TextIndex.AP_RECOVERY_TIME].setText(string.Format("{0:D2}", timeM) + ":" + string.Format("{0:D2}", timeS));
				SetActionGauge();
			}

			actionPowerUpdateFlag = true;
		}
	}
	
	public void SetActionGauge()
	{
		// Starts from Vector3.one, so y and z are written back as 1 on every call.
		Vector3 scale = Vector3.one;
		int actionPowerMax = UserLegionData.Get().getActionPowerMax();
		int actionPowerNow = UserLegionData.Get().getActionPowerNow();
		// Bar width is now / max clamped to 0..1. A zero maximum or a negative value gives 0, a
		// value above the maximum gives 1, and 45 of 60 gives 0.75. The float cast matters,
		// because integer division would turn 45 / 60 into 0.
		if( actionPowerMax == 0 || actionPowerNow < 0)
		{
			scale.x = 0;
		}
		else if( actionPowerMax < actionPowerNow)
		{
			scale.x = 1;
		}
		else{
			scale.x = (float)actionPowerNow / actionPowerMax;
		}
		// ゲージ幅設定
		apMeter.transform.localScale = scale;
	}
	
	public void SetExpGauge()
	{
		// The experience meter is a rotation, not a width. Its z angle starts at −150 degrees for
		// an empty meter and moves toward 0 as experience fills; 50 of 100 gives −150 + 75 = −75.
		// At the maximum level, or with no maximum experience, it stays at −150.
		Vector3 rotation = Vector3.back * 150;
		if( UserLegionData.Get().getUserExpMax() > 0 && UserLegionData.Get().userLevel < DefineData.MAX_USER_LEVEL)
		{
			rotation.z += 150f * UserLegionData.Get().getUserExp() / UserLegionData.Get().getUserExpMax();
		}
		expMeter.transform.localEulerAngles = rotation;
	}

	public void SetTitle( string title)
	{
		if(dicText.ContainsKey(UserStatusWindow2.TextIndex.TITLE))
			dicText[UserStatusWindow2.TextIndex.TITLE].setText ( title );
	}

	public void SetOffsetPos(Vector3 pos)
	{
		// Offsets are relative to the Awake position, so repeated calls do not add up.
		transform.localPosition = pos + initPos;
	}

	public void ChangeLayer( string layerName)
	{
		ChangeLayer( LayerMask.NameToLayer( layerName), transform);
	}

	public void ChangeTextLayer(UIPanel parentPanel, string layerName, int depth)
	{
		// Moves the label container to another panel and relayers it and its children, then gives
		// every label the same depth.
		labels.transform.parent = parentPanel.transform;
		this.ChangeLayer( LayerMask.NameToLayer( layerName), this.labels.transform);
		foreach( NGUILabel label in dicText.Values)
		{
			label.setDepth(depth);
		}
	}

	private void ChangeLayer( int layerIndex, Transform t)
	{
		// Sets the layer on t itself and then on every descendant, depth first.
		t.gameObject.layer = layerIndex;
		for(int i = 0; i < t.childCount; i++)
		{
			ChangeLayer( layerIndex, t.GetChild(i));
		}
	}

	// ジェムボタンコールバック
	private void OnButtonJemBuy(GameObject _go)
	{
		//効果音
		if( GlobalData.Get().soundManager != null)
		{
			// Plays the decision sound; this handler does nothing else.
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0);
		}
	}
}
