/*
 * Shows a sliding panel that previews a unit after a class change or an evolution: a unit sprite,
 * the target class name, requirement texts coloured by whether each is met, stat values and
 * growth-rank letters. Init must run first. It caches the window sprite and the optional button
 * sprite, records the resting position, builds every label and hides the object. A caller fills
 * the panel with SetClassChangeData or SetEvolutionData and drives Open and Close, which run a
 * small state machine that Update advances with a wait timer. OPEN slides in over 0.3 seconds,
 * WAIT rests until Close, and CLOSE slides out over 0.1 seconds and then deactivates the object;
 * the stored requirement data is read back through the getters.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expects a child named WindowSp with a SpriteRenderer, which Init dereferences without a check,
/// an optional BoxCollider2D on that child, and an optional child named ButtonSp.
/// </summary>
public class ClassChangeJobWindow : MonoBehaviour 
{	
	/*
	 * public.
	 */
	#region public.
	public enum MoveVec
	{
		/// <summary>
		/// Slides in from the left: the window starts its tween at x = -800 and returns there on
		/// close.
		/// </summary>
		LEFT_IN,
		/// <summary>
		/// Slides in from the right: the window starts its tween at x = +800 and returns there on
		/// close.
		/// </summary>
		RIGHT_IN
	}
	/// <summary>
	/// Both OPEN and CLOSE read this at their start, so the window leaves on the same side it
	/// entered from.
	/// </summary>
	public MoveVec moveVec;
	#endregion

	/*
	 * private.
	 */
	#region private.
	private enum State
	{ 
		/// <summary>
		/// Hidden and idle. Init leaves the window in this state, and Close returns at once while
		/// the window is here.
		/// </summary>
		NONE,
		/// <summary>
		/// Sliding in. Update moves to WAIT once the 0.3 second timer expires.
		/// </summary>
		OPEN,
		/// <summary>
		/// Resting at the initial position with labels shown. Only a call to Open or Close leaves
		/// this state.
		/// </summary>
		WAIT,
		/// <summary>
		/// Sliding out. Update moves to NONE after 0.1 seconds, and leaving CLOSE destroys the
		/// preview and deactivates the object.
		/// </summary>
		CLOSE,
	}
	
	private enum TextIndex
	{
		/// <summary>
		/// Keys into dicText. Only the entries whose labels CreateText builds are present, and
		/// indexing dicText with any other key, such as a *_CANGE_VALUE entry or MOVE_CANGE_RANK,
		/// throws KeyNotFoundException.
		/// </summary>
		NAME,
		
		NEED_LEVEL,
		NEED_LEVEL_VALUE,
		
		NEED_ITEM_VALUE,
		
		NEED_MONEY,
		NEED_MONEY_VALUE,
		
		HP_VALUE,
		HP_CANGE_VALUE,
		HP_CANGE_RANK,
		
		MOVE_VALUE,
		MOVE_CANGE_VALUE,
		MOVE_CANGE_RANK,
		
		ATK_VALUE,
		ATK_CANGE_VALUE,
		ATK_CANGE_RANK,
		
		MAG_VALUE,
		MAG_CANGE_VALUE,
		MAG_CANGE_RANK,
		
		TEC_VALUE,
		TEC_CANGE_VALUE,
		TEC_CANGE_RANK,
		
		SPD_VALUE,
		SPD_CANGE_VALUE,
		SPD_CANGE_RANK,
		
		LUCK_VALUE,
		LUCK_CANGE_VALUE,
		LUCK_CANGE_RANK,
		
		DEF_VALUE,
		DEF_CANGE_VALUE,
		DEF_CANGE_RANK,
		
		MIND_VALUE,
		MIND_CANGE_VALUE,
		MIND_CANGE_RANK,
		
		CHARM_VALUE,
		CHARM_CANGE_VALUE,
		CHARM_CANGE_RANK,
		
		BUTTON_LABEL
	}
	
	/// <summary>
	/// An absolute x, not an offset from initPos. With initPos.x = 100 and RIGHT_IN, the window
	/// starts at x = 800 and travels 700 units left to rest.
	/// </summary>
	private float INIT_POS_X = 800f;
	
	// オブジェクト.
	private SpriteRenderer windowSp;
	/// <summary>
	/// Null when there is no ButtonSp child. Every use checks for null, and without a button the
	/// button label is left blank.
	/// </summary>
	private SpriteRenderer changeButton;
	/// <summary>
	/// Null when WindowSp has no BoxCollider2D. The data setters guard each use before enabling or
	/// disabling it.
	/// </summary>
	private BoxCollider2D windowCollider;
	
	// 状態.
	private State state;
	
	// 待機タイマー.
	private WaitTimeObject waitTime;
	
	// 初期位置.
	private Vector3 initPos;
	
	// ユニットデータ.
	private UnitData unitData;
	
	//クラスID.
	private int classId;
	
	// ユニットID.
	private int unitId;
	
	// 必要レベル.
	private string needLevel;
	
	// 必要レベルを満たしているか？.
	private bool okLevelFlg;
	
	// 必要アイテム.
	private string itemName;
	
	// 必要アイテムを満たしているか？.
	private bool okItemFlg;
	
	// 必要ゴールド.
	private string needMoney;
	
	// 必要ゴールドを満たしているか？.
	private bool okMoneyFlg;
	
	// ユニットオブジェクト.
	private UnitObject unitObject;
	
	// テキスト.
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();
	#endregion
	
	// 初期化.
	public void Init()
	{
		// WindowSp.
		windowSp = transform.FindChild("WindowSp").gameObject.GetComponent<SpriteRenderer>();
		// The data setters switch this collider on when a unit is set and off when the data is
		// null.
		windowCollider = windowSp.transform.GetComponent<BoxCollider2D>();
		
		// ChangeButton.
		Transform changeButtonTransform = transform.FindChild("ButtonSp");
		// ButtonSp is optional, so a window can be built without a change button.
		if (changeButtonTransform != null)
		{
			changeButton = changeButtonTransform.gameObject.GetComponent<SpriteRenderer>();
			Util.set_y(changeButtonTransform.gameObject, 2f);
		}
		else
		{
			changeButton = null;
		}
		
		// 初期位置.
		initPos = transform.localPosition;
		
		// ラベル生成.
		CreateText();
		// initPos must be assigned before CreateText, because every label position is computed
		// from it. The labels then stay hidden until a slide-in finishes.
		SetTextActive(false);

		// 初期状態.
		state = State.NONE;
		// A deactivated MonoBehaviour gets no Update calls, so no timer is polled until Open
		// reactivates the object.
		gameObject.SetActive(false);
	}
	
	// 更新.
	private void Update()
	{
		// 時間チェック.
		if (state == State.OPEN)
		{
			// StartState assigns waitTime whenever it enters OPEN or CLOSE, so waitTime is set
			// whenever this branch or the CLOSE branch runs.
			if (waitTime.checkWaitTime() == true)
			{
				SetState(State.WAIT);
			}
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.CLOSE)
		{
			if (waitTime.checkWaitTime() == true)
			{
				// Reaching NONE runs FinishState(CLOSE), which removes the preview and deactivates
				// the object.
				SetState(State.NONE);
			}
		}
	}
	
	// 状態をセットします.
	private void SetState(State nextState)
	{
		// Order matters here. FinishState reads the old value of state and receives the target,
		// then the new state is stored and StartState acts on it. Setting the same state again
		// runs both halves again, so calling Open while already open restarts the slide-in.
		FinishState(nextState);
		
		state = nextState;
		
		StartState();
	}
	
	// 状態を終了します.
	private void FinishState(State nextState)
	{
		if (state == State.OPEN)
		{
			// Labels appear only once the slide-in has ended, and only when a unit is set. With
			// null unit data the panel stays without text.
			SetTextActive(unitData != null);
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.CLOSE)
		{
			// 不要になったユニットオブジェクトは削除.
			if (unitObject != null)
			{
				// Leaving CLOSE always destroys the preview sprite, including when Open interrupts
				// a slide-out. A preview built by a data setter during CLOSE is therefore lost, so
				// set data while the window is open or after it has fully closed.
				Destroy(unitObject.gameObject);
				unitObject = null;
			}
			// Deactivation also stops Update. The StartState(NONE) call that follows does nothing.
			gameObject.SetActive(false);
		}
	}
	
	// 状態を開始します.
	private void StartState()
	{
		if (state == State.OPEN)
		{
			SetTextActive(false);
			// The object is activated before it is placed and tweened, so that Update runs and
			// polls the timer.
			gameObject.SetActive(true);
			// アニメーション.
			Vector3 localPos = initPos;
			// The window jumps off-screen first: RIGHT_IN gives x = 800 and LEFT_IN gives x =
			// -800, with y and z taken from initPos.
			localPos.x = (moveVec == MoveVec.RIGHT_IN ? INIT_POS_X : -INIT_POS_X);
			transform.localPosition = localPos;
			// The tween lasts 0.3 seconds with no delay and plays once. The timer below uses the
			// same 0.3 seconds, so WAIT begins when the slide should have finished.
			MyTween myTween = MyTween.Add(gameObject, 0.3f, 0f, MyTween.Loop.ONCE);
			myTween.Move(initPos);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.CLOSE)
		{
			// Labels are hidden before the window moves and are not shown again until the next
			// OPEN completes.
			SetTextActive(false);
			// アニメーション.
			Vector3 localPos = initPos;
			localPos.x = (moveVec == MoveVec.RIGHT_IN ? INIT_POS_X : -INIT_POS_X);
			// The slide-out starts from wherever the window is now, even midway through a
			// slide-in. The 0.1 second timer matches the tween length.
			MyTween myTween = MyTween.Add(gameObject, 0.1f, 0f, MyTween.Loop.ONCE);
			myTween.Move(localPos);
			waitTime = WaitTimeObject.startTime(0.1f);
		}
	}

	// テキスト生成.
	private void CreateText()
	{
		// Each label is created under the shared UI panel from GlobalData rather than under this
		// window, at a position offset from initPos. It is then sized, coloured white with a black
		// outline and stored under its TextIndex. Because dicText.Add throws on a duplicate key, a
		// second Init call would throw ArgumentException.
		NGUILabel text;
		Vector3 offset = initPos;
		
		// ユニット名.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x, offset.y+126f, 5);
		text.setFontSize(20);
		text.setWidth(200);
		text.setHeight(23);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		// Left empty here; the data setters write the target class name into it.
		dicText.Add(TextIndex.NAME, text);
		
		// 必要レベル.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "必要Lv", offset.x-15f, offset.y+88f, 3);
		// A fixed caption. Only the value label to its right changes with the data.
		text.setFontSize(16);
		text.setWidth(60);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.NEED_LEVEL, text);

		// 必要レベル値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+120f, offset.y+88f, 4);
		text.setFontSize(16);
		text.setWidth(80);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.NEED_LEVEL_VALUE, text);

		// 必要アイテム値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+50f, offset.y+56f, 5);
		text.setFontSize(16);
		text.setWidth(150);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		// The item label has no separate caption label, only this value text.
		dicText.Add(TextIndex.NEED_ITEM_VALUE, text);
		
		// 必要ゴールド.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "必要銀貨", offset.x-15f, offset.y+30f, 3);
		text.setFontSize(16);
		text.setWidth(150);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.NEED_MONEY, text);

		// 必要ゴールド値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+120f, offset.y+30f, 4);
		text.setFontSize(16);
		text.setWidth(150);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.NEED_MONEY_VALUE, text);
		
		// HP値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x-48f, offset.y-36f, 4);
		text.setFontSize(14);
		text.setWidth(38);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		// Left-column stats put the value at x-48 and the rank at x-20, with rows from y-36 down
		// to y-119, about 21 units apart.
		dicText.Add(TextIndex.HP_VALUE, text);
		
		// HP変化ランク.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x-20f, offset.y-36f, 5);
		text.setFontSize(18);
		text.setWidth(38);
		text.setHeight(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.HP_CANGE_RANK, text);
		
		// MOVE値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x-48f, offset.y-56f, 4);
		text.setFontSize(14);
		text.setWidth(38);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		// MOVE gets only a value label; no rank label is created for it.
		dicText.Add(TextIndex.MOVE_VALUE, text);
		
		// ATK値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x-48f, offset.y-77f, 4);
		text.setFontSize(14);
		text.setWidth(38);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.ATK_VALUE, text);
		
		// ATK変化ランク.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x-20f, offset.y-77f, 5);
		text.setFontSize(18);
		text.setWidth(38);
		text.setHeight(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.ATK_CANGE_RANK, text);
		
		// MAG値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x-48f, offset.y-98f, 4);
		text.setFontSize(14);
		text.setWidth(38);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.MAG_VALUE, text);
		
		// MAG変化ランク.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x-20f, offset.y-98f, 5);
		text.setFontSize(18);
		text.setWidth(38);
		text.setHeight(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.MAG_CANGE_RANK, text);
		
		// TEC値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x-48f, offset.y-119f, 4);
		text.setFontSize(14);
		text.setWidth(38);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.TEC_VALUE, text);
		
		// TEC変化ランク.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x-20f, offset.y-119f, 5);
		text.setFontSize(18);
		text.setWidth(38);
		text.setHeight(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.TEC_CANGE_RANK, text);
		
		// SPD値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+102f, offset.y-35f, 4);
		text.setFontSize(14);
		text.setWidth(38);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		// Right-column stats put the value at x+102 and the rank at x+130, in the same rows as the
		// left column.
		dicText.Add(TextIndex.SPD_VALUE, text);
		
		// SPD変化ランク.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+130f, offset.y-35f, 5);
		text.setFontSize(18);
		text.setWidth(38);
		text.setHeight(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.SPD_CANGE_RANK, text);
		
		// LUCK値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+102f, offset.y-56f, 4);
		text.setFontSize(14);
		text.setWidth(38);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.LUCK_VALUE, text);
		
		// LUCK変化ランク.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+130f, offset.y-56f, 5);
		text.setFontSize(18);
		text.setWidth(38);
		text.setHeight(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.LUCK_CANGE_RANK, text);
		
		// DEF値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+102f, offset.y-77f, 4);
		text.setFontSize(14);
		text.setWidth(38);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.DEF_VALUE, text);
		
		// DEF変化ランク.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+130f, offset.y-77f, 5);
		text.setFontSize(18);
		text.setWidth(38);
		text.setHeight(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.DEF_CANGE_RANK, text);
		
		// MIND値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+102f, offset.y-98f, 4);
		text.setFontSize(14);
		text.setWidth(38);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.MIND_VALUE, text);
		
		// MIND変化ランク.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+130f, offset.y-98f, 5);
		text.setFontSize(18);
		text.setWidth(38);
		text.setHeight(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.MIND_CANGE_RANK, text);
		
		// CHARM値.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+102f, offset.y-119f, 4);
		text.setFontSize(14);
		text.setWidth(38);
		text.setHeight(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.CHARM_VALUE, text);
		
		// CHARM変化ランク.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+130f, offset.y-119f, 5);
		text.setFontSize(18);
		text.setWidth(38);
		text.setHeight(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		dicText.Add(TextIndex.CHARM_CANGE_RANK, text);
		
		// ボタン文言.
		text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, offset.x+50f, offset.y+0f, 5);
		text.setFontSize(20);
		text.setWidth(110);
		text.setHeight(23);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		// Centred at offset y+0. The data setters fill it with the button caption, or blank it
		// when there is no button.
		dicText.Add(TextIndex.BUTTON_LABEL, text);
	}

	/// <summary>
	/// Maps a signed change to a text colour: 0 gives white, a positive value gives green and a
	/// negative value gives DefineData.FONT_RED. For example, +3 is green and -2 is FONT_RED.
	/// </summary>
	private Color GetDiffCol(int diff)
	{
		Color col;
		if (diff == 0)
		{
			// 変化なし.
			col = Color.white;
		}
		else if (diff > 0)
		{
			// アップ.
			col = Color.green;
		}
		else
		{
			// ダウン.
			col = DefineData.FONT_RED;
		}
		return col;
	}
	
	// 増減ラベル更新.
	private void SetChangeValueText(TextIndex textIndex, int diff)
	{
		Color col = GetDiffCol(diff);
		// A change of 3 shows "+3" in green, and -2 shows "-2" through int.ToString in FONT_RED. A
		// zero change clears the text but keeps whatever colour the label had before.
		if (diff != 0)
		{
			dicText[textIndex].setText(diff > 0 ? "+"+diff : diff.ToString());
			dicText[textIndex].setFontColor(col);
		}
		else
		{
			// 変化なし.
			dicText[textIndex].setText(string.Empty);
		}
	}
	
	// 増減ランクラベル更新.
	private void SetChangeRankText(TextIndex textIndex, int diff)
	{
		// Turns a growth-rank number from ClassMasterData into a letter and colour: 0 gives red A,
		// 1 green B, 2 yellow C and 3 cyan D. Any other value, negative or above 3, falls through
		// to E, also cyan.
		if (diff == 0)
		{
			// A.
			dicText[textIndex].setText("A");
			dicText[textIndex].setFontColor(Color.red);
		}
		else if (diff == 1)
		{
			// B.
			dicText[textIndex].setText("B");
			dicText[textIndex].setFontColor(Color.green);
		}
		else if (diff == 2)
		{
			// C.
			dicText[textIndex].setText("C");
			dicText[textIndex].setFontColor(Color.yellow);
		}
		else if (diff == 3)
		{
			// D.
			dicText[textIndex].setText("D");
			dicText[textIndex].setFontColor(Color.cyan);
		}
		else
		{
			// E.
			dicText[textIndex].setText("E");
			dicText[textIndex].setFontColor(Color.cyan);
		}
	}

	// データをセットします(転職).
	public void SetClassChangeData(UnitData unitData, 
								   int classId, 
								   bool canFlg, 
								   string needLevel, 
								   bool okLevelFlg, 
								   string itemName, 
								   bool okItemFlg, 
								   string needMoney, 
								   bool okMoneyFlg)
	{
		// Every argument is stored even when unitData is null, so the getters still return it. The
		// unitId field is not touched here, so getUnitId keeps the value from the last
		// SetEvolutionData call.
		this.unitData = unitData;
		this.classId = classId;
		this.needLevel = needLevel;
		this.okLevelFlg = okLevelFlg;
		this.itemName = itemName;
		this.okItemFlg = okItemFlg;
		this.needMoney = needMoney;
		this.okMoneyFlg = okMoneyFlg;
		
		if (unitData != null)
		{
			windowSp.color = Color.white;
			if (windowCollider != null)
			{
				windowCollider.enabled = true;
			}
			// レイヤー取得.
			int layer_8 = LayerMask.NameToLayer("UiLayer");
			// 比較用にユニットデータを複製.
			UnitData dummyData = new UnitData();
			// This second UnitData gets the same unit id but the target class, and it is used only
			// to build the preview sprite.
			dummyData.unitId.Value = unitData.unitId.Value;
			dummyData.classId.Value = classId;
			dummyData.createUnitData();
			
			// 前回生成したオブジェクトは削除.
			if (unitObject != null)
			{
				// Only one preview exists at a time. The previous one is destroyed before a new
				// one is created with this window's object passed as its parent.
				Destroy(unitObject.gameObject);
				unitObject = null;
			}
			// ユニットオブジェクトを生成.
			unitObject = UnitObject.CreateObject(gameObject, dummyData, 0, 0);
			// The preview is placed on the UI layer with sorting order 1 and set at a fixed local
			// spot on the left of the panel, with its HP gauge hidden.
			unitObject.setLayer_2(layer_8);
			unitObject.setSortingOrder(1);
			unitObject.setXY(-80f, 15f);
			unitObject.setHpGaugeDraw(false);
			
			// 元の値を取得.
			ClassMasterData.Data orgData = ClassMasterData.Get(unitData.classId.Value);
			// 変更値を取得.
			ClassMasterData.Data chgData = ClassMasterData.Get(classId);
			
			// 比較用に使う値.
			int diff = 0;
			// 表示用に使う値.
			int value = 0;
			// 色を含むテキスト作成用の色変数.
			Color col = Color.white;
			
			// 名前.
			dicText[TextIndex.NAME].setText(chgData.name);
			// 必要レベル.
			dicText[TextIndex.NEED_LEVEL_VALUE].setText(needLevel);
			// Each requirement value is white when met and FONT_RED when not. The flags are taken
			// from the caller as given and are not recomputed here.
			dicText[TextIndex.NEED_LEVEL_VALUE].setFontColor((okLevelFlg == true) ? Color.white : DefineData.FONT_RED);
			// 必要アイテム名.
			dicText[TextIndex.NEED_ITEM_VALUE].setText(itemName);
			dicText[TextIndex.NEED_ITEM_VALUE].setFontColor((okItemFlg == true) ? Color.white : DefineData.FONT_RED);
			// 必要銀貨.
			dicText[TextIndex.NEED_MONEY_VALUE].setText(needMoney);
			dicText[TextIndex.NEED_MONEY_VALUE].setFontColor((okMoneyFlg == true) ? Color.white : DefineData.FONT_RED);
			
			// 初期値のみ見せる.
			// HP.
			diff = chgData.initParamHpMax - orgData.initParamHpMax;
			// The shown value is the unit's current stat plus the target class's initial value.
			// For example, an HP max of 30 and initParamHpMax of 5 shows 35.
			value = unitData.getParamHpMax() + chgData.initParamHpMax;
			dicText[TextIndex.HP_VALUE].setText(value.ToString());
			// The rank letter comes from the target class's growth table for this stat, not from
			// the unit itself.
			SetChangeRankText(TextIndex.HP_CANGE_RANK, ClassMasterData.Get().getClassGrowRank(chgData.id, ClassMasterData.DEFINE_GROW_PARAM_HP));
			
			// MOVE(初期値).
			diff = chgData.movePower - orgData.movePower;
			// MOVE shows the target class's move power on its own, without adding anything from
			// the unit.
			value = chgData.movePower;
			dicText[TextIndex.MOVE_VALUE].setText(value.ToString());
			
			// ATK.
			diff = chgData.initParamPower - orgData.initParamPower;
			// Each remaining stat follows the HP pattern: the unit's current value plus the target
			// class's initial value, then the class's growth-rank letter.
			value = unitData.getParamPower() + chgData.initParamPower;
			dicText[TextIndex.ATK_VALUE].setText(value.ToString());
			SetChangeRankText(TextIndex.ATK_CANGE_RANK, ClassMasterData.Get().getClassGrowRank(chgData.id, ClassMasterData.DEFINE_GROW_PARAM_POWER));
			
			// MAG.
			diff = chgData.initParamMagic - orgData.initParamMagic;
			value = unitData.getParamMagic() + chgData.initParamMagic;
			dicText[TextIndex.MAG_VALUE].setText(value.ToString());
			SetChangeRankText(TextIndex.MAG_CANGE_RANK, ClassMasterData.Get().getClassGrowRank(chgData.id, ClassMasterData.DEFINE_GROW_PARAM_MAGIC));
			
			// TEC.
			diff = chgData.initParamTechnique - orgData.initParamTechnique;
			value = unitData.getParamTechnique() + chgData.initParamTechnique;
			dicText[TextIndex.TEC_VALUE].setText(value.ToString());
			SetChangeRankText(TextIndex.TEC_CANGE_RANK, ClassMasterData.Get().getClassGrowRank(chgData.id, ClassMasterData.DEFINE_GROW_PARAM_TECHNIQUE));
			
			// SPD.
			diff = chgData.initParamSpeed - orgData.initParamSpeed;
			value = unitData.getParamSpeed() + chgData.initParamSpeed;
			dicText[TextIndex.SPD_VALUE].setText(value.ToString());
			SetChangeRankText(TextIndex.SPD_CANGE_RANK, ClassMasterData.Get().getClassGrowRank(chgData.id, ClassMasterData.DEFINE_GROW_PARAM_SPEED));
			
			// LUCK.
			diff = chgData.initParamLuck - orgData.initParamLuck;
			value = unitData.getParamLuck() + chgData.initParamLuck;
			dicText[TextIndex.LUCK_VALUE].setText(value.ToString());
			SetChangeRankText(TextIndex.LUCK_CANGE_RANK, ClassMasterData.Get().getClassGrowRank(chgData.id, ClassMasterData.DEFINE_GROW_PARAM_LUCK));
			
			// DEF.
			diff = chgData.initParamDefense - orgData.initParamDefense;
			value = unitData.getParamDefense() + chgData.initParamDefense;
			dicText[TextIndex.DEF_VALUE].setText(value.ToString());
			SetChangeRankText(TextIndex.DEF_CANGE_RANK, ClassMasterData.Get().getClassGrowRank(chgData.id, ClassMasterData.DEFINE_GROW_PARAM_DEFNSE));
			
			// MIND.
			diff = chgData.initParamMagicDefense - orgData.initParamMagicDefense;
			value = unitData.getParamMagicDefense() + chgData.initParamMagicDefense;
			dicText[TextIndex.MIND_VALUE].setText(value.ToString());
			SetChangeRankText(TextIndex.MIND_CANGE_RANK, ClassMasterData.Get().getClassGrowRank(chgData.id, ClassMasterData.DEFINE_GROW_PARAM_MAGIC_DEFENSE));
			
			// CHARM.
			diff = chgData.initParamCharm - orgData.initParamCharm;
			value = unitData.getParamCharm() + chgData.initParamCharm;
			dicText[TextIndex.CHARM_VALUE].setText(value.ToString());
			SetChangeRankText(TextIndex.CHARM_CANGE_RANK, ClassMasterData.Get().getClassGrowRank(chgData.id, ClassMasterData.DEFINE_GROW_PARAM_CHARM));
		}
		else
		{
			// ユニットオブジェクトを消す.
			if (unitObject != null)
			{
				Destroy(unitObject.gameObject);
				unitObject = null;
			}
			// Without a unit the window is greyed out and its collider is disabled. Labels keep
			// their old text, but they stay hidden because FinishState(OPEN) shows them only when
			// a unit is set.
			windowSp.color = Color.gray;
			if (windowCollider != null)
			{
				windowCollider.enabled = false;
			}
		}
		
		// 変更ボタン文言.
		if (changeButton != null)
		{
			dicText[TextIndex.BUTTON_LABEL].setText("転職");
			// canFlg changes only the button's colour here. The collider is disabled whatever
			// canFlg is.
			changeButton.color = canFlg == true ? Color.white : Color.gray;
			// タッチは後で有効にします.
			changeButton.collider2D.enabled = false;
		}
		else
		{
			// With no button, the button label is blanked so that no caption is left without a
			// button.
			dicText[TextIndex.BUTTON_LABEL].setText(string.Empty);
		}
	}
	
	// データをセットします(進化).
	public void SetEvolutionData(UnitData unitData, 
								 int unitId,
								 bool canFlg, 
								 string needLevel, 
								 bool okLevelFlg, 
								 string itemName, 
								 bool okItemFlg, 
								 string needMoney, 
								 bool okMoneyFlg)
	{
		// The classId field is not updated here, so getClassId keeps the value from the last
		// SetClassChangeData call.
		this.unitData = unitData;
		this.unitId = unitId;
		this.needLevel = needLevel;
		this.okLevelFlg = okLevelFlg;
		this.itemName = itemName;
		this.okItemFlg = okItemFlg;
		this.needMoney = needMoney;
		this.okMoneyFlg = okMoneyFlg;
		
		if (unitData != null)
		{
			windowSp.color = Color.white;
			if (windowCollider != null)
			{
				windowCollider.enabled = true;
			}
			// ユニットマスタデータを取得.
			bool flg = (unitData.unitId.Value == unitId);
			UnitMasterData.Data unitMasterData = UnitMasterData.Get(unitId);
			// レイヤー取得.
			int layer_8 = LayerMask.NameToLayer("UiLayer");
			// 比較用にユニットデータを複製.
			UnitData dummyData;
			if (flg == false)
			{
				// The evolved form is built from the target unit id and the class that the target
				// unit's master data lists.
				dummyData = new UnitData();
				dummyData.unitId.Value = unitId;
				dummyData.classId.Value = unitMasterData.classId;
				dummyData.createUnitData();
			}
			else
			{
				dummyData = unitData;
			}
			
			// 前回生成したオブジェクトは削除.
			if (unitObject != null)
			{
				Destroy(unitObject.gameObject);
				unitObject = null;
			}
			// ユニットオブジェクトを生成.
			unitObject = UnitObject.CreateObject(gameObject, dummyData, 0, 0);
			unitObject.setLayer_2(layer_8);
			unitObject.setSortingOrder(1);
			unitObject.setXY(-80f, 15f);
			unitObject.setHpGaugeDraw(false);
			
			// 変更値を取得.
			ClassMasterData.Data chgData = ClassMasterData.Get(dummyData.classId.Value);
			
			// 比較用に使う値.
			int diff;
			// 表示用に使う値.
			int value;
			
			// 名前.
			dicText[TextIndex.NAME].setText(chgData.name);
			// 必要レベル.
			dicText[TextIndex.NEED_LEVEL_VALUE].setText(needLevel);
			// Requirement colouring works the same as in SetClassChangeData: white when the
			// caller's flag is true, FONT_RED otherwise.
			dicText[TextIndex.NEED_LEVEL_VALUE].setFontColor((okLevelFlg == true) ? Color.white : DefineData.FONT_RED);
			// 必要アイテム名.
			dicText[TextIndex.NEED_ITEM_VALUE].setText(itemName);
			dicText[TextIndex.NEED_ITEM_VALUE].setFontColor((okItemFlg == true) ? Color.white : DefineData.FONT_RED);
			// 必要銀貨.
			dicText[TextIndex.NEED_MONEY_VALUE].setText(needMoney);
			dicText[TextIndex.NEED_MONEY_VALUE].setFontColor((okMoneyFlg == true) ? Color.white : DefineData.FONT_RED);
			
			// HP.
			diff = flg == false ? dummyData.getParamHpMax() - unitData.getParamHpMax() : 0;
			// HP adds the class's initial HP to the evolved form's HP max, so 28 plus 4 shows 32.
			// The stats below show the evolved form's own values without that addition.
			value = dummyData.getParamHpMax() + chgData.initParamHpMax;
			dicText[TextIndex.HP_VALUE].setText(value.ToString());
			// Ranks here are looked up by the evolved form's class id, which is the current class
			// when flg is true.
			SetChangeRankText(TextIndex.HP_CANGE_RANK, ClassMasterData.Get().getClassGrowRank(dummyData.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_HP));
			
			// MOVE.
			dicText[TextIndex.MOVE_VALUE].setText(dummyData.GetClassMasterData().movePower.ToString());
			diff = flg == false ? dummyData.GetClassMasterData().movePower - unitData.GetClassMasterData().movePower : 0;
			
			// ATK.
			dicText[TextIndex.ATK_VALUE].setText(dummyData.getParamPower().ToString());
			diff = flg == false ? dummyData.getParamPower() - unitData.getParamPower() : 0;
			SetChangeRankText(TextIndex.ATK_CANGE_RANK, 
							  					 ClassMasterData.Get().getClassGrowRank(dummyData.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_POWER));
			
			// MAG.
			dicText[TextIndex.MAG_VALUE].setText(dummyData.getParamMagic().ToString());
			diff = flg == false ? dummyData.getParamMagic() - unitData.getParamMagic() : 0;
			SetChangeRankText(TextIndex.MAG_CANGE_RANK, 
							  					 ClassMasterData.Get().getClassGrowRank(dummyData.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_MAGIC));
			
			// TEC.
			dicText[TextIndex.TEC_VALUE].setText(dummyData.getParamTechnique().ToString());
			diff = flg == false ? dummyData.getParamTechnique() - unitData.getParamTechnique() : 0;
			SetChangeRankText(TextIndex.TEC_CANGE_RANK, 
							  					 ClassMasterData.Get().getClassGrowRank(dummyData.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_TECHNIQUE));
			
			// SPD.
			dicText[TextIndex.SPD_VALUE].setText(dummyData.getParamSpeed().ToString());
			diff = flg == false ? dummyData.getParamSpeed() - unitData.getParamSpeed() : 0;
			SetChangeRankText(TextIndex.SPD_CANGE_RANK, 
							  					 ClassMasterData.Get().getClassGrowRank(dummyData.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_SPEED));
			
			// LUCK.
			dicText[TextIndex.LUCK_VALUE].setText(dummyData.getParamLuck().ToString());
			diff = flg == false ? dummyData.getParamLuck() - unitData.getParamLuck() : 0;
			SetChangeRankText(TextIndex.LUCK_CANGE_RANK, 
							  					 ClassMasterData.Get().getClassGrowRank(dummyData.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_LUCK));
			
			// DEF.
			dicText[TextIndex.DEF_VALUE].setText(dummyData.getParamDefense().ToString());
			diff = flg == false ? dummyData.getParamDefense() - unitData.getParamDefense() : 0;
			SetChangeRankText(TextIndex.DEF_CANGE_RANK, 
							  					 ClassMasterData.Get().getClassGrowRank(dummyData.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_DEFNSE));
			
			// MIND.
			dicText[TextIndex.MIND_VALUE].setText(dummyData.getParamMagicDefense().ToString());
			diff = flg == false ? dummyData.getParamMagicDefense() - unitData.getParamMagicDefense() : 0;
			SetChangeRankText(TextIndex.MIND_CANGE_RANK, 
							  					 ClassMasterData.Get().getClassGrowRank(dummyData.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_MAGIC_DEFENSE));
			
			// CHARM.
			dicText[TextIndex.CHARM_VALUE].setText(dummyData.getParamCharm().ToString());
			diff = flg == false ? dummyData.getParamCharm() - unitData.getParamCharm() : 0;
			SetChangeRankText(TextIndex.CHARM_CANGE_RANK, 
							  					 ClassMasterData.Get().getClassGrowRank(dummyData.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_CHARM));
		}
		else
		{
			// ユニットオブジェクトを消す.
			if (unitObject != null)
			{
				Destroy(unitObject.gameObject);
				unitObject = null;
			}
			// A null unit greys the window and disables its collider, the same as in
			// SetClassChangeData.
			windowSp.color = Color.gray;
			if (windowCollider != null)
			{
				windowCollider.enabled = false;
			}
		}

		// 変更ボタン文言.
		if (changeButton != null)
		{
			dicText[TextIndex.BUTTON_LABEL].setText("進化");
			// The button caption differs from the class-change path, while colour and collider
			// handling are the same.
			changeButton.color = canFlg == true ? Color.white : Color.gray;
			// タッチは後で有効にします.
			changeButton.collider2D.enabled = false;
		}
		else
		{
			dicText[TextIndex.BUTTON_LABEL].setText(string.Empty);
		}
	}
	
	// テキストアクティブ.
	public void SetTextActive(bool active)
	{
		// Toggles every label that CreateText built. StartState passes false for OPEN and CLOSE,
		// and FinishState(OPEN) passes whether a unit is set.
		foreach (NGUILabel label in dicText.Values)
		{
			label.gameObject.SetActive(active);
		}
	}
	
	// ウィンドウオブジェクト取得.
	public GameObject GetWindowObj()
	{
		// Requires Init to have run, since windowSp is assigned only there.
		return windowSp.gameObject;
	}
	
	// ボタンオブジェクト取得.
	public GameObject GetButtonObj()
	{
		// Returns null when the window has no ButtonSp child, so callers must check before using
		// the result.
		return (changeButton != null) ? changeButton.gameObject : null;
	}
	
	// 開く.
	public void Open()
	{
		// Can be called from any state. FinishState for the previous state runs first, and from
		// CLOSE that destroys the current preview.
		SetState(State.OPEN);
	}
	
	// 閉じる.
	public void Close()
	{
		// Close slides the window out and then hides it. If the window is already hidden, it
		// does nothing.
		if (state == State.NONE)
		{
			return;
		}
		// Called from OPEN, this shows the labels briefly through FinishState and hides them again
		// at once, then slides out from the current position.
		SetState(State.CLOSE);
	}
	
	// ユニットデータを取得.
	public UnitData getUnitData()
	{
		// Returns whatever the last data setter stored, which is null while the window is greyed
		// out.
		return unitData;
	}
	
	// クラスIDを取得.
	public int getClassId()
	{
		// Only SetClassChangeData writes this value.
		return classId;
	}
	
	// ユニットIDを取得.
	public int getUnitId()
	{
		// Only SetEvolutionData writes this value.
		return unitId;
	}
	
	// 必要レベルを取得.
	public string getNeedLevel()
	{
		// Returns the string exactly as the caller passed it, which is also the text shown in the
		// level label.
		return needLevel;
	}
	
	// 必要レベルを満たしているか.
	public bool getOkLevelFlg()
	{
		// This is the caller's flag as given; this class does not check it against the unit.
		return okLevelFlg;
	}
	
	// 必要アイテムを取得.
	public string getItemName()
	{
		return itemName;
	}
	
	// 必要アイテムを満たしているか.
	public bool getOkItemFlg()
	{
		return okItemFlg;
	}
	
	// 必要ゴールドを取得.
	public string getNeedMoney()
	{
		return needMoney;
	}
	
	// 必要ゴールドを満たしているか.
	public bool getOkMoneyFlg()
	{
		return okMoneyFlg;
	}
}
