/*
 * Runs a two-panel heal or cure confirmation window. open() takes the healer and target units,
 * slides the ally and target panels and portraits in, and starts a 0.4 second timer. When it ends,
 * Update builds the text labels and settles in STATE_WAIT, where the buttons, touch area and
 * status icons take input. Every transition goes through setState, which first undoes the outgoing
 * STATE_WAIT and then runs the new state's entry work, while Update polls the shared
 * WaitTimeObject to advance the timed states. Closing slides everything out, destroys the labels
 * and icon, and after the timer reports decision or cancel to the game manager; Start must have
 * run before open(), which uses the child references Start collects.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiCaneChangeWindow : MonoBehaviour {

	/// <summary>
	/// State ids held in the state field. Update only advances STATE_OPEN, STATE_CLOSE,
	/// STATE_DECISION, STATE_WEAPON_INFO_CLOSE and STATE_WAIT_TIME, each when its timer ends, and
	/// does nothing in the other states. STATE_WEAPON_INFO_OPEN_ENEMY has no entry work in
	/// setState.
	/// </summary>
	public const int STATE_NON						= 0;
	public const int STATE_OPEN						= 1;
	public const int STATE_WAIT						= 2;
	public const int STATE_CLOSE					= 3;
	public const int STATE_DECISION					= 4;
	public const int STATE_WEAPON_INFO_OPEN_ALLY	= 5;
	public const int STATE_WEAPON_INFO_OPEN_ENEMY	= 6;
	public const int STATE_WEAPON_INFO_CLOSE		= 7;
	public const int STATE_DECSION_UNIT_INFO_ALLY	= 8;
	public const int STATE_DECSION_UNIT_INFO_ENEMY	= 9;
	public const int STATE_DECISION_ABNORMAL_STATE	= 10;
	public const int STATE_WAIT_TIME				= 11;

	/// <summary>
	/// Cane kinds passed to open(). Only CANE_TYPE_HEAL takes the heal-amount path (after-heal
	/// gauge, before and after HP labels). Every other value takes the cure path, which lists the
	/// target's poison, dark and stun states.
	/// </summary>
	public const int CANE_TYPE_HEAL					= 0;
	public const int CANE_TYPE_MEDICAL_POISON		= 1;
	public const int CANE_TYPE_MEDICAL_STAN			= 2;
	public const int CANE_TYPE_MEDICAL_DARK			= 3;

//POSITION
	static float[,] textPosition = { 
	//ally			no	
		{68f,		-182f}, 	//0
		{235,		-188f}, 	//1
		{200,		-269f},		//2
		{200,		-277f},		//3
		{114,		-223},		//4
		{96,		-239},		//5
		{124,		-313},		//6
		{260,		-313},		//7
		{124,		-344},		//8
		{298,		-357},		//9
	//enemy			
		{-200,		-182f}, 	//10
		{-235,		-188f}, 	//11
		{-130,		-269f},		//12
		{-130,		-277f},		//13
		{-192,		-223},		//14
		{-68,		-223},		//15	
		{-160,		-221},		//16	
		{-192,		-313},		//17
		{-54,		-313},		//18
		{-54,		-344},		//19
		{-298,		-357},		//20
	};



	/// <summary>
	/// Public field; inside this class every change goes through setState, so the exit and entry
	/// work always runs.
	/// </summary>
	public int				state			= STATE_NON;

	/// <summary>
	/// Horizontal offset for the screen width: -screenWidth/2 + 320, so a 1136 wide screen gives
	/// -568 + 320 = -248. Ally-side positions subtract it and target-side positions add it, pushing
	/// the two sides toward opposite edges.
	/// </summary>
	private float			screenAdjustX;

	private int				attackRange		= 0;

	private int				caneType		= CANE_TYPE_HEAL;

	private bool			autoFlag		= false;


	//巡回用オブジェクト
	private GameObject		PlayerObject;
	private GameObject		EnemyObject;

	/// <summary>
	/// Resting x of the panels after the screen-width adjustment. With screenAdjustX at -248, an
	/// ally panel authored at x 100 rests at 348. open() and the close tween both measure from
	/// these values.
	/// </summary>
	private float			playerBaseX;
	private float			enemyBaseX;
	private float			basementLeftX;
	private float			basementRightX;

	//専用オブジェクト
	private GameObject		caneTypeHealObject;
	private GameObject		caneTypeMedicalObject;


	private List<GameObject> playerObjectList;
	private List<GameObject> enemyObjectList;

	//button
	private UiUnitCommandButton	buttonDecision;
	private UiUnitCommandButton	buttonCancel;

	private GameObject		buttonUnitInfoDecisionAlly;
	private GameObject		buttonUnitInfoDecisionEnemy;

	private GameObject		buttonItemInfoDecisionAlly;
	private GameObject		buttonItemInfoDecisionEnemy;

	/// <summary>
	/// Which button ended the window: 0 is decision, 1 is cancel, and -1 comes from close(). The
	/// STATE_CLOSE branch of Update reports only 0 and 1 to the game manager.
	/// </summary>
	private int				buttonOnId;


	private GameObject		weaponPlate_1;
	private GameObject		weaponPlate_2;
	private GameObject		weaponChangePlate_1;
	private GameObject		weaponChangePlate_2;
	private GameObject		weaponChangePlate_3;

	private GameObject		buttonWeaponChangeColliderLeft;
	private GameObject		buttonWeaponChangeColliderRight;
	
	private GameObject		buttonWeaponChangeDicisionLeft;
	private GameObject		buttonWeaponChangeDicisionRight;

	private GameObject		buttonWeaponInfoLeft;
	private GameObject		buttonWeaponInfoRight;	

	private GameObject		touchArea;

	/// <summary>
	/// Count of weapons the ally can heal with at attackRange. Above 1, the second weapon plate and
	/// the weapon change buttons are shown.
	/// </summary>
	private int				weaponNumber;


	//専用オブジェクト
	private ItemIconObject	itemIconObject_1;

	private SpriteRenderer	advChara_1;
	private SpriteRenderer	advChara_2;
	/// <summary>
	/// Resting x of the two portraits, adjusted for screen width the same way as playerBaseX and
	/// enemyBaseX.
	/// </summary>
	private float			charaBaseX_1;
	private float			charaBaseX_2;


	//ユニットデータのポインタ
	private UnitObject		unitAlly;
	private UnitObject		unitEnemy;

	//巡回オブジェクト
	private GameObject		plateLeft_P;
	private GameObject		plateLeft_E;
	private GameObject		plateRight_P;
	private GameObject		plateRight_E;

	private GameObject		allyHpGauge;

	private GameObject		enemyHpGauge;
	private GameObject		enemyHpGaugeAftar;
	private GameObject		enemyHpGaugeAftarBar;

	private AbnormalStateIconManager	abnormalStateIconManagerAlly;
	private AbnormalStateIconManager	abnormalStateIconManagerEnemy;

	//プレハブ化しているオブジェクト
		//スプライトレンダラー
	private List<SpriteRenderer>		spriteRendererList;
	
		//テキスト 0
	private List<NGUILabel>	textList;
	
	//Item -------------------------------------------------------
	private NGUILabel		textUnitName_1;					//ユニット名 1
	private NGUILabel		textUnitLevel_1;				//レベル 1
	private NGUILabel		textUnitWeapon_1;				//武器
	private NGUILabel		textUnitWeaponCounter_1;		//武器１残り
	private NGUILabel		textUnitHp_1;					//HP 1
	private NGUILabel		textUnitMaxHp_1;				//MAXHP 1
	private NGUILabel		textUnitAttack_1;				//攻撃1
	private NGUILabel		textUnitHit_1;					//命中
	private NGUILabel		textUnitCritical_1;				//クリティカル
	private NGUILabel		textUnitMove_1;					//移動力１
	//Enemy ------------------------------------------------------
	private NGUILabel		textUnitName_2;					//ユニット名 2
	private NGUILabel		textUnitLevel_2;				//レベル 2
	private NGUILabel		textUnitHealBefor_2;			//回復量（前）
	private NGUILabel		textUnitHealAfter_2;			//回復量（後）
	private NGUILabel		textUnitHp_2;					//HP 1
	private NGUILabel		textUnitMaxHp_2;				//MAXHP 1
	private NGUILabel		textUnitAttack_2;				//攻撃1
	private NGUILabel		textUnitHit_2;					//命中
	private NGUILabel		textUnitCritical_2;				//クリティカル
	private NGUILabel		textUnitMove_2;					//移動力
	//------------------------------------------------------------

	private float				baseY;


	/// <summary>
	/// State to enter when the STATE_WAIT_TIME delay ends; only setWaitState sets it.
	/// </summary>
	private int					nextState = 0;


	/// <summary>
	/// Timer shared by the timed states; each of them starts a new one on entry, and the STATE_OPEN
	/// branch of Update clears it after use.
	/// </summary>
	private WaitTimeObject		waitTime;




	//******************************************************************************
	// 初期化処理：Start
	//******************************************************************************
	void Start () {

		//Screen.width/1136  x  640 = ワールドマップｙ
		baseY = -GlobalData.Get().screenHeight / 2 + (640-133);

		// Moves the whole window to baseY. With a screen height of 640, baseY is -320 + 507 = 187;
		// text labels and command buttons are later placed relative to it.
		Util.set_y(gameObject, baseY);

		screenAdjustX = -GlobalData.Get().screenWidth/2 + 320;

		// The list must exist before setLayer runs, because setLayer adds to it.
		spriteRendererList = new List<SpriteRenderer>();

		// Moves every sprite under this window to the MAP_INFO sorting layer.
		setLayer(this.transform);


		//専用オブジェクト
		PlayerObject		= transform.FindChild("charaInfoWindowAlly").gameObject;
		EnemyObject			= transform.FindChild("charaInfoWindowEnemy").gameObject;
		touchArea			= transform.FindChild("touchArea").gameObject;

		playerBaseX			= PlayerObject.transform.localPosition.x - screenAdjustX;
		enemyBaseX			= EnemyObject.transform.localPosition.x + screenAdjustX;



		//専用オブジェクト
		GameObject plateLeft	= EnemyObject.transform.FindChild("plate").gameObject;
		GameObject plateRight	= PlayerObject.transform.FindChild("plate").gameObject;

		plateLeft_P	= plateLeft.transform.FindChild("PLAYER").gameObject;
		plateLeft_E	= plateLeft.transform.FindChild("ENEMY").gameObject;
		plateRight_P		= plateRight.transform.FindChild("PLAYER").gameObject;
		plateRight_E		= plateRight.transform.FindChild("ENEMY").gameObject;



		advChara_1			= (SpriteRenderer)transform.FindChild("charaAlly").GetComponent("SpriteRenderer");
		advChara_2			= (SpriteRenderer)transform.FindChild("charaEnemy").GetComponent("SpriteRenderer");

		charaBaseX_1		= advChara_1.transform.localPosition.x - screenAdjustX;
		charaBaseX_2		= advChara_2.transform.localPosition.x + screenAdjustX;

		allyHpGauge			= PlayerObject.transform.FindChild("hpGauge").gameObject;

		enemyHpGauge		= EnemyObject.transform.FindChild("hpGauge").gameObject;
		enemyHpGaugeAftar	= EnemyObject.transform.FindChild("hpGaugeAfter").gameObject;
		enemyHpGaugeAftarBar= enemyHpGaugeAftar.transform.FindChild("bar").gameObject;

		weaponPlate_1		= PlayerObject.transform.FindChild("battle status_B_2").gameObject;
		weaponPlate_2		= PlayerObject.transform.FindChild("battle status_B_3").gameObject;

		buttonWeaponChangeColliderLeft	= PlayerObject.transform.FindChild("weaponChangeButtonLeft").gameObject;
		buttonWeaponChangeColliderRight	= PlayerObject.transform.FindChild("weaponChangeButtonRight").gameObject;

		// The weapon change colliders react only in STATE_WAIT; their decision children are the
		// tap highlights shown on each press.
		MyEventListener.Get(buttonWeaponChangeColliderLeft).onUp = OnButtonWeaponChangeLeft;
		MyEventListener.Get(buttonWeaponChangeColliderRight).onUp = OnButtonWeaponChangeRight;

		buttonWeaponChangeDicisionLeft	= buttonWeaponChangeColliderLeft.transform.FindChild("decision").gameObject;
		buttonWeaponChangeDicisionRight	= buttonWeaponChangeColliderRight.transform.FindChild("decision").gameObject;


		// open() shows only one of these two target-side objects, chosen by the cane type.
		caneTypeHealObject				= EnemyObject.transform.FindChild("heal_0").gameObject;
		caneTypeMedicalObject			= EnemyObject.transform.FindChild("medical").gameObject;



		//ユニット情報
		Transform charaInfoButton_1 = PlayerObject.transform.FindChild("unitInfoButton");
		Transform charaInfoButton_2 = EnemyObject.transform.FindChild("unitInfoButton");

		// Detail buttons for each unit. Their handlers go through setWaitState, so the detail
		// opens 0.5 seconds after the tap.
		MyEventListener.Get(charaInfoButton_1.gameObject).onUp = charaDetailButtonAllyUp;
		MyEventListener.Get(charaInfoButton_2.gameObject).onUp = charaDetailButtonEnemyUp;

		buttonUnitInfoDecisionAlly		= charaInfoButton_1.FindChild("decision").gameObject;
		buttonUnitInfoDecisionEnemy		= charaInfoButton_2.FindChild("decision").gameObject;


		//武器情報
		buttonWeaponInfoRight	= PlayerObject.transform.FindChild("weaponIconButton").gameObject;

		// Tapping the ally weapon icon opens the weapon detail window once the wait state ends.
		MyEventListener.Get(buttonWeaponInfoRight).onUp = onWeaponIconAlly;

		buttonItemInfoDecisionAlly		= buttonWeaponInfoRight.transform.FindChild("decision").gameObject;




		abnormalStateIconManagerAlly	= PlayerObject.transform.FindChild("abnormalStateIcon").GetComponent<AbnormalStateIconManager>();
		// The status icon callbacks are hooked only when the manager component is found.
		if(abnormalStateIconManagerAlly != null){
			abnormalStateIconManagerAlly.Init();

			//状態異常アイコン処理が開始したとき
			abnormalStateIconManagerAlly.onStart += ()=>{
				// Only a start seen in STATE_WAIT moves to STATE_DECISION_ABNORMAL_STATE. That
				// state turns off the touch area and icon colliders and blocks every STATE_WAIT
				// handler while the icon work runs.
				if(state == STATE_WAIT){
					//瞬時にアイコン処理の為アイコンの表示・非表示らへんも完結している
					setState(STATE_DECISION_ABNORMAL_STATE);
				}
			};

			//状態異常アイコン処理が終了したとき
			abnormalStateIconManagerAlly.onFinish += ()=>{
				// Finishing sets STATE_WAIT whatever the current state is, which turns the touch
				// area and icon colliders back on.
				setState(STATE_WAIT);
			};
		}

		// Same wiring for the target side's status icons.
		abnormalStateIconManagerEnemy	= EnemyObject.transform.FindChild("abnormalStateIcon").GetComponent<AbnormalStateIconManager>();
		if(abnormalStateIconManagerEnemy != null){
			abnormalStateIconManagerEnemy.Init();

			//状態異常アイコン処理が開始したとき
			abnormalStateIconManagerEnemy.onStart += ()=>{
				if(state == STATE_WAIT){
					//瞬時にアイコン処理の為アイコンの表示・非表示らへんも完結している
					setState(STATE_DECISION_ABNORMAL_STATE);
				}
			};

			//状態異常アイコン処理が終了したとき
			abnormalStateIconManagerEnemy.onFinish += ()=>{
				setState(STATE_WAIT);
			};
		}
	}
	

	//******************************************************************************
	// ルーチン処理：Update
	//******************************************************************************
	void Update () {

		// STATE_OPEN builds the labels only after the 0.4 second timer started by open() ends,
		// while the portraits slide in.
		if(state == STATE_OPEN){
			if(waitTime != null && waitTime.checkWaitTime() == true){
				createText();
				setState(STATE_WAIT);
				waitTime = null;
			}

		}
		else if(state == STATE_CLOSE){
			if(waitTime != null && waitTime.checkWaitTime() == true){

				// buttonOnId picks what is reported: 0 reports the decision, 1 the cancel, and -1
				// from close() reports nothing.
				if(buttonOnId == 0){
					GlobalData.Get().gameManager.uiHealDecition();
				}else if(buttonOnId == 1){
					GlobalData.Get().gameManager.uiHealCancel();
				}

				// Hides the panels and portraits after the slide-out; open() reactivates them from
				// their base positions.
				advChara_1.gameObject.SetActive(false);
				advChara_2.gameObject.SetActive(false);
				PlayerObject.SetActive(false);
				EnemyObject.SetActive(false);
				setState(STATE_NON);
			}
		}else if(state == STATE_DECISION){
			// The decision waits 0.4 seconds, then STATE_CLOSE waits another 0.4 seconds, so the
			// game manager hears of the decision about 0.8 seconds after the tap.
			if(waitTime != null && waitTime.checkWaitTime() == true){
				setState(STATE_CLOSE);
			}
		}else if(state == STATE_DECSION_UNIT_INFO_ALLY){
		
		}else if(state == STATE_DECSION_UNIT_INFO_ENEMY){

		}else if(state == STATE_DECISION_ABNORMAL_STATE){

		}else if(state == STATE_WEAPON_INFO_CLOSE){


			// After the weapon detail window finishes, a 0.3 second pause comes before the return
			// to STATE_WAIT.
			if(waitTime.checkWaitTime() == true){

				setState(STATE_WAIT);
			}

		}else if(state == STATE_WAIT_TIME){

			// Ends the 0.5 second delay from setWaitState and enters the stored state.
			if(waitTime.checkWaitTime() == true){
				setState(nextState);
			}

		}

	}

	//******************************************************************************
	// ステート
	//******************************************************************************
	private void setState(int _state){
		// Exit work for the outgoing state. Only leaving STATE_WAIT does anything: it turns off
		// the touch area and both status icon colliders.
		switch(state){
		case STATE_NON:
			break;
		case STATE_OPEN:
			break;
		case STATE_WAIT:
			touchArea.SetActive(false);

			abnormalStateIconManagerAlly.setIconCollider(false);
			abnormalStateIconManagerEnemy.setIconCollider(false);
			break;
		case STATE_CLOSE:
			break;
		}

		// The new state is stored before its entry work runs, so anything that reads state during
		// that work sees the new value.
		state = _state;

		switch(state){
		case STATE_NON:
			break;
		case STATE_OPEN:
			// Fresh command buttons are made on each opening. They are set to null when used or
			// when the window closes, and both are moved to baseY to line up with the window.
			buttonDecision			= UiUnitCommandButton.CreateObject(gameObject, 5, -267f, -440f);
			buttonDecision.setY(baseY);
			buttonCancel			= UiUnitCommandButton.CreateObject(gameObject, 3,   53f, -440f, true);
			buttonCancel.setY(baseY);


			if(buttonDecision != null){
				MyEventListener.Get(buttonDecision.gameObject).onUp = OnButtonDecition;
				buttonDecision.open();
			}
			if(buttonCancel != null){
				MyEventListener.Get(buttonCancel.gameObject).onUp = OnButtonCancel;
				buttonCancel.open();
			}

			// The weapon icon and status icons are set on entry; the labels wait for createText
			// when the open timer ends.
			setWeaponIconAlly();

			//状態異常アイコンの処理
			if(abnormalStateIconManagerAlly != null){
				abnormalStateIconManagerAlly.setIcon(unitAlly.sleepFlag, unitAlly.poisonFlag, unitAlly.darkFlag, unitAlly.stanFlag, false);
			}

			if(abnormalStateIconManagerEnemy != null){
				abnormalStateIconManagerEnemy.setIcon(unitEnemy.sleepFlag, unitEnemy.poisonFlag, unitEnemy.darkFlag, unitEnemy.stanFlag, true);
			}



			// Runs before createText, so on this pass it sets the after-heal gauge and its
			// blinking tween. createText calls healKeisan again once this opening's after-heal
			// label exists.
			if(caneType == CANE_TYPE_HEAL){
				healKeisan();
			}
			break;
		case STATE_WAIT:
			// Entering STATE_WAIT is the only place the touch area and status icon colliders are
			// turned on.
			touchArea.SetActive(true);

			abnormalStateIconManagerAlly.setIconCollider(true);
			abnormalStateIconManagerEnemy.setIconCollider(true);

			break;
		case STATE_CLOSE:

			// Destroys each created label. Null entries are placeholders that keep the
			// textPosition layout and are skipped. Setting the list to null leaves createText to
			// start a new one.
			if(textList != null){
				for(int i=0; i<textList.Count; i++){
					if(textList[i] != null){
						Destroy(textList[i].gameObject);
					}
				}

				textList.Clear();
				textList = null;
			}

			waitTime = WaitTimeObject.startTime(0.4f);

			// Panels slide 500 units outward from their base over 0.3 seconds: the ally side to
			// the right, the target side to the left, with the portraits following. The 0.4 second
			// timer lets the slide run before Update hides them.
			MyTween.Add(PlayerObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(playerBaseX + 500f, PlayerObject.transform.localPosition.y), null);
			MyTween.Add(EnemyObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(enemyBaseX - 500f, EnemyObject.transform.localPosition.y), null);

			MyTween.Add(advChara_1.gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(charaBaseX_1 + 500f, advChara_1.transform.localPosition.y), null);
			MyTween.Add(advChara_2.gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(charaBaseX_2 - 500f, advChara_2.transform.localPosition.y), null);

			// Any remaining button is cancelled and cleared; a button already used by
			// OnButtonDecition or OnButtonCancel is already null here.
			if(buttonDecision != null){
				buttonDecision.cancel();
				buttonDecision = null;
			}

			if(buttonCancel != null){
				buttonCancel.cancel();
				buttonCancel = null;
			}

			if(itemIconObject_1 != null){
				Destroy(itemIconObject_1.gameObject);
				itemIconObject_1 = null;
			}

			break;
		// Only starts the timer; Update moves to STATE_CLOSE when it ends.
		case STATE_DECISION:
			waitTime = WaitTimeObject.startTime(0.4f);

			break;
		// Hides the tap highlight and asks the game manager to show the ally unit's status; Update
		// does no work in this state.
		case STATE_DECSION_UNIT_INFO_ALLY:
			buttonUnitInfoDecisionAlly.SetActive(false);
			GlobalData.Get().gameManager.uiStatusInfoButton(unitAlly);
			break;
		// Same as the ally case, for the target unit.
		case STATE_DECSION_UNIT_INFO_ENEMY:
			buttonUnitInfoDecisionEnemy.SetActive(false);
			GlobalData.Get().gameManager.uiStatusInfoButton(unitEnemy);

			break;

		// Opens the weapon detail window for the ally's equipped weapon id and counter. Its finish
		// callback moves to STATE_WEAPON_INFO_CLOSE.
		case STATE_WEAPON_INFO_OPEN_ALLY:
			buttonItemInfoDecisionAlly.SetActive(false);

			WeaponDetailWindow weaponWindow1;
			weaponWindow1 = WeaponDetailWindow.CreateObject(true, false);
			weaponWindow1.SetData(unitAlly.getEquipWeaponId(), unitAlly.getEquipWeaponCounter());
			weaponWindow1.SetStart();
			weaponWindow1.onFinish += ()=>{
				setState(STATE_WEAPON_INFO_CLOSE);
			};


			break;
		case STATE_WEAPON_INFO_CLOSE:

			// A 0.3 second pause before Update returns to STATE_WAIT.
			waitTime = WaitTimeObject.startTime(0.3f);

		break;

		case STATE_DECISION_ABNORMAL_STATE:
			break;
		case STATE_WAIT_TIME:
			// The 0.5 second delay used by setWaitState.
			waitTime = WaitTimeObject.startTime(0.5f);
			break;
		}



	}

	/// <summary>
	/// Defers a state change through STATE_WAIT_TIME for 0.5 seconds. Leaving STATE_WAIT turns off
	/// the touch area, and every tap handler checks for STATE_WAIT, so further taps are ignored
	/// until the stored state begins.
	/// </summary>
	private void setWaitState(int _nextState){
		nextState = _nextState;
		setState(STATE_WAIT_TIME);
	}

	private void createText(){
		// Fills 21 list slots, 10 ally labels followed by 11 target slots, in the row order of
		// textPosition. Each label is made at 0,0 on the shared UI panel and placed by the two
		// loops at the end.
		textList = new List<NGUILabel>();

		NGUILabel label = null;

		textUnitName_1			= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unitAlly.getParamShortName(), 0f, 0f, NGUILabel.LEFT);
		textUnitName_1.setWidth(400);
		textUnitName_1.setFontSize(20);
		textUnitName_1.setFontColor(1);
		textList.Add(textUnitName_1);

		textUnitLevel_1			= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty+unitAlly.getParamLevel(), 0f, 0f, NGUILabel.LEFT);
		textUnitLevel_1.setWidth(150);
		textUnitLevel_1.setFontSize(18);
		textUnitLevel_1.setFontColor(1);
		textList.Add(textUnitLevel_1);

		// HP is right-aligned and the "/max" label left-aligned on the same x, so the two read as
		// one value such as 12/20.
		textUnitHp_1			= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty+unitAlly.hpNow, 0f, 0f, NGUILabel.RIGHT);
		textUnitHp_1.setWidth(150);
		textUnitHp_1.setFontSize(32);
		textUnitHp_1.setEffectOutline(Color.black);
		textUnitHp_1.setFontColor(1);
		textUnitHp_1.gameObject.AddComponent<MyLabelFlashEffect>();
		textList.Add(textUnitHp_1);

		textUnitMaxHp_1			= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "/"+unitAlly.getParamHpMax(), 0f, 0f, NGUILabel.LEFT);
		textUnitMaxHp_1.setWidth(150);
		textUnitMaxHp_1.setFontSize(24);
		textUnitMaxHp_1.setEffectOutline(Color.black);
		textUnitMaxHp_1.setFontColor(1);
		textUnitMaxHp_1.gameObject.AddComponent<MyLabelFlashEffect>();
		textList.Add(textUnitMaxHp_1);

		// Weapon name and counter start empty; setWeaponInfoTextAlly fills them, along with the
		// attack, hit and critical labels.
		textUnitWeapon_1		= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.LEFT);
		textUnitWeapon_1.setWidth(300);
		textUnitWeapon_1.setFontSize(18);
		textUnitWeapon_1.setFontColor(1);
		textList.Add(textUnitWeapon_1);

		textUnitWeaponCounter_1	= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.CENTER);
		textUnitWeaponCounter_1.setWidth(150);
		textUnitWeaponCounter_1.setFontSize(14);
		textUnitWeaponCounter_1.setFontColor(1);
		textList.Add(textUnitWeaponCounter_1);

		textUnitAttack_1		= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.CENTER);
		textUnitAttack_1.setWidth(150);
		textUnitAttack_1.setFontSize(24);
		textUnitAttack_1.setFontColor(1);
		textList.Add(textUnitAttack_1);

		textUnitHit_1			= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.CENTER);
		textUnitHit_1.setWidth(150);
		textUnitHit_1.setFontSize(24);
		textUnitHit_1.setFontColor(1);
		textList.Add(textUnitHit_1);

		textUnitCritical_1		= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.CENTER);
		textUnitCritical_1.setWidth(150);
		textUnitCritical_1.setFontSize(24);
		textUnitCritical_1.setFontColor(1);
		textList.Add(textUnitCritical_1);

		textUnitMove_1			= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty+unitAlly.getParamMoveDraw(), 0f, 0f, NGUILabel.CENTER);
		textUnitMove_1.setWidth(150);
		textUnitMove_1.setFontSize(26);
		textUnitMove_1.setEffectOutline(Color.black);
		textUnitMove_1.setFontColor(1);
		textList.Add(textUnitMove_1);


		// Target slots start at index 10: name 10, level 11, HP 12, max HP 13.
		textUnitName_2			= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unitEnemy.getParamShortName(), 0f, 0f, NGUILabel.LEFT);
		textUnitName_2.setWidth(400);
		textUnitName_2.setFontSize(20);
		textUnitName_2.setFontColor(1);
		textList.Add(textUnitName_2);

		textUnitLevel_2			= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty+unitEnemy.getParamLevel(), 0f, 0f, NGUILabel.LEFT);
		textUnitLevel_2.setWidth(150);
		textUnitLevel_2.setFontSize(18);
		textUnitLevel_2.setFontColor(1);
		textList.Add(textUnitLevel_2);

		textUnitHp_2			= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty+unitEnemy.hpNow, 0f, 0f, NGUILabel.RIGHT);
		textUnitHp_2.setWidth(150);
		textUnitHp_2.setFontSize(32);
		textUnitHp_2.setFontColor(1);
		textUnitHp_2.setEffectOutline(Color.black);
		textUnitHp_2.gameObject.AddComponent<MyLabelFlashEffect>();
		textList.Add(textUnitHp_2);

		textUnitMaxHp_2			= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "/"+unitEnemy.getParamHpMax(), 0f, 0f, NGUILabel.LEFT);
		textUnitMaxHp_2.setWidth(150);
		textUnitMaxHp_2.setFontSize(24);
		textUnitMaxHp_2.setFontColor(1);
		textUnitMaxHp_2.setEffectOutline(Color.black);
		textUnitMaxHp_2.gameObject.AddComponent<MyLabelFlashEffect>();
		textList.Add(textUnitMaxHp_2);

		// The heal path puts the before and after HP in slots 14 and 15 and leaves 16 null. The
		// cure path leaves 14 and 15 null and puts its text in 16, so each kind gets its own
		// textPosition rows.
		if(caneType == CANE_TYPE_HEAL){
			textUnitHealBefor_2		= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty+unitEnemy.hpNow, 0f, 0f, NGUILabel.CENTER);
			textUnitHealBefor_2.setWidth(300);
			textUnitHealBefor_2.setFontSize(32);
			textUnitHealBefor_2.setFontColor(1);
			textList.Add(textUnitHealBefor_2);

			textUnitHealAfter_2		= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.CENTER);
			textUnitHealAfter_2.setWidth(150);
			textUnitHealAfter_2.setFontSize(32);
			textUnitHealAfter_2.setFontColor(1);
			textList.Add(textUnitHealAfter_2);

			textList.Add(null);

		}
		else{
			textList.Add(null);
			textList.Add(null);

			textUnitHealBefor_2		= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, NGUILabel.CENTER);
			textUnitHealBefor_2.setWidth(300);
			textUnitHealBefor_2.setFontSize(32);
			textUnitHealBefor_2.setFontColor(1);
			textList.Add(textUnitHealBefor_2);

			// Joins the target's poison, dark and stun texts with commas, in that order; sleep is
			// not listed. With poison and stun set, type becomes the poison text, a comma and the
			// stun text, then the fixed suffix.
			string type = null;
			if(unitEnemy.poisonFlag == true){
				if(type != null)	type += ","+DefineData.ABNORMAL_STATE_TEXT_POISON;
				else				type += DefineData.ABNORMAL_STATE_TEXT_POISON;
			}
			if(unitEnemy.darkFlag == true){
				if(type != null)	type += ","+DefineData.ABNORMAL_STATE_TEXT_DARK;
				else				type += DefineData.ABNORMAL_STATE_TEXT_DARK;
			}
			if(unitEnemy.stanFlag == true){
				if(type != null)	type += ","+DefineData.ABNORMAL_STATE_TEXT_STAN;
				else				type += DefineData.ABNORMAL_STATE_TEXT_STAN;
			}


			// With none of the three states set, type stays null and the label keeps its empty
			// text.
			if(type != null){
				type += "を治療";
				textUnitHealBefor_2.setText(type);
			}
		}

		// Slots 17 to 20 hold the target's attack, hit, critical and move.
		textUnitAttack_2		= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty+unitEnemy.getParamAttackPowerBoth(null), 0f, 0f, NGUILabel.CENTER);
		textUnitAttack_2.setWidth(150);
		textUnitAttack_2.setFontSize(24);
		textUnitAttack_2.setFontColor(1);
		textList.Add(textUnitAttack_2);

		textUnitHit_2			= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty+unitEnemy.getParamHitPower(), 0f, 0f, NGUILabel.CENTER);
		textUnitHit_2.setWidth(150);
		textUnitHit_2.setFontSize(24);
		textUnitHit_2.setFontColor(1);
		textList.Add(textUnitHit_2);

		textUnitCritical_2		= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty+unitEnemy.getParamCriticalHit(), 0f, 0f, NGUILabel.CENTER);
		textUnitCritical_2.setWidth(150);
		textUnitCritical_2.setFontSize(24);
		textUnitCritical_2.setFontColor(1);
		textList.Add(textUnitCritical_2);

		textUnitMove_2			= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty+unitEnemy.getParamMoveDraw(), 0f, 0f, NGUILabel.CENTER);
		textUnitMove_2.setWidth(150);
		textUnitMove_2.setFontSize(26);
		textUnitMove_2.setEffectOutline(Color.black);
		textUnitMove_2.setFontColor(1);
		textList.Add(textUnitMove_2);


		// Ally rows subtract screenAdjustX and target rows add it. With screenAdjustX -248 and
		// baseY 187, slot 0 lands at (68 + 248, 187 - 182) = (316, 5), and slot 10 at (-200 - 248,
		// 5) = (-448, 5). Null slots are skipped but keep their row.
		for(int i=0; i<10; i++){
			label = textList[i];
			if(label != null){
				label.setXY(textPosition[i,0] - screenAdjustX, baseY + textPosition[i,1]);
			}
		}

		for(int i=10; i<textList.Count; i++){
			label = textList[i];

			if(label != null){
				label.setXY(textPosition[i,0] + screenAdjustX, baseY + textPosition[i,1]);
			}
		}

		// Must come after the labels are created, because it writes into the ally weapon and value
		// labels.
		setWeaponInfoTextAlly();


		// Fills the after-heal label now that it exists for this opening.
		if(caneType == CANE_TYPE_HEAL){
			healKeisan();
		}

    }

	/// <summary>
	/// Recurses into each child before checking it, so every SpriteRenderer below this transform,
	/// but not one on the transform itself, is added to spriteRendererList and moved to MAP_INFO.
	/// </summary>
	private void setLayer(Transform _t){

		for(int i=0; i<_t.childCount; i++){
			Transform t = _t.GetChild(i);

			setLayer(t);

			SpriteRenderer sp = (SpriteRenderer)t.GetComponent("SpriteRenderer");

			if(sp != null){
				spriteRendererList.Add(sp);

				sp.sortingLayerName = "MAP_INFO";
			}
		}
	}


	public void setAutoFlag(bool _flag){
		autoFlag = _flag;
	}
	//******************************************************************************
	// 回復量の計算
	//******************************************************************************
	private void healKeisan(){

		// Target HP after healing, capped at max HP. With HP 12, a heal of 10 and max 20, the sum
		// of 22 is capped to 20, and the gauge scale becomes 20 / 20 = 1.0.
		int healValue = MapUtil.getHealValue(unitAlly, unitEnemy);

		int subNum = unitEnemy.getParamHpNow() + healValue;

		//回復後のHPが最大HPを超えるなら
		if(unitEnemy.getParamHpMax() < subNum){
			subNum = unitEnemy.getParamHpMax();
		}

		if(textUnitHealAfter_2 != null){
			textUnitHealAfter_2.setText(string.Empty + subNum);
		}

		Util.set_scale(enemyHpGaugeAftar, (float)subNum / unitEnemy.getParamHpMax(), 1f);


		// Starts a ping-pong looping fade tween on the after-heal bar each time this runs.
		MyTween.Add(enemyHpGaugeAftarBar, 1f, 0f, MyTween.Loop.PING_PONG_LOOP).Fade(1f, 0.5f, null);
	}


	//******************************************************************************
	// 武器情報
	//******************************************************************************
	//味方の武器アイコンを設定
	private void setWeaponIconAlly(){
		// Replaces the icon: the old one is destroyed first. A new one is made at 68, 43 on the
		// ally panel only when the equipped weapon index is 0 or more.
		if(itemIconObject_1 != null){
			Destroy(itemIconObject_1.gameObject);
			itemIconObject_1 = null;
		}

		if(0 <= unitAlly.getEquipWeaponIndex()){
            itemIconObject_1 = ItemIconObject.CreateObject(PlayerObject, 68f, 43f, 1, unitAlly.getEquipWeaponId());
        }


		if(itemIconObject_1 != null){
			itemIconObject_1.setFrameActive(false);

			Util.set_scale(itemIconObject_1.gameObject, 0.9f, 0.9f);
		}
	}
	//味方の武器テキストを設定
	private void setWeaponInfoTextAlly(){
		// The weapon name comes from the master data for the equipped weapon id.
		textUnitWeapon_1.setText(WeaponMasterData.Get(unitAlly.getEquipWeaponId()).name);
		//表示できる残り個数を取得
		int subNum = unitAlly.getHandItemCounter(unitAlly.getEquipWeaponIndex());

		//無制限なら
		if(subNum < 0){
			// A negative counter shows as unlimited in white. A counter of 0 turns both the
			// counter and the weapon name red. Any positive count shows in white.
			textUnitWeaponCounter_1.setText("∞");
			textUnitWeaponCounter_1.setFontColor(Color.white);
			textUnitWeapon_1.setFontColor(Color.white);
		//0個なら
		}else if(subNum == 0){
			textUnitWeaponCounter_1.setText(string.Empty+subNum);
			textUnitWeaponCounter_1.setFontColor(DefineData.FONT_RED);
			textUnitWeapon_1.setFontColor(DefineData.FONT_RED);
		}else{
			textUnitWeaponCounter_1.setText(string.Empty+subNum);
			textUnitWeaponCounter_1.setFontColor(Color.white);
			textUnitWeapon_1.setFontColor(Color.white);
		}


		//各数値
		textUnitAttack_1		.setText("-");
		// The ally's attack, hit and critical show dashes in this window.
		textUnitHit_1			.setText("-");
		textUnitCritical_1		.setText("-");
	}

	/// <summary>
	/// Accepted only in STATE_WAIT. It records 0, plays the decision effect on the button and
	/// clears the reference, so STATE_CLOSE entry does not cancel that button.
	/// </summary>
	private void OnButtonDecition(GameObject _go){
		if(state == STATE_WAIT){
			buttonOnId = 0;
			if(buttonDecision != null){
				buttonDecision.decision(true, true);
				buttonDecision = null;
			}
			setState(STATE_DECISION);
		}
	}

	/// <summary>
	/// Records 1 and goes straight to STATE_CLOSE, skipping the 0.4 second decision pause.
	/// </summary>
	private void OnButtonCancel(GameObject _go){
		if(state == STATE_WAIT){
			buttonOnId = 1;
			if(buttonCancel != null){
				buttonCancel.cancel(0f, true);
				buttonCancel = null;
			}

			setState(STATE_CLOSE);
		}
	}

	/// <summary>
	/// A screen tap counts as a decision while the decision button reference is still set, and as a
	/// cancel otherwise.
	/// </summary>
	private void onScreenTouch(GameObject _go){

		if(state == STATE_WAIT){
			if(buttonDecision != null){
				OnButtonDecition(_go);
			}else{
				OnButtonCancel(_go);
			}
		}
	}



	//******************************************************************************
	// 外部呼出し処理
	//******************************************************************************

	//閉じれるか
	public bool checkClose(){
		// Returns false while opening, waiting for input, showing a unit detail or running the
		// status icon work. Every other state allows closing, including STATE_NON and the timed
		// states.
		if(state == STATE_OPEN
		 || state == STATE_WAIT
		 || state == STATE_DECSION_UNIT_INFO_ALLY
		 || state == STATE_DECSION_UNIT_INFO_ENEMY
		 || state == STATE_DECISION_ABNORMAL_STATE
			){
			return false;
		}

		return true;
	}

	//クローズ
	public void close(){

		// -1 makes the STATE_CLOSE branch of Update report neither decision nor cancel.
		buttonOnId = -1;

		if(buttonDecision != null){
			buttonDecision.cancel();
		}

		if(buttonCancel != null){
			buttonCancel.cancel();
		}

		setState(STATE_CLOSE);
	}


	/*************************************
		武器アイコンをタップしたとき
	*************************************/
	private void OnButtonWeaponChangeLeft(GameObject _go){
		// Only taken in STATE_WAIT; the equip sound plays only when a sound manager exists.
		if(state != STATE_WAIT) return;
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_EQUIP);
		}

		// Turning the highlight off when it is already active makes the next SetActive(true) a
		// real activation, so whatever it does on becoming active starts again on each tap.
		if(buttonWeaponChangeDicisionLeft.activeSelf == true){
			buttonWeaponChangeDicisionLeft.SetActive(false);
		}
		buttonWeaponChangeDicisionLeft.SetActive(true);

		//右に回る
		unitAlly.nextHealWeapon(attackRange, true);

		// After nextHealWeapon switches the ally's weapon (this button passes true), a heal cane
		// needs the heal amount recalculated. The icon and weapon text are rebuilt for either cane
		// type.
		if(caneType == CANE_TYPE_HEAL){
			//回復量を計算
			healKeisan();
		}

		//武器アイコンには画像と回数
		setWeaponIconAlly();
		//テキストには武器名
		setWeaponInfoTextAlly();
	}

	/// <summary>
	/// Mirror of the left handler: it passes false to nextHealWeapon and restarts the right
	/// highlight.
	/// </summary>
	private void OnButtonWeaponChangeRight(GameObject _go){
		if(state != STATE_WAIT) return;
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_EQUIP);
		}

		if(buttonWeaponChangeDicisionRight.activeSelf == true){
			buttonWeaponChangeDicisionRight.SetActive(false);
		}
		buttonWeaponChangeDicisionRight.SetActive(true);

		//左に回る
		unitAlly.nextHealWeapon(attackRange, false);

		if(caneType == CANE_TYPE_HEAL){
			//回復量を計算
			healKeisan();
		}

		//武器アイコンには画像と回数
		setWeaponIconAlly();
		//テキストには武器名
		setWeaponInfoTextAlly();
	}

	//開く
	public void open(UnitObject _ally, UnitObject _enemy, int _attackRange, int _caneType){
		// Stores the units and settings that every later step and state reads.
		unitAlly		= _ally;
		unitEnemy		= _enemy;
		attackRange		= _attackRange;
		caneType		= _caneType;

		// Puts the panels back at their base x, undoing the 500 unit slide of a previous close.
		Util.set_x(PlayerObject, playerBaseX);
		Util.set_x(EnemyObject, enemyBaseX);

		//アイコンプレート
		setAttributePlate(unitAlly.attributeColorId, unitEnemy.attributeColorId);

		PlayerObject.SetActive(true);
		EnemyObject.SetActive(true);

		advChara_1 .sprite			= CharaData.getCharaSprite(_ally.getInfoCharaId());
		advChara_2 .sprite			= CharaData.getCharaSprite(_enemy.getInfoCharaId());

		// Portraits start 533.3333 units beyond their base, the ally to the right and the target
		// to the left, then slide to the base over 0.3 seconds.
		Util.set_x(advChara_1.gameObject, charaBaseX_1 + 533.3333f);
		Util.set_x(advChara_2.gameObject, charaBaseX_2 - 533.3333f);

		advChara_1.gameObject.SetActive(true);
		advChara_2.gameObject.SetActive(true);

		// Heal shows the heal object and the after-heal bar; any other cane type shows the medical
		// object and hides the bar.
		if(caneType == CANE_TYPE_HEAL){
			caneTypeHealObject.SetActive(true);
			caneTypeMedicalObject.SetActive(false);

			enemyHpGaugeAftarBar.SetActive(true);
		}else{
			caneTypeHealObject.SetActive(false);
			caneTypeMedicalObject.SetActive(true);

			enemyHpGaugeAftarBar.SetActive(false);
		}

		MyTween.Add(advChara_1.gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(charaBaseX_1, advChara_1.transform.localPosition.y), null);
		MyTween.Add(advChara_2.gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(charaBaseX_2, advChara_2.transform.localPosition.y), null);


		// HP gauges are scaled to current over max HP, so an ally with 15 of 20 HP gets 0.75.
		Util.set_scale(allyHpGauge,		(float)unitAlly.getParamHpNow()  / unitAlly.getParamHpMax(), 1f);
		Util.set_scale(enemyHpGauge,	(float)unitEnemy.getParamHpNow() / unitEnemy.getParamHpMax(), 1f);

		// 実際に回復可能な杖かどうか
		if(!unitAlly.checkEquipHealRange(attackRange) || unitAlly.getEquipWeaponEffectType() != DefineData.WEAPON_EFFECT_TYPE_HEAL){
			unitAlly.nextHealWeapon(attackRange, false);
		}

		weaponNumber = unitAlly.getHealPossibleWeaponNumber(attackRange);

		// With more than one usable weapon, the second plate and both change buttons show. With
		// one or none, only the first plate shows and switching is off.
		if(1 < weaponNumber){
			weaponPlate_1.SetActive(false);
			weaponPlate_2.SetActive(true);

			buttonWeaponChangeColliderLeft.SetActive(true);
			buttonWeaponChangeColliderRight.SetActive(true);


		}else{
			weaponPlate_1.SetActive(true);
			weaponPlate_2.SetActive(false);

			buttonWeaponChangeColliderLeft.SetActive(false);
			buttonWeaponChangeColliderRight.SetActive(false);
		}


		// The timer Update waits on before building the labels and entering STATE_WAIT.
		waitTime = WaitTimeObject.startTime(0.4f);


		//演出開始
		setState(STATE_OPEN);
	}

	//味方詳細ボタン
	private void charaDetailButtonAllyUp(GameObject _go){
		// Only taken in STATE_WAIT. It plays the decision sound when a sound manager exists,
		// restarts the highlight and opens the ally detail after the 0.5 second wait.
		if(state != STATE_WAIT) return;
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		//遷移挟むので
		if(buttonUnitInfoDecisionAlly.activeSelf == true){
			buttonUnitInfoDecisionAlly.SetActive(false);
		}
		buttonUnitInfoDecisionAlly.SetActive(true);

		setWaitState(STATE_DECSION_UNIT_INFO_ALLY);
	}
	//敵詳細ボタン
	private void charaDetailButtonEnemyUp(GameObject _go){
		// Same as the ally detail button, for the target unit.
		if(state != STATE_WAIT) return;
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		if(buttonUnitInfoDecisionEnemy.activeSelf == true){
			buttonUnitInfoDecisionEnemy.SetActive(false);
		}
		buttonUnitInfoDecisionEnemy.SetActive(true);

		setWaitState(STATE_DECSION_UNIT_INFO_ENEMY);
	}

	//味方武器詳細ボタン
	private void onWeaponIconAlly(GameObject _go){
		// Like the detail buttons but with no sound; the weapon detail opens after the 0.5 second
		// wait.
		if(state == STATE_WAIT){
			if(buttonItemInfoDecisionAlly.activeSelf == true){
				buttonItemInfoDecisionAlly.SetActive(false);
			}
			buttonItemInfoDecisionAlly.SetActive(true);

			setWaitState(STATE_WEAPON_INFO_OPEN_ALLY);
		}
	}


	//--------------------------------------------------------------------------
	// プレート
	//--------------------------------------------------------------------------
	public void setAttributePlate(int _attributeRight, int _attributeLeft){
		//右が自分陣営なら
		if(_attributeRight == UnitObject.ATTRIBUTE_ALLY){
			// open() passes the ally's attribute as the right plate and the target's as the left.
			// Each plate shows PLAYER for ATTRIBUTE_ALLY, ENEMY for ATTRIBUTE_ENEMY, and neither
			// for any other value.
			plateRight_P.SetActive(true);
			plateRight_E.SetActive(false);
		}
		//右が相手陣営なら
		else if(_attributeRight == UnitObject.ATTRIBUTE_ENEMY){
			plateRight_P.SetActive(false);
			plateRight_E.SetActive(true);
		}
		//なにもなしなら
		else{
			plateRight_P.SetActive(false);
			plateRight_E.SetActive(false);
		}

		//左が自分陣営なら
		if(_attributeLeft == UnitObject.ATTRIBUTE_ALLY){
			plateLeft_P.SetActive(true);
			plateLeft_E.SetActive(false);
		}
		//左が相手陣営なら
		else if(_attributeLeft == UnitObject.ATTRIBUTE_ENEMY){
			plateLeft_P.SetActive(false);
			plateLeft_E.SetActive(true);
		}
		//なにもなしなら
		else{
			plateLeft_P.SetActive(false);
			plateLeft_E.SetActive(false);
		}

	}



}
