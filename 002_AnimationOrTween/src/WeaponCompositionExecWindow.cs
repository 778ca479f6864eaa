/*
 * Drives a slide-in confirmation panel for combining a weapon. SetData fills the labels from a
 * composition record and master data, counts the player's stored materials, checks the player's
 * money, and decides whether the execute and gold buttons can be used. Init must run first,
 * because it finds the child buttons and icons, builds every label through CreateText and hooks
 * the click handlers. Open and Close move a small state machine (NONE, OPEN, WAIT, CLOSE) that
 * Update advances when each tween timer expires; the colliders are turned on when OPEN ends and
 * turned off when CLOSE starts. Results reach the caller through EventListner, and the execute
 * callback is delayed until the close tween has ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponCompositionExecWindow : MonoBehaviour
{
	//=========================================================================
	// 定数.
	//=========================================================================
	// 金塊列.
	private const string	BUTTON_GOLD_USE				= "使う";
	/// <summary>
	/// Gold button caption while useGoldFlg is false; OnEventGold swaps between this and
	/// BUTTON_GOLD_USE each time the button is pressed.
	/// </summary>
	private const string	BUTTON_GOLD_NONE_USE		= "使わない";

	//=========================================================================
	// 変数.
	//=========================================================================
	private static readonly Vector3 OUT_POS = Vector3.right * 700;
	/// <summary>
	/// The panel tweens between IN_POS (its resting local position) and OUT_POS, which is 700 units
	/// to the right, off screen; Init and each OPEN start place it at OUT_POS first.
	/// </summary>
	private static readonly Vector3 IN_POS = Vector3.zero;

	/// <summary>
	/// Icon of the weapon to be produced, set from its master data in SetData.
	/// </summary>
	private UI2DSprite							weaponIconSp;
	/// <summary>
	/// Five material icon slots, filled in Init in the order of the children
	/// MatIconSp1..MatIconSp5, so list index 0 is material 1; the frame list below is filled in the
	/// same order.
	/// </summary>
	private List<UI2DSprite>					matIconSpList					= new List<UI2DSprite>();
	private List<UI2DSprite>					matIconFrameSpList				= new List<UI2DSprite>();

	/// <summary>
	/// Button objects found by name in Init; their colliders are switched on and off to allow or
	/// block clicks, and their UI2DSprite colors are greyed out when the action is unavailable.
	/// </summary>
	private GameObject							buttonExec						= null;
	private GameObject							buttonExecEffect				= null;
	private GameObject							buttonBack						= null;
	private GameObject							buttonGold						= null;
	private GameObject							buttonGoldEffect				= null;
	private UILabel								buttonGoldLabel					= null;

	/// <summary>
	/// Every label created by CreateText, keyed by TextIndex so SetData, SetMatData, SetPriceText
	/// and OnEventGold can update the text and color later.
	/// </summary>
	private Dictionary<TextIndex, NGUILabel>	dicText							= new Dictionary<TextIndex, NGUILabel>();

	/// <summary>
	/// Current panel state. Open only acts in NONE and Close only in WAIT, so repeated calls during
	/// a tween are ignored.
	/// </summary>
	private State								state							= State.NONE;
	private EventListner						listner							= null;
	/// <summary>
	/// Timer for the running OPEN or CLOSE tween; Update polls it. It is null until the first OPEN
	/// starts, and Update only reads it in OPEN and CLOSE.
	/// </summary>
	private WaitTimeObject						waitTime						= null;

	/// <summary>
	/// True only when every required material is owned in sufficient number and the price can be
	/// paid. SetData resets it to true, and each check then ANDs its result in.
	/// </summary>
	private bool								execFlg							= false;
	private WeaponCompMasterData.Data			compData						= null;
	/// <summary>
	/// Set when the record's success rate is exactly 100, so buying the gold guarantee is pointless
	/// and the gold button is greyed out and disabled.
	/// </summary>
	private bool								successRateMaxFlg				= false;
	/// <summary>
	/// Whether the player chose to spend one extra gold piece for a 100% rate; it is passed to the
	/// listener on execute and changes the price check in SetPriceText.
	/// </summary>
	private bool								useGoldFlg						= false;
	/// <summary>
	/// Extra seconds before the next open or close tween starts. OPEN resets it to 0, and the
	/// execute and back handlers set it to 0.1 just before closing.
	/// </summary>
	private float								delay							= 0.0f;

	//=============================================================
	// 列挙体.
	//=============================================================
	private enum State
	{
		/// <summary>
		/// Hidden or idle: the panel is off screen and waiting for Open.
		/// </summary>
		NONE,
		/// <summary>
		/// Slide-in tween running; Update moves to WAIT once waitTime expires.
		/// </summary>
		OPEN,
		/// <summary>
		/// Fully shown and interactive; only button handlers leave this state, through Close.
		/// </summary>
		WAIT,
		/// <summary>
		/// Slide-out tween running; Update returns to NONE once waitTime expires.
		/// </summary>
		CLOSE,
	};

	/// <summary>
	/// Keys for dicText. SetMatData computes keys by adding a slot index to MAT_1_NAME, MAT_1_HAS
	/// and MAT_1_NEED, so each group of five material entries must stay consecutive and in slot
	/// order.
	/// </summary>
	private enum TextIndex
	{
		WEAPON_NAME,
		WEAPON_TYPE,
		RARE,
		RARE_VALUE,
		LV_LIMIT,
		LV_LIMIT_VALUE,
		USE_NUM,
		USE_NUM_VALUE,
		ATK,
		ATK_VALUE,
		HIT,
		HIT_VALUE,
		CRT,
		CRT_VALUE,
		RANGE,
		RANGE_VALUE,
		SKILL_NAME_1,
		SKILL_DETAIL_1,
		SKILL_NAME_2,
		SKILL_DETAIL_2,
		SKILL_NAME_3,
		SKILL_DETAIL_3,
		SKILL_NAME_4,
		SKILL_DETAIL_4,
		NEED_ITEM_NAME,
		HAS,						// 持ってる数.
		NEED,						// 必要数.
		/// <summary>
		/// MAT_1_NAME + 2 gives MAT_3_NAME; inserting another member inside any MAT_n group would
		/// shift those computed keys onto the wrong labels.
		/// </summary>
		MAT_1_NAME,
		MAT_2_NAME,
		MAT_3_NAME,
		MAT_4_NAME,
		MAT_5_NAME,
		MAT_1_HAS,
		MAT_2_HAS,
		MAT_3_HAS,
		MAT_4_HAS,
		MAT_5_HAS,
		MAT_1_NEED,
		MAT_2_NEED,
		MAT_3_NEED,
		MAT_4_NEED,
		MAT_5_NEED,
		SUCCESS_RATE,				// 成功確率.
		SUCCESS_RATE_VALUE,
		SUCCESS_RATE_MESSAGE,		// 「金塊〜.」.
		PRICE,
		PRICE_VALUE,
	};

	//=============================================================
	// デリゲート.
	//=============================================================
	public interface EventListner
	{
		/// <summary>
		/// Called after the close tween has had time to finish, with the record shown and the gold
		/// choice. The caller carries out the combination itself.
		/// </summary>
		void OnEventCompositionExecWindowExec(WeaponCompMasterData.Data compData, bool useGoldFlg);	// 強化実行ボタンを押された.
		/// <summary>
		/// Called at once when the back button is pressed in WAIT, while the panel is still sliding
		/// out.
		/// </summary>
		void OnEventCompositionExecWindowClose();													// 終了ボタンを押された(ダイアログ閉じる).
	}

	//=============================================================
	// 初期化.
	//=============================================================
	public void Init(EventListner listner)
	{
		// Stored for the button handlers. The execute and back handlers call it without a null
		// check, so a listener must be supplied before the panel is opened.
		this.listner = listner;

		Transform	findTransform	= null;

		findTransform	= transform;

		// ボタン.
		buttonExec				= findTransform.FindChild("ButtonExec").gameObject;
		buttonBack				= findTransform.FindChild("ButtonBack").gameObject;
		buttonGold				= findTransform.FindChild("ButtonGold").gameObject;

		buttonExecEffect		= buttonExec.transform.FindChild("NGUIButtonEffect").gameObject;
		buttonGoldEffect		= buttonGold.transform.FindChild("NGUIButtonEffect").gameObject;

		buttonGoldLabel			= buttonGold.transform.FindChild("Label").gameObject.GetComponent<UILabel>();

		// アイコン.
		findTransform			= transform.FindChild("Icons");
		weaponIconSp			= findTransform.FindChild("WeaponIconSp").gameObject.GetComponent<UI2DSprite>();

		// The count of 5 matches the five material fields of the composition record and the
		// MAT_1..MAT_5 labels; the prefab must contain children numbered 1 to 5 or FindChild
		// returns null and this fails.
		for(int i = 0; i < 5; i++)
		{
			UI2DSprite	sp		= findTransform.FindChild("MatIconSp" + (i + 1)).gameObject.GetComponent<UI2DSprite>();
			UI2DSprite	spFrame	= findTransform.FindChild("MatIconFrameSp" + (i + 1)).gameObject.GetComponent<UI2DSprite>();

			matIconSpList.Add(sp);
			matIconFrameSpList.Add(spFrame);

			// Gives each icon a collider the size of its sprite so it can receive the click
			// handler registered below; the sprites have no collider of their own in this code.
			BoxCollider	boxCollider	= sp.gameObject.AddComponent<BoxCollider>();
			boxCollider.size		= new Vector2(sp.width, sp.height);
		}

		// イベント登録.
		UIEventListener.Get(buttonExec).onClick					= OnEventExec;
		UIEventListener.Get(buttonBack).onClick					= OnEventBack;
		UIEventListener.Get(buttonGold).onClick					= OnEventGold;
		// Each handler is bound to a fixed slot and reads that slot's type and id from compData
		// when clicked, so SetData must have been called before any icon is clicked.
		UIEventListener.Get(matIconSpList[0].gameObject).onClick	= OnEventMatIcon1;
		UIEventListener.Get(matIconSpList[1].gameObject).onClick	= OnEventMatIcon2;
		UIEventListener.Get(matIconSpList[2].gameObject).onClick	= OnEventMatIcon3;
		UIEventListener.Get(matIconSpList[3].gameObject).onClick	= OnEventMatIcon4;
		UIEventListener.Get(matIconSpList[4].gameObject).onClick	= OnEventMatIcon5;

		// Builds every label once. SetData later only changes text and color, and it assumes all
		// TextIndex keys are present.
		CreateText();

		// 画面外配置（入り待ちの位置）に移動させておく.
		transform.localPosition	= OUT_POS;
		// NONE is the only state from which Open starts the slide-in.
		state					= State.NONE;
	}

	//=============================================================
	// フレーム更新.
	//=============================================================
	private void Update()
	{
		// NONE and WAIT do nothing per frame; only the two tween states poll their timer.
		switch(state)
		{
			// オープン.
			case State.OPEN:
				// When the slide-in time has passed, moving to WAIT runs FinishState for OPEN,
				// which enables the buttons and icons.
				if(waitTime.checkWaitTime() == true)
				{
					SetState(State.WAIT);
				}
				break;

			// メイン.
			case State.WAIT:
				break;

			// クローズ.
			case State.CLOSE:
				// When the slide-out time has passed, the panel returns to NONE so Open can show
				// it again.
				if(waitTime.checkWaitTime() == true)
				{
					SetState(State.NONE);
				}
				break;
		}
	}

	//=============================================================
	// 状態切り替え.
	//=============================================================
	private void SetState(State nextState)
	{
		// The old state's exit step runs while state still holds the old value, and the new
		// state's entry step runs after the assignment; swapping these lines would run the wrong
		// branches.
		FinishState(nextState);

		state		= nextState;

		StartState();
	}

	//=============================================================
	// 現在の状態が終了時処理.
	//=============================================================
	private void FinishState(State nextState)
	{
		// Only leaving OPEN has work to do: the panel becomes clickable only after it has fully
		// slid in. Leaving WAIT or CLOSE does nothing here.
		switch(state)
		{
			// オープン.
			case State.OPEN:
				// SetButtonEventEnable still keeps execute off when execFlg is false, and gold off
				// when the rate is already 100.
				SetMatIconEventEnable(true);
				SetButtonEventEnable(true);
				break;

			// メイン.
			case State.WAIT:
				break;
		}
	}

	//=============================================================
	// 新しい状態の開始時処理.
	//=============================================================
	private void StartState()
	{
		switch(state)
		{
			// オープン.
			case State.OPEN:
				// Open always slides in without a delay, whatever delay was left by the last
				// execute or back press.
				delay					= 0.0f;

				// The object is activated here and moved to OUT_POS before the tween, so the
				// slide-in starts off screen even if the object was inactive or moved.
				gameObject.SetActive(true);
				transform.localPosition	= OUT_POS;

				MyTween.Add(gameObject, 0.3f, delay)
					   .Move(IN_POS);

				// The timer equals the tween's duration plus its delay, so Update reaches WAIT
				// just as the movement ends.
				waitTime				= WaitTimeObject.startTime(0.3f + delay);
				break;

			// メイン.
			case State.WAIT:
				break;

			// クローズ.
			case State.CLOSE:
				// Clicks are blocked for the whole slide-out, so a second execute or back press
				// cannot reach the listener again.
				SetMatIconEventEnable(false);
				SetButtonEventEnable(false);

				// Uses the back-in easing on the way out. With delay 0.1 from the execute or back
				// handler, the panel starts moving after 0.1 s and arrives after 0.4 s.
				MyTween.Add(gameObject, 0.3f, delay)
					   .Move(OUT_POS, MyTween.EaseBackIn);

				// For the execute path this is 0.4 s, the same wait OnEventExec uses before it
				// notifies the listener.
				waitTime				= WaitTimeObject.startTime(0.3f + delay);
				break;
		}
	}

	//=============================================================
	// テキスト作成.
	//=============================================================
	private void CreateText()
	{
		NGUILabel	label	= null;
		int			depth	= 0;

		// Base value passed to CreateObject; label rows add 0, 1 or 2 to it, while every label
		// then gets setDepth(110).
		depth = 3;

		// Clearing first means a second call does not make Dictionary.Add throw on keys that are
		// already present.
		dicText.Clear();

		// 左側.

		// 武器名.
		label = NGUILabel.CreateObject(gameObject, string.Empty, -190.0f, 397.0f, depth + 0);
		// Each label follows the same pattern: create at a local position, set font size, white
		// text with black outline, width and height, then store it under its key. Labels created
		// with string.Empty are value fields that SetData fills in.
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(200);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_NAME, label);

		// 鉄器、金属製、弓矢、知性の宝玉.
		label = NGUILabel.CreateObject(gameObject, string.Empty, -236.0f, 330.0f, depth + 2);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_TYPE, label);

		// ランク.
		label = NGUILabel.CreateObject(gameObject, "スキル", -180.0f, 364.0f, depth + 0);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.RARE, label);

		// ●,5.
		label = NGUILabel.CreateObject(gameObject, string.Empty, -60.0f, 364.0f, depth + 2);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.RARE_VALUE, label);

		// 装備LV.
		label = NGUILabel.CreateObject(gameObject, string.Empty, 120.0f, 397.0f, depth + 0);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.LV_LIMIT, label);

		// 制限なし/Lv10以上/.
		label = NGUILabel.CreateObject(gameObject, string.Empty, 230.0f, 397.0f, depth + 2);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(24);
		label.setDepth(110);
		dicText.Add(TextIndex.LV_LIMIT_VALUE, label);

		// 耐久度.
		label = NGUILabel.CreateObject(gameObject, "耐久度", -180.0f, 338.0f, depth + 0);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.USE_NUM, label);

		// 数字.
		label = NGUILabel.CreateObject(gameObject, string.Empty, -60.0f, 338.0f, depth + 2);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.USE_NUM_VALUE, label);

		// ステータス補正.
		// 攻撃.
		label = NGUILabel.CreateObject(gameObject, "攻撃", 20.0f, 364.0f, depth + 0);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.ATK, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty,  135.0f, 364.0f, depth + 1);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.ATK_VALUE, label);

		// 命中.
		label = NGUILabel.CreateObject(gameObject, "命中", 20.0f, 338.0f, depth + 0);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.HIT, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 135.0f, 338.0f, depth + 1);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(20);
		label.setDepth(110);
		dicText.Add(TextIndex.HIT_VALUE, label);

		// 会心.
		label = NGUILabel.CreateObject(gameObject, "会心", 155.0f, 364.0f, depth + 0);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.CRT, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 265.0f, 364.0f, depth + 1);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.CRT_VALUE, label);

		// 範囲.
		label = NGUILabel.CreateObject(gameObject, "範囲", 155.0f, 338.0f, depth + 0);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.RANGE, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 265.0f, 338.0f, depth + 1);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.RANGE_VALUE, label);

		// スキル説明.
		label = NGUILabel.CreateObject(gameObject, string.Empty, -270.0f, 300.0f, depth + 0);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.SKILL_NAME_1, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, -260.0f, 280.0f, depth + 0);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(540);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.SKILL_DETAIL_1, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, -270.0f, 256.0f, depth + 0);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(25);
		label.setDepth(110);
		dicText.Add(TextIndex.SKILL_NAME_2, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, -260.0f, 236.0f, depth + 0);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(540);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.SKILL_DETAIL_2, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, -270.0f, 212.0f, depth + 0);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(25);
		label.setDepth(110);
		dicText.Add(TextIndex.SKILL_NAME_3, label);
		
		label = NGUILabel.CreateObject(gameObject, string.Empty, -260.0f, 192.0f, depth + 0);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(540);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.SKILL_DETAIL_3, label);
		
		label = NGUILabel.CreateObject(gameObject, string.Empty, -270.0f, 168.0f, depth + 0);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(25);
		label.setDepth(110);
		dicText.Add(TextIndex.SKILL_NAME_4, label);
		
		label = NGUILabel.CreateObject(gameObject, string.Empty, -260.0f, 148.0f, depth + 0);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(540);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.SKILL_DETAIL_4, label);

		// 必要素材.
		label = NGUILabel.CreateObject(gameObject, "必要素材", -220.0f, 100.0f, depth + 0);
		label.setFontSize(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.NEED_ITEM_NAME, label);

		label = NGUILabel.CreateObject(gameObject, "所持数", 160.0f, 100.0f, depth + 1);
		label.setFontSize(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.HAS, label);

		label = NGUILabel.CreateObject(gameObject, "/必要数", 162.0f, 100.0f, depth + 0);
		label.setFontSize(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.NEED, label);

		// 1個目.
		label = NGUILabel.CreateObject(gameObject, string.Empty, -160.0f, 62.0f, depth + 0);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(260);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_1_NAME, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 160.0f, 62.0f, depth + 1);
		label.setFontSize(22);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(60);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_1_HAS, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 162.0f, 60.0f, depth + 0);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(180);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_1_NEED, label);

		// 2個目.
		label = NGUILabel.CreateObject(gameObject, string.Empty, -160.0f, -2.0f, depth + 0);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(260);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_2_NAME, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 160.0f, -2.0f, depth + 1);
		label.setFontSize(22);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(60);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_2_HAS, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 162.0f, -4.0f, depth + 0);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(180);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_2_NEED, label);

		// 3個目.
		label = NGUILabel.CreateObject(gameObject, string.Empty, -160.0f, -62.0f, depth + 0);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(260);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_3_NAME, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 160.0f, -62.0f, depth + 1);
		label.setFontSize(22);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(60);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_3_HAS, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 162.0f, -64.0f, depth + 0);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(180);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_3_NEED, label);

		// 4個目.
		label = NGUILabel.CreateObject(gameObject, string.Empty, -160.0f, -122.0f, depth + 0);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(260);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_4_NAME, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 160.0f, -122.0f, depth + 1);
		label.setFontSize(22);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(60);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_4_HAS, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 162.0f, -124.0f, depth + 0);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(180);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_4_NEED, label);

		// 5個目.
		label = NGUILabel.CreateObject(gameObject, string.Empty, -160.0f, -182.0f, depth + 0);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(260);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_5_NAME, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 160.0f, -182.0f, depth + 1);
		label.setFontSize(22);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(60);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_5_HAS, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 162.0f, -184.0f, depth + 0);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(180);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.MAT_5_NEED, label);

		// 成功確率.
		label = NGUILabel.CreateObject(gameObject, "成功確率", -220.0f, -250.0f, depth + 0);
		label.setFontSize(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.SUCCESS_RATE, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 20.0f, -250.0f, depth + 1);
		label.setFontSize(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.SUCCESS_RATE_VALUE, label);

		// Fixed yellow hint line; its text does not change, even when the rate is already 100 and
		// the gold button is disabled.
		label = NGUILabel.CreateObject(gameObject, "※金塊を1個使用する事で成功確率を100％にできます", 0.0f, -290.0f, depth + 2);
		label.setFontSize(16);
		label.setFontColor(Color.yellow);
		label.setEffectOutline(Color.black);
		label.setWidth(500);
		label.setHeight(20);
		label.setDepth(110);
		dicText.Add(TextIndex.SUCCESS_RATE_MESSAGE, label);

		// 価格.
		label = NGUILabel.CreateObject(gameObject, "制作費", -220.0f, -330.0f, depth + 0);
		label.setFontSize(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.PRICE, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 220.0f, -330.0f, depth + 1);
		label.setFontSize(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(320);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.PRICE_VALUE, label);
	}

	//=============================================================
	// ボタンイベント有効無効切り替え.
	//=============================================================
	private void SetButtonEventEnable(bool enable)
	{
		// Execute needs both the general enable and execFlg, back needs only the enable, and gold
		// needs the enable and a rate below 100. Passing false therefore blocks all three.
		buttonExec.collider.enabled		= enable && execFlg;
		buttonBack.collider.enabled		= enable;
		buttonGold.collider.enabled		= enable && !successRateMaxFlg;
	}

	//=============================================================
	// 必要素材のアイコンイベント有効無効切り替え.
	//=============================================================
	private void SetMatIconEventEnable(bool enable)
	{
		// Turns the detail-window clicks for all five material icons on or off together, including
		// empty slots whose sprite was cleared.
		foreach(UI2DSprite matIconSp in matIconSpList)
		{
			matIconSp.gameObject.collider.enabled	= enable;
		}
	}

	//=============================================================
	// 武器データ設定.
	//=============================================================
	public void SetData(WeaponCompMasterData.Data compData)
	{
		// Kept so the execute callback, the gold toggle and the material icon handlers can read
		// the same record later.
		this.compData						= compData;

		// Each new record starts without gold. The gold button's caption is not reset here; only
		// OnEventGold sets it.
		useGoldFlg							= false;

		// Master data for the weapon this composition produces; its fields feed the icon, the name
		// and stat labels and the skill rows below.
		WeaponMasterData.Data	masterData	= WeaponMasterData.Get(compData.weaponId);

		// 素材武器に対応するアイコンを表示.
		weaponIconSp.sprite2D				= WeaponMasterData.GetIconSprite(masterData.weaponType, masterData.imageId);

		// 各テキスト.
		dicText[TextIndex.WEAPON_NAME].setText(masterData.name);
		// weaponType is used directly as an index into the type name table.
		dicText[TextIndex.WEAPON_TYPE].setText(DefineData.WEAPN_TYPE_NAMES[masterData.weaponType]);
		dicText[TextIndex.RARE_VALUE].setText(ItemMasterData.getSkillString(masterData));
		dicText[TextIndex.LV_LIMIT_VALUE].setText(WeaponMasterData.getWeaponLevel(masterData.equipLv));

		// A positive maximum shows as full durability, e.g. 20 gives "20/20"; 0 or less means
		// unlimited use and shows the infinity sign.
		if(masterData.maxUseCounter > 0)
		{
			dicText[TextIndex.USE_NUM_VALUE].setText(masterData.maxUseCounter + "/" + masterData.maxUseCounter);
		}
		else
		{
			dicText[TextIndex.USE_NUM_VALUE].setText("∞");
		}
		
		dicText[TextIndex.ATK_VALUE].setText(masterData.attack.ToString());
		dicText[TextIndex.HIT_VALUE].setText(masterData.hitAttack.ToString());
		dicText[TextIndex.CRT_VALUE].setText(masterData.spHit.ToString());
		
		// A fixed range prints one number, e.g. 2; otherwise both ends are shown, e.g. min 1 and
		// max 3 gives "1 ～ 3".
		if(masterData.rangeMin == masterData.rangeMax)
		{
			dicText[TextIndex.RANGE_VALUE].setText(masterData.rangeMin.ToString());
		}
		else
		{
			dicText[TextIndex.RANGE_VALUE].setText(masterData.rangeMin + " ～ " + masterData.rangeMax);
		}

		// スキル説明.
		SkillMasterData.Data	skillMasterData	= default(SkillMasterData.Data);

		// Skill ids of 0 or below mean the slot is empty; it shows the "no skill" text with a
		// blank detail line, so text from a previous weapon does not remain. The same rule repeats
		// for slots 2 to 4.
		if(masterData.skillId_1 > 0)
		{
			skillMasterData = SkillMasterData.Get(masterData.skillId_1);
			dicText[TextIndex.SKILL_NAME_1].setText(skillMasterData.name);
			dicText[TextIndex.SKILL_DETAIL_1].setText(skillMasterData.info);
		}
		else
		{
			dicText[TextIndex.SKILL_NAME_1].setText("スキルなし");
			dicText[TextIndex.SKILL_DETAIL_1].setText(string.Empty);
		}
		
		if(masterData.skillId_2 > 0)
		{
			skillMasterData = SkillMasterData.Get(masterData.skillId_2);
			dicText[TextIndex.SKILL_NAME_2].setText(skillMasterData.name);
			dicText[TextIndex.SKILL_DETAIL_2].setText(skillMasterData.info);
		}
		else
		{
			dicText[TextIndex.SKILL_NAME_2].setText("スキルなし");
			dicText[TextIndex.SKILL_DETAIL_2].setText(string.Empty);
		}

		if(masterData.skillId_3 > 0)
		{
			skillMasterData = SkillMasterData.Get(masterData.skillId_3);
			dicText[TextIndex.SKILL_NAME_3].setText(skillMasterData.name);
			dicText[TextIndex.SKILL_DETAIL_3].setText(skillMasterData.info);
		}
		else
		{
			dicText[TextIndex.SKILL_NAME_3].setText("スキルなし");
			dicText[TextIndex.SKILL_DETAIL_3].setText(string.Empty);
		}

		if(masterData.skillId_4 > 0)
		{
			skillMasterData = SkillMasterData.Get(masterData.skillId_4);
			dicText[TextIndex.SKILL_NAME_4].setText(skillMasterData.name);
			dicText[TextIndex.SKILL_DETAIL_4].setText(skillMasterData.info);
		}
		else
		{
			dicText[TextIndex.SKILL_NAME_4].setText("スキルなし");
			dicText[TextIndex.SKILL_DETAIL_4].setText(string.Empty);
		}

		// 必要素材.
		// 素材の数チェック.
		execFlg = true;

		// SetMatData is called before the && so that all five slots are always filled in. With
		// execFlg on the left, one missing material would skip the later calls and leave their
		// icons and labels showing the previous record.
		execFlg = SetMatData(0, compData.mat1Type, compData.mat1Id, compData.mat1Num) && execFlg;
		execFlg = SetMatData(1, compData.mat2Type, compData.mat2Id, compData.mat2Num) && execFlg;
		execFlg = SetMatData(2, compData.mat3Type, compData.mat3Id, compData.mat3Num) && execFlg;
		execFlg = SetMatData(3, compData.mat4Type, compData.mat4Id, compData.mat4Num) && execFlg;
		execFlg = SetMatData(4, compData.mat5Type, compData.mat5Id, compData.mat5Num) && execFlg;

		// 成功確率.
		dicText[TextIndex.SUCCESS_RATE_VALUE].setText(compData.successRate + "％");

		// 成功確率が100.
		successRateMaxFlg = (compData.successRate == 100);

		// 金塊使用.
		UI2DSprite	sp		= buttonGold.GetComponent<UI2DSprite>();
		// The button is only tinted and its collider set here. When this runs during WAIT the
		// setting takes effect at once; otherwise SetButtonEventEnable applies the same rule when
		// the panel opens.
		sp.color			= (successRateMaxFlg == true) ? Color.gray : Color.white;

		// A record at 100% makes the gold button unclickable immediately, since it would add cost
		// with no gain.
		buttonGold.collider.enabled	= !successRateMaxFlg;

		// 制作費.
		SetPriceText();
	}

	//=============================================================
	// 必要な素材を持っているかのチェック.
	//=============================================================
	private bool SetMatData(int index, int itemType, int itemId, int needNum)
	{
		Sprite	iconSprite		= null;
		Sprite	iconFrameSprite	= null;
		string	name			= string.Empty;
		int		haveNum			= 0;
		bool	returnFlg		= false;

		// Slot index selects the label group, e.g. index 3 gives MAT_4_NAME, MAT_4_HAS and
		// MAT_4_NEED.
		TextIndex	matName		= TextIndex.MAT_1_NAME		+ index;
		TextIndex	matHas		= TextIndex.MAT_1_HAS		+ index;
		TextIndex	matNeed		= TextIndex.MAT_1_NEED		+ index;

		// Type 2 is an item and type 1 a weapon; any other type, including 0, is treated as an
		// empty slot that needs nothing and counts as satisfied.
		if((itemType == 2) ||
		   (itemType == 1))
		{
			if(itemType == 2)				// アイテム.
			{
				ItemMasterData.Data		masterData	= ItemMasterData.Get(itemId);
				iconSprite		= ItemMasterData.GetIconSprite(masterData.imageId);
				iconFrameSprite	= ItemMasterData.GetIconFrameSprite(masterData.rare);
				name			= masterData.name;
			}
			else if(itemType == 1)			// 武器.
			{
				WeaponMasterData.Data	masterData	= WeaponMasterData.Get(itemId);
				iconSprite		= WeaponMasterData.GetIconSprite(masterData.weaponType, masterData.imageId);
				iconFrameSprite	= WeaponMasterData.GetIconFrameSprite(masterData.rare);
				name			= masterData.name;
			}

			// 素材武器に対応するアイコンを表示.
			matIconSpList[index].sprite2D		= iconSprite;
			matIconFrameSpList[index].sprite2D	= iconFrameSprite;

			// Ownership is counted by matching type and id over the stored item list, one per
			// matching entry; the entry's own quantity is not read here.
			List<ItemData> itemDataList = UserLegionData.Get().getStorageItemList();

			foreach(ItemData item in itemDataList)
			{
				if(item.type == itemType && item.id == itemId)
				{
					haveNum++;
				}
			}

			// Example: needNum 3 with two matching entries gives false, and the owned count "2" is
			// drawn in red next to "/3". A needNum of 0 or less is always satisfied.
			returnFlg					= (haveNum >= needNum);

			dicText[matName].setText(name);
			dicText[matHas].setText(haveNum.ToString());
			dicText[matNeed].setText("/" + needNum);

			if(returnFlg == true)
			{
				dicText[matHas].setFontColor(Color.white);
			}
			else
			{
				dicText[matHas].setFontColor(DefineData.FONT_RED);
			}
		}
		else
		{
			// An empty slot must return true so it does not block execution in SetData's AND
			// chain.
			returnFlg						= true;

			// 素材武器に対応するアイコンを削除.
			matIconSpList[index].sprite2D		= iconSprite;
			matIconFrameSpList[index].sprite2D	= iconFrameSprite;

			dicText[matName].setText(string.Empty);
			dicText[matHas].setText(string.Empty);
			dicText[matNeed].setText(string.Empty);
		}

		return returnFlg;
	}

	//=============================================================
	// 価格設定.
	//=============================================================
	private void SetPriceText()
	{
		// Rebuilds the price label and ANDs affordability into execFlg; SetData calls it after the
		// material checks, and OnEventGold calls it after each toggle.
		bool	returnFlg	= false;
		string	text		= string.Empty;

		// priceType 1 compares the price with the hand money returned by getMoneyHand; any other
		// priceType compares with getChargeMoneyHand, and the label names that price in gold
		// pieces.
		if(compData.priceType == 1)		// 銀貨.
		{
			returnFlg		= UserLegionData.Get().getMoneyHand() >= compData.price;

			if(useGoldFlg == true)
			{
				text		= "金塊 1個 銀貨 " + compData.price + "枚";
			}
			else
			{
				text		= "銀貨 " + compData.price + "枚";
			}
		}
		else							// 課金通貨.
		{
			// With gold in use, one extra gold piece is added to the requirement, e.g. price 3
			// needs at least 4 in hand.
			returnFlg		= UserLegionData.Get().getChargeMoneyHand() >= (compData.price + ((useGoldFlg == true) ? 1 : 0));

			if(useGoldFlg == true)
			{
				// The label shows the same total as the check above, e.g. price 3 with gold shows
				// 4 pieces.
				text		= "金塊 " + (compData.price + 1) + "個";
			}
			else
			{
				text		= "金塊 " + compData.price + "個";
			}
		}

		dicText[TextIndex.PRICE_VALUE].setText(text);
		// The price turns red when the player cannot pay, matching how missing materials are
		// marked.
		dicText[TextIndex.PRICE_VALUE].setFontColor((returnFlg == true) ? Color.white : DefineData.FONT_RED);

		// 所持金でも実行可能にする.
		execFlg						= returnFlg && execFlg;

		// 素材と所持金の状態でボタンの色決定.
		UI2DSprite	sp				= buttonExec.GetComponent<UI2DSprite>();
		// The color reflects the combined result of materials and price; the collider is updated
		// on the next line.
		sp.color					= (execFlg == true) ? Color.white : Color.gray;

		// This can only turn the execute collider off, never on; turning it on is left to
		// SetButtonEventEnable when the panel finishes opening.
		buttonExec.collider.enabled	= buttonExec.collider.enabled && execFlg;
	}

	//=============================================================
	// 報酬の詳細ウィンドウを開く.
	//=============================================================
	private IEnumerator OpenRewardItemDetailWindow(int type, int id)
	{
		// 武器.
		if(type == 1)
		{
			// The panel slides out first, and the 0.3 s wait matches its close tween when delay is
			// 0, which OPEN guarantees. If Close ignores the call because the state is not WAIT,
			// the wait and the detail window still follow.
			Close();
			yield return new WaitForSeconds(0.3f);

			// The detail window is created after the panel is off screen; closing it triggers
			// onFinish, which slides this panel back in through Open.
			WeaponDetailWindow weaponDetailWindow = WeaponDetailWindow.CreateObject(true, false);
			weaponDetailWindow.SetData(id, -1);
			weaponDetailWindow.SetStart();
			weaponDetailWindow.SetNoneFadeView();
			// Open only acts in NONE, so reopening works once the close tween has ended and Update
			// has returned the state to NONE.
			weaponDetailWindow.onFinish	+= () =>
			{
				Open();
			};
		}
		// アイテム.
		else if(type == 2)
		{
			// Same sequence as the weapon branch, but for an item. Types other than 1 and 2 (empty
			// slots) do nothing at all.
			Close();
			yield return new WaitForSeconds(0.3f);

			ItemDetailWindow itemDetailWindow = ItemDetailWindow.CreateObject(true, false);
			itemDetailWindow.SetData(id, -1);
			itemDetailWindow.SetStart();
			itemDetailWindow.SetNoneFadeView();
			itemDetailWindow.onFinish	+= () =>
			{
				Open();
			};
		}
	}

	//=============================================================
	// 強化実行ディレイ.
	//=============================================================
	private IEnumerator OnEventCompositionExecWindowExecDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Sends the record and the gold choice that are current when the wait ends, not when the
		// button was pressed.
		listner.OnEventCompositionExecWindowExec(compData, useGoldFlg);
	}

	//=============================================================
	// ウィンドウオープン.
	//=============================================================
	public void Open()
	{
		// Calls made outside NONE are ignored, including during a close tween.
		if(state == State.NONE)
		{
			SetState(State.OPEN);
		}
	}

	//=============================================================
	// ウィンドウクローズ.
	//=============================================================
	public void Close()
	{
		// Closing is only possible from WAIT, so a panel that is still sliding in cannot be
		// closed.
		if(state == State.WAIT)
		{
			SetState(State.CLOSE);
		}
	}

	//=============================================================
	// ボタンイベント：強化実行.
	//=============================================================
	private void OnEventExec(GameObject go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		// The press effect is shown on every click and hidden again after 0.5 s, even if the state
		// check below does nothing.
		buttonExecEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonExecEffect, false, 0.5f));

		if(state == State.WAIT)
		{
			// With a 0.1 s start delay and a 0.3 s tween, the slide-out ends at 0.4 s, which is
			// the wait passed to the coroutine below.
			delay				= 0.1f;
			Close();

			// The listener is called only after the panel has slid away, so any result screen does
			// not overlap the moving panel.
			StartCoroutine(OnEventCompositionExecWindowExecDelay(0.4f));
		}
	}

	//=============================================================
	// ボタンイベント：終了（ダイアログ閉じる）.
	//=============================================================
	private void OnEventBack(GameObject go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}

		// Back is handled only in WAIT. Unlike execute, the listener is told immediately rather
		// than after the tween.
		if(state == State.WAIT)
		{
			delay				= 0.1f;
			Close();

			listner.OnEventCompositionExecWindowClose();
		}
	}

	//=============================================================
	// ボタンイベント：金塊使用.
	//=============================================================
	private void OnEventGold(GameObject go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		buttonGoldEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonGoldEffect, false, 0.5f));

		// Each press flips the choice; the button can only be pressed while the rate is below 100.
		useGoldFlg	= !useGoldFlg;

		if(useGoldFlg == true)
		{
			buttonGoldLabel.text = BUTTON_GOLD_USE;
			// Only the displayed rate changes to 100%; compData.successRate stays unchanged and is
			// shown again when gold is turned off.
			dicText[TextIndex.SUCCESS_RATE_VALUE].setText("100％");

			// Recomputes the price label and affordability for the new gold choice, and may
			// disable execute if the player cannot afford the extra piece.
			SetPriceText();
		}
		else
		{
			buttonGoldLabel.text = BUTTON_GOLD_NONE_USE;
			dicText[TextIndex.SUCCESS_RATE_VALUE].setText(compData.successRate + "％");

			SetPriceText();
		}
	}

	//=============================================================
	// ボタンイベント：素材1.
	//=============================================================
	private void OnEventMatIcon1(GameObject go)
	{
		// Opens the detail window for material slot 1 from the current record; the coroutine
		// closes this panel first and reopens it when the detail window finishes.
		StartCoroutine(OpenRewardItemDetailWindow(compData.mat1Type, compData.mat1Id));
	}

	//=============================================================
	// ボタンイベント：素材2.
	//=============================================================
	private void OnEventMatIcon2(GameObject go)
	{
		StartCoroutine(OpenRewardItemDetailWindow(compData.mat2Type, compData.mat2Id));
	}

	//=============================================================
	// ボタンイベント：素材3.
	//=============================================================
	private void OnEventMatIcon3(GameObject go)
	{
		StartCoroutine(OpenRewardItemDetailWindow(compData.mat3Type, compData.mat3Id));
	}

	//=============================================================
	// ボタンイベント：素材4.
	//=============================================================
	private void OnEventMatIcon4(GameObject go)
	{
		StartCoroutine(OpenRewardItemDetailWindow(compData.mat4Type, compData.mat4Id));
	}

	//=============================================================
	// ボタンイベント：素材5.
	//=============================================================
	private void OnEventMatIcon5(GameObject go)
	{
		StartCoroutine(OpenRewardItemDetailWindow(compData.mat5Type, compData.mat5Id));
	}
}
