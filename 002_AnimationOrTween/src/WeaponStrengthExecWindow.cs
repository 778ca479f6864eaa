/*
 * Shows a weapon strengthening recipe on a panel that slides in and out. The panel lists the
 * resulting weapon's stats and skills, the base weapon and up to four materials with owned and
 * needed counts, the success rate and the price, and lets the user confirm, go back or toggle
 * spending a gold bar. Init must run first: it finds child objects, wires the click handlers and
 * builds every label into dicText. SetData then fills those labels for one recipe and works out
 * execFlg and noneExecMsg. A state machine (NONE, OPEN, WAIT, CLOSE), advanced by Update through
 * WaitTimeObject, runs the slide tweens, and input is switched on only once opening finishes. Exec
 * and Back report to the EventListner, while material and skill taps close the panel, open a
 * detail window and reopen the panel from that window's onFinish callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponStrengthExecWindow : MonoBehaviour
{
	/// <summary>
	/// Off-screen start and end point 700 units to the right, used as the target of the close tween
	/// and reset in Init and StartState(OPEN); IN_POS is where the open tween stops.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.right * 700f;
	private static readonly Vector3 IN_POS = Vector3.zero;

	private static readonly Vector3 WEAPON_ICON_SIZE = new Vector3(64f, 64f, 0);
	/// <summary>
	/// Local position under the Icons object that the weapon icon is tweened back to when the
	/// enlarged view is dismissed, because the enlarged view moves it to the window's centre.
	/// </summary>
	private static readonly Vector3 WEAPON_ICON_POS = new Vector3(-238f, 380, 0);

	/// <summary>
	/// Passed to JemBuyListWindow when the gold button opens the purchase list; it is never
	/// assigned in this class, so it must be set from outside.
	/// </summary>
	public UserStatusWindow2 userStatusWindow;

	private UI2DSprite weaponIconSp;
	private UI2DSprite iconBgSp;
	private GameObject iconObj;
	/// <summary>
	/// Five slots filled by Init in order MatIconSp1..5. Slot 0 shows the base weapon and slots 1–4
	/// show materials 1–4, matching the MAT_n label blocks and the OnEventMatIcon1..5 handlers.
	/// </summary>
	private List<UI2DSprite> matIconSpList = new List<UI2DSprite>();
	/// <summary>
	/// buttonSkillList, buttonSkillEffectList and buttonSkillFlg are parallel lists of four, one
	/// entry per skill slot. The flags record which slots hold a skill, so their colliders can be
	/// set again after the enlarged weapon view closes.
	/// </summary>
	private List<UI2DSprite> buttonSkillList = new List<UI2DSprite>();
	private List<GameObject> buttonSkillEffectList = new List<GameObject>();
	private List<bool> buttonSkillFlg = new List<bool>();
	/// <summary>
	/// Collider added to the weapon icon in Init. It is switched between a 600x130 strip and a
	/// full-screen box as the enlarged view opens and closes.
	/// </summary>
	private BoxCollider iconCollider;
	private GameObject buttonExec;
	private GameObject buttonExecEffect;
	private GameObject buttonBack;
	private GameObject buttonGold;
	private UI2DSprite useTextSp;
	private UI2DSprite noneUseTextSp;
	private UI2DSprite buyTextSp;
	private GameObject buttonGoldEffect;
	private UI2DSprite scaleUpBgSp;
	private UI2DSprite scaleUpBgFrameSp;
	/// <summary>
	/// Current phase of the slide animation. Open acts only in NONE, Close acts only in WAIT, and
	/// the button handlers act only in WAIT.
	/// </summary>
	private State state = State.NONE;
	private EventListner listner;
	/// <summary>
	/// Timer started by StartState for OPEN and CLOSE; Update polls it to move to the next state
	/// when the slide tween ends.
	/// </summary>
	private WaitTimeObject waitTime;
	/// <summary>
	/// True only when every material is sufficient and the money in hand covers the price. SetData
	/// sets it and SetPriceText can only clear it, so once false it stays false until the next
	/// SetData.
	/// </summary>
	private bool execFlg = false;
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();
	private WeaponMasterData.Data mstData;
	private WeaponStrengthMasterData.StrengthData strengthData;
	/// <summary>
	/// Set when the raw success rate equals 100; while set, the gold button is greyed and its
	/// collider stays off.
	/// </summary>
	private bool successRateMaxFlg = false;
	/// <summary>
	/// Whether the user chose to spend a gold bar. It is toggled by the gold button, reset by
	/// SetData and passed to the listener on exec.
	/// </summary>
	private bool useGoldFlg = false;
	/// <summary>
	/// Set by CheckGold when the player holds no gold bars; the gold button then opens the purchase
	/// list instead of toggling useGoldFlg.
	/// </summary>
	private bool noneGoldFlg = false;
	/// <summary>
	/// Delay before the slide tween starts. StartState(OPEN) resets it to 0, and the exec and back
	/// handlers set it to 0.1 just before closing.
	/// </summary>
	private float delay;
	/// <summary>
	/// Text shown in a message window when exec is pressed while execFlg is false; SetData builds
	/// it from the price and material checks.
	/// </summary>
	private string noneExecMsg = string.Empty;
	private bool shortMessageFlg = true;

	/// <summary>
	/// True while the weapon icon is shown enlarged in the centre of the window; toggled on every
	/// tap of the icon.
	/// </summary>
	private bool scaleUpViewFlg = false;

	private enum State
	{
		/// <summary>
		/// Idle and off-screen; the only state from which Open starts the slide-in.
		/// </summary>
		NONE,
		OPEN,	// 開く動作中
		WAIT,	// 開いて待機中
		CLOSE,	// 閉じる動作中
	}

	/// <summary>
	/// Keys for the labels in dicText. MAT_1..5_NAME, MAT_1..5_HAS and MAT_1..5_NEED each form a
	/// run of five consecutive values, because SetMatData finds a slot's label by adding the slot
	/// index to the MAT_1 entry; reordering these members would break that.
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
		SKILL_NAME_2,
		SKILL_NAME_3,
		SKILL_NAME_4,
		NEED_ITEM_NAME,
		HAS,
		NEED,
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
		SUCCESS_RATE,
		SUCCESS_RATE_VALUE,
		SUCCESS_RATE_MESSAGE,
		PRICE,
		PRICE_VALUE,
	}

	/// <summary>
	/// Callbacks the owning screen implements. Exec receives the shown recipe and whether a gold
	/// bar should be spent; Close reports that the user backed out.
	/// </summary>
	public interface EventListner
	{
		void OnEventStrengthExecWindowExec(WeaponStrengthMasterData.StrengthData strengthData, bool useGoldFlg);
		void OnEventStrengthExecWindowClose();
	}

	/** 初期化 */
	public void Init(EventListner listner)
	{
		// Stored for the exec and back handlers, which call it without a null check.
		this.listner = listner;

		// Each lookup needs the named child in the prefab hierarchy; FindChild returns null for a
		// missing name, and the .gameObject access then throws.
		Transform tfBase = transform;
		buttonExec = tfBase.FindChild("ButtonExec").gameObject;
		buttonBack = tfBase.FindChild("ButtonBack").gameObject;
		buttonGold = tfBase.FindChild("ButtonGold").gameObject;
		buttonExecEffect = buttonExec.transform.FindChild("NGUIButtonEffect").gameObject;
		buttonGoldEffect = buttonGold.transform.FindChild ("NGUIButtonEffect").gameObject;

		iconObj = transform.FindChild("Icons").gameObject;
		iconBgSp = transform.FindChild("IconBgSp").gameObject.GetComponent<UI2DSprite>();

		tfBase = iconObj.transform;
		weaponIconSp = tfBase.FindChild ("WeaponIconSp").gameObject.GetComponent<UI2DSprite>();
		// The collider covers a wide band around the icon instead of the icon alone. The centre is
		// offset by minus the icon's local x, so with the icon at x = -238 the centre is +238 and
		// the 600-wide box spans about x -300 to 300 of the parent at unit scale.
		iconCollider = weaponIconSp.gameObject.AddComponent<BoxCollider>();
		iconCollider.size = new Vector3(600, 130, 0);
		iconCollider.center = new Vector3(-weaponIconSp.transform.localPosition.x, 0, 0);
		// Finds MatIconSp1 to MatIconSp5 and gives each a collider the size of its sprite so it
		// can be tapped.
		for (int i = 1; i <= 5; i++) {
			UI2DSprite matIconSp = tfBase.FindChild ("MatIconSp" + i).gameObject.GetComponent<UI2DSprite>();
			matIconSpList.Add(matIconSp);
			matIconSp.gameObject.AddComponent<BoxCollider>().size = new Vector2(matIconSp.width, matIconSp.height);
		}

		useTextSp = buttonGold.transform.FindChild ("LabelUseSp").gameObject.GetComponent<UI2DSprite>();
		noneUseTextSp = buttonGold.transform.FindChild ("LabelNoneUseSp").gameObject.GetComponent<UI2DSprite>();
		buyTextSp = buttonGold.transform.FindChild ("LabelBuySp").gameObject.GetComponent<UI2DSprite>();

		scaleUpBgSp = transform.FindChild ("ScaleUpBgSp").gameObject.GetComponent<UI2DSprite>();
		scaleUpBgFrameSp = transform.FindChild ("ScaleUpBgFrameSp").gameObject.GetComponent<UI2DSprite>();

		// Registers the four skill slots in the same order as the parallel lists. Flags start
		// false, and SetData sets them and the colliders per weapon.
		UI2DSprite buttonSkillSp = transform.FindChild ("SkillBg1Sp").gameObject.GetComponent<UI2DSprite> ();
		buttonSkillList.Add(buttonSkillSp);
		buttonSkillEffectList.Add(buttonSkillSp.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get (buttonSkillSp.gameObject).onClick = OnTouchSkill1;
		buttonSkillSp = transform.FindChild ("SkillBg2Sp").gameObject.GetComponent<UI2DSprite> ();
		buttonSkillList.Add(buttonSkillSp);
		buttonSkillEffectList.Add(buttonSkillSp.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get (buttonSkillSp.gameObject).onClick = OnTouchSkill2;
		buttonSkillSp = transform.FindChild ("SkillBg3Sp").gameObject.GetComponent<UI2DSprite> ();
		buttonSkillList.Add(buttonSkillSp);
		buttonSkillEffectList.Add(buttonSkillSp.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get (buttonSkillSp.gameObject).onClick = OnTouchSkill3;
		buttonSkillSp = transform.FindChild ("SkillBg4Sp").gameObject.GetComponent<UI2DSprite> ();
		buttonSkillList.Add(buttonSkillSp);
		buttonSkillEffectList.Add(buttonSkillSp.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get (buttonSkillSp.gameObject).onClick = OnTouchSkill4;

		UIEventListener.Get(buttonExec).onClick = OnEventExec;
		UIEventListener.Get(buttonBack).onClick = OnEventBack;
		UIEventListener.Get(buttonGold).onClick = OnEventGold;
		UIEventListener.Get(weaponIconSp.gameObject).onClick = OnTouchWeaponIcon;

		// Each material icon gets its own handler, so the slot index is fixed by the handler and
		// not read from the clicked object.
		UIEventListener.Get(matIconSpList[0].gameObject).onClick = OnEventMatIcon1;
		UIEventListener.Get(matIconSpList[1].gameObject).onClick = OnEventMatIcon2;
		UIEventListener.Get(matIconSpList[2].gameObject).onClick = OnEventMatIcon3;
		UIEventListener.Get(matIconSpList[3].gameObject).onClick = OnEventMatIcon4;
		UIEventListener.Get(matIconSpList[4].gameObject).onClick = OnEventMatIcon5;

		// Must run before SetData, which writes into dicText by key and would throw on a missing
		// entry.
		CreateText();

		// Parks the panel off-screen in NONE, so the first Open call slides it in.
		transform.localPosition = OUT_POS;

		state = State.NONE;
	}

	/// <summary>
	/// Per-frame driver. OPEN moves to WAIT and CLOSE moves to NONE once waitTime reports the tween
	/// duration has passed; WAIT and NONE do nothing.
	/// </summary>
	private void Update()
	{
		if(state == State.OPEN)
		{
			if(waitTime.checkWaitTime())
			{
				SetState(State.WAIT);
			}
		}
		else if(state == State.WAIT)
		{
		}
		else if(state == State.CLOSE)
		{
			if(waitTime.checkWaitTime())
			{
				SetState(State.NONE);
			}
		}
	}

	/** 状態開始 */
	private void SetState(State nextState)
	{
		// FinishState runs while state still holds the old value and StartState after it is
		// updated, so each sees the state it handles.
		FinishState(nextState);
		state = nextState;
		StartState();
	}

	/** 状態終了 */
	private void FinishState(State nextState)
	{
		// Input is enabled only when the slide-in ends, and CheckGold refreshes the gold-button
		// labels against the current gold balance each time opening finishes.
		if(state == State.OPEN)
		{
			// 開いて待機中に
			SetMatIconEventEnable(true);
			SetButtonEventEnable(true);
			SetWeaponIconEventEnable(true);
			CheckGold();
		}
		else if(state == State.WAIT)
		{
		}
		else if(state == State.CLOSE)
		{
		}
	}

	/** 状態開始 */
	private void StartState()
	{
		if(state == State.OPEN)
		{
			// Resets the delay so a 0.1 left by a previous exec or back does not slow the
			// slide-in.
			delay = 0f;
			// Reactivates the object, which the gold purchase path may have deactivated.
			gameObject.SetActive(true);
			transform.localPosition = OUT_POS;
			MyTween.Add(gameObject, 0.3f, delay, MyTween.Loop.ONCE).Move(IN_POS, null);
			// The timer matches tween length plus delay, so WAIT begins as the panel arrives.
			waitTime = WaitTimeObject.startTime(0.3f + delay);
		}
		else if(state == State.WAIT)
		{
		}
		else if(state == State.CLOSE)
		{
			// Input is disabled before the slide-out so taps during the close are ignored.
			SetMatIconEventEnable(false);
			SetButtonEventEnable(false);
			SetWeaponIconEventEnable(false);
			MyTween.Add(gameObject, 0.3f, delay, MyTween.Loop.ONCE).Move(OUT_POS, MyTween.EaseBackIn);
			// With delay 0.1 the panel reaches NONE after 0.4 seconds; with delay 0 it takes 0.3.
			waitTime = WaitTimeObject.startTime(0.3f + delay);
		}
	}

	/** テキスト生成 */
	private void CreateText()
	{
		// Builds every label as a child of this window. Labels created with fixed text are
		// headers; those created empty are filled by SetData and SetMatData.
		dicText.Clear();
		NGUILabel text;
		text = NGUILabel.CreateObject(gameObject, string.Empty, -190, 384 +13, 3);
		text.setFontSize(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(200);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.WEAPON_NAME, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, -236, 328, 5);
		text.setFontSize(18);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(80);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.WEAPON_TYPE, text);
		// Although keyed RARE, this label holds the skill header text, and RARE_VALUE receives
		// ItemMasterData.getSkillString.
		text = NGUILabel.CreateObject(gameObject, "スキル", -180, 364, 3);
		text.setFontSize(16);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.RARE, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, -60, 364, 5);
		text.setFontSize(16);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(120);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.RARE_VALUE, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 120, 378 + 19, 3);
		text.setFontSize(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(80);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.LV_LIMIT, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 230, 383 + 14, 5);
		text.setFontSize(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(24);
		text.setDepth(110);
		dicText.Add(TextIndex.LV_LIMIT_VALUE, text);
		text = NGUILabel.CreateObject(gameObject, "耐久度", -180, 338, 3);
		text.setFontSize(18);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.USE_NUM, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, -60, 338, 5);
		text.setFontSize(18);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.USE_NUM_VALUE, text);
		text = NGUILabel.CreateObject(gameObject, "攻撃", 20, 364, 3);
		text.setFontSize(16);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(64);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.ATK, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 135, 364, 4);
		text.setFontSize(16);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(64);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.ATK_VALUE, text);
		text = NGUILabel.CreateObject(gameObject, "命中", 20, 338, 3);
		text.setFontSize(16);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(64);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.HIT, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 135, 338, 4);
		text.setFontSize(16);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(64);
		text.setHeight(20);
		text.setDepth(110);
		dicText.Add(TextIndex.HIT_VALUE, text);
		text = NGUILabel.CreateObject(gameObject, "会心", 155, 364, 3);
		text.setFontSize(16);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(64);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.CRT, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 265, 364, 4);
		text.setFontSize(16);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(64);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.CRT_VALUE, text);
		text = NGUILabel.CreateObject(gameObject, "範囲", 155, 338, 3);
		text.setFontSize(16);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(64);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.RANGE, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 265, 338, 4);
		text.setFontSize(16);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(64);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.RANGE_VALUE, text);
		// Skill name labels use depth 130, above the other labels' 110.
		text = NGUILabel.CreateObject(gameObject, string.Empty, -140, 256 - 18, 5);
		text.setFontSize(24);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(300);
		text.setHeight(30);
		text.setDepth(130);
		dicText.Add(TextIndex.SKILL_NAME_1, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 140, 256 - 18, 5);
		text.setFontSize(24);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(300);
		text.setHeight(30);
		text.setDepth(130);
		dicText.Add(TextIndex.SKILL_NAME_2, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, -140, 182 - 14, 5);
		text.setFontSize(24);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(300);
		text.setHeight(30);
		text.setDepth(130);
		dicText.Add(TextIndex.SKILL_NAME_3, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 140, 182 - 14, 5);
		text.setFontSize(24);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(300);
		text.setHeight(30);
		text.setDepth(130);
		dicText.Add(TextIndex.SKILL_NAME_4, text);
		text = NGUILabel.CreateObject(gameObject, "必要素材", -220, 92+8, 3);
		text.setFontSize(26);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.NEED_ITEM_NAME, text);
		text = NGUILabel.CreateObject(gameObject, "所持数", 160, 92+8, 4);
		text.setFontSize(26);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.HAS, text);
		text = NGUILabel.CreateObject(gameObject, "/必要数", 162, 92+8, 3);
		text.setFontSize(26);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.NEED, text);
		// Material rows are 58 to 60 units apart, each with a name, an owned count and a needed
		// count.
		text = NGUILabel.CreateObject(gameObject, string.Empty, -160, 42 + 16, 3);
		text.setFontSize(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(260);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_1_NAME, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 160, 42 + 16, 4);
		text.setFontSize(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(60);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_1_HAS, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 162, 42 + 14, 3);
		text.setFontSize(18);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(180);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_1_NEED, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, -160, -16 + 14, 3);
		text.setFontSize(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(260);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_2_NAME, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 160, -16 + 14, 4);
		text.setFontSize(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(60);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_2_HAS, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 162, -16 + 12, 3);
		text.setFontSize(18);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(180);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_2_NEED, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, -160, -76 + 14, 3);
		text.setFontSize(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(260);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_3_NAME, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 160, -76 + 14, 4);
		text.setFontSize(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(60);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_3_HAS, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 162, -76 + 12, 3);
		text.setFontSize(18);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(180);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_3_NEED, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, -160, -136 + 14, 3);
		text.setFontSize(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(260);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_4_NAME, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 160, -136 + 14, 4);
		text.setFontSize(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(60);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_4_HAS, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 162, -136 + 12, 3);
		text.setFontSize(18);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(180);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_4_NEED, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, -160, -196 + 14, 3);
		text.setFontSize(20);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(260);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_5_NAME, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 160, -196 + 14, 4);
		text.setFontSize(22);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(60);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_5_HAS, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 162, -196 + 12, 3);
		text.setFontSize(18);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(180);
		text.setHeight(26);
		text.setDepth(110);
		dicText.Add(TextIndex.MAT_5_NEED, text);
		text = NGUILabel.CreateObject (gameObject, "成功確率", -220, -250, 3);
		text.setFontSize(26);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.SUCCESS_RATE, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 20, -250, 4);
		text.setFontSize(26);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.SUCCESS_RATE_VALUE, text);
		text = NGUILabel.CreateObject(gameObject, "※金塊を1個使用する事で成功確率を100％にできます", 0, -290, 5);
		text.setFontSize(16);
		text.setFontColor(Color.yellow);
		text.setEffectOutline(Color.black);
		text.setWidth(500);
		text.setHeight(20);
		text.setDepth(110);
		dicText.Add(TextIndex.SUCCESS_RATE_MESSAGE, text);
		text = NGUILabel.CreateObject(gameObject, "強化費", -220, -326-4, 3);
		text.setFontSize(26);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(120);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.PRICE, text);
		text = NGUILabel.CreateObject(gameObject, string.Empty, 220, -326 - 4, 4);
		text.setFontSize(26);
		text.setFontColor(Color.white);
		text.setEffectOutline(Color.black);
		text.setWidth(320);
		text.setHeight(30);
		text.setDepth(110);
		dicText.Add(TextIndex.PRICE_VALUE, text);
	}

	/** ボタンイベントの有効設定 */
	private void SetButtonEventEnable(bool enable)
	{
		// The gold button stays off whenever the success rate is already 100, whatever enable
		// says.
		buttonExec.collider.enabled = enable;
		buttonBack.collider.enabled = enable;
		buttonGold.collider.enabled = (enable && (!successRateMaxFlg));
	}

	/** 素材アイコンイベントの有効設定 */
	private void SetMatIconEventEnable(bool enable)
	{
		// Touches only the five material icons; the skill buttons' colliders are controlled in
		// SetData and the enlarged-view handler.
		foreach(UI2DSprite matIconSp in matIconSpList)
		{
			matIconSp.gameObject.collider.enabled = enable;
		}
	}

	private void SetWeaponIconEventEnable(bool enable)
	{
		weaponIconSp.collider.enabled = enable;
	}

	/** データ設定 */
	public void SetData(WeaponStrengthMasterData.StrengthData strengthData, int hasNum)
	{
		// Call after Init. hasNum is the owned count of the base weapon, supplied by the caller
		// and shown in slot 0.
		this.strengthData = strengthData;

		// Each new recipe starts with no gold bar chosen.
		useGoldFlg = false;
		shortMessageFlg = true;
		// mstData is the weapon the recipe produces; its icon, stats and skills fill the upper
		// part of the panel.
		mstData = WeaponMasterData.Get(strengthData.strengthWeaponId);
		weaponIconSp.sprite2D = WeaponMasterData.GetIconSprite(mstData.weaponType, mstData.imageId);
		// The same background sprite is used behind the small icon and behind the enlarged view.
		Sprite bgSp = WeaponMasterData.GetIconBgSprite (mstData);
		iconBgSp.sprite2D = bgSp;
		scaleUpBgSp.sprite2D = bgSp;
		dicText[TextIndex.WEAPON_NAME].setText(mstData.name);
		dicText[TextIndex.WEAPON_TYPE].setText(DefineData.WEAPN_TYPE_NAMES[mstData.weaponType]);
		dicText[TextIndex.RARE_VALUE].setText(ItemMasterData.getSkillString(mstData));
		dicText[TextIndex.LV_LIMIT_VALUE].setText(WeaponMasterData.getWeaponLevel(mstData.equipLv));
		// A positive maxUseCounter shows as full over full, for example 30 gives "30/30"; zero or
		// below shows the infinity sign.
		if(mstData.maxUseCounter > 0) {
			dicText[TextIndex.USE_NUM_VALUE].setText(mstData.maxUseCounter + "/" + mstData.maxUseCounter);
		}
		else {
			dicText[TextIndex.USE_NUM_VALUE].setText("∞");
		}
		
		// Heal-type weapons show the heal header over the attack value instead of the attack one.
		if (mstData.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL) {
			dicText [TextIndex.ATK].setText ("回復");
		} else {
			dicText [TextIndex.ATK].setText ("攻撃");
		}
		dicText[TextIndex.ATK_VALUE].setText(mstData.attack.ToString());
		dicText[TextIndex.HIT_VALUE].setText(mstData.hitAttack.ToString());
		dicText[TextIndex.CRT_VALUE].setText(mstData.spHit.ToString());
		// Equal bounds show one number, for example 2 and 2 give "2"; different bounds give "1 ～
		// 3" for 1 and 3.
		if (mstData.rangeMin == mstData.rangeMax) {
			dicText [TextIndex.RANGE_VALUE].setText ((mstData.rangeMin).ToString());	
		} else {
			dicText [TextIndex.RANGE_VALUE].setText ((mstData.rangeMin) + " ～ " + (mstData.rangeMax));
		}

		// スキル1
		buttonSkillFlg[0] = (mstData.skillId_1 > 0);
		// A skill slot is clickable only when its id is positive, so the skill handlers never look
		// up id 0 or below.
		buttonSkillList[0].gameObject.collider.enabled = buttonSkillFlg[0];
		if (mstData.skillId_1 > 0) {
			SkillMasterData.Data skillData = SkillMasterData.Get(mstData.skillId_1);
			dicText[TextIndex.SKILL_NAME_1].setText(skillData.name);
		} else {
			dicText[TextIndex.SKILL_NAME_1].setText(string.Empty);
		}
		// スキル2
		buttonSkillFlg[1] = (mstData.skillId_2 > 0);
		buttonSkillList[1].gameObject.collider.enabled = buttonSkillFlg[1];
		if (mstData.skillId_2 > 0) {
			SkillMasterData.Data skillData = SkillMasterData.Get(mstData.skillId_2);
			dicText[TextIndex.SKILL_NAME_2].setText(skillData.name);
		} else {
			dicText[TextIndex.SKILL_NAME_2].setText(string.Empty);
		}
		// スキル3
		buttonSkillFlg[2] = (mstData.skillId_3 > 0);
		buttonSkillList[2].gameObject.collider.enabled = buttonSkillFlg[2];
		if (mstData.skillId_3 > 0) {
			SkillMasterData.Data skillData = SkillMasterData.Get(mstData.skillId_3);
			dicText[TextIndex.SKILL_NAME_3].setText(skillData.name);
		} else {
			dicText[TextIndex.SKILL_NAME_3].setText(string.Empty);
		}
		// スキル4
		buttonSkillFlg[3] = (mstData.skillId_4 > 0);
		buttonSkillList[3].gameObject.collider.enabled = buttonSkillFlg[3];
		if (mstData.skillId_4 > 0) {
			SkillMasterData.Data skillData = SkillMasterData.Get(mstData.skillId_4);
			dicText[TextIndex.SKILL_NAME_4].setText(skillData.name);
		} else {
			dicText[TextIndex.SKILL_NAME_4].setText(string.Empty);
		}


		// Starts true and is ANDed with the material check below and the money check in
		// SetPriceText.
		execFlg = true;
		Sprite sp = null;
		Sprite bg = null;

		// 素材1
		WeaponMasterData.Data weaponMstData = WeaponMasterData.Get(strengthData.baseWeaponId);
		sp = WeaponMasterData.GetIconSprite(weaponMstData.weaponType, weaponMstData.imageId);
		matIconSpList[0].sprite2D = sp;
		dicText[TextIndex.MAT_1_NAME].setText(weaponMstData.name);
		dicText[TextIndex.MAT_1_HAS].setText(hasNum.ToString());
		dicText[TextIndex.MAT_1_NEED].setText("/1");

		bool matEnable = true;
		// SetMatData is called before the && so every slot is filled even after an earlier slot
		// fails; written the other way round, short-circuiting would skip the later slots.
		matEnable = SetMatData(1, strengthData.matType1, strengthData.matId1, strengthData.matNum1) && matEnable;
		matEnable = SetMatData(2, strengthData.matType2, strengthData.matId2, strengthData.matNum2) && matEnable;
		matEnable = SetMatData(3, strengthData.matType3, strengthData.matId3, strengthData.matNum3) && matEnable;
		matEnable = SetMatData(4, strengthData.matType4, strengthData.matId4, strengthData.matNum4) && matEnable;
		execFlg &= matEnable;

		// 成功確率
		dicText[TextIndex.SUCCESS_RATE_VALUE].setText(strengthData.getDrawSuccessRate() + "％");
		// The display uses getDrawSuccessRate, but the maximum check reads the raw successRate
		// field.
		successRateMaxFlg = (strengthData.successRate == 100);
		UI2DSprite goldSp = buttonGold.GetComponent<UI2DSprite> ();
		goldSp.color = successRateMaxFlg ? Color.gray : Color.white;
		buttonGold.collider.enabled = (!successRateMaxFlg);

		// 金塊の使う使わないを設定
		CheckGold ();

		// 強化費用
		bool priceEnable = SetPriceText();

		// Chooses the message for a blocked exec: empty when both checks pass; for example, enough
		// money but too few materials gives the materials message.
		noneExecMsg = string.Empty;
		if (!priceEnable && !matEnable)
		{
			noneExecMsg = "強化費と素材が不足しています";
		}
		else if (!priceEnable)
		{
			noneExecMsg = "強化費が不足しています";
		}
		else if (!matEnable)
		{
			noneExecMsg = "素材が不足しています"; 
		}
	}

	/// <summary>
	/// Fills material slot index (1–4) and reports whether enough is owned. Types other than item
	/// or weapon mean the slot is empty: its icon and labels are cleared and it counts as
	/// satisfied.
	/// </summary>
	private bool SetMatData(int index, int itemType, int itemId, int needNum)
	{
		Sprite sp = null;
		string name = string.Empty;
		int hasNum = 0;
		bool enable = false;
		// The slot index is added to the MAT_1 key, for example index 2 gives MAT_3_NAME,
		// MAT_3_HAS and MAT_3_NEED.
		TextIndex nameIndex = (TextIndex)((int)TextIndex.MAT_1_NAME + index);
		TextIndex hasIndex = (TextIndex)((int)TextIndex.MAT_1_HAS + index);
		TextIndex needIndex = (TextIndex)((int)TextIndex.MAT_1_NEED + index);
		if(itemType == DefineData.EQUIP_TYPE_ITEM || itemType == DefineData.EQUIP_TYPE_WEAPON)
		{
			if(itemType == DefineData.EQUIP_TYPE_ITEM)
			{
				ItemMasterData.Data itemMstData = ItemMasterData.Get(itemId);
				sp = ItemMasterData.GetIconSprite(itemMstData.imageId);
				name = itemMstData.name;	
			}
			else if(itemType == DefineData.EQUIP_TYPE_WEAPON)
			{
				WeaponMasterData.Data weaponMstData = WeaponMasterData.Get(itemId);
				sp = WeaponMasterData.GetIconSprite(weaponMstData.weaponType, weaponMstData.imageId);
				name = weaponMstData.name;
			}
			matIconSpList[index].sprite2D = sp;

			List<ItemData> itemList = UserLegionData.Get().getStorageItemList();
			// Counts one for each storage entry whose type and id both match.
			foreach(ItemData item in itemList)
			{
				if(item.type == itemType && item.id == itemId)
				{
					hasNum++;
				}
			}
			// For example, needing 3 with 2 owned gives false, and the owned count turns red.
			enable = hasNum >= needNum;

			dicText[nameIndex].setText(name);
			dicText[hasIndex].setText(hasNum.ToString());
			dicText[needIndex].setText("/" + needNum);

			if(enable)
			{
				dicText[hasIndex].setFontColor(Color.white);
			} else {
				dicText[hasIndex].setFontColor(DefineData.FONT_RED);
			}
		}
		else
		{
			enable = true;
			// sp is still null here, so the slot's icon is cleared.
			matIconSpList[index].sprite2D = sp;
			dicText[nameIndex].setText(string.Empty);
			dicText[hasIndex].setText(string.Empty);
			dicText[needIndex].setText(string.Empty);
		}

		return enable;
		
	}

	/// <summary>
	/// Compares the money in hand with the price. The price figure is the same with or without the
	/// gold bar, which only adds a gold bar to the text. The result also clears execFlg when money
	/// is short.
	/// </summary>
	private bool SetPriceText()
	{
		bool priceEnable = false;
		string moneyText = string.Empty;
		priceEnable = (UserLegionData.Get().getMoneyHand() >= strengthData.price);
		if(useGoldFlg)
		{
			moneyText = "金塊 1個 銀貨 "+ strengthData.price + "枚";
		}
		else
		{
			moneyText = "銀貨 " + strengthData.price + "枚";
		}
		dicText[TextIndex.PRICE_VALUE].setText(moneyText);
		dicText[TextIndex.PRICE_VALUE].setFontColor(priceEnable? Color.white : DefineData.FONT_RED);

		execFlg = (priceEnable && execFlg);
		return priceEnable;
	}

	/// <summary>
	/// Closes the panel, waits 0.3 seconds to match the close tween, then opens the weapon or item
	/// detail window; that window's onFinish calls Open to slide the panel back. Any other type
	/// does nothing.
	/// </summary>
	private IEnumerator OpenRewardItemDetailWindow(int type, int id)
	{					
		switch(type)
		{						
			case DefineData.EQUIP_TYPE_WEAPON:
				Close();
				yield return new WaitForSeconds(0.3f);
				WeaponDetailWindow weaponDetailWindow = WeaponDetailWindow.CreateObject(true,false);
				weaponDetailWindow.SetData(id, -1);
				weaponDetailWindow.SetStart();
				weaponDetailWindow.SetNoneFadeView();
				weaponDetailWindow.onFinish += delegate() 
				{
					Open();
				};
				break;
				
			case DefineData.EQUIP_TYPE_ITEM:
				Close();
				yield return new WaitForSeconds(0.3f);
				ItemDetailWindow itemDetailWindow = ItemDetailWindow.CreateObject(true,false);
				itemDetailWindow.SetData(id, -1);
				itemDetailWindow.SetStart();
				itemDetailWindow.SetNoneFadeView();
				itemDetailWindow.onFinish += delegate() 
				{
					Open();
				};
				break;
		}
		
	}

	
	/// <summary>
	/// Flashes the tapped skill button's effect for 0.2 seconds, closes the panel, and after the
	/// close tween shows the skill's detail window, which reopens the panel when it finishes.
	/// </summary>
	private IEnumerator OpenSkillDetailWindow (int skillId, GameObject skillEffect)
	{
		skillEffect.SetActive (true);
		StartCoroutine (Util.DelaySetActive (skillEffect, false, 0.2f));

		Close ();
		yield return new WaitForSeconds (0.3f);

		SkillDetailWindow skillWindow = SkillDetailWindow.CreateObject (true);
		skillWindow.SetData (SkillMasterData.Get (skillId), -1);

		skillWindow.SetStart ();
		skillWindow.onFinish += delegate() {
			Open ();
		};
	}

	private IEnumerator OnEventCompositionExecWindowExecDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
	}

	/// <summary>
	/// Exactly one of the three gold-button labels is visible: buy when no gold bars are held,
	/// otherwise use or don't-use according to useGoldFlg.
	/// </summary>
	private void CheckGold()
	{
		noneGoldFlg = UserLegionData.Get ().getChargeMoneyHand () == 0;

		buyTextSp.gameObject.SetActive (noneGoldFlg);
		useTextSp.gameObject.SetActive (!noneGoldFlg && useGoldFlg);
		noneUseTextSp.gameObject.SetActive (!noneGoldFlg && !useGoldFlg);
	}

	/** 開く */
	public void Open()
	{
		// Calls outside NONE are ignored, so an Open while the panel is already shown or moving
		// has no effect.
		if(state == State.NONE)
		{
			SetState(State.OPEN);
		}
	}

	/** 閉じる */
	public void Close()
	{
		// Calls outside WAIT are ignored, so a Close during a slide has no effect.
		if(state == State.WAIT)
		{
			SetState(State.CLOSE);
		}
	}

	/** 実行ボタンが押された時 */
	private void OnEventExec(GameObject go)
	{
		// The sound manager may be absent; the sound is then skipped.
		if(GlobalData.Get ().soundManager != null)
		{
			GlobalData.Get ().soundManager.playSe(SoundManager.SE_DECISION);
		}

		// The button effect flashes for 0.5 seconds even when the tap is ignored by the state
		// check below.
		buttonExecEffect.SetActive(true);

		StartCoroutine(Util.DelaySetActive(buttonExecEffect, false, 0.5f));		

		if(state == State.WAIT)
		{
			if(execFlg)
			{
				// Close runs before the listener, so the panel is already in CLOSE with input off
				// when the listener acts on the recipe and gold choice.
				delay = 0.1f;
				Close();
				listner.OnEventStrengthExecWindowExec(strengthData, useGoldFlg);
				StartCoroutine(OnEventCompositionExecWindowExecDelay(0.4f));
			}
			else
			{
				// Shows the reason stored by SetData and raises the message window's depth by 200.
				MessageWindow messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, noneExecMsg, 180, true);
				messageWindow.AddDepth(200);
				shortMessageFlg = false;
			}
		}
	}

	/** 戻るボタンが押された時 */
	private void OnEventBack(GameObject go)
	{
		if(GlobalData.Get ().soundManager != null)
		{
			GlobalData.Get ().soundManager.playSe(SoundManager.SE_CANCEL);
		}

		if(state == State.WAIT)
		{
			// Slides out after 0.1 seconds and tells the listener the user backed out; no recipe
			// data is passed.
			delay = 0.1f;
			Close();
			listner.OnEventStrengthExecWindowClose();
		}
	}

	/** 金塊ボタンが押された時 */
	private void OnEventGold(GameObject go)
	{
		if(GlobalData.Get ().soundManager != null)
		{
			GlobalData.Get ().soundManager.playSe(SoundManager.SE_DECISION);
		}

		buttonGoldEffect.SetActive (true);
		StartCoroutine (Util.DelaySetActive (buttonGoldEffect, false, 0.5f));

		// With no gold bars the button opens the purchase list and hides this panel. On finish the
		// panel reappears, refreshes its gold labels and calls Open, which only slides in if the
		// state is NONE.
		if (noneGoldFlg) {
			JemBuyListWindow jbuyListWindow = JemBuyListWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, userStatusWindow, true);
			jbuyListWindow.onFinish += delegate() {
				this.gameObject.SetActive (true);
				CheckGold ();
				Open ();
			};
			jbuyListWindow.SetStart(true);
			gameObject.SetActive (false);
			// Deactivating the object stops its coroutines, so the DelaySetActive that would hide
			// the effect never runs; it is hidden here directly.
			buttonGoldEffect.SetActive (false);
		} else {
			// Toggles the gold choice. Using a gold bar shows 100%, turning it off restores the
			// drawn rate, and the price text is rebuilt either way.
			useGoldFlg = !useGoldFlg;

			if(useGoldFlg)
			{
				useTextSp.gameObject.SetActive(true);
				noneUseTextSp.gameObject.SetActive (false);

				dicText[TextIndex.SUCCESS_RATE_VALUE].setText("100％"); 
				SetPriceText ();
			}
			else
			{
				useTextSp.gameObject.SetActive (false);
				noneUseTextSp.gameObject.SetActive (true);

				dicText[TextIndex.SUCCESS_RATE_VALUE].setText(strengthData.getDrawSuccessRate() + "％"); 
				SetPriceText ();
			}
		}
	}

	/** 素材アイコンが押された時 */
	private void OnEventMatIcon1(GameObject go)
	{
		// Slot 0 is always the base weapon; handlers 2 to 5 map to materials 1 to 4, one index
		// lower.
		StartCoroutine(OpenRewardItemDetailWindow(DefineData.EQUIP_TYPE_WEAPON, strengthData.baseWeaponId));
	}
	private void OnEventMatIcon2(GameObject go)
	{
		StartCoroutine(OpenRewardItemDetailWindow(strengthData.matType1, strengthData.matId1));
	}
	private void OnEventMatIcon3(GameObject go)
	{
		StartCoroutine(OpenRewardItemDetailWindow(strengthData.matType2, strengthData.matId2));
	}
	private void OnEventMatIcon4(GameObject go)
	{
		StartCoroutine(OpenRewardItemDetailWindow(strengthData.matType3, strengthData.matId3));
	}
	private void OnEventMatIcon5(GameObject go)
	{
		StartCoroutine(OpenRewardItemDetailWindow(strengthData.matType4, strengthData.matId4));
	}

	/** 武器アイコン */
	private void OnTouchWeaponIcon(GameObject go)
	{
		// All input is disabled while the icon tweens; the finish callbacks below turn it back on.
		SetButtonEventEnable(false);
		SetMatIconEventEnable(false);
		SetWeaponIconEventEnable(false);

		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		scaleUpViewFlg = !scaleUpViewFlg;

		if(scaleUpViewFlg)
		{
			// Reparenting keeps the icon's world position. It is then placed at the window centre
			// and scaled up to 4 times while fading in, and only the icon is re-enabled when the
			// tween ends.
			weaponIconSp.transform.parent = transform;
			weaponIconSp.transform.localPosition = Vector3.zero;
			MyTween scaleTween = MyTween.Add(weaponIconSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
			scaleTween.Scale(Vector3.one * 4, null);
			scaleTween.FadeUIWidget(0, 1, null);
			scaleTween.OnFinish += () =>
			{
				SetWeaponIconEventEnable(true);
			};

			scaleTween = MyTween.Add(scaleUpBgSp.gameObject, (0.3f), 0f, MyTween.Loop.ONCE);
			scaleTween.FadeUIWidget(0, 1, null);
			scaleTween = MyTween.Add(scaleUpBgFrameSp.gameObject, (0.3f), 0f, MyTween.Loop.ONCE);
			scaleTween.FadeUIWidget(0, 1, null);

			// The collider grows to screen size, so a tap anywhere dismisses the enlarged view.
			iconCollider.size = new Vector3(GlobalData.Get().screenWidth, GlobalData.Get().screenHeight, 0);
			iconCollider.center = Vector3.zero;
		}
		else
		{
			// Moves the icon back under Icons and tweens it to WEAPON_ICON_POS at normal scale.
			// When the tween ends, buttons, material icons and skill slots are enabled again and
			// the collider returns to its strip size and offset.
			weaponIconSp.transform.parent = iconObj.transform;
			MyTween scaleTween = MyTween.Add(weaponIconSp.gameObject, (0.3f), 0, MyTween.Loop.ONCE);
			scaleTween.Scale(Vector3.one, null);
			scaleTween.Move(WEAPON_ICON_POS, null);
			scaleTween.OnFinish += () =>
			{
				SetButtonEventEnable(true);
				SetMatIconEventEnable(true);
				SetWeaponIconEventEnable(true);
				for (int i = 0; i < 4; i++) {
					buttonSkillList[i].gameObject.collider.enabled = buttonSkillFlg[i];
				}
				iconCollider.size = new Vector3(600, 130, 0);
				iconCollider.center = new Vector3(-weaponIconSp.transform.localPosition.x, 0, 0);
			};

			// The background fades out in 0.2 seconds, faster than the icon's 0.3-second return.
			scaleTween = MyTween.Add(scaleUpBgSp.gameObject, (0.2f), 0f, MyTween.Loop.ONCE);
			scaleTween.FadeUIWidget(0f, null);
			scaleTween = MyTween.Add(scaleUpBgFrameSp.gameObject, (0.2f), 0f, MyTween.Loop.ONCE);
			scaleTween.FadeUIWidget(0f, null);
		}
	}

	/** スキル1 */
	private void OnTouchSkill1(GameObject go)
	{
		// Reads the skill id from mstData, so it reflects the last SetData; the slot's collider is
		// enabled only when that id is positive.
		StartCoroutine(OpenSkillDetailWindow(mstData.skillId_1, buttonSkillEffectList[0]));
	}

	/** スキル2 */
	private void OnTouchSkill2(GameObject go)
	{
		StartCoroutine(OpenSkillDetailWindow(mstData.skillId_2, buttonSkillEffectList[1]));
	}

	/** スキル3 */
	private void OnTouchSkill3(GameObject go)
	{
		StartCoroutine(OpenSkillDetailWindow(mstData.skillId_3, buttonSkillEffectList[2]));
	}

	/** スキル4 */
	private void OnTouchSkill4(GameObject go)
	{
		StartCoroutine(OpenSkillDetailWindow(mstData.skillId_4, buttonSkillEffectList[3]));
	}
}
