/*
 * Shows a unit's status panel and drives it through an integer state machine. Start gathers child
 * objects into lists and moves every child sprite onto the MAP_INFO sorting layer. setUnitObject
 * must then receive the unit before open is called. open slides the panels in, and 0.3 s later
 * Update builds and places the labels and item icons and enters STATE_WAIT. From there, item and
 * skill presses pass through a 0.3 s wait into a detail window whose onFinish returns to
 * STATE_WAIT, while back or close slides the panels out, destroys labels and icons and ends in
 * STATE_NON, where checkFinish reports true.
 */
using UnityEngine;
using System.Collections.Generic;	// ListClassを使うのに必要

/*
 * ステータスを表示するウィンドウ
 */


/// <summary>
/// ステータスを表示するウィンドウ
/// ・Z軸は[0.1]前に表示
/// </summary>
public class UiUnitDetailInfoWindow : MonoBehaviour
{
	// 引数 スキルウィンドウのY位置
	static float[,] textPosition = new float[,]{
		{ -36f, 370f },		// textUnitName
		{ -36f, 333f },		// textClassName
		{ -36f, 296f },		// textLevel
		{ -36f, 259f },		// textLevelValue
		{ -36f, 222f },		// textUnitHp
		{ -36f, 185f },		// textUnitHpMax
		{ -36f, 148f },		// textExp
		{ -36f, 111f },		// textExpNext
		{ -36f, 64f },		// textDebugLevelInfo
		{ -36f, -38f },		// textUnitParamBasePower
		{ -36f, -76f },		// textUnitParamBaseMagic
		{ -36f, -114f },	// textUnitParamBaseTechnique
		{ -36f, -152f },	// textUnitParamBaseSpeed

		{ 50f, 454f },		// UnitPwoerWeaponInfoText
		{ 30f, 422f },		// UnitAttackWeaponInfoText
		{ 210f, 422f },		// UnitCriticalWeaponInfoText
		{ 210f, 422f },		// UnitAvoidWeaponInfoText

		{ 192f, 141f },		// UnitPowerInfoText
		{ 192f, 133f },		// UnitMagicInfoText
		{ 192f, 102f },		// UnitSpeedInfoText
		{ 192f, 96f },		// UnitDefenseInfoText

		{ -139f, 368f },	// textUnitParamAddPower
		{ -139f, 331f },	// textUnitParamAddMagic
		{ -139f, 294f },	// textUnitParamAddTechnique
		{ -139f, 257f },	// textUnitParamAddSpeed
		{ -139f, 220f },	// textUnitParamAddLuck
		{ -139f, 183f },	// textUnitParamAddDefence
		{ -139f, 146f },	// textUnitParamAddMagicDefence
		{ -139f, 109f },	// textUnitParamAddCharm
		{ -139f, 66f },	// textUnitParamAddMove

		{ -139f, -36f },	// textUnitParamAddAttackPower
		{ -139f, -73f },	// textUnitParamAddHitPower
		{ -139f, -110f },	// textUnitParamAddSpHit
		{ -139f, -147f },	// textUnitParamAddAvoidPower

		{ -160f, -277f },	// textUnitSkillName_1
		{ 162f, -277f },	// textUnitSkillName_2
		{ -160f, -333f },	// textUnitSkillName_3
		{ 162f, -333f },	// textUnitSkillName_4
		{ -162f, -333f },	// textUnitSkillName_5
		{ 162f, -333f },	// textUnitSkillName_6
		{ 162f, -386f },	// textUnitSkillName_id
		{ 246f, -436f },	// skillWindow_2
		{ 94f, -436f },		// skillCollider
	};

	// 引数 アイテムウィンドウの座標
	static float[,] itemPosition = new float[,]{
		{ 160f, 2f },	// itemWindow_1
		{ 160f, -56f },	// itemWindow_2
		{ 160f, -114f },// itemWindow_3
		{ 160f, -172f },// itemWindow_4
		{ 160f, -230f },// itemWindow_5
	};

	/// <summary>
	/// State ids are stored in state and switched on by Update and setState. STATE_NON is 0, the
	/// default of an int field, so a fresh window already counts as finished for checkFinish and
	/// Update has nothing to poll.
	/// </summary>
	public const int	STATE_NON				= 0;
	public const int	STATE_OPEN				= 1;

	/// <summary>
	/// The idle state that accepts input: the back button, item icons and skill colliders act only
	/// while state is STATE_WAIT, and the abnormal-state icon colliders are enabled only in this
	/// state.
	/// </summary>
	public const int	STATE_WAIT				= 2;
	/// <summary>
	/// Each icon press uses a pair of states. The first runs a 0.3 s timer in Update; the second
	/// opens the detail window on entry and then waits for that window's onFinish callback to set
	/// STATE_WAIT.
	/// </summary>
	public const int	STATE_ITEM_ICON_WAIT	= 3;
	public const int	STATE_ITEM_ICON_WAIT_2	= 4;
	public const int	STATE_SKILL_ICON_WAIT	= 5;
	public const int	STATE_SKILL_ICON_WAIT_2	= 6;
	/// <summary>
	/// Set only by the abnormal-state icon manager's onStart, and only when the window is in
	/// STATE_WAIT; its onFinish callback sets STATE_WAIT again.
	/// </summary>
	public const int	STATE_ABNORMAL_STATE_ICON_WAIT = 7;

	/// <summary>
	/// While closing, the panels slide back out and Update waits 0.3 s before finishing the
	/// teardown and moving to STATE_NON.
	/// </summary>
	public const int	STATE_CLOSE				= 8;

	/// <summary>
	/// Entered when the equip action refuses a weapon; Update polls messageWindow.checkFinish and
	/// returns to STATE_WAIT once it reports true.
	/// </summary>
	public const int	STATE_WAIT_MESSAGE		= 9;

	/// <summary>
	/// Public so other code can read it, but this class changes it only inside setState, so the
	/// exit and entry steps always run together with the change.
	/// </summary>
	public int state;
	/// <summary>
	/// Added to the slide offset of -400 in setState. With a screen width of 640 it is -640 / 2 +
	/// 320 = 0; with 1136 it is -248, giving an offset of -648.
	/// </summary>
	private float screenAdjustX;	// 画面調整補正のX

	/// <summary>
	/// The two panel roots. Both are slide targets, both are shown on STATE_OPEN and hidden on
	/// STATE_NON, and many of the child lookups in Start begin from them.
	/// </summary>
	private GameObject	leftObject;
	private GameObject	rightObject;

	/// <summary>
	/// Created anew on every entry into STATE_OPEN, and cancelled by OnButtonBack before the window
	/// closes.
	/// </summary>
	private CommonButton		buttonBack;

	/// <summary>
	/// Sized to the full screen in Start and enabled only from STATE_OPEN until the close delay has
	/// run out in Update.
	/// </summary>
	private BoxCollider2D	boxCollider2D;

	private bool				initFlag;
	/// <summary>
	/// The unit shown by the window. It is set by setUnitObject and read by nearly every method, so
	/// it must be assigned before open.
	/// </summary>
	private UnitObject			unit;
	/// <summary>
	/// Filled by setLayer with every descendant SpriteRenderer whose layer and order it changed.
	/// </summary>
	private List<SpriteRenderer>	spriteRendererList;

	private SpriteRenderer	charaSprite;

	/// <summary>
	/// Timer shared by all waiting states. Each state entry that needs a delay replaces it with a
	/// new 0.3 s timer, and Update polls whichever one is current.
	/// </summary>
	private WaitTimeObject	waitTime;
	/// <summary>
	/// Assigned only by the equip action when a weapon can't be equipped, and polled in
	/// STATE_WAIT_MESSAGE.
	/// </summary>
	private MessageWindow		messageWindow;	// メッセージウィンドウ

	/// <summary>
	/// Hand slot of the last pressed item icon. It is set in onItemIcon and read when
	/// STATE_ITEM_ICON_WAIT_2 opens the detail window, and again inside the equip action.
	/// </summary>
	private int selectItemIndex;
	/// <summary>
	/// Index of the pressed skill collider, which is also the index into skillIdList that
	/// STATE_SKILL_ICON_WAIT_2 uses.
	/// </summary>
	private int selectSkillIndex;
	/// <summary>
	/// Holds the last _skillUpdate value passed to setUnitObject. The equip action uses it to
	/// choose between recomputing the unit's skills itself and asking the game manager to do it.
	/// </summary>
	private bool sortieStateFlag;

	// 各種テキスト
	private AbnormalStateIconManager	abnormalStateIconManager;	// ステータス異常アイコン

	/// <summary>
	/// Every label created by createTextAddParam and createText, in creation order. initList places
	/// textList[i] at textPosition row i, and setAddParam reads indices 0 to 12, so the order of
	/// creation is part of the layout. The list is destroyed and set to null on STATE_CLOSE.
	/// </summary>
	private List<NGUILabel>	textList;

	/// <summary>
	/// Each label is created lazily by createText the first time its field is null. After that,
	/// createText only refreshes the text, so it can be called again to update the shown values.
	/// </summary>
	private NGUILabel	textUnitName;
	private NGUILabel	textClassName;
	private NGUILabel	textLevel;
	private NGUILabel	textLevelValue;
	private NGUILabel	textUnitHp;
	private NGUILabel	textUnitHpMax;
	private NGUILabel	textExp;
	private NGUILabel	textExpNext;

	private NGUILabel	textUnitParamBasePower;		// 通常(実装時のもの)
	private NGUILabel	textUnitParamBaseMagic;		// 通常(実装時のもの)
	private NGUILabel	textUnitParamBaseTechnique;	// 通常(実装時のもの)
	private NGUILabel	textUnitParamBaseSpeed;		// 通常(実装時のもの)
	private NGUILabel	textUnitParamBaseLuck;		// 通常(実装時のもの)
	private NGUILabel	textUnitParamBaseDefence;		// 通常(実装時のもの)
	private NGUILabel	textUnitParamBaseMagicDefence;	// 通常(実装時のもの)
	private NGUILabel	textUnitParamBaseCharm;		// 通常(実装時のもの)
	private NGUILabel	textUnitParamBaseMove;		// 通常(実装時のもの)

	/// <summary>
	/// Created by createTextAddParam, which runs from setUnitObject_2 before createText. They
	/// become the first nine entries of textList, so setAddParam can reach them as textList[0] to
	/// textList[8].
	/// </summary>
	private NGUILabel	textUnitParamAddPower;		// 上昇
	private NGUILabel	textUnitParamAddMagic;		// 上昇
	private NGUILabel	textUnitParamAddTechnique;	// 上昇
	private NGUILabel	textUnitParamAddSpeed;		// 上昇
	private NGUILabel	textUnitParamAddLuck;	// 上昇
	private NGUILabel	textUnitParamAddDefence;		// 上昇
	private NGUILabel	textUnitParamAddMagicDefence;	// 上昇
	private NGUILabel	textUnitParamAddCharm;	// 上昇
	private NGUILabel	textUnitParamAddMove;	// 上昇

	/// <summary>
	/// Base combat values. Their text comes from the unit as ready-made strings rather than as
	/// numbers.
	/// </summary>
	private NGUILabel	textUnitAttackPower;	// 武器攻撃力
	private NGUILabel	textUnitHitPower;	// 武器命中力
	private NGUILabel	textUnitSpHit;	// 奥義命中力
	private NGUILabel	textUnitAvoidPower;	// 回避力

	/// <summary>
	/// Battle bonus labels. They sit at textList indices 9 to 12 when createTextAddParam runs
	/// first, and setAddParam fills them.
	/// </summary>
	private NGUILabel	textUnitAddAttackPower;	// 武器攻撃力
	private NGUILabel	textUnitAddHitPower;	// 武器命中力
	private NGUILabel	textUnitAddSpHit;	// 奥義命中力
	private NGUILabel	textUnitAddAvoidPower;	// 回避力

	/// <summary>
	/// Skill name slots 1 to 6 map to skillIdList indices 0 to 5, and each shows an empty string
	/// when the unit has fewer skills.
	/// </summary>
	private NGUILabel	textUnitSkillName_1;	// スキル１
	private NGUILabel	textUnitSkillName_2;	// スキル２
	private NGUILabel	textUnitSkillName_3;	// スキル３
	private NGUILabel	textUnitSkillName_4;	// スキル４
	private NGUILabel	textUnitSkillName_5;	// スキル５
	private NGUILabel	textUnitSkillName_6;	// スキル６
	/// <summary>
	/// Created only in debug builds whose post URL flag is not the release value, and set to null
	/// on STATE_CLOSE together with textList.
	/// </summary>
	private NGUILabel	textDebugLevelInfo;	// デバック用

	/// <summary>
	/// Three slide targets in a fixed order: character sprite, left panel, right panel. myTweenTime
	/// rows (duration, delay), myTweenDis and objectXList are indexed by the same position. Because
	/// the slide offset is always negative, direction 0 starts an object to the left of its rest x
	/// and direction 1 starts it to the right.
	/// </summary>
	private List<GameObject> myTweenObjectList;
	// 動かす時間、待ち時間
	private float[,] myTweenTime = new float[,]{
		{ 0.3f, 0f },
		{ 0.3f, 0f },
		{ 0.3f, 0f },
	};
	// 動かす方向
	private int[] myTweenDis = new int[]{
		1,
		0,
		1,
	};

	/// <summary>
	/// Rest x positions of the slide targets, read once in Start before any tween moves them. Both
	/// the slide-in start point and the slide-out target are offsets from these values.
	/// </summary>
	private List<float>objectXList;	// 動かすオブジェクトのX位置保存用

	/// <summary>
	/// Bonus-stat backgrounds: nine from the left panel's status node, then four from battleStatus.
	/// Indices 0 to 12 pair with textList 0 to 12 in setAddParam.
	/// </summary>
	private List<GameObject>	addStatusBgObjectList;	// 上昇ステータス
	/// <summary>
	/// Skill frames in the reading order of a two-column grid. Even indices come from the left
	/// panel and odd ones from the right, so indices 0 and 1 form the first row.
	/// </summary>
	private List<SpriteRenderer>	skillBgObjectList;		// スキル
	private List<GameObject>	itemBgObjectList;		// アイテム

	private GameObject	hpGaugeObject;
	private GameObject	expGaugeObject;

	private List<ItemIcon>		haveItemList;	// アイテムリスト
	private List<int>			skillIdList;
	/// <summary>
	/// Six click areas, indexed like skillBgObjectList and skillIdList. Each is active only when
	/// the unit has a skill at that index.
	/// </summary>
	private List<BoxCollider2D>	skillColliderList;

	/// <summary>
	/// Highlights indexed by hand slot. The skill list below uses the same left/right alternation
	/// as skillBgObjectList, and all highlights are hidden again on each entry into STATE_OPEN.
	/// </summary>
	private List<GameObject>	itemSelectEffectList;	// エフェクトリスト
	private List<GameObject>	skillSelectEffectList;	// エフェクトリスト

	private Transform logWinLoseObject;	// 勝敗ログの数字画像の親
	/// <summary>
	/// Indexed as [digit position][digit value]. Position 0 is the ones digit, and each position
	/// holds ten child objects named _0 to _9, of which setLogWin shows at most one.
	/// </summary>
	private List<List<GameObject>> logWinNumber;		// 勝利ログの数字
	private List<List<GameObject>> logLoseNumber;		// 敗北ログの数字

	/// <summary>
	/// These stay null unless the debug branch of Start runs, which is why setState null-checks the
	/// two decision objects; the debug handlers are only wired in that same branch.
	/// </summary>
	private GameObject debugLevelUp;
	private GameObject debugLevelDown;
	private GameObject debugLevelUpDecision;
	private GameObject debugLevelDownDecision;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () {
		// Horizontal correction that depends on screen width; it only feeds the slide offset in
		// setState.
		screenAdjustX = -GlobalData.Get().screenWidth / 2f + 320f;

		leftObject = transform.FindChild("leftObject").gameObject;
		rightObject = transform.FindChild("rightObject").gameObject;

		myTweenObjectList = new List<GameObject>();
		// The character sprite, looked up under the child named chara when not already assigned,
		// is the first slide target.
		if( charaSprite == null ) {
			charaSprite = (SpriteRenderer) transform.FindChild("chara").GetComponent( "SpriteRenderer" );
		}
		myTweenObjectList.Add( charaSprite.gameObject );
		myTweenObjectList.Add( leftObject );
		myTweenObjectList.Add( rightObject );

		// 上昇ステータスのステータス背景の追加
		addStatusBgObjectList = new List<GameObject>();
		// The order of these finds fixes the index meaning used by setAddParam; reordering them
		// would attach a badge to a different stat.
		Transform t1 = leftObject.transform.FindChild("status");
		addStatusBgObjectList.Add( t1.FindChild("addIcon_1").gameObject );
		addStatusBgObjectList.Add( t1.FindChild("addIcon_2").gameObject );
		addStatusBgObjectList.Add( t1.FindChild("addIcon_3").gameObject );
		addStatusBgObjectList.Add( t1.FindChild("addIcon_4").gameObject );
		addStatusBgObjectList.Add( t1.FindChild("addIcon_5").gameObject );
		addStatusBgObjectList.Add( t1.FindChild("addIcon_6").gameObject );
		addStatusBgObjectList.Add( t1.FindChild("addIcon_7").gameObject );
		addStatusBgObjectList.Add( t1.FindChild("addIcon_8").gameObject );
		addStatusBgObjectList.Add( t1.FindChild("addIcon_9").gameObject );

		Transform t2 = leftObject.transform.FindChild("battleStatus");
		addStatusBgObjectList.Add( t2.FindChild("addIcon_1").gameObject );
		addStatusBgObjectList.Add( t2.FindChild("addIcon_2").gameObject );
		addStatusBgObjectList.Add( t2.FindChild("addIcon_3").gameObject );
		addStatusBgObjectList.Add( t2.FindChild("addIcon_4").gameObject );

		// スキル背景の追加
		skillBgObjectList = new List<SpriteRenderer>();
		Transform t3 = leftObject.transform.FindChild("skill");
		Transform t4 = rightObject.transform.FindChild("skill");
		// Added alternately from the left and right skill nodes, so index 2k is the left frame and
		// 2k+1 the right frame of row k.
		skillBgObjectList.Add( t3.FindChild("skillWindow_1").GetComponent<SpriteRenderer>() );
		skillBgObjectList.Add( t4.FindChild("skillWindow_1").GetComponent<SpriteRenderer>() );
		skillBgObjectList.Add( t3.FindChild("skillWindow_2").GetComponent<SpriteRenderer>() );
		skillBgObjectList.Add( t4.FindChild("skillWindow_2").GetComponent<SpriteRenderer>() );
		skillBgObjectList.Add( t3.FindChild("skillWindow_3").GetComponent<SpriteRenderer>() );
		skillBgObjectList.Add( t4.FindChild("skillWindow_3").GetComponent<SpriteRenderer>() );

		// スキルアイコンのマウスイベント追加
		skillColliderList = new List<BoxCollider2D>();

		GameObject skillColliderObject = gameObject.transform.FindChild("skillCollider").gameObject;
		skillColliderList.Add((BoxCollider2D) skillColliderObject.transform.FindChild("skill_1").GetComponent("BoxCollider2D"));
		skillColliderList.Add((BoxCollider2D) skillColliderObject.transform.FindChild("skill_2").GetComponent("BoxCollider2D"));
		skillColliderList.Add((BoxCollider2D) skillColliderObject.transform.FindChild("skill_3").GetComponent("BoxCollider2D"));
		skillColliderList.Add((BoxCollider2D) skillColliderObject.transform.FindChild("skill_4").GetComponent("BoxCollider2D"));
		skillColliderList.Add((BoxCollider2D) skillColliderObject.transform.FindChild("skill_5").GetComponent("BoxCollider2D"));
		skillColliderList.Add((BoxCollider2D) skillColliderObject.transform.FindChild("skill_6").GetComponent("BoxCollider2D"));
		// Every collider reports presses to onSkillIcon, which recovers the skill index by
		// matching the pressed object against this list.
		for (int i = 0; i < skillColliderList.Count; ++i) {
			MyEventListener listener = MyEventListener.Get(skillColliderList[i].gameObject);
			listener.onUp = onSkillIcon;
		}

		Transform t5 = rightObject.transform.FindChild("handItem");

		itemSelectEffectList = new List<GameObject>();
		itemSelectEffectList.Add(t5.FindChild("itemSelect_1").gameObject);
		itemSelectEffectList.Add(t5.FindChild("itemSelect_2").gameObject);
		itemSelectEffectList.Add(t5.FindChild("itemSelect_3").gameObject);
		itemSelectEffectList.Add(t5.FindChild("itemSelect_4").gameObject);
		itemSelectEffectList.Add(t5.FindChild("itemSelect_5").gameObject);

		skillSelectEffectList = new List<GameObject>();
		skillSelectEffectList.Add(t3.FindChild("skillSelect_1").gameObject);
		skillSelectEffectList.Add(t4.FindChild("skillSelect_1").gameObject);
		skillSelectEffectList.Add(t3.FindChild("skillSelect_2").gameObject);
		skillSelectEffectList.Add(t4.FindChild("skillSelect_2").gameObject);
		skillSelectEffectList.Add(t3.FindChild("skillSelect_3").gameObject);
		skillSelectEffectList.Add(t4.FindChild("skillSelect_3").gameObject);

		Transform t6 = rightObject.transform.FindChild("unitInfo").FindChild("info");
		hpGaugeObject = t6.FindChild("hpGauge").gameObject;
		expGaugeObject = t6.FindChild("expGauge").gameObject;

		// The abnormal-state icon manager is optional, and all later uses check it for null. Its
		// onStart changes state only when the window is idle in STATE_WAIT, while onFinish always
		// sets STATE_WAIT.
		abnormalStateIconManager = rightObject.transform.FindChild("abnormalStateIcon").GetComponent<AbnormalStateIconManager>();
		if (abnormalStateIconManager != null) {
			abnormalStateIconManager.Init();
			abnormalStateIconManager.onStart += () => {
				if(this.state == STATE_WAIT) {
					this.setState(STATE_ABNORMAL_STATE_ICON_WAIT);
				}
			};
			abnormalStateIconManager.onFinish += () => {
				this.setState(STATE_WAIT);
			};
		}

		// Captured before any tween runs, so these are the prefab's rest positions. STATE_OPEN
		// offsets from them and tweens back to them.
		objectXList = new List<float>();
		for( int i = 0, max = myTweenObjectList.Count; i < max; ++i ) {
			objectXList.Add(myTweenObjectList[i].transform.localPosition.x);
		}

		boxCollider2D = (BoxCollider2D) GetComponent("BoxCollider2D");
		// The collider is resized to the screen dimensions from GlobalData and stays disabled
		// until STATE_OPEN.
		boxCollider2D.size = new Vector2(GlobalData.Get().screenWidth, GlobalData.Get().screenHeight);
		boxCollider2D.enabled = false;

		// ログ
		logWinNumber = new List<List<GameObject>>();
		logLoseNumber = new List<List<GameObject>>();
		logWinLoseObject = leftObject.transform.FindChild("logWinLose");
		// Builds four digit columns, numberWin_1 to numberWin_4, each holding ten digit objects;
		// the lose loop below does the same for numberLose_1 to numberLose_4.
		for( int i = 1; i <= 4; ++i ) {
			// 1桁目から4桁目へ
			List<GameObject> temp = new List<GameObject>();
			Transform trans = logWinLoseObject.FindChild("numberWin_" + i);
			for( int j = 0; j < 10; ++j ) {
				temp.Add(trans.FindChild("_" + j).gameObject);
			}
			logWinNumber.Add(temp);
		}

		for( int i = 1; i <= 4; ++i ) {
			// 1桁目から4桁目へ
			List<GameObject> temp = new List<GameObject>();
			Transform trans = logWinLoseObject.FindChild("numberLose_" + i);
			for( int j = 0; j < 10; ++j ) {
				temp.Add(trans.FindChild("_" + j).gameObject);
			}
			logLoseNumber.Add(temp);
		}

		// デバック
		if(Debug.isDebugBuild){
			if(DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
				GameObject objDebugInfo = rightObject.transform.FindChild("DebugButton").gameObject;
				debugLevelUp = objDebugInfo.transform.FindChild("LevelUp").gameObject;
				debugLevelDown = objDebugInfo.transform.FindChild("LevelDown").gameObject;

				debugLevelUpDecision = objDebugInfo.transform.FindChild("LevelUpDecision").gameObject;
				debugLevelDownDecision = objDebugInfo.transform.FindChild("LevelDownDecision").gameObject;

				objDebugInfo.SetActive(true);
				MyEventListener debugLevelUpListener = MyEventListener.Get(debugLevelUp);
				debugLevelUpListener.onUp = onDebugLevelUp;

				MyEventListener debugLevelDownListener = MyEventListener.Get(debugLevelDown);
				debugLevelDownListener.onUp = onDebugLevelDown;
			}
		}

		// Runs once per window, because each run of setLayer adds another 100 to every descendant
		// sprite's sortingOrder.
		spriteRendererList = new List<SpriteRenderer>();
		setLayer(transform);
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	private void Init() {
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update() {
		// Waits out the 0.3 s timer started on STATE_OPEN, which matches the 0.3 s slide-in. It
		// then builds the labels and item icons in their final places and starts accepting input.
		if(state == STATE_OPEN) {
			if(waitTime.checkWaitTime()) {
				createText();
				initList();
				setState(STATE_WAIT);
			}
		} else if (state == STATE_CLOSE) {
			// Teardown after the 0.3 s slide-out. It hides the character, tells the game manager
			// the back action finished if a manager exists, disables the full-screen collider and
			// skill colliders, and setState(STATE_NON) then hides both panels.
			if(waitTime.checkWaitTime()) {
				waitTime = null;
				charaSprite.gameObject.SetActive(false);
				if(GlobalData.Get().gameManager != null) {
					GlobalData.Get().gameManager.statusBackButton();
				}
				boxCollider2D.enabled = false;
				for (int i = 0; i < skillColliderList.Count; ++i) {
					skillColliderList[i].gameObject.SetActive(false);
				}
				setState(STATE_NON);
			}
		} else if(state == STATE_ITEM_ICON_WAIT) {
			// The first icon state only delays; STATE_ITEM_ICON_WAIT_2 opens the detail window on
			// entry.
			if(waitTime.checkWaitTime()) {
				setState(STATE_ITEM_ICON_WAIT_2);
			}
		} else if(state == STATE_ITEM_ICON_WAIT_2) {
			// リスト外からのcallback待ち
		} else if(state == STATE_SKILL_ICON_WAIT) {
			if(waitTime.checkWaitTime()) {
				setState(STATE_SKILL_ICON_WAIT_2);
			}
		} else if(state == STATE_SKILL_ICON_WAIT_2) {
			// リスト外からのcallback待ち
		} else if (state == STATE_ABNORMAL_STATE_ICON_WAIT) {
			// リスト外からのcallback待ち
		} else if(state == STATE_WAIT_MESSAGE) {
			// メッセージウィンドウ完了確認
			if(messageWindow.checkFinish()) {
				// 次へ
				setState(STATE_WAIT);
			}
		}
	}

	/// <summary>
	/// Sets the state.
	/// </summary>
	/// <param name="_state">State.</param>
	private void setState(int _state){
		// [変更前]Destroy処理
		if(state == STATE_NON) {
			// 待機中
		} else if(state == STATE_OPEN) {
			// 開いて
		} else if(state == STATE_WAIT) {
			// 入力待ち
			if (abnormalStateIconManager != null) {
				// Leaving STATE_WAIT disables the abnormal-state icon colliders, and entering
				// STATE_WAIT enables them again, so those icons respond only while the window is
				// idle.
				abnormalStateIconManager.setIconCollider(false);
			}
		} else if(state == STATE_ITEM_ICON_WAIT) {
			// アイテム詳細取得待ち
		} else if(state == STATE_ITEM_ICON_WAIT_2) {
			// アイテム詳細取得待ち
		} else if(state == STATE_SKILL_ICON_WAIT) {
			// スキル詳細取得待ち
		} else if(state == STATE_SKILL_ICON_WAIT_2) {
			// スキル詳細取得待ち
		}  else if(state == STATE_ABNORMAL_STATE_ICON_WAIT) {
			// ステータス異常アイコン詳細取得待ち
		} else if(state == STATE_CLOSE) {
			// 閉じて
		}

		// [状態の更新]
		state = _state;
	
		// [変更後]Create処理
		if(state == STATE_NON) {
			// In the close path, Update hides the character sprite just before this state is set.
			leftObject.SetActive(false);
			rightObject.SetActive(false);
		} else if(state == STATE_OPEN) {
			// 開いて
			float x = -400f + screenAdjustX;
	
			// Each target jumps to its off-screen start and tweens back to its rest x over
			// myTweenTime. With a screen width of 640 the offset is -400: direction 0 (left panel)
			// starts at rest - 400, and direction 1 (character, right panel) starts at rest + 400.
			for (int i = 0, max = myTweenObjectList.Count; i < max; ++i) {
				float x2 = objectXList[i];
	
				if (myTweenDis[i] == 0) {
					Util.set_x(myTweenObjectList[i], x2 + x);
				}
				else {
					Util.set_x(myTweenObjectList[i], x2 - x);
				}
	
				MyTween mt = MyTween.Add(
					myTweenObjectList[i],
					myTweenTime[i,0],
					myTweenTime[i,1],
					MyTween.Loop.ONCE
				).Move(
					new Vector2(
						x2,
						myTweenObjectList[i].transform.localPosition.y
					),
					null
				);
			}

			// Clears highlights left over from any earlier opening, since this is the only place
			// they are switched off.
			for(int i = 0; i < itemSelectEffectList.Count; ++i) {
				itemSelectEffectList[i].SetActive(false);
			}
			for(int i = 0; i < skillSelectEffectList.Count; ++i) {
				skillSelectEffectList[i].SetActive(false);
			}

			leftObject.SetActive(true);
			rightObject.SetActive(true);
			charaSprite.gameObject.SetActive(true);//Viewer化

			// A new back button is created on each open at the shared back-button position, raised
			// in sorting order and wired to OnButtonBack.
			buttonBack = CommonButton.CreateObject(gameObject,CommonButton.ButtonTextType.BACK,
				DefineData.BACK_BUTTON_POS_2.x,
				DefineData.BACK_BUTTON_POS_2.y,
				false
			);
			buttonBack.setSortingOrder(100);
			buttonBack.Open(0f);
			buttonBack.SetColliderEnable(true);
			MyEventListener bbListener = MyEventListener.Get(buttonBack.buttonSp.gameObject);
			bbListener.onUp = OnButtonBack;

			boxCollider2D.enabled = true;

			if(debugLevelUpDecision != null) {
				debugLevelUpDecision.SetActive(false);
			}
			if(debugLevelDownDecision != null) {
				debugLevelDownDecision.SetActive(false);
			}

			// Reads unit.fellowFlag, so setUnitObject must have run before open.
			setLogWin();

			// Shows the unit's sleep, poison, dark and stan flags as icons when both the manager
			// and the unit exist.
			if (abnormalStateIconManager != null && this.unit != null) {
				abnormalStateIconManager.setIcon(
					this.unit.sleepFlag,
					this.unit.poisonFlag,
					this.unit.darkFlag,
					this.unit.stanFlag,
					false
				);
			}

			// Labels are not built yet; Update calls createText and initList when this timer
			// expires.
			waitTime = WaitTimeObject.startTime(0.3f);

		} else if(state == STATE_WAIT) {
			if (abnormalStateIconManager != null) {
				abnormalStateIconManager.setIconCollider(true);
			}
		} else if(state == STATE_CLOSE) {
			// 閉じて

			if(textList != null) {
				// Labels are owned by this window: each one is destroyed and the list is dropped,
				// so the next open creates a fresh textList.
				for(int i = 0; i < textList.Count; ++i) {
					if(textList[i] != null) {
						Destroy(textList[i].gameObject);
					}
				}
				textList.Clear();
				textList = null;
			}
			textDebugLevelInfo = null;

			// Item icons are destroyed through ItemIcon.destroy; empty hand slots are null entries
			// and are skipped.
			if(haveItemList != null) {
				for(int i = 0; i < haveItemList.Count; ++i) {
					if(haveItemList[i] != null) {
						haveItemList[i].destroy();
					}
				}
				haveItemList.Clear();
				haveItemList = null;
			}

			// 元の位置に戻す
			float x = -400f + screenAdjustX;

			// Tweens each target from its current position to the same off-screen point used as
			// the STATE_OPEN start, for example rest - 400 for the left panel at a width of 640.
			for(int i = 0, max = myTweenObjectList.Count; i < max; ++i) {

				if (myTweenObjectList[i] != null) {
					float x2 = 0f;
		
					if(myTweenDis[i] == 0){
						x2 = objectXList[i] + x;
					} else {
						x2 = objectXList[i] - x;
					}
		
					MyTween mt = MyTween.Add(
						myTweenObjectList[i],
						myTweenTime[i,0],
						myTweenTime[i,1],
						MyTween.Loop.ONCE
					).Move(
						new Vector2(
							x2,
							myTweenObjectList[i].transform.localPosition.y
						),
						null
					);
				}
			}

			// Update finishes the close when this timer runs out.
			waitTime = WaitTimeObject.startTime(0.3f);

		} else if(state == STATE_ITEM_ICON_WAIT) {
			// Delays opening the detail window by 0.3 s after the press.
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if(state == STATE_ITEM_ICON_WAIT_2) {
			// Hand item type 1 opens the weapon detail window and type 2 opens the item detail
			// window; other types open nothing here.
			if (unit.getHandItemType(selectItemIndex) == 1) {
				WeaponDetailWindow weaponDetailWindow = WeaponDetailWindow.CreateObject(true);

				weaponDetailWindow.startSeFlg = false;
				weaponDetailWindow.SetData(unit.getHandItemId(selectItemIndex), unit.getHandItemCounter(selectItemIndex));

				// 装備ボタンを用意して、セットする
				System.Action execAction = () => {
					// クラスで装備できるか確認
					int check = unit.checkClassWeaponLimit(selectItemIndex);
					// A nonzero class weapon limit result refuses the equip: a message window
					// opens and STATE_WAIT_MESSAGE waits for it to finish.
					if (check != 0) {
						messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "装備できません");
						setState(STATE_WAIT_MESSAGE);
						return;
					}

					// The haveItemList index equals the hand slot, so the equipped slot index can
					// clear the old equip mark directly; a negative index means no weapon was
					// equipped.
					if (0 <= unit.getEquipWeaponIndex()) {
						haveItemList[unit.getEquipWeaponIndex()].setEquipIcon(false);
					}
					haveItemList[selectItemIndex].setEquipIcon(true);
					unit.setEquipWeaponIndex(selectItemIndex);
					unit.updateAttackRange();

					// With sortieStateFlag set, the unit rebuilds its own skill list and skill
					// parameters; otherwise the game manager is asked to update them, if one
					// exists.
					if (sortieStateFlag) {
						unit.updataSkillIdList(true);
						unit.addParamInit();
						unit.setSkillParam(false);
					} else if (GlobalData.Get().gameManager != null) {
						GlobalData.Get().gameManager.updataUnitSkillParam(false);
					}

					unit.damage(0);	// HP表示更新のため
					// Refreshes the labels, then setUnitObject reapplies the gauges, bonus stats
					// and skill layout for the new weapon.
					createText();
					setUnitObject(unit, sortieStateFlag);
					return;
				};

				// Only fellow units get the equip button. For either kind of unit, onFinish
				// returns to STATE_WAIT when the detail window closes.
				if(unit.fellowFlag){
					weaponDetailWindow.AddExecButton(18,execAction,SoundManager.SE_EQUIP);
				} else {
					// 敵ならボタンの追加はなし
				}
				weaponDetailWindow.SetStart();

				weaponDetailWindow.onFinish += ()=>{
					setState(STATE_WAIT);
				};
			} else if (unit.getHandItemType(selectItemIndex) == 2) {
				ItemDetailWindow itemDetailWindow = ItemDetailWindow.CreateObject(true);

				itemDetailWindow.startSeFlg = false;
				itemDetailWindow.SetData(unit.getHandItemId(selectItemIndex), unit.getHandItemCounter(selectItemIndex));

				itemDetailWindow.SetStart();

				itemDetailWindow.onFinish += ()=>{
					setState(STATE_WAIT);
				};
			}
		} else if(state == STATE_SKILL_ICON_WAIT) {
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if(state == STATE_SKILL_ICON_WAIT_2) {

			// スキル詳細を開く
			SkillDetailWindow skillDetailWindow = SkillDetailWindow.CreateObject(true);
			skillDetailWindow.startSeFlg = false;
			// Looks up the skill by the pressed collider index; colliders are active only for
			// indices below skillIdList.Count.
			skillDetailWindow.SetData(skillIdList[selectSkillIndex],-1);
			skillDetailWindow.SetStart();
			skillDetailWindow.onFinish += ()=>{
				setState(STATE_WAIT);
			};
		} else if (state == STATE_ABNORMAL_STATE_ICON_WAIT) {
			// ステータス異常
		} else if(state == STATE_WAIT_MESSAGE) {
			// メッセージウィンドウ待ち
		}
	}

	/// <summary>
	/// Sets the layer.
	/// </summary>
	/// <param name="_t">The t.</param>
	private void setLayer(Transform _t) {
		// Walks all descendants depth-first; the root's own sprite is not touched. Each sprite
		// found moves to the MAP_INFO sorting layer and gains 100 sortingOrder, so an order of 5
		// becomes 105.
		for(int i = 0; i < _t.childCount; i++) {
			Transform child = _t.GetChild(i);
			setLayer(child);

			SpriteRenderer s = (SpriteRenderer) child.GetComponent("SpriteRenderer");
			if(s != null){
				spriteRendererList.Add(s);
				s.sortingLayerName = "MAP_INFO";
				s.sortingOrder += 100;
			}
		}
	}

	/// <summary>
	/// ユニットオブジェクトをセットする
	/// </summary>
	/// <param name="_unitObject">ユニットオブジェクト.</param>
	public void setUnitObject(UnitObject _unitObject, bool _skillUpdate = true){
		// Uses objects gathered in Start, such as charaSprite and the skill lists, so this must
		// run after Start.
		unit = _unitObject;

		charaSprite.sprite = CharaData.getCharaSprite(unit.getInfoCharaId());

		sortieStateFlag = _skillUpdate;

		// When _skillUpdate is true, the unit's skill list, bonus parameters and skill parameters
		// are recomputed before display; when false, the unit is shown as it stands.
		if(_skillUpdate){
			_unitObject.updataSkillIdList(true);
			_unitObject.addParamInit();
			_unitObject.setSkillParam(false);
		}
		setUnitObject_2();

	}
	/// <summary>
	/// ユニットオブジェクトをセットする2
	/// </summary>
	public void setUnitObject_2(){
		// HP,経験値ゲージ
		Util.set_scale(hpGaugeObject, (float)unit.getParamHpNow() / (float)unit.getParamHpMax(), 1f);

		// The HP gauge above is scaled on x by current over max HP, so 30 / 40 gives 0.75; the exp
		// gauge likewise takes getExpParcent as its x scale.
		float expParcent;
		expParcent = unit.getExpParcent();
		Util.set_scale(expGaugeObject, expParcent, 1f);

		// 上昇パラメータ
		createTextAddParam();
		// createTextAddParam must come first: on the first call it creates textList with the 13
		// bonus labels at indices 0 to 12 that setAddParam reads.
		setAddParam();

		// スキルリスト
		skillIdList = unit.getSkillIdList(false);
		// skillSlot becomes the larger of the slot count and the skill count. For example, 4 slots
		// with 5 skills gives 5, which selects the three-row layout below.
		int skillSlot = unit.getSkillSlot();	// スキルスロットの最大数を保持

		if(skillSlot < skillIdList.Count) {
			// スキル数がスロット数より多ければスキル数に合わせる
			skillSlot = skillIdList.Count;
		}

		// 枠の座標などを合わせる
		if(skillSlot <= 4) {
			// 枠の倍率
			Util.set_scale(skillColliderList[0].gameObject, 1f, 1f);
			// With up to four slots, the grid has two full-height rows: frames at y -48 and -104
			// and colliders at -288 and -344. Only indices 0 to 3 are set here.
			Util.set_scale(skillColliderList[1].gameObject, 1f, 1f);
			Util.set_scale(skillColliderList[2].gameObject, 1f, 1f);
			Util.set_scale(skillColliderList[3].gameObject, 1f, 1f);

			Util.set_scale(skillBgObjectList[0].gameObject, 1f, 1f);
			Util.set_scale(skillBgObjectList[1].gameObject, 1f, 1f);
			Util.set_scale(skillBgObjectList[2].gameObject, 1f, 1f);
			Util.set_scale(skillBgObjectList[3].gameObject, 1f, 1f);

			Util.set_scale(skillSelectEffectList[0], 1f, 1f);
			Util.set_scale(skillSelectEffectList[1], 1f, 1f);
			Util.set_scale(skillSelectEffectList[2], 1f, 1f);
			Util.set_scale(skillSelectEffectList[3], 1f, 1f);

			// 枠の高さなどを調整
			Util.set_y(skillColliderList[0].gameObject, -288f);
			Util.set_y(skillColliderList[1].gameObject, -288f);
			Util.set_y(skillColliderList[2].gameObject, -344f);
			Util.set_y(skillColliderList[3].gameObject, -344f);

			Util.set_y(skillBgObjectList[0].gameObject, -48f);
			Util.set_y(skillBgObjectList[1].gameObject, -48f);
			Util.set_y(skillBgObjectList[2].gameObject, -104f);
			Util.set_y(skillBgObjectList[3].gameObject, -104f);

			Util.set_y(skillSelectEffectList[0].gameObject, -48f);
			Util.set_y(skillSelectEffectList[1].gameObject, -48f);
			Util.set_y(skillSelectEffectList[2].gameObject, -104f);
			Util.set_y(skillSelectEffectList[3].gameObject, -104f);

			// 説明テキスト
			textPosition[34, 1] = -277;
			// textPosition is static, so these y values for rows 34 to 37 (the skill name labels
			// in textList order) persist for every later window as well.
			textPosition[35, 1] = -277;
			textPosition[36, 1] = -333;
			textPosition[37, 1] = -333;
		} else {
			// 枠の大きさ
			Util.set_scale(skillColliderList[0].gameObject, 1f, 0.8f);
			// Five or more slots use three rows scaled to 0.8 height, with frames at -48, -94 and
			// -140 and colliders at -288, -334 and -380.
			Util.set_scale(skillColliderList[1].gameObject, 1f, 0.8f);
			Util.set_scale(skillColliderList[2].gameObject, 1f, 0.8f);
			Util.set_scale(skillColliderList[3].gameObject, 1f, 0.8f);
			Util.set_scale(skillColliderList[4].gameObject, 1f, 0.8f);
			Util.set_scale(skillColliderList[5].gameObject, 1f, 0.8f);

			Util.set_scale(skillBgObjectList[0].gameObject, 1f, 0.8f);
			Util.set_scale(skillBgObjectList[1].gameObject, 1f, 0.8f);
			Util.set_scale(skillBgObjectList[2].gameObject, 1f, 0.8f);
			Util.set_scale(skillBgObjectList[3].gameObject, 1f, 0.8f);
			Util.set_scale(skillBgObjectList[4].gameObject, 1f, 0.8f);
			Util.set_scale(skillBgObjectList[5].gameObject, 1f, 0.8f);

			Util.set_scale(skillSelectEffectList[0], 1f, 0.8f);
			Util.set_scale(skillSelectEffectList[1], 1f, 0.8f);
			Util.set_scale(skillSelectEffectList[2], 1f, 0.8f);
			Util.set_scale(skillSelectEffectList[3], 1f, 0.8f);
			Util.set_scale(skillSelectEffectList[4], 1f, 0.8f);
			Util.set_scale(skillSelectEffectList[5], 1f, 0.8f);

			// 枠の高さなどを調整
			Util.set_y(skillColliderList[0].gameObject, -288f);
			Util.set_y(skillColliderList[1].gameObject, -288f);
			Util.set_y(skillColliderList[2].gameObject, -334f);
			Util.set_y(skillColliderList[3].gameObject, -334f);
			Util.set_y(skillColliderList[4].gameObject, -380f);
			Util.set_y(skillColliderList[5].gameObject, -380f);

			Util.set_y(skillBgObjectList[0].gameObject, -48f);
			Util.set_y(skillBgObjectList[1].gameObject, -48f);
			Util.set_y(skillBgObjectList[2].gameObject, -94f);
			Util.set_y(skillBgObjectList[3].gameObject, -94f);
			Util.set_y(skillBgObjectList[4].gameObject, -140f);
			Util.set_y(skillBgObjectList[5].gameObject, -140f);

			Util.set_y(skillSelectEffectList[0].gameObject, -48f);
			Util.set_y(skillSelectEffectList[1].gameObject, -48f);
			Util.set_y(skillSelectEffectList[2].gameObject, -94f);
			Util.set_y(skillSelectEffectList[3].gameObject, -94f);
			Util.set_y(skillSelectEffectList[4].gameObject, -140f);
			Util.set_y(skillSelectEffectList[5].gameObject, -140f);

			// 説明テキスト
			textPosition[34, 1] = -277-2;
			// Rows 34 to 39 move to match the three-row grid. As static data they keep these
			// values until setUnitObject_2 runs again.
			textPosition[35, 1] = -277-2;
			textPosition[36, 1] = -325;
			textPosition[37, 1] = -325;
			textPosition[38, 1] = -371;
			textPosition[39, 1] = -371;
		}

		// 枠の表示
		if(0 < skillIdList.Count) {
			// Collider i is active only when skill i exists. Frame alpha is set only for frames 0,
			// 3 and 5, and visibility only for frames 4 and 5. For example, with 3 skills and 3
			// slots, frame 3 is drawn at 0.3 alpha as an unusable slot.
			skillColliderList[0].gameObject.SetActive(true);
			Util.set_alpha(skillBgObjectList[0], 1f);
		} else {
			skillColliderList[0].gameObject.SetActive(false);
		}
		if(1 < skillIdList.Count) {
			skillColliderList[1].gameObject.SetActive(true);
		} else {
			skillColliderList[1].gameObject.SetActive(false);
		}
		if(2 < skillIdList.Count) {
			skillColliderList[2].gameObject.SetActive(true);
		} else {
			skillColliderList[2].gameObject.SetActive(false);
		}
		if(3 < skillIdList.Count) {
			skillColliderList[3].gameObject.SetActive(true);
			Util.set_alpha(skillBgObjectList[3], 1f);
		} else {
			skillColliderList[3].gameObject.SetActive(false);
			if(skillSlot <= 3) {
				Util.set_alpha(skillBgObjectList[3], 0.3f);
			} else {
				Util.set_alpha(skillBgObjectList[3], 1f);
			}
		}

		// 第5スキル、第６スキル
		if(4 < skillIdList.Count) {
			// 版で描かれているスキルのスロット枠が5つある時
			skillColliderList[4].gameObject.SetActive(true);
			skillBgObjectList[4].gameObject.SetActive(true);
		} else {
			skillColliderList[4].gameObject.SetActive(false);
			// Frame 4 is shown when a fifth skill exists or the slot count is at least 5; for
			// example, 4 skills and 5 slots show an empty fifth frame.
			if(skillSlot <= 4) {
				skillBgObjectList[4].gameObject.SetActive(false);
			} else {
				skillBgObjectList[4].gameObject.SetActive(true);
			}
		}
		if(5 < skillIdList.Count) {
			// 版で描かれているスキルのスロット枠が6つある時
			skillColliderList[5].gameObject.SetActive(true);
			skillBgObjectList[5].gameObject.SetActive(true);
			Util.set_alpha(skillBgObjectList[5], 1f);
		} else {
			skillColliderList[5].gameObject.SetActive(false);
			// Without a sixth skill, frame 5 is hidden with 4 or fewer slots, dimmed to 0.3 with
			// exactly 5 slots, and at full alpha with 6 or more. For example, 5 skills and 5 slots
			// leave frame 4 showing its skill and frame 5 dimmed.
			if(skillSlot <= 4) {
				skillBgObjectList[5].gameObject.SetActive(false);
				Util.set_alpha(skillBgObjectList[5], 1f);
			} else if(skillSlot <= 5) {
				skillBgObjectList[5].gameObject.SetActive(true);
				Util.set_alpha(skillBgObjectList[5], 0.3f);
			} else {
				skillBgObjectList[5].gameObject.SetActive(true);
				Util.set_alpha(skillBgObjectList[5], 1f);
			}
		}
	}

	/// <summary>
	/// ユニットの職業名
	/// </summary>
	private void setClassName(){
		// createText sets the class label only when it first creates it, so a class change must
		// update the label through this method.
		textClassName.setText(ClassMasterData.Get(unit.getParamClassId()).name);
	}

	/// <summary>
	/// 上昇パラメータ
	/// </summary>
	private void setAddParam(){

		// 上昇アイコン背景
		setActiveAddParam(addStatusBgObjectList[0], textList[0],unit.getParamAddPower());
		// Index k of addStatusBgObjectList and textList belong to the same stat. Indices 0 to 8
		// are the status block and 9 to 12 the battle block, where index 11 is fed by the critical
		// bonus.
		setActiveAddParam(addStatusBgObjectList[1], textList[1],unit.getParamAddMagic());
		setActiveAddParam(addStatusBgObjectList[2], textList[2],unit.getParamAddTechnique());
		setActiveAddParam(addStatusBgObjectList[3], textList[3],unit.getParamAddSpeed());
		setActiveAddParam(addStatusBgObjectList[4], textList[4],unit.getParamAddLuck());
		setActiveAddParam(addStatusBgObjectList[5], textList[5],unit.getParamAddDefense());
		setActiveAddParam(addStatusBgObjectList[6], textList[6],unit.getParamAddMagicDefense());
		setActiveAddParam(addStatusBgObjectList[7], textList[7],unit.getParamAddCharm());
		setActiveAddParam(addStatusBgObjectList[8], textList[8],unit.getParamAddMove());

		setActiveAddParam(addStatusBgObjectList[9], textList[9],unit.getParamAddAttackPowerBoth());
		setActiveAddParam(addStatusBgObjectList[10], textList[10],unit.getParamAddHitPower());
		setActiveAddParam(addStatusBgObjectList[11], textList[11],unit.getParamAddCritical());
		setActiveAddParam(addStatusBgObjectList[12], textList[12],unit.getParamAddAvoidPower());
	}

	/// <summary>
	/// 上昇ステータスの表示非表示
	/// </summary>
	/// <param name="_target">ターゲット.</param>
	/// <param name="_targetText">ターゲットテキスト.</param>
	/// <param name="_addParam">加算パラメータ.</param>
	private void setActiveAddParam(GameObject _target, NGUILabel _targetText, int _addParam){
		// Zero hides the background and label and clears the text. A positive bonus shows the plus
		// mark and pops at once; a negative one shows the minus mark, pops after 0.3 s and uses
		// its absolute value, so -2 reads as 2 beside a minus mark. In both cases the label
		// appears 0.3 s later, in font color 3 or 5 respectively.
		if( _addParam == 0 ) {
			_target.SetActive(false);
			_targetText.setText( string.Empty );
			_targetText.gameObject.SetActive(false);
		} else {
			if (0 < _addParam) {
				_target.transform.FindChild("plus").gameObject.SetActive(true);
				_target.transform.FindChild("minus").gameObject.SetActive(false);

				_target.SetActive(true);
				// 飛び出るアニメーションを再生
				setLevelUpParamWindowInit( _target.transform, 0f );
				_targetText.setText("" + _addParam);
				_targetText.setFontColor( 3 );
				_targetText.gameObject.SetActive( false );
				// .3秒後にテキストを表示
				StartCoroutine(Util.DelaySetActive( _targetText.gameObject, true, 0.3f));
			} else {
				_target.transform.FindChild("plus").gameObject.SetActive(false);
				_target.transform.FindChild("minus").gameObject.SetActive(true);

					_target.SetActive(true);
					// 飛び出るアニメーションを再生
					setLevelUpParamWindowInit( _target.transform, 0.3f );
					_targetText.setText("" + Mathf.Abs(_addParam));
					_targetText.setFontColor( 5 );
					_targetText.gameObject.SetActive( false );
					// .3秒後にテキストを表示
					StartCoroutine(Util.DelaySetActive( _targetText.gameObject, true, 0.3f));
			}
		}
	}

	/// <summary>
	/// レベルアップした時に表示するWindowの表示について
	/// 飛び出るアニメーションをさせる
	/// </summary>
	/// <param name="_tra">Tra.</param>
	/// <param name="_waitTime">Wait time.</param>
	private void setLevelUpParamWindowInit(Transform _tra, float _waitTime){
		// Collapses the x scale to 0 and tweens back to full scale over 0.3 s after _waitTime
		// seconds, so the background grows out horizontally.
		Util.set_scale(_tra.gameObject, 0f, 1f);
		MyTween mt = MyTween.Add(_tra.gameObject, 0.3f, _waitTime, MyTween.Loop.ONCE).Scale(Vector3.one,null);
	}

	/// <summary>
	/// Creates the text.
	/// </summary>
	private void createText(){
		// ユニットのパラメータ
		if(textList == null) {
			// Each label is created only while its field is null and is appended to textList at
			// that moment. Its text is refreshed on every call, which is why the equip action and
			// the debug handlers reuse this method to update values.
			textList = new List<NGUILabel>();
		}

		if(textUnitName == null){
			textUnitName = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unit.getParamName());
			textUnitName.setFontSize( 26 );
			textUnitName.setFontColor( 1 );
			textUnitName.setEffectOutline(Color.black);
			textList.Add(textUnitName);
		}

		if(textClassName == null) {
			string className = ClassMasterData.Get(unit.getParamClassId()).name;
			textClassName = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, className);
			textClassName.setFontSize( 20 );
			textClassName.setWidth(160);
			textClassName.setHeight(24);
			textClassName.setFontColor( 1 );
			textClassName.setEffectOutline(Color.black);
			textList.Add(textClassName);
			if(className!=null){
				// Class names of 8 or more characters move textPosition row 14 (the class label in
				// textList order) to x 18 instead of 30; because the array is static, the value
				// persists.
				if(8 <= className.Length){
					textPosition[14,0] = 18;
				} else {
					textPosition[14,0] = 30;
				}
			}
		}

		if(textLevel == null) {
			textLevel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "Lv ", 0f, 0f, NGUILabel.ANCHOR_LEFT);
			textLevel.setEffectOutline(Color.black);
			textLevel.setFontColor( 1 );
			textLevel.setFontSize( 20 );
			textList.Add(textLevel);
		}

		if(textLevelValue == null) {
			textLevelValue = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty);
			textLevelValue.setEffectOutline(Color.black);
			textLevelValue.setFontColor( 1 );
			textLevelValue.setFontSize( 20 );
			textList.Add(textLevelValue);
		}

		// Allied units show the level with a cap note, checked in order. Level at the unit's max
		// shows MAX plus the level in color 5; level at the legion cap shows CAP plus the level in
		// color 5; a max not above the cap shows MAX plus the max; otherwise CAP plus the cap is
		// shown. For example, max 50, cap 40 and level 30 give 30 (CAP40).
		if( unit.attributeColorId == UnitObject.ATTRIBUTE_ALLY) {
			if(unit.getUnitData().GetLevleMax() <= unit.getUnitData().level.Value) {
				// 使用済みのレベルMAXならば
				textLevelValue.setText( string.Empty + unit.getUnitData().level.Value + " (MAX" + unit.getUnitData().level.Value + ")" );
				textLevelValue.setFontColor( 5 );
			} else if(UserLegionData.Get().getUnitLevelCap() <= unit.getUnitData().level.Value) {
				// 今使用中のキャップに達しているならば
				textLevelValue.setText( string.Empty + unit.getUnitData().level.Value + " (CAP" + unit.getUnitData().level.Value + ")" );
				textLevelValue.setFontColor( 5 );
			} else if(unit.getUnitData().GetLevleMax() <= UserLegionData.Get().getUnitLevelCap()) {
				// 使用済みのレベルMAXが今使用中のキャップと同じならば
				textLevelValue.setText( string.Empty + unit.getUnitData().level.Value + " (MAX" + unit.getUnitData().GetLevleMax() + ")" );
				textLevelValue.setFontColor( 1 );
			} else {
				// まだレベルが上がるのならば
				textLevelValue.setText( string.Empty + unit.getUnitData().level.Value + " (CAP" + UserLegionData.Get().getUnitLevelCap() + ")" );
				textLevelValue.setFontColor( 1 );
			}
		} else {
			// Non-allied units show only the level number.
			textLevelValue.setText( string.Empty + unit.getUnitData().level.Value );
			textLevelValue.setFontColor( 1 );
		}
		
		if(textUnitHp == null){
			textUnitHp = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.ANCHOR_LEFT);
			textUnitHp.setFontSize( 32 );
			textUnitHp.setFontColor( 1 );
			textUnitHp.setEffectOutline(Color.black);

			// ダメージエフェクト
			textUnitHp.gameObject.AddComponent<MyLabelFlashEffect>();
			textList.Add(textUnitHp);
		}
		// The HP labels carry MyLabelFlashEffect components added at creation; only the text is
		// rewritten on each call.
		textUnitHp.setText(string.Empty + unit.getParamHpNow());

		if(textUnitHpMax == null){
			textUnitHpMax = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty);
			textUnitHpMax.setFontSize( 24 );
			textUnitHpMax.setFontColor( 1 );
			textUnitHpMax.setEffectOutline(Color.black);
			// ダメージエフェクト
			textUnitHpMax.gameObject.AddComponent<MyLabelFlashEffect>();
			textList.Add(textUnitHpMax);
		}
		textUnitHpMax.setText("/"+unit.getParamHpMax());

		if(textExp == null) {
			textExp = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.ANCHOR_LEFT);
			textExp.setFontSize( 30 );
			textExp.setFontColor( 1 );
			textExp.setEffectOutline(Color.black);
			textExp.gameObject.AddComponent<MyLabelFlashEffect>();
			textList.Add(textExp);
		}
		if(textExpNext == null) {
			textExpNext = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty);
			textExpNext.setFontSize( 24 );
			textExpNext.setFontColor( 1 );
			textExpNext.setEffectOutline(Color.black);
			textExpNext.gameObject.AddComponent<MyLabelFlashEffect>();
			textList.Add(textExpNext);
		}

		// When checkExpText is false, the exp label reads - and the next-exp label is empty.
		if( unit.checkExpText() ) {
			textExp.setText(unit.getExpText(1));
			textExpNext.setText("/" + unit.getNextExpText());
		} else {
			textExp.setText("-");
			textExpNext.setText("");
		}

		// Nine base-stat labels, right-anchored at size 26. They land at textList indices 21 to 29
		// when createTextAddParam ran first.
		if( textUnitParamBasePower == null ) {
			textUnitParamBasePower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.ANCHOR_RIGHT );
			textUnitParamBasePower.setFontSize( 26 );
			textUnitParamBasePower.setFontColor( 1 );
			textList.Add(textUnitParamBasePower);
		}
		textUnitParamBasePower.setText( string.Empty + unit.getParamBasePower() );

		if( textUnitParamBaseMagic == null ) {
			textUnitParamBaseMagic = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.ANCHOR_RIGHT );
			textUnitParamBaseMagic.setFontSize( 26 );
			textUnitParamBaseMagic.setFontColor( 1 );
			textList.Add(textUnitParamBaseMagic);
		}
		textUnitParamBaseMagic.setText( string.Empty + unit.getParamBaseMagic() );

		if( textUnitParamBaseTechnique == null ) {
			textUnitParamBaseTechnique = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.ANCHOR_RIGHT );
			textUnitParamBaseTechnique.setFontSize( 26 );
			textUnitParamBaseTechnique.setFontColor( 1 );
			textList.Add(textUnitParamBaseTechnique);
		}
		textUnitParamBaseTechnique.setText( string.Empty + unit.getParamBaseTechnique() );

		if( textUnitParamBaseSpeed == null ) {
			textUnitParamBaseSpeed = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.ANCHOR_RIGHT );
			textUnitParamBaseSpeed.setFontSize( 26 );
			textUnitParamBaseSpeed.setFontColor( 1 );
			textList.Add(textUnitParamBaseSpeed);
		}
		textUnitParamBaseSpeed.setText( string.Empty + unit.getParamBaseSpeed() );

		if( textUnitParamBaseLuck == null ) {
			textUnitParamBaseLuck = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.ANCHOR_RIGHT );
			textUnitParamBaseLuck.setFontSize( 26 );
			textUnitParamBaseLuck.setFontColor( 1 );
			textList.Add(textUnitParamBaseLuck);
		}
		textUnitParamBaseLuck.setText( string.Empty + unit.getParamBaseLuck() );
		if( textUnitParamBaseDefence == null ) {
			textUnitParamBaseDefence = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.ANCHOR_RIGHT );
			textUnitParamBaseDefence.setFontSize( 26 );
			textUnitParamBaseDefence.setFontColor( 1 );
			textList.Add(textUnitParamBaseDefence);
		}
		textUnitParamBaseDefence.setText( string.Empty + unit.getParamBaseDefense() );

		if( textUnitParamBaseMagicDefence == null ) {
			textUnitParamBaseMagicDefence = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.ANCHOR_RIGHT );
			textUnitParamBaseMagicDefence.setFontSize( 26 );
			textUnitParamBaseMagicDefence.setFontColor( 1 );
			textList.Add(textUnitParamBaseMagicDefence);
		}
		textUnitParamBaseMagicDefence.setText( string.Empty + unit.getParamBaseMagicDefense() );

		if( textUnitParamBaseCharm == null ) {
			textUnitParamBaseCharm = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.ANCHOR_RIGHT );
			textUnitParamBaseCharm.setFontSize( 26 );
			textUnitParamBaseCharm.setFontColor( 1 );
			textList.Add(textUnitParamBaseCharm);
		}
		textUnitParamBaseCharm.setText( string.Empty + unit.getParamBaseCharm() );

		if( textUnitParamBaseMove == null ) {
			textUnitParamBaseMove = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.ANCHOR_RIGHT );
			textUnitParamBaseMove.setFontSize( 26 );
			textUnitParamBaseMove.setFontColor( 1 );
			textList.Add(textUnitParamBaseMove);
		}
		textUnitParamBaseMove.setText( string.Empty + unit.getParamBaseMove() );

		// -----------------------------------------------------------
		// HIT,ATK,SPHIT,AVO 通常 4個
		if( textUnitAttackPower == null ) {
			// Here the anchor is set after creation instead of being passed to CreateObject, and
			// the text is a ready-made string from the unit.
			textUnitAttackPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitAttackPower.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitAttackPower.setFontSize( 26 );
			textUnitAttackPower.setFontColor( 1 );
			textList.Add(textUnitAttackPower);
		}
		textUnitAttackPower.setText( unit.getParamStringAttackPowerBaseBoth() );

		if( textUnitHitPower == null ) {
			textUnitHitPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitHitPower.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitHitPower.setFontSize( 26 );
			textUnitHitPower.setFontColor( 1 );
			textList.Add(textUnitHitPower);
		}
		textUnitHitPower.setText( unit.getParamStringHitPowerBase());

		if( textUnitSpHit == null ) {
			textUnitSpHit = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitSpHit.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitSpHit.setFontSize( 26 );
			textUnitSpHit.setFontColor( 1 );
			textList.Add(textUnitSpHit);
		}
		textUnitSpHit.setText( unit.getParamStringCriticalHitBase());

		if( textUnitAvoidPower == null ) {
			textUnitAvoidPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitAvoidPower.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitAvoidPower.setFontSize( 26 );
			textUnitAvoidPower.setFontColor( 1 );
			textList.Add(textUnitAvoidPower);
		}
		textUnitAvoidPower.setText( unit.getParamStringAvoidPowerBase());

		// -----------------------------------------------------------
		// スキル表示
		if( textUnitSkillName_1 == null ) {
			textUnitSkillName_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitSkillName_1.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitSkillName_1.setFontSize( 24 );
			textUnitSkillName_1.setFontColor( 1 );
			textList.Add(textUnitSkillName_1);
		}
		// Skill names are looked up in SkillMasterData by id; a missing skill leaves its label
		// empty instead of hiding it.
		if(0 < skillIdList.Count) {
			textUnitSkillName_1.setText( SkillMasterData.Get(skillIdList[0]).name );
		} else {
			textUnitSkillName_1.setText( "" );
		}

		if( textUnitSkillName_2 == null ) {
			textUnitSkillName_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitSkillName_2.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitSkillName_2.setFontSize( 24 );
			textUnitSkillName_2.setFontColor( 1 );
			textList.Add(textUnitSkillName_2);
		}
		if(1 < skillIdList.Count) {
			textUnitSkillName_2.setText( SkillMasterData.Get(skillIdList[1]).name );
		} else {
			textUnitSkillName_2.setText( "" );
		}

		if( textUnitSkillName_3 == null ) {
			textUnitSkillName_3 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitSkillName_3.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitSkillName_3.setFontSize( 24 );
			textUnitSkillName_3.setFontColor( 1 );
			textList.Add(textUnitSkillName_3);
		}
		if(2 < skillIdList.Count) {
			textUnitSkillName_3.setText( SkillMasterData.Get(skillIdList[2]).name );
		} else {
			textUnitSkillName_3.setText( "" );
		}

		if( textUnitSkillName_4 == null ) {
			textUnitSkillName_4 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitSkillName_4.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitSkillName_4.setFontSize( 24 );
			textUnitSkillName_4.setFontColor( 1 );
			textList.Add(textUnitSkillName_4);
		}
		if(3 < skillIdList.Count) {
			textUnitSkillName_4.setText( SkillMasterData.Get(skillIdList[3]).name );
		} else {
			textUnitSkillName_4.setText( "" );
		}

		if( textUnitSkillName_5 == null ) {
			textUnitSkillName_5 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitSkillName_5.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitSkillName_5.setFontSize( 24 );
			textUnitSkillName_5.setFontColor( 1 );
			textList.Add(textUnitSkillName_5);
		}
		if(4 < skillIdList.Count) {
			textUnitSkillName_5.setText( SkillMasterData.Get(skillIdList[4]).name );
		} else {
			textUnitSkillName_5.setText( "" );
		}

		if( textUnitSkillName_6 == null ) {
			textUnitSkillName_6 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitSkillName_6.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitSkillName_6.setFontSize( 24 );
			textUnitSkillName_6.setFontColor( 1 );
			textList.Add(textUnitSkillName_6);
		}
		if(5 < skillIdList.Count) {
			textUnitSkillName_6.setText( SkillMasterData.Get(skillIdList[5]).name );
		} else {
			textUnitSkillName_6.setText( "" );
		}

		// The debug labels are three entries (info, up, down) appended once. They bring textList
		// from 40 to 43 entries, which is the number of textPosition rows.
		if(Debug.isDebugBuild){
			if(DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
				if(textDebugLevelInfo == null) {
					textDebugLevelInfo = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "レベル上下（デバック用）", 0f, 0f);
					textDebugLevelInfo.setAnchor( NGUILabel.ANCHOR_RIGHT );
					textDebugLevelInfo.setFontSize( 22 );
					textDebugLevelInfo.setFontColor( 1 );
					textDebugLevelInfo.setEffectOutline(Color.black);
					textList.Add(textDebugLevelInfo);

					NGUILabel text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "↑アップ↑", 0f, 0f);
					text.setAnchor( NGUILabel.ANCHOR_RIGHT );
					text.setFontSize( 24 );
					text.setFontColor( 1 );
					text.setEffectOutline(Color.black);
					textList.Add(text);

					text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "↓ダウン↓", 0f, 0f);
					text.setAnchor( NGUILabel.ANCHOR_RIGHT );
					text.setFontSize( 24 );
					text.setFontColor( 1 );
					text.setEffectOutline(Color.black);
					textList.Add(text);
				}
			}
		}
	}

	/// <summary>
	/// Creates the text add param.    Add→加える、追加
	/// </summary>
	private void createTextAddParam(){

		// The list is created here when setUnitObject_2 runs before createText, which is how the
		// bonus labels end up at indices 0 to 12.
		if( textList == null ) {
			textList = new List<NGUILabel>();
		}

		// ステ上昇系 9個
		if( textUnitParamAddPower == null ) {
			// Created with empty text and no font color; setActiveAddParam sets both later.
			textUnitParamAddPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitParamAddPower.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitParamAddPower.setFontSize( 22 );
			textList.Add(textUnitParamAddPower);
		}

		if( textUnitParamAddMagic == null ) {
			textUnitParamAddMagic = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitParamAddMagic.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitParamAddMagic.setFontSize( 22 );
			textList.Add(textUnitParamAddMagic);
		}

		if( textUnitParamAddTechnique == null ) {
			textUnitParamAddTechnique = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitParamAddTechnique.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitParamAddTechnique.setFontSize( 22 );
			textList.Add(textUnitParamAddTechnique);
		}

		if( textUnitParamAddSpeed == null ) {
			textUnitParamAddSpeed = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitParamAddSpeed.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitParamAddSpeed.setFontSize( 22 );
			textList.Add(textUnitParamAddSpeed);
		}

		if( textUnitParamAddLuck == null ) {
			textUnitParamAddLuck = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitParamAddLuck.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitParamAddLuck.setFontSize( 22 );
			textList.Add(textUnitParamAddLuck);
		}

		if( textUnitParamAddDefence == null ) {
			textUnitParamAddDefence = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitParamAddDefence.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitParamAddDefence.setFontSize( 22 );
			textList.Add(textUnitParamAddDefence);
		}

		if( textUnitParamAddMagicDefence == null ) {
			textUnitParamAddMagicDefence = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitParamAddMagicDefence.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitParamAddMagicDefence.setFontSize( 22 );
			textList.Add(textUnitParamAddMagicDefence);
		}

		if( textUnitParamAddCharm == null ) {
			textUnitParamAddCharm = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitParamAddCharm.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitParamAddCharm.setFontSize( 22 );
			textList.Add(textUnitParamAddCharm);
		}

		if( textUnitParamAddMove == null ) {
			textUnitParamAddMove = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitParamAddMove.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitParamAddMove.setFontSize( 22 );
			textList.Add(textUnitParamAddMove);
		}

		// 戦闘時のステ上昇系 4個
		if( textUnitAddAttackPower == null ) {
			textUnitAddAttackPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitAddAttackPower.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitAddAttackPower.setFontSize( 22 );
			textList.Add(textUnitAddAttackPower);
		}

		if( textUnitAddHitPower == null ) {
			textUnitAddHitPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitAddHitPower.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitAddHitPower.setFontSize( 22 );
			textList.Add(textUnitAddHitPower);
		}

		if( textUnitAddSpHit == null ) {
			textUnitAddSpHit = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitAddSpHit.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitAddSpHit.setFontSize( 22 );
			textList.Add(textUnitAddSpHit);
		}

		if( textUnitAddAvoidPower == null ) {
			textUnitAddAvoidPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f);
			textUnitAddAvoidPower.setAnchor( NGUILabel.ANCHOR_RIGHT );
			textUnitAddAvoidPower.setFontSize( 22 );
			textList.Add(textUnitAddAvoidPower);
		}
	}

	/// <summary>
	/// リスト初期化
	/// </summary>
	private void initList(){

		// アイテムアイコン生成
		haveItemList = new List<ItemIcon>();

		// Hand slots 0-4 use itemPosition rows 0-4. Empty slots are kept as null entries, so
		// index i of haveItemList is hand slot i.
		for(int i = 0; i < 5; ++i) {
			// Row i of itemPosition gives slot i's position; the five slots sit 58 units apart,
			// from y 2 down to -230.
			ItemIcon itemIcon = getItemIcon(i,itemPosition[i,0],itemPosition[i,1]);
			haveItemList.Add(itemIcon);
		}

		// moveY stays 0, so labels land exactly on their textPosition rows.
		float moveY = 0;
		// Label i gets row i. The rows are static and may already have been adjusted by
		// setUnitObject_2 and createText before this runs.
		for(int i=0, max = textList.Count; i<max; ++i) {
			if(textList[i] != null) {
				textList[i].setXY(
					textPosition[i,0],
					moveY + textPosition[i,1]
				);
			}
		}
	}


	/// <summary>
	/// Raises the button back event.
	/// </summary>
	/// <param name="_go">Go.</param>
	private void OnButtonBack(GameObject _go) {
		// Ignored unless the window is idle, so a press during a slide, a wait or an open detail
		// window does nothing.
		if(state == STATE_WAIT) {
			buttonBack.Cancel(0f,true);
			setState(STATE_CLOSE);
		}
	}

	/// <summary>
	/// Open this instance.
	/// </summary>
	public void open(){
		setState(STATE_OPEN);
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	public void close(){
		// Unlike the back button, close does not check the current state.
		setState(STATE_CLOSE);
	}

	/// <summary>
	/// Checks the finish.
	/// </summary>
	/// <returns><c>true</c>, if finish was checked, <c>false</c> otherwise.</returns>
	public bool checkFinish(){
		// True before the first open and after a close completes.
		if(state == STATE_NON) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks the item.
	/// </summary>
	/// <returns><c>true</c>, if item was checked, <c>false</c> otherwise.</returns>
	/// <param name="_index">Index.</param>
	private bool checkItem(int _index) {
		// Returns false only for ITEM_TYPE_NONE.
		if (unit.getHandItemType(_index) == DefineData.ITEM_TYPE_NONE) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Gets the item icon.
	/// </summary>
	/// <returns>The item icon.</returns>
	/// <param name="_index">Index.</param>
	private ItemIcon getItemIcon(int _index, float _x, float _y) {
		string counter;

		// A negative counter is displayed as ∞, and any other count as its number.
		int count = unit.getHandItemCounter(_index);
		if ( count < 0 ) {
			counter = "∞";
		} else {
			counter = "" + count;
		}


		// Weapons and items build the same icon layout; only weapons get the zero-count color, the
		// equipped mark and the class-restriction mark.
		if (unit.getHandItemType(_index) == DefineData.ITEM_TYPE_WEAPON) {
			int weaponId = unit.getHandItemId(_index);
			WeaponMasterData.Data weaponData = WeaponMasterData.Get(weaponId);

			ItemIcon itemIcon;
			itemIcon = ItemIcon.CreateObject(gameObject,
				weaponData.name,
				weaponData.info,
				counter, _x, _y);
			itemIcon.layerUp();	// マスクに表示されないように100上にあげる

			// A weapon count of exactly 0 switches the counter to font color 5.
			if(count == 0) {
				itemIcon.setItemCounterColor( 5 );
			}

			if(unit.getEquipWeaponIndex() == _index) {
				itemIcon.setEquipIcon(true);
			}

			if( unit.checkClassWeaponLimit(_index) != 0 ) {
				itemIcon.setNonEquipIcon( true );
			}

			itemIcon.setBgSpriteActive(false);

			ItemIconObject itemIconObject;
			// The inner icon sits at x -130 inside the ItemIcon and is scaled to 0.8.
			itemIconObject = ItemIconObject.CreateObject(itemIcon.gameObject,
				-130f,0f, DefineData.ITEM_TYPE_WEAPON, weaponId);
			itemIconObject.layerUp();	// マスクに表示されないように100上にあげる
			itemIconObject.setFrameActive(false);
			Util.set_scale(itemIconObject.gameObject, 0.8f, 0.8f);

			itemIcon.setItemIcon(itemIconObject);


			MyEventListener listener = MyEventListener.Get(itemIcon.gameObject);
			listener.onUp = onItemIcon;

			return itemIcon;
		} else if(unit.getHandItemType(_index) == DefineData.ITEM_TYPE_ITEM) {
			int itemId = unit.getHandItemId(_index);
			ItemMasterData.Data itemData = ItemMasterData.Get(itemId);

			ItemIcon itemIcon;
			itemIcon = ItemIcon.CreateObject(gameObject, itemData.name, itemData.info, counter, _x, _y);
			itemIcon.layerUp();	// マスクに表示されないように100上にあげる
			itemIcon.setBgSpriteActive(false);

			ItemIconObject itemIconObject;
			itemIconObject = ItemIconObject.CreateObject(itemIcon.gameObject,
				-130f,0f, DefineData.ITEM_TYPE_ITEM, itemId);
			itemIconObject.layerUp();	// マスクに表示されないように100上にあげる
			itemIconObject.setFrameActive(false);
			Util.set_scale(itemIconObject.gameObject, 0.8f, 0.8f);

			itemIcon.setItemIcon(itemIconObject);

			MyEventListener listener = MyEventListener.Get(itemIcon.gameObject);
			listener.onUp = onItemIcon;
			return itemIcon;
		}
		// Any other type, including an empty slot, yields null, which initList stores as it is.
		return null;
	}

	/// <summary>
	/// Raises the item icon event.
	/// </summary>
	/// <param name="_go">Go.</param>
	private void onItemIcon(GameObject _go) {
		if(state == STATE_WAIT) {
			for(int i = 0, max = haveItemList.Count; i < max; ++i) {
				// Null entries for empty slots are skipped while the pressed object is matched to
				// a hand slot.
				if(haveItemList[i] != null && haveItemList[i].gameObject == _go) {
					if (GlobalData.Get().soundManager != null) {
						GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0f,0f,1f,0f,0);
					}

					selectItemIndex = i;

					// エフェクトを選択中の物に変える
					if(itemSelectEffectList[i].activeSelf){
						// Switching the effect off first when it is already on means a repeated
						// press turns it off and on again.
						itemSelectEffectList[i].SetActive(false);
					}
					itemSelectEffectList[i].SetActive(true);

					setState(STATE_ITEM_ICON_WAIT);
					break;
				}
			}
		}
	}

	/// <summary>
	/// スキルアイコンが押された時の処理
	/// </summary>
	/// <param name="_go">クリックされたゲームオブジェクト.</param>
	private void onSkillIcon(GameObject _go) {
		if(state == STATE_WAIT) {
			for(int i = 0, max = skillColliderList.Count; i < max; ++i) {
				// The index of the matching collider becomes selectSkillIndex and also selects the
				// highlight with the same index.
				if(skillColliderList[i].gameObject == _go) {
					if (GlobalData.Get().soundManager != null) {
						GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0f,0f,1f,0f,0);
					}

					selectSkillIndex = i;

					// エフェクトを選択中の物に変える
					if(skillSelectEffectList[i].activeSelf){
						skillSelectEffectList[i].SetActive(false);
					}
					skillSelectEffectList[i].SetActive(true);

					setState(STATE_SKILL_ICON_WAIT);
				}
			}
		}
	}

	/// <summary>
	/// 勝利・敗北ログのセット
	/// </summary>
	private void setLogWin(){
		// 味方なら表示、それ以外は非表示
		if(unit.fellowFlag){
			// Only fellow units show the win and lose counters; other units hide the whole log
			// object.
			logWinLoseObject.gameObject.SetActive(true);
			int temp;
			// 勝利ログ
			temp = unit.getUnitData().getLogWin();
			// 敗北ログ
			int temp2 = unit.getUnitData().getLogLose();

			// 一旦非表示
			for(int i = 0; i < 4; ++i) {
				// All digit objects are hidden first because the same objects are reused on every
				// open.
				for(int j = 0; j < logWinNumber[i].Count; ++j) {
					logWinNumber[i][j].SetActive(false);
					logLoseNumber[i][j].SetActive(false);
				}
			}

			// Zero lights digit 0 in the ones column. Otherwise digits are taken from the ones
			// place upward: 305 lights 5, 0 and 3 in columns 0, 1 and 2 and stops when the
			// quotient reaches 0. Only four columns exist, so 12345 shows 2345.
			if( temp == 0 ) {
				logWinNumber[0][0].SetActive(true);
			} else {
				for(int i = 0; i < 4; ++i) {
					int colID = temp % 10;
					logWinNumber[i][colID].SetActive(true);
					temp = temp / 10;
					if(temp == 0) {
						break;
					}
				}
			}

			// The lose count uses the same digit extraction.
			if( temp2 == 0 ) {
				logLoseNumber[0][0].SetActive(true);
			} else {
				for(int i = 0; i < 4; ++i) {
					int colID = temp2 % 10;
					logLoseNumber[i][colID].SetActive(true);
					temp2 = temp2 / 10;
					if(temp2 == 0) {
						break;
					}
				}
			}

		} else {
			logWinLoseObject.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// デバック処理　レベルアップ
	/// </summary>
	/// <param name="_go">ゲームオブジェクト.</param>
	private void onDebugLevelUp(GameObject _go){
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0f,0f,1f,0f,0);
		}
		// Turning the decision object off before on makes it switch off and on again for each
		// press.
		if(debugLevelUpDecision.activeSelf){
			debugLevelUpDecision.SetActive(false);
		}
		debugLevelUpDecision.SetActive(true);

		UnitData ud = unit.getUnitData();
		int lv = unit.getParamLevel();

		// At the unit's level max, nothing changes beyond the sound and the effect.
		if(ud.CheckLevelMax()) {
			// Max
			return;
		}

		// デバック用に次のレベルアップ処理
		lv += 1;
		// The unit is rebuilt from level 1 rather than stepped once: lv is the target level, and
		// the loop replays lv - 1 level-ups with skill learning. For example, level 5 gives lv 6
		// and five iterations.
		ud.initParam(1, false);
		for(int i = 0; i < lv - 1; ++i) {
			ud.levelUp();
			ud.skillLearning();
		}
		// After rebuilding, the skill list and display are refreshed and healing_2(100) is
		// applied. setUnitObject_2 runs before createText so that skillIdList is current when the
		// skill names are written.
		unit.updataSkillIdList(false);
		unit.healing_2(100);
		setUnitObject_2();
		createText();
	}

	/// <summary>
	/// デバック処理　レベルダウン
	/// </summary>
	/// <param name="_go">ゲームオブジェクト.</param>
	private void onDebugLevelDown(GameObject _go){
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0f,0f,1f,0f,0);
		}
		if(debugLevelDownDecision.activeSelf){
			debugLevelDownDecision.SetActive(false);
		}
		debugLevelDownDecision.SetActive(true);

		UnitData ud = unit.getUnitData();
		// At level 1, the unit drops to the lower class from ClassChangeMasterData and is rebuilt
		// at level 1. It stays unchanged when there is no lower class or when CheckChangeItemUnit
		// is true.
		int lv = unit.getParamLevel();

		// lv-1のクラスに変更
		if(lv == 1) {
			// Lv１なので,下位があるならば下位職に変換する
			int selectClass = ClassChangeMasterData.Instance.GetLowClassId(ud.classId.Value);
			if(selectClass != ud.classId.Value) {
				// クラス変更あり
				if(ud.CheckChangeItemUnit()) {
					// クラスチェンジアイテム所持中なので遷移させない
					return;
				} else {
					// クラスチェンジアイテム未所持なので遷移させる
					ud.SetClassData(selectClass);
					// クラスチェンジ履歴を更新
					ud.clearClassChangeHistory();
					// The class label is set only at creation in createText, so it is updated here
					// explicitly.
					setClassName();
				}
			} else {
				// クラス変更せず,Lv1なのでデバックから終わる
				return;
			}
		} else {
			// lvを下げて,ステータスを初期化する
			lv -= 1;
		}

		// Unlike level up, all skills are forgotten and startSkillLeading runs before the rebuild,
		// so the skills follow the lower level. For example, level 6 gives lv 5 and four replayed
		// level-ups; after a class drop at level 1 the loop runs zero times.
		ud.skillAllForget();
		ud.startSkillLeading();
		ud.initParam(1, false);
		for(int i = 0; i < lv - 1; ++i) {
			ud.levelUp();
			ud.skillLearning();
		}
		unit.updataSkillIdList(false);
		unit.healing_2(100);
		setUnitObject_2();
		createText();
	}
}
