/*
 * Builds and runs a pop-up panel that shows one unit's stats, portrait, equipped weapon icon,
 * status icons and HP/EXP bars, and drives it through a small integer state machine. CreateObject
 * instantiates the prefab, reparents it while keeping its local transform, and calls Init. Init
 * caches child objects, wires the button callbacks, creates the text labels on the global UI panel
 * and enters the opening state. Update polls a WaitTimeObject to move from opening to waiting,
 * from closing to destruction, and from the timed delay state to the queued next state. Button
 * handlers play a sound, restart a decision motion object and queue a decision state through
 * setWaitState, so the game-manager calls happen only after the delay. The labels are created
 * under the global UI panel rather than under this object, so setXY, setY, moveY and closeFinish
 * move and destroy them alongside the window.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユニット情報ウィンドウ
/// </summary>
public class UiUnitInfoWindow : MonoBehaviour {
	/// <summary>
	/// Offsets added to the window position for each text label; the row index matches the order
	/// labels are added to textList in Init, column 0 is x and column 1 is y. For example, with the
	/// window at (0, -144) the unit name label is placed at (-260, -164).
	/// </summary>
	private static float[,] textPosition = new float[,]{
		{-260,-20},//unitNameLabel
		{-260,-72},//classNameLabel
		{200,7},//hp
		{200,-1},//hpMax
		{122,-56},//attackPower
		{260,-56},//hitPower
		{122,-86},//critical
		{260,-86},//avoidPower
		{294,-136},//move
		{-220,-128},//weapon
		{-236,-150},//weaponCount
		{-21,-68},//lev
		{200,-30},//exp
		{-278,212},//ユニット情報ボタン
		{-136,104},//変更したアイテムの装備の有効無効が分かるラベル
	};
	/// <summary>
	/// Invoked when STATE_DECSION_UNIT_INFO is entered, after the game manager's status-info call.
	/// </summary>
	public System.Action onUnitDetail{ get; set;}//ユニット情報ボタン押下のイベント

	// ////////////////////////////////
	//各状態の定義
	// ////////////////////////////////
	private const int STATE_NON				= 0;//非表示
	private const int STATE_OPEN			= 1;//ウィンドウ展開中
	private const int STATE_WAIT			= 2;//通常稼働中
	private const int STATE_CLOSE			= 3;//ウィンドウ閉じ中
	
	/// <summary>
	/// Decision states do their work once inside setState, and Update does nothing while in them,
	/// so the window stays in that state until a callback or an outside setState call changes it.
	/// </summary>
	private const int STATE_DECSION_UNIT_INFO		= 4;//決定モーション中：ユニット情報から
	private const int STATE_DECSION_BACK			= 5;//決定モーション中：情報ウインドウを閉じる
	private const int STATE_DECSION_DRAW_AREA		= 6;//決定モーション中：機動範囲の表示
	private const int STATE_DECSION_WEAPON_INFO		= 7;//決定モーション中：武器情報から
	private const int STATE_DECSION_ABNORMAL_STATE_INFO		= 8;//決定モーション中：アイテム変更
	/// <summary>
	/// Generic delay state: Update waits nextStateWaitTime seconds and then calls
	/// setState(nextState).
	/// </summary>
	private const int STATE_WAIT_TIME					= 9;//決定モーション中：どれかを決めた後のモーション幅分時間
	
	private int state = STATE_NON;//自分の状態
	private GameObject infoWindow = null;//独立した親オブジェクト
	private GameObject bgWindow = null;//ウィンドウ背景
	private GameObject backButton = null;//「戻る」ボタン
	private GameObject checkButton = null;//「確認」ボタン

	private List<NGUILabel> textList = null;//テキストラベルリスト
	private NGUILabel textUnitName = null;//ユニット名ラベル
	private NGUILabel textClassName = null;//クラス名ラベル
	private NGUILabel textUnitHp = null;//ユニットHPラベル
	private NGUILabel textUnitHpMax = null;//ユニット最大HPラベル
	private NGUILabel textUnitAttackPower = null;//ユニット攻撃力ラベル
	private NGUILabel textUnitHitPower = null;//ユニット命中力ラベル
	private NGUILabel textUnitSpHit = null;//ユニットクリティカルラベル
	private NGUILabel textUnitAvoidPower = null;//ユニット回避率ラベル
	private NGUILabel textUnitMovePower = null;//ユニット移動力ラベル
	private NGUILabel textUnitWeapon = null;//ユニット装備武器名ラベル
	private NGUILabel textUnitWeaponCounter = null;//ユニット装備武器使用回数ラベル
	private NGUILabel textLevel = null;//レベルラベル
	private NGUILabel textExp = null;//経験値ラベル
	
	private SpriteRenderer textCheckButtonLabelOnSp = null;
	private SpriteRenderer textCheckButtonLabelOffSp = null;
	
	/// <summary>
	/// Set from the inverse of Init's _active argument; when true, Init looks up the background,
	/// back and check buttons, and when false those fields stay null and the opening state skips
	/// them.
	/// </summary>
	private bool bgWindowFlag = false;//背景ウィンドウの表示フラグ
	/// <summary>
	/// Mirrors unit.areaDrawFlag and chooses which of the two check button label sprites is
	/// visible.
	/// </summary>
	private bool areaDrawFlag = false;//機動範囲の表示フラグ
	private bool enemyFlag = false;//敵ユニットフラグ
	/// <summary>
	/// Offset that makes the off-screen start of the portrait depend on screen width; for example,
	/// a width of 960 gives -480 + 320 = -160, so the portrait starts at x 600 + 160 = 760.
	/// </summary>
	private float screenAdjustX = 0.0f;

	private GameObject charaDetailButtonWait = null;//ユニット情報ボタン
	private GameObject charaDetailButtonDecision = null;//ユニット情報ボタン
	private GameObject decsionUnitInfo = null;//「はい」ボタン押下時のモーション
	private GameObject decsionWeaponInfo = null;//アイテムアイコンボタン押下時のモーション

	private GameObject decsionBack = null;//「戻る」ボタン押下時のモーション
	private GameObject decsionDrawArea = null;//「確認」ボタン押下時のモーション
	private GameObject platePlayer = null;//味方プレート
	private GameObject plateEnemy = null;//敵プレート
	private UnitObject unit = null;//情報表示用のユニットオブジェクト

	/// <summary>
	/// Filled by setLayer with each SpriteRenderer found under this object when Init runs; layerUp
	/// raises their sortingOrder.
	/// </summary>
	private List<SpriteRenderer> spriteRendererList = null;//スプライト描画情報リスト
	
	// ////////////////////////////////
	//キャラ絵情報
	// ////////////////////////////////
	private GameObject charaObject = null;//キャラ絵オブジェクト
	private	SpriteRenderer charaSprite = null;//キャラ絵スプライト
	/// <summary>
	/// Held so setCharaSemitransparent can stop a fade that is still running before it starts the
	/// opposite one.
	/// </summary>
	private MyTween charaSpriteMyTween = null;//キャラ絵スプライトのトウィーン
	private ItemIconObject itemIconObject = null;//アイテムアイコンオブジェクト
	private	bool charaSemitransparentFlag = false;//キャラの半透明フラグ
	/// <summary>
	/// The portrait slide-in tween; the closing state stops it before starting the slide-out.
	/// </summary>
	private	MyTween myTween = null;//トウィーン
	
	// ////////////////////////////////
	//タッチエリア情報
	// ////////////////////////////////
	private bool touchAreaFlag = false;//タッチエリアを有効にするか
	/// <summary>
	/// When touchAreaFlag is set, this is deactivated on entering STATE_WAIT and reactivated
	/// whenever setState leaves STATE_WAIT or a decision opens another window.
	/// </summary>
	private GameObject touchArea = null;//タッチエリアオブジェクト
	
	// ////////////////////////////////
	//アニメと連動する状態変遷
	// ////////////////////////////////
	private WaitTimeObject waitTime = null;//ウエイトタイム
	/// <summary>
	/// Target state and delay stored by setWaitState and consumed by STATE_WAIT_TIME.
	/// </summary>
	private int nextState = 0;//待機後の次の状態
	private float nextStateWaitTime = 0.0f;//待機時間
	
	// ////////////////////////////////
	//ステート関連
	// ////////////////////////////////
	private AbnormalStateIconManager abnormalStateIconManager = null;//異常ステート付与時にステートアイコンを表示するマネージャ
	
	/// <summary>
	/// Filled in Init and hidden all at once by SetChangeItemNoneActive.
	/// </summary>
	private List<GameObject> changeItemNoneActiveList = new List<GameObject>();//アイテム変更時にINVALIDにするオブジェクトのリスト
	
	/// <summary>
	/// 初期化分岐
	/// </summary>
	void Start() {
	}

	/// <summary>
	/// 開始準備
	/// </summary>
	void Init( UnitObject _unit,bool _active,bool _enemyFlag,bool _touchAreaFlag) {
		//値設定
		this.unit = _unit;
		// Passing _active as false produces the full window with background, back button and check
		// button.
		bgWindowFlag = !_active;
		enemyFlag = _enemyFlag;
		this.touchAreaFlag = _touchAreaFlag;
		this.screenAdjustX = -GlobalData.Get().screenWidth / 2f + 320.0f;//320 = 640 * 0.5f

		//レイヤー設定
		spriteRendererList = new List<SpriteRenderer>();
		// Runs on the prefab's children as loaded, so objects created later in Init, such as the
		// item icon, are not collected into spriteRendererList here.
		setLayer(transform);
		
		//取得をわかりやすくするための親オブジェクトを取得
		infoWindow = transform.FindChild("infoWindow").gameObject;
		
		//タッチエリアの取得
		touchArea = transform.FindChild("touchArea").gameObject;
		
		//個別セットアップ
		if( bgWindowFlag ) {
			bgWindow = infoWindow.transform.FindChild("bgWindow").gameObject;
			backButton = infoWindow.transform.FindChild("backButton").gameObject;
			MyEventListener.Get( backButton ).onUp = backButtonUp;
			decsionBack = backButton.transform.FindChild("decision").gameObject;
			checkButton = infoWindow.transform.FindChild("checkButton").gameObject;
			MyEventListener.Get( checkButton ).onUp = checkButtonUp;
			textCheckButtonLabelOnSp = checkButton.transform.FindChild("LabelOnSp").gameObject.GetComponent<SpriteRenderer>();
			textCheckButtonLabelOffSp = checkButton.transform.FindChild("LabelOffSp").gameObject.GetComponent<SpriteRenderer>();
			decsionDrawArea = checkButton.transform.FindChild("decision").gameObject;
			// The check button is shown only for enemy units, and for them the stored area draw
			// flag of the unit decides which label appears when opening.
			if( !enemyFlag ) {
				checkButton.SetActive(false);
			}
			else {
				checkButton.SetActive(true);
				areaDrawFlag = unit.areaDrawFlag;
			}
		}

		//アイテム変更時にINVALIDにするオブジェクトのリストに追加
		changeItemNoneActiveList.Add (infoWindow.transform.FindChild ("battle status_A_0").gameObject);
		changeItemNoneActiveList.Add (infoWindow.transform.FindChild ("battle status_A_6").gameObject);
		changeItemNoneActiveList.Add (infoWindow.transform.FindChild ("battle status_A_7").gameObject);
		
		//チームプレート表示
		Transform targetT = infoWindow.transform.FindChild("unitAttribute");
		platePlayer = targetT.FindChild("plate_PLAYER").gameObject;
		plateEnemy = targetT.FindChild("plate_ENEMY").gameObject;
		
		charaDetailButtonWait = infoWindow.transform.FindChild("unitInfoButton").gameObject;
		MyEventListener.Get( charaDetailButtonWait ).onUp = charaDetailButtonUp;
		decsionUnitInfo = charaDetailButtonWait.transform.FindChild("decision").gameObject;

		//キャラクター絵設定
		charaObject = transform.FindChild("chara").gameObject;
		charaSprite = (SpriteRenderer)charaObject.transform.FindChild("charaSprite").GetComponent<SpriteRenderer>();
		charaSprite.sprite = CharaData.getCharaSprite(unit.getInfoCharaId());
		
		//キャラ絵演出
		Util.set_x(charaObject, 600 - screenAdjustX);
		// Slides the portrait from the off-screen x set just above to x 175 over 0.3 seconds.
		myTween = MyTween.Add(charaObject, 0.3f, 0, MyTween.Loop.ONCE).Move(new Vector3(175, charaObject.transform.localPosition.y), null);
		
		//アニメーションイベント
		abnormalStateIconManager = infoWindow.transform.FindChild("abnormalStateIcon").GetComponent<AbnormalStateIconManager>();
		if( abnormalStateIconManager != null && _unit != null ) {
			abnormalStateIconManager.Init();
			abnormalStateIconManager.setIcon(_unit.sleepFlag, _unit.poisonFlag, _unit.darkFlag, _unit.stanFlag, false );
			// A status icon tap counts only while the window is waiting: it turns the touch area
			// on and queues the abnormal-state decision after 0.3 seconds instead of the default
			// 0.5.
			abnormalStateIconManager.onStart += () => {
				if( state == STATE_WAIT ) {
					if( touchArea != null && touchAreaFlag ) {
						touchArea.SetActive(true);
					}
					setWaitState(STATE_DECSION_ABNORMAL_STATE_INFO,0.3f);
				}
			};
			// When the icon view ends, the window returns to waiting and the game manager is put
			// back into its stored back state.
			abnormalStateIconManager.onFinish += () => {
				setState(STATE_WAIT);
				if( GlobalData.Get().gameManager != null ) {
                    GlobalData.Get().gameManager.setState(GlobalData.Get().gameManager.getBackState());
                }
			};
		}

		//テキストラベルリスト追加
		textList = new List<NGUILabel>();

		// Each label is created at the origin of the global UI panel and positioned later by
		// setXY, which uses textPosition rows in this same order.
		textUnitName = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unit.getParamName(),0.0f,0.0f,0);
		textUnitName.setFontSize(26);
		textUnitName.setFontColor(1);
		textUnitName.setEffectOutline(Color.black);
		textList.Add(textUnitName);

		textClassName = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, ClassMasterData.Get(unit.getParamClassId()).name,0.0f,0.0f,0);
		textClassName.setFontSize(20);
		textClassName.setWidth(155);//クラス名が4文字の場合は166。1行に収めたいのでstringを切り捨てているので省略。もしくはlabelscaleで小さくしても良いか
		textClassName.setHeight(26);
		textClassName.setFontColor(1);
		textClassName.setEffectOutline(Color.black);
		textList.Add(textClassName);

		textUnitHp = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + unit.hpNow,0.0f,0.0f,1);
		textUnitHp.setFontSize(32);
		textUnitHp.setFontColor(1);
		textUnitHp.setEffectOutline(Color.black);
		textUnitHp.gameObject.AddComponent<MyLabelFlashEffect>();
		textList.Add(textUnitHp);

		textUnitHpMax = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "/" + unit.getParamHpMax(),0.0f,0.0f,0);
		textUnitHpMax.setFontSize(24);
		textUnitHpMax.setFontColor(1);
		textUnitHpMax.setEffectOutline(Color.black);
		textUnitHpMax.gameObject.AddComponent<MyLabelFlashEffect>();
		textList.Add(textUnitHpMax);

		textUnitAttackPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unit.getParamStringAttackPowerBoth(null) , 0.0f, 0.0f, 2);
		textUnitAttackPower.setFontSize(26);
		textUnitAttackPower.setFontColor(1);
		textUnitAttackPower.setEffectOutline(Color.black);
		textList.Add(textUnitAttackPower);
	
		textUnitHitPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unit.getParamStringHitPower(), 0.0f, 0.0f, 2);
		textUnitHitPower.setFontSize(26);
		textUnitHitPower.setFontColor(1);
		textUnitHitPower.setEffectOutline(Color.black);
		textList.Add(textUnitHitPower);
	
		textUnitSpHit = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unit.getParamStringCriticalHit(), 0.0f, 0.0f, 2);
		textUnitSpHit.setFontSize(26);
		textUnitSpHit.setFontColor(1);
		textUnitSpHit.setEffectOutline(Color.black);
		textList.Add(textUnitSpHit);

		textUnitAvoidPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unit.getParamStringAvoidPower(), 0.0f, 0.0f, 2);
		textUnitAvoidPower.setFontSize(26);
		textUnitAvoidPower.setFontColor(1);
		textUnitAvoidPower.setEffectOutline(Color.black);
		textList.Add(textUnitAvoidPower);

		textUnitMovePower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + unit.getParamMoveDraw(), 0.0f, 0.0f, 2);
		textUnitMovePower.setFontSize(26);
		textUnitMovePower.setFontColor(1);
		textUnitMovePower.setEffectOutline(Color.black);
		textList.Add(textUnitMovePower);

		// getWeaponName also reloads the unit's equipped weapon index, so it runs before
		// getWeaponCounter and before the index check below reads that index.
		textUnitWeapon = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, getWeaponName(), 0.0f, 0.0f, 0);
		textUnitWeapon.setFontSize(26);
		textUnitWeapon.setEffectOutline(Color.black);
		textList.Add(textUnitWeapon);

		textUnitWeaponCounter = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, getWeaponCounter(), 0.0f, 0.0f, 2);
		textUnitWeaponCounter.setFontSize(18);
		//使用回数が0の武器を装備してたらフォント色を変更しておく
		if(0<=unit.getEquipWeaponIndex() && unit.getEquipWeaponCounter()==0)
		{
			textUnitWeapon.setFontColor (5);
			textUnitWeaponCounter.setFontColor (5);
		}
		else
		{
			textUnitWeapon.setFontColor (1);
			textUnitWeaponCounter.setFontColor (1);
		}
		textUnitWeaponCounter.setEffectOutline(Color.black);
		textList.Add(textUnitWeaponCounter);

		textLevel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + unit.getParamLevel(), 0.0f, 0.0f, 2);
		textLevel.setFontSize(26);
		textLevel.setFontColor(1);
		textLevel.setEffectOutline(Color.black);
		textList.Add(textLevel);

		textExp = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + unit.getExpText(0), 0.0f, 0.0f, 2);
		textExp.setFontSize(20);
		textExp.setFontColor(1);
		textExp.setEffectOutline(Color.black);
		textExp.gameObject.AddComponent<MyLabelFlashEffect>();
		textList.Add(textExp);

		//	プレートの色
		if (unit.checkObject ()) {
		} else {
			if (unit.attribute == UnitObject.ATTRIBUTE_ALLY) {
				platePlayer.SetActive (true);
				plateEnemy.SetActive (false);
			} else {
				platePlayer.SetActive (false);
				plateEnemy.SetActive (true);
			}
		}

		//hpバーとexpバーのセットアップ
		float expaParcent = unit.getExpParcent();
		GameObject hpBarL = infoWindow.transform.FindChild("hpBar").gameObject;
		Util.set_scale(hpBarL, (float)unit.hpNow / (float)unit.getParamHpMax(), 1);
		GameObject expBarL = infoWindow.transform.FindChild("expBar").gameObject;
		Util.set_scale(expBarL, expaParcent, 1);

		//テキスト非表示
		for( int ii=0;ii<textList.Count;ii++ ) {
			textList[ii].gameObject.SetActive(false);
		}

		//武器アイコンを取得しスプライトをセットアップ
		if(0 <= unit.getEquipWeaponIndex()) {
			GameObject itemIconColliderL = infoWindow.transform.FindChild("itemIconCollider").gameObject;
			MyEventListener.Get( itemIconColliderL ).onUp = onItemIcon;
			decsionWeaponInfo = itemIconColliderL.transform.FindChild("decision").gameObject;
			itemIconObject = ItemIconObject.CreateObject(
				infoWindow.gameObject, -262.0f, -81.0f,
				1,
				unit.getEquipWeaponId()
			);
		} else {
			itemIconObject = ItemIconObject.CreateObject(
				infoWindow.gameObject, -262.0f, -81.0f,
				0,
				0
			);
		}

		//武器アイコンを前面にセットアップ
		itemIconObject.layerUp();
		Util.set_scale(itemIconObject.gameObject, 0.9f, 0.9f);
		itemIconObject.setFrameActive(true);
		itemIconObject.gameObject.SetActive(true);

		//画面配置
		setXY(0.0f, -GlobalData.Get().screenHeight / 2f + 176);
		// setXY above puts the window at y = -screenHeight / 2 + 176, for example -144 on a
		// 640-high screen, and the touch area is moved by the negative of that, here +144, which
		// cancels the window's offset.
		if( touchArea != null ) {
			Util.set_y(touchArea, -transform.localPosition.y );
		}
		
		//状態処理
		setState(STATE_OPEN);
	}
	
	/// <summary>
	/// 稼働
	/// </summary>
	void Update() {
		// The open delay is 0.3 seconds against a 0.2-second scale tween, so the labels appear
		// about 0.1 seconds after the window finishes growing.
		if( state == STATE_OPEN ) {
			if( waitTime != null && waitTime.checkWaitTime() == true ) {
				openFinish();
				waitTime = null;
			}
		}
		else if( state == STATE_CLOSE ) {
			if( waitTime != null && waitTime.checkWaitTime() == true ) {//モーション後のウエイト
				closeFinish();
				waitTime = null;
			}
		}
		else if( state == STATE_DECSION_UNIT_INFO ) {
		}
		else if( state == STATE_DECSION_BACK ) {
		}
		else if( state == STATE_DECSION_DRAW_AREA ) {
		}
		else if( state == STATE_DECSION_WEAPON_INFO ) {
		}
		else if( state == STATE_DECSION_ABNORMAL_STATE_INFO ) {
		}
		else if( state == STATE_WAIT_TIME ) {
			// When the delay ends, the queued state runs its setState branch, which is where the
			// decision work actually happens.
			if( waitTime.checkWaitTime() == true ) {
				setState(nextState);
			}
		}
	}
	
	/// <summary>
	/// 状態切り替え
	/// </summary>
	public void setState( int _state ) {
		// This check reads the previous state before it is overwritten, so leaving STATE_WAIT for
		// any state, including STATE_WAIT itself, turns the touch area on again.
		if( state == STATE_WAIT && touchArea != null && touchAreaFlag ) {
			touchArea.SetActive(true);
		}
		state = _state;
		if( state == STATE_OPEN ) {
			this.gameObject.SetActive(true);
			// Starts the window at scale zero and grows it to full size while the portrait slides
			// in.
			waitTime = WaitTimeObject.startTime(0.3f);
			Util.set_scale(infoWindow, 0.0f, 0.0f);
			MyTween.Add(infoWindow, 0.2f, 0, MyTween.Loop.ONCE).Scale(Vector3.one, null);
			if( bgWindowFlag ) {
				bgWindow.SetActive(true);
				backButton.SetActive(true);
				if( enemyFlag ) {
					setCheckButtonText();
				}
			}
		}
		else if( state == STATE_WAIT ) {
			if( itemIconObject != null ) {
				itemIconObject.gameObject.SetActive(true);
			}
			if( touchArea != null && touchAreaFlag ) {
				touchArea.SetActive(false);
			}
		}
		else if( state == STATE_CLOSE ) {
			// Closing hides the labels, stops the slide-in, destroys the item icon, and slides the
			// portrait to x 600 while shrinking the window; after 0.3 seconds Update calls
			// closeFinish.
			for( int ii=0;ii<textList.Count;ii++ ) {
				textList[ii].gameObject.SetActive(false);
			}
			if( myTween != null ) {
				myTween.Stop();
				myTween = null;
			}
			if( itemIconObject != null ) {
				Object.Destroy(itemIconObject.gameObject);
			}
			MyTween.Add(charaSprite.gameObject, 0.2f, 0, MyTween.Loop.ONCE).Move(new Vector3(600, charaSprite.transform.localPosition.y), null);
			MyTween.Add(infoWindow, 0.2f, 0, MyTween.Loop.ONCE).Scale(Vector3.zero, null);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if( state == STATE_DECSION_UNIT_INFO ) {
			// Tells the game manager to show the unit status, notifies onUnitDetail, and then
			// hides the decision motion object.
			if( GlobalData.Get().gameManager != null ) {
				//mode_unit
				GlobalData.Get().gameManager.uiStatusInfoButton( unit );
			}
			if( onUnitDetail != null ) {
				onUnitDetail();
			}
			decsionUnitInfo.SetActive(false);
		}
		else if( state == STATE_DECSION_BACK ) {
			// Hides the back button motion, then asks the game manager to handle the back action.
			decsionBack.SetActive(false);
			if( GlobalData.Get().gameManager != null ) {
				//mode_map
				GlobalData.Get().gameManager.otherUnitInfoBackButton();
			}
		}
		else if( state == STATE_DECSION_DRAW_AREA ) {
			decsionDrawArea.SetActive(false);
		}
		else if( state == STATE_DECSION_WEAPON_INFO ) {
			// Opens a weapon detail window for the equipped weapon with its enemy flag fixed to
			// false; when that window finishes, this one returns to waiting and the game manager
			// is restored to its back state.
			decsionWeaponInfo.SetActive(false);
			if( GlobalData.Get().gameManager != null ) {
				GlobalData.Get().gameManager.uiUnitEquipWeaponDecition();
			}
			//★★★プレイヤーのみチェック無しで武器情報ウィンドウを表示するように現状は致しております。
			bool _enemyFlag = false;
			WeaponDetailWindow wWnd = WeaponDetailWindow.CreateObject(true,_enemyFlag);
			wWnd.startSeFlg = false;
			wWnd.SetData(unit.getEquipWeaponId(),unit.getEquipWeaponCounter());
			wWnd.SetStart();
			if( touchArea != null && touchAreaFlag ) {
				touchArea.SetActive(true);
			}
			wWnd.onFinish += () => {
				setState(STATE_WAIT);
				if( GlobalData.Get().gameManager != null ) {
                    GlobalData.Get().gameManager.setState(GlobalData.Get().gameManager.getBackState());
                }
			};
		}
		else if( state == STATE_DECSION_ABNORMAL_STATE_INFO ) {
			if( GlobalData.Get().gameManager != null ) {
				GlobalData.Get().gameManager.uiUnitEquipWeaponDecition();
			}
		}
		else if( state == STATE_WAIT_TIME ) {
			// Starts the delay read by Update, whose length was stored by setWaitState.
			waitTime = WaitTimeObject.startTime(nextStateWaitTime);
		}
	}
	
	/// <summary>
	/// 待機後の次の状態を設定
	/// </summary>
	private void setWaitState(int _nextState,float _nextStateWaitTime = 0.5f) {
		// With the default of 0.5 seconds, a button press enters STATE_WAIT_TIME now and reaches
		// the decision state half a second later.
		nextState = _nextState;
		nextStateWaitTime = _nextStateWaitTime;
		setState(STATE_WAIT_TIME);
	}
	
	/// <summary>
	/// 生成
	/// </summary>
	public static UiUnitInfoWindow CreateObject( GameObject _parent,UnitObject _unit,bool _active,bool _enemyFlag,bool _touchAreaFlag = true ) {
		// Instantiates at z -10 with the parent's rotation, then saves the local values, reparents
		// and restores them, so those values end up as local values under the parent.
		GameObject go = (GameObject)Instantiate(
			Resources.Load("Prefabs/MapUI/UiUnitInfoWindow"),
			new Vector3(0.0f, 0.0f, -10.0f),
			_parent.transform.localRotation
		);
		Vector3 vec = go.transform.localPosition;
		Quaternion rotate = go.transform.localRotation;
		Vector3 scale = go.transform.localScale;
		go.transform.parent = _parent.transform;
		go.transform.localPosition = vec;
		go.transform.localRotation = rotate;
		go.transform.localScale = scale;
		
		UiUnitInfoWindow uiUnitInfoWindow = (UiUnitInfoWindow)go.GetComponent<UiUnitInfoWindow>();
		// Init runs at once, so the returned window is already in its opening state.
		uiUnitInfoWindow.Init(_unit,_active,_enemyFlag,_touchAreaFlag);
		return uiUnitInfoWindow;
	}
	
	/////////////////////////////////////
	//
	//	レイヤー設定
	//
	/////////////////////////////////////
	
	/// <summary>
	/// レイヤー設定
	/// 持ってる子供のスプライトのレイヤーを必要なもので上書きしてる（それ以外無意味）
	/// </summary>
	private void setLayer(Transform _t ) {
		// Walks the tree depth first, descending into each child before checking that child's
		// renderer; the root transform's own renderer is not included. Each renderer found is
		// moved to the MAP_INFO sorting layer.
		for( int ii=0;ii<_t.childCount;ii++ ) {
			Transform ct = _t.GetChild(ii);
			setLayer(ct);
			SpriteRenderer sp = (SpriteRenderer)ct.GetComponent<SpriteRenderer>();
			if( sp != null ) {
				spriteRendererList.Add(sp);
				sp.sortingLayerName = "MAP_INFO";
			}
		}
	}
	public void layerUp(){
		// Adds 100 on each call, so repeated calls stack; an order of 5 becomes 105, then 205.
		for(int i=0; i<spriteRendererList.Count; i++){
			SpriteRenderer sp = spriteRendererList[i];
			sp.sortingOrder = sp.sortingOrder + 100;
		}
	}
	
	/// <summary>
	/// 閉じるリクエスト
	/// </summary>
	public void close() {
		setState(STATE_CLOSE);
	}
	
	/// <summary>
	/// キャラ絵のモーションが終了した
	/// </summary>
	private void openFinish() {
		// Labels become visible before the state change, and entering STATE_WAIT turns the touch
		// area off.
		for( int ii=0;ii<textList.Count;ii++ ) {
			textList[ii].gameObject.SetActive(true);
		}
		setState(STATE_WAIT);
	}
	
	/// <summary>
	/// キャラ絵のモーションが終了した
	/// </summary>
	public void closeFinish() {
		// The labels sit under the UI panel, so destroying this object alone would leave them
		// behind; they are destroyed one by one first.
		for( int ii=0;ii<textList.Count;ii++ ) {
			Object.Destroy(textList[ii].gameObject);
		}
		UnityEngine.Object.Destroy(this.gameObject);
	}
	
	/// <summary>
	/// XY座標を設定
	/// </summary>
	private void setXY( float _x, float _y ) {
		Util.set_xy(gameObject, _x, _y);
		for( int ii=0;ii<textList.Count;ii++ ) {
			// Each label is moved to the window position plus its textPosition row.
			Util.set_xy(textList[ii].gameObject, _x + textPosition[ii,0], _y + textPosition[ii,1]);
		}
	}
	
	/// <summary>
	/// Y座標を設定
	/// </summary>
	public void setY( float _y ) {
		Util.set_y(gameObject, _y);
		for( int ii=0;ii<textList.Count;ii++ ) {
			// Only y is changed; each label keeps its x and gets the window y plus its row's y
			// offset.
			Util.set_y(textList[ii].gameObject, _y + textPosition[ii,1]);
		}
	}
	
	/// <summary>
	/// Y座標を移動
	/// </summary>
	public void moveY( float _y ) {
		// Moves by a relative amount, so labels keep their current offsets to the window.
		Util.move_y(gameObject, _y);
		for( int ii=0;ii<textList.Count;ii++ ) {
			Util.move_y(textList[ii].gameObject, _y);
		}
	}
	
	/// <summary>
	/// ユニット情報ボタン押下
	/// </summary>
	private void charaDetailButtonUp(GameObject _go) {
		if( GlobalData.Get().soundManager != null ) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
        }
		// Turning the motion object off before on re-enables it even when it is still active from
		// an earlier press.
		if( decsionUnitInfo.activeSelf ) {
            decsionUnitInfo.SetActive(false);
        }
        decsionUnitInfo.SetActive(true);
		//mode_unit
		setWaitState(STATE_DECSION_UNIT_INFO);
		if( GlobalData.Get().gameManager != null ) {
			GlobalData.Get().gameManager.unitTouchGaude();
		}
	}
	
	/// <summary>
	/// 戻るボタン押下
	/// </summary>
	private void backButtonUp(GameObject _go) {
		if( GlobalData.Get().soundManager != null ) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
        }
		if( decsionBack.activeSelf ) {
            decsionBack.SetActive(false);
        }
        decsionBack.SetActive(true);
		//mode_map
		setWaitState(STATE_DECSION_BACK);
		GlobalData.Get().gameManager.unitTouchGaude();
	}
	
	/// <summary>
	/// 確認ボタン押下
	/// </summary>
	private void checkButtonUp(GameObject _go) {
		if( GlobalData.Get().soundManager != null ) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
        }
		if( decsionDrawArea.activeSelf ) {
            decsionDrawArea.SetActive(false);
        }
        decsionDrawArea.SetActive(true);
		// Toggles the flag on the unit itself and copies it here, so the choice persists on the
		// unit and the label updates at once without any wait state.
		unit.areaDrawFlag = !unit.areaDrawFlag;
		areaDrawFlag = unit.areaDrawFlag;
		GlobalData.Get().gameManager.unitInfoCheckButton();
		setCheckButtonText();
	}
	
	/// <summary>
	/// 機動範囲の表示状態に合わせて確認ボタンのラベルを切り替え
	/// </summary>
	private void setCheckButtonText() {
		// The "on" sprite is shown while the area is not drawn, and the "off" sprite while it is.
		textCheckButtonLabelOnSp.gameObject.SetActive(!areaDrawFlag);
		textCheckButtonLabelOffSp.gameObject.SetActive(areaDrawFlag);
	}
	
	/// <summary>
	/// 装備してるユニットの取得
	/// </summary>
	public UnitObject getTargetUnitObject() {
		return unit;
	}
	
	/// <summary>
	/// 武器の名称を取得
	/// </summary>
	private string getWeaponName() {
		unit.reloadEquipWeaponIndex();
		// A negative weapon id yields "-" instead of a master data lookup.
		if( unit.getEquipWeaponId()<0 ) {
			return "-";
		}
		
		string name = WeaponMasterData.Get(unit.getEquipWeaponId()).name;
		// Names of 8 or more characters are cut to the first 6 plus an ellipsis; a 10-character
		// name shows as 7 characters, while a 7-character name is returned whole.
		if( name.Length<8){//１つの漢字が2文字と換算なのと、名前と使用回数をミックスしている為。
			return name;
		}
		return name.Substring(0, 6) + "…";
	}
	
	/// <summary>
	/// 武器の使用回数を取得
	/// </summary>
	private string getWeaponCounter() {
		if( unit.getEquipWeaponIndex()<0 ) {
			return "-";
		}
		
		int counter = unit.getHandItemCounter( unit.getEquipWeaponIndex() );
		// A negative use count is shown as the infinity sign; for example, -1 shows "∞" and 3
		// shows "3".
		if( counter<0 ) {
			return "∞";
		}
		return "" + counter;
	}
	
	/// <summary>
	/// 装備した武器のアイコンを押下したコールバック
	/// </summary>
	private void onItemIcon(GameObject _go) {
		if( GlobalData.Get().soundManager != null ) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
        }
		// Same restart pattern as the other buttons; this handler is attached only when a weapon
		// is equipped, so decsionWeaponInfo is set when it runs.
		if( decsionWeaponInfo.activeSelf ) {
            decsionWeaponInfo.SetActive(false);
        }
        decsionWeaponInfo.SetActive(true);
		
		setWaitState(STATE_DECSION_WEAPON_INFO);
		if( GlobalData.Get().gameManager != null ) {
			GlobalData.Get().gameManager.unitTouchGaude();
		}
	}

	public bool getCharaSemitransparentFlag() {
		return charaSemitransparentFlag;
	}

	/// <summary>
	/// キャラクター絵の半透明にする
	/// </summary>
	public void setCharaSemitransparent( bool _flag ) {
		// A repeated call with the same flag returns early, so a running fade is not restarted.
		if( charaSemitransparentFlag == _flag ) {
			return;
		}
		charaSemitransparentFlag = _flag;
		// A half-finished fade is stopped first, so the new fade starts without competing with the
		// old one.
		if( charaSpriteMyTween != null ) {
			//モーション中ならば停止
			charaSpriteMyTween.Stop();
			charaSpriteMyTween = null;
		}

		if( charaSemitransparentFlag == true ) {
			// Becoming semi-transparent fades with arguments 1.0 then 0.2, and clearing it uses
			// the reverse pair.
			charaSpriteMyTween = MyTween.Add(charaSprite.gameObject, 0.2f, 0, MyTween.Loop.ONCE).Fade( 1.0f, 0.2f );
		}
		else {
			charaSpriteMyTween = MyTween.Add(charaSprite.gameObject, 0.2f, 0, MyTween.Loop.ONCE).Fade( 0.2f, 1.0f );
		}
	}

	public void SetTouchAreaPosY(float posY){
		// Sets the touch area's local y directly, replacing the value Init derived from the window
		// position.
		Util.set_y (touchArea, posY);
	}

	/// <summary>
	/// 「アイテム変更」の独自部分を非アクティブに
	/// </summary>
	public void SetChangeItemNoneActive(){
		// Hides the three status objects collected in Init.
		foreach (GameObject a in changeItemNoneActiveList) {
			a.SetActive (false);
		}
	}
	
	/// <summary>
	/// ユニットのHP数値（出撃前に使う別アセット版の数値用のスプライト）を生成
	/// </summary>
	private void createHpNumberObject( int _hp, int _hpMax ) {
		// Draws HP as digit sprites around the slash object: current HP digits go leftward from
		// the slash, and maximum HP digits go to its right.
		GameObject parentObjA = infoWindow.transform.FindChild("hpNumberSlash").gameObject;
		parentObjA.AddComponent<MyHpNumberFlashEffect>();
		
		float temp_length = 20.0f;
		// The digit count comes from the decimal string length; the loop then takes the ones digit
		// first and steps 20 units left per digit, so 35 with the slash at x 0 puts 5 at -20 and 3
		// at -40.
		int currunt_unit = (""+_hp).Length;
		int currunt_hp = _hp;
		float posX = parentObjA.transform.localPosition.x;
		float posY = parentObjA.transform.localPosition.y;
		for( int ii=0;ii<currunt_unit;ii++ ) {
			posX = posX - temp_length;
			int numIndex = (currunt_hp%10);//まず１の位を取得
			HpNumberObject.CreateObject(infoWindow,numIndex,posX,posY);
			currunt_hp = currunt_hp/10;
		}
		
		currunt_unit = (""+_hpMax).Length;
		currunt_hp = _hpMax;
		posX = parentObjA.transform.localPosition.x+20.0f;//スラッシュ記号分ひとつ足す
		posY = parentObjA.transform.localPosition.y;
		// The maximum HP starts one slash width right of the slash and then jumps to its rightmost
		// digit; for 120 with the slash at 0 the start is 20 + 60 = 80, so 0 lands at 60, 2 at 40
		// and 1 at 20.
		posX = posX + temp_length*currunt_unit;
		for( int ii=0;ii<currunt_unit;ii++ ) {
			posX = posX - temp_length;
			int numIndex = (currunt_hp%10);//まず１の位を取得
			HpNumberObject.CreateObject(infoWindow,numIndex,posX,posY);
			currunt_hp = (currunt_hp/10);
		}
	}
}
