/*
 * Shows a pop-up panel that describes one weapon. CreateObject instantiates it from a prefab and
 * runs Init, which finds the child widgets and hooks up the touch handlers. Callers then fill it
 * with SetData, may add a button row or a message, and call SetStart. A state machine polled in
 * Update steps through NONE, START, WAIT, END and back to NONE, using 0.3-second tweens with a
 * matching timer for the pop-in and pop-out. Touches close the window, run the caller's exec
 * callback after a short delay, toggle an enlarged icon view, or hide this window while a skill
 * detail window is open. onFinishStart fires when closing begins and onFinish when it ends, after
 * which the object is destroyed or deactivated.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class WeaponDetailWindow : MonoBehaviour
{
	//===========================================================================
	// 定数
	//===========================================================================
	// 初期表示サイズ
	private const int				DEFAULT_WINDOW_HEIGHT	= 550;
	
	// メッセージの表示マージン(上下合計)
	private const int				MESSAGE_MARGIN			= 32;
	
	// 実行ボタン表示時のサイズ
	private const int				ADD_BUTON_WINDOW_HEIGHT	= 600;

	/// <summary>
	/// Base local position of the message label; AddMessage adds half of the margin plus the
	/// message height to its y.
	/// </summary>
	private static readonly Vector3	DEFAULT_MESSAGE_POS		= new Vector3(-250.0f, -220.0f, 0.0f);
	/// <summary>
	/// Init forces the icon widget to this width and height so that the assigned sprite does not
	/// change the icon's on-screen size.
	/// </summary>
	private static readonly Vector3	ICON_SIZE				= new Vector3(64.0f, 64.0f, 0.0f);
	private static readonly Vector3	ICON_HIT_SIZE			= new Vector3(600.0f, 100.0f, 0.0f);

	// ラベルの列挙
	private enum LabelEnum {
		TYPE,
		NAME,
		DETAIL,
		LV_LIMIT,
		LV_LIMIT_VALUE,
		RARE,
		RARE_VALUE,
		USE_CNT,
		USE_CNT_VALUE,
		ATK,
		ATK_VALUE,
		HIT,
		HIT_VALUE,
		CRITICAL,
		CRITICAL_VALUE,
		RANGE,
		RANGE_VALUE,
		SKILL_NAME_1,
		SKILL_NAME_2,
		SKILL_NAME_3,
		SKILL_NAME_4,
	};

	//===========================================================================
	// プロパティ
	//===========================================================================
	public System.Action	onFinishStart { get; set; }
	/// <summary>
	/// Called once when the closing timer runs out, just before the object is destroyed or
	/// deactivated, and cleared after the call. Init sets it to null, so callers must assign it
	/// after CreateObject.
	/// </summary>
	public System.Action	onFinish { get; set; }
	/// <summary>
	/// Set by AddExecButton and invoked once by DelaySetEnd after the exec button is pressed.
	/// </summary>
	public System.Action	onExec { get; set; }
	
	/// <summary>
	/// Init sets this to true; while it is true, entering START plays the decision sound.
	/// </summary>
	public bool				startSeFlg { get; set; }

	//===========================================================================
	// 変数
	//===========================================================================
	// 実行時に再生するSEのID
	private int									onExecPlaySeId;

	// 表示の親
	private GameObject							view;
	private GameObject							upObject;
	private GameObject							downObject;
	
	// タッチ用のラベル型スプライト
	private UI2DSprite							fadeSp; 
	/// <summary>
	/// The BoxCollider on the same object as fadeSp; it decides whether backdrop taps reach
	/// OnTouchScreen.
	/// </summary>
	private BoxCollider							fadeCollider;
	public	UI2DSprite							iconSp {get; protected set;} // 武器一覧側から見るためpublicで公開
	private UISprite							windowSp;
	private UI2DSprite							iconBgSp; // 武器画像の背景
	private BoxCollider							iconCollider;

	// 文字ラベル
	private Dictionary<LabelEnum, UILabel>		labels = new Dictionary<LabelEnum, UILabel>();
	private GameObject							labelsObj;
	
	// 決定ボタン
	private UI2DSprite							buttonExec;
	private UI2DSprite							buttonBack;
	private UILabel								buttonExecLabel;
	private UILabel								buttonBackLabel;
	private UI2DSprite							buttonExecLabelSp;
	private UI2DSprite							buttonBackLabelSp;
	/// <summary>
	/// Activated when exec or back is pressed, so the button effect shows during the 0.5 s before
	/// closing.
	/// </summary>
	private GameObject							buttonExecEffect;
	private GameObject							buttonBackEffect;

	// メッセージ
	private UILabel								addMessage;

	// ギアオブジェクト
	private GameObject							gearTop;
	private GameObject							gearBottom;

	// アイコン拡大時の見た目用
	private UI2DSprite							scaleUpBgSp;
	private UI2DSprite							scaleUpBgFrameSp; // フレーム部分(アイコン部分をくりぬいている)

	// スキルボタン
	private List<UI2DSprite>					buttonSkillList			= new List<UI2DSprite>();
	private List<NGUIButtonHoverEffect>			buttonSkillEffectList	= new List<NGUIButtonHoverEffect>();
	/// <summary>
	/// These three lists run in parallel for the four skill slots, index 0 to 3. The flag records
	/// whether a slot holds a skill, so re-enabling touches can leave empty slots off.
	/// </summary>
	private List<bool>							buttonSkillFlg			= new List<bool>();

	// ステート関連
	private State								state;
	/// <summary>
	/// Timer set to 0.3 s when START and END begin; Update polls it to leave those states.
	/// </summary>
	private WaitTimeObject						waitTime;
	/// <summary>
	/// When true there is no backdrop: the fade object is hidden, its collider stays off and the
	/// fade tweens are skipped.
	/// </summary>
	private bool								drawFlag;
	/// <summary>
	/// Chooses what happens when closing completes: destroy the object if true, otherwise only
	/// deactivate it so it can be shown again.
	/// </summary>
	private bool								selfDestroy = true;

	// 武器のマスタデータ(スキルタップ用に一時的に保持)
	private WeaponMasterData.Data				mstData;
	/// <summary>
	/// Captured in Init before any zoom so OnTouchIcon can put the icon back in this spot.
	/// </summary>
	private Vector3								iconSpInitPos;
	/// <summary>
	/// Toggled on each icon touch; true while the icon is shown enlarged over the window.
	/// </summary>
	private bool								scaleUpViewFlg; // アイコンの拡大表示監理フラグ

	/// <summary>
	/// While true, every touch handler returns at once.
	/// </summary>
	public	bool								touchProtectFlag;

	//----------------------------------------------------------------------------
	// 初期化(生成直後に一度)
	private void Init( bool selfDestroy, bool _drawFlag ) {
		// Called once from CreateObject. labels uses Dictionary.Add, so a second call on the same
		// instance would throw on duplicate keys. Every FindChild name must exist in the prefab,
		// or the chained .gameObject access fails.
		this.selfDestroy = selfDestroy;
		this.drawFlag = _drawFlag;
		
		Transform t = transform;
		fadeSp		= t.FindChild( "Fade" ).gameObject.GetComponent< UI2DSprite >();
		this.fadeCollider = fadeSp.gameObject.GetComponent< BoxCollider >();
		// Without a backdrop the fade object is hidden entirely; with one, tapping it closes the
		// window through OnTouchScreen.
		if( _drawFlag ) {
			fadeSp.gameObject.SetActive( false );
		} else {
			UIEventListener.Get( fadeSp.gameObject ).onClick = OnTouchScreen;
		}
		
		this.view		= t.FindChild( "View" ).gameObject;
		this.windowSp	= this.view.transform.FindChild( "WindowSp" ).gameObject.GetComponent< UISprite >();
		this.upObject	= this.view.transform.FindChild( "UpObj" ).gameObject;
		this.downObject	= this.view.transform.FindChild( "DownObj" ).gameObject;
		this.iconSp		= this.upObject.transform.FindChild( "IconSp" ).gameObject.GetComponent< UI2DSprite >();
		this.iconBgSp	= this.upObject.transform.FindChild( "IconBgSp" ).gameObject.GetComponent< UI2DSprite >();
		this.iconSpInitPos = this.iconSp.transform.localPosition;
		UIEventListener.Get( this.iconSp.gameObject ).onClick = OnTouchIcon;
		this.iconCollider = this.iconSp.gameObject.GetComponent< BoxCollider >();
		
		this.addMessage	= this.downObject.transform.FindChild( "LabelMessage" ).gameObject.GetComponent< UILabel >();
		
		this.labelsObj	= this.upObject.transform.FindChild( "Labels" ).gameObject;
		t = this.labelsObj.transform;
		
		this.labels.Add( LabelEnum.TYPE, t.FindChild( "LabelType" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.NAME, t.FindChild( "LabelName" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.DETAIL, t.FindChild( "LabelDetail" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.RARE, t.FindChild( "LabelRare" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.RARE_VALUE, t.FindChild( "LabelRareValue" ).gameObject.GetComponent< UILabel >() );
		
		this.labels.Add( LabelEnum.LV_LIMIT, t.FindChild( "LabelLvLimit" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.LV_LIMIT_VALUE, t.FindChild( "LabelLvLimitValue" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.USE_CNT, t.FindChild( "LabelUseCnt" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.USE_CNT_VALUE, t.FindChild( "LabelUseCntValue" ).gameObject.GetComponent< UILabel >() );
		
		this.labels.Add( LabelEnum.ATK, t.FindChild( "LabelAtk" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.ATK_VALUE, t.FindChild( "LabelAtkValue" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.HIT, t.FindChild( "LabelHit" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.HIT_VALUE, t.FindChild( "LabelHitValue" ).gameObject.GetComponent< UILabel >() );
		
		this.labels.Add( LabelEnum.CRITICAL, t.FindChild( "LabelCritical" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.CRITICAL_VALUE, t.FindChild( "LabelCriticalValue" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.RANGE, t.FindChild( "LabelRange" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.RANGE_VALUE, t.FindChild( "LabelRangeValue" ).gameObject.GetComponent< UILabel >() );
		
		this.labels.Add( LabelEnum.SKILL_NAME_1, t.FindChild( "LabelSkill1Name" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.SKILL_NAME_2, t.FindChild( "LabelSkill2Name" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.SKILL_NAME_3, t.FindChild( "LabelSkill3Name" ).gameObject.GetComponent< UILabel >() );
		this.labels.Add( LabelEnum.SKILL_NAME_4, t.FindChild( "LabelSkill4Name" ).gameObject.GetComponent< UILabel >() );
		
		t = this.downObject.transform.FindChild( "Buttons" );
		this.buttonExec = t.FindChild( "ButtonExec" ).gameObject.GetComponent< UI2DSprite >();
		this.buttonBack = t.FindChild( "ButtonBack" ).gameObject.GetComponent< UI2DSprite >();
		this.buttonExecLabel = this.buttonExec.transform.FindChild( "label" ).gameObject.GetComponent< UILabel >();
		this.buttonBackLabel = this.buttonBack.transform.FindChild( "label" ).gameObject.GetComponent< UILabel >();
		this.buttonExecLabelSp = this.buttonExec.transform.FindChild( "labelSp" ).gameObject.GetComponent< UI2DSprite >();
		this.buttonBackLabelSp = this.buttonBack.transform.FindChild( "labelSp" ).gameObject.GetComponent< UI2DSprite >();

		this.buttonExecEffect = this.buttonExec.transform.FindChild( "NGUIButtonEffect" ).gameObject;
		this.buttonBackEffect = this.buttonBack.transform.FindChild( "NGUIButtonEffect" ).gameObject;

		UIEventListener.Get( this.buttonExec.gameObject ).onClick = OnButtonExec;
		// The back button shares the backdrop's handler, which tells the two apart by the
		// GameObject it receives.
		UIEventListener.Get( this.buttonBack.gameObject ).onClick = OnTouchScreen;
		
		// Both buttons stay hidden unless AddExecButton is called.
		this.buttonExec.gameObject.SetActive( false );
		this.buttonBack.gameObject.SetActive( false );

		// スキルボタン
		UI2DSprite tmpBg = this.upObject.transform.FindChild( "SkillBg1Sp" ).gameObject.GetComponent< UI2DSprite >();
		this.buttonSkillList.Add( tmpBg );
		this.buttonSkillEffectList.Add( tmpBg.transform.GetComponent< NGUIButtonHoverEffect >() );
		// Each slot starts unflagged; SetData later sets the flag and the collider from the
		// weapon's skill ids.
		this.buttonSkillFlg.Add( false );
		UIEventListener.Get( tmpBg.gameObject ).onClick = OnTouchSkill1;
		
		tmpBg = this.upObject.transform.FindChild( "SkillBg2Sp" ).gameObject.GetComponent< UI2DSprite >();
		this.buttonSkillList.Add( tmpBg );
		this.buttonSkillEffectList.Add( tmpBg.transform.GetComponent< NGUIButtonHoverEffect >() );
		this.buttonSkillFlg.Add( false );
		UIEventListener.Get( tmpBg.gameObject ).onClick = OnTouchSkill2;

		tmpBg = this.upObject.transform.FindChild( "SkillBg3Sp" ).gameObject.GetComponent< UI2DSprite >();
		this.buttonSkillList.Add( tmpBg );
		this.buttonSkillEffectList.Add( tmpBg.transform.GetComponent< NGUIButtonHoverEffect >() );
		this.buttonSkillFlg.Add( false );
		UIEventListener.Get( tmpBg.gameObject ).onClick = OnTouchSkill3;

		tmpBg = this.upObject.transform.FindChild( "SkillBg4Sp" ).gameObject.GetComponent< UI2DSprite >();
		this.buttonSkillList.Add( tmpBg );
		this.buttonSkillEffectList.Add( tmpBg.transform.GetComponent< NGUIButtonHoverEffect >() );
		this.buttonSkillFlg.Add( false );
		UIEventListener.Get( tmpBg.gameObject ).onClick = OnTouchSkill4;

		this.gearTop = this.view.transform.FindChild( "GearTop" ).gameObject;
		this.gearBottom = this.view.transform.FindChild( "GearBottom" ).gameObject;
		
		// アイコン拡大処理時に必要になるため。
		this.scaleUpBgSp = this.view.transform.FindChild( "ScaleUpBgSp" ).gameObject.GetComponent< UI2DSprite >();
		this.scaleUpBgFrameSp = this.view.transform.FindChild( "ScaleUpBgFrameSp" ).gameObject.GetComponent< UI2DSprite >();
		
		// スライス上書き対応
		this.iconSp.width = (int)ICON_SIZE.x;
		this.iconSp.height = (int)ICON_SIZE.y;
		
		// 全体の当たり判定に変更
		this.iconCollider.size = new Vector3(600.0f, 130.0f, 0.0f);
		this.iconCollider.center = new Vector3( -this.iconSp.transform.localPosition.x, 0.0f, 0.0f );
		
		this.onFinish = null;

		this.startSeFlg = true;
		// NONE before SetStart, so CheckFinished already reports true here.
		this.state = State.NONE;
	}

	/// <summary>
	/// Polls the timer set in StartState. START moves to WAIT when the 0.3 s pop-in has elapsed,
	/// and END moves to NONE when the pop-out has elapsed, which triggers the teardown in
	/// FinishState. WAIT is left only through SetEnd.
	/// </summary>
	void Update() {
		if( this.state == State.START ) {
			if( this.waitTime != null && this.waitTime.checkWaitTime() == true ) {
				SetState( State.WAIT );
			}
		} else if( this.state == State.WAIT ) {
		} else if( this.state == State.END ) {
			if( this.waitTime != null && this.waitTime.checkWaitTime() == true ) {
				SetState( State.NONE );
			}
		}
	}

	//----------------------------------------------------------------------------
	// ステート関連
	private enum State {
		NONE,
		START,
		WAIT,
		END,
	}
	
	//----------------------------------------------------------------------------
	// Stateを設定
	private void SetState( State nextState ) {
		// 終了
		FinishState( nextState );
		
		// 開始
		this.state = nextState;
		// StartState reads this.state, so it must run after the assignment, while FinishState
		// above needed the old value.
		StartState();
	}
	
	//-----------------------------------------------------------------------------
	// ステートの終了処理
	private void FinishState( State nextState ) {
		if( this.state == State.START ) {
		} else if( this.state == State.WAIT ) {
		} else if( this.state == State.END ) {
			// Only leaving END does any work. onFinish runs once and is cleared, then the object
			// is either destroyed or just deactivated, depending on selfDestroy.
			if( this.onFinish != null ) {
				this.onFinish();
				this.onFinish = null;
			}
			if( selfDestroy == true ) {
				Destroy( this.gameObject );
			} else {
				this.gameObject.SetActive( false );
			}
		}
	}

	//-----------------------------------------------------------------------------
	// ステートの開始処理
	private void StartState() {
		if( this.state == State.START ) {
			// Reactivating matters when a window that is not destroyed is shown again. The
			// backdrop collider follows drawFlag, and the view pops in from scale zero to one over
			// 0.3 s while the backdrop fades to 0.7 alpha. The 0.3 s timer matches the tween, so
			// WAIT begins when the pop-in ends.
			this.gameObject.SetActive( true );
			if( drawFlag == true ) {
				fadeCollider.enabled = false;
			} else {
				fadeCollider.enabled = true;
			}
			if( this.startSeFlg == true && GlobalData.Get().soundManager != null ) {
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
			}
			if( drawFlag == false ) {
				MyTween mt = MyTween.Add( fadeSp.gameObject, 0.3f );
				mt.FadeUIWidget( 0.0f, 0.7f );
			}
			this.view.transform.localScale = Vector3.zero;
			MyTween mt2 = MyTween.Add( this.view, 0.3f );
			mt2.Scale( Vector3.one );
			this.waitTime = WaitTimeObject.startTime( 0.3f );
		} else if( this.state == State.WAIT ) {
		} else if( this.state == State.END ) {
			// The backdrop collider goes off first, so taps on it during the closing tween cannot
			// call SetEnd again. The view then shrinks to zero and the backdrop fades out over 0.3
			// s.
			this.fadeCollider.enabled = false;
			if( drawFlag == false ) {
				MyTween mt = MyTween.Add( fadeSp.gameObject, 0.3f );
				mt.FadeUIWidget( 0.0f );
			}
			MyTween mt2 = MyTween.Add( this.view, 0.3f );
			mt2.Scale( Vector3.zero );
			// Fires at the start of closing, before onFinish, and only once because it is cleared.
			if( this.onFinishStart != null ) {
				this.onFinishStart();
				this.onFinishStart = null;
			}
			this.waitTime = WaitTimeObject.startTime( 0.3f );
		}
	}
	
	//------------------------------------------------------------------------------
	// 実行時終了用
	// 実行系の処理は終わり間をとって終了
	private IEnumerator DelaySetEnd( bool execFlg, float dealy ) {
		// Coroutine started by the back and exec handlers. The wait lets the button effect play.
		// For exec it then calls onExec once and clears it, before starting the normal closing
		// animation. execFlg is true only from OnButtonExec, which has already checked that onExec
		// is set.
		yield return new WaitForSeconds( dealy );
		if( execFlg == true ) {
			this.onExec();
			this.onExec = null;
		}
		this.SetEnd();
	}

	//------------------------------------------------------------------------------
	// データを設定
	public void SetData( int weaponId, int useCnt = -1 ) { // useCnt は-1で非表示
		// Looks up the master record by id and passes it to the overload below.
		WeaponMasterData.Data mstData = WeaponMasterData.Get( weaponId );
		SetData( mstData, useCnt );
	}
	
	/// <summary>
	/// Fills every label from the master record. The range shows a single number when min equals
	/// max, e.g. "2", and "1～3" for 1 to 3.
	/// </summary>
	public void SetData( WeaponMasterData.Data mstData, int useCnt = -1 ) { // useCnt は-1で非表示
		// Kept so the skill handlers can read the skill ids later, which means SetData must run
		// before any skill tap.
		this.mstData = mstData;
		
		// 武器のアイコン画像
		this.iconSp.sprite2D = WeaponMasterData.GetIconSprite( mstData.weaponType, mstData.imageId );
		
		// 武器のレアリティ画像
		this.iconBgSp.sprite2D = WeaponMasterData.GetIconBgSprite( mstData );
		
		// 拡大表示用。
		this.scaleUpBgSp.sprite2D = WeaponMasterData.GetIconBgSprite( mstData );
		
		// 武器名
		this.labels[LabelEnum.NAME].text = mstData.name;
		// 武器の説明
		this.labels[LabelEnum.DETAIL].text = mstData.info;
		// 武器の種類
		this.labels[LabelEnum.TYPE].text = DefineData.WEAPN_TYPE_NAMES[ mstData.weaponType ];
		// 武器のスキル数
		this.labels[LabelEnum.RARE_VALUE].text = ItemMasterData.getSkillString( mstData );
		// 必要レベル
		this.labels[LabelEnum.LV_LIMIT_VALUE].text = WeaponMasterData.getWeaponLevel( mstData.equipLv );
		// 使用回数
		if( mstData.maxUseCounter == -1 ) {
			// A maximum of -1 shows infinity. Otherwise, with a maximum of 10, useCnt -1 shows
			// "10/10" and useCnt 4 shows "4/10".
			this.labels[LabelEnum.USE_CNT_VALUE].text = "∞";
		} else {
			if( useCnt == -1 ) {
				this.labels[LabelEnum.USE_CNT_VALUE].text = "" + mstData.maxUseCounter + "/" + mstData.maxUseCounter;
			} else {
				this.labels[LabelEnum.USE_CNT_VALUE].text = "" + useCnt + "/" + mstData.maxUseCounter;
			}
		}
		// 攻撃 or 回復
		if( mstData.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL ) {
			// Heal-type weapons relabel the attack row; the value below stays mstData.attack
			// either way.
			this.labels[LabelEnum.ATK].text = "回復";
		} else {
			this.labels[LabelEnum.ATK].text = "攻撃";
		}
		// 攻撃値
		this.labels[LabelEnum.ATK_VALUE].text = mstData.attack.ToString();
		// 命中値
		this.labels[LabelEnum.HIT_VALUE].text = mstData.hitAttack.ToString();
		// クリティカル値
		this.labels[LabelEnum.CRITICAL_VALUE].text = mstData.spHit.ToString();
		// 攻撃範囲
		this.labels[LabelEnum.RANGE_VALUE].text = ( mstData.rangeMin == mstData.rangeMax ? mstData.rangeMin.ToString() : mstData.rangeMin + "～" + mstData.rangeMax );
		
		// スキルは アイコン、名前、説明データがないと表示できない
		
		// スキル1
		this.buttonSkillFlg[0] = ( mstData.skillId_1 > 0 );
		// A slot is touchable only when its skill id is positive; otherwise its name label is
		// cleared. The flag is stored so that OnTouchIcon can restore exactly this collider state
		// after zooming.
		this.buttonSkillList[0].gameObject.collider.enabled = this.buttonSkillFlg[0];
		if( mstData.skillId_1 > 0 ) {
			SkillMasterData.Data skillMstData = SkillMasterData.Get( mstData.skillId_1 );
			this.labels[LabelEnum.SKILL_NAME_1].text = skillMstData.name;
		} else {
			this.labels[LabelEnum.SKILL_NAME_1].text = String.Empty;
		}

		// スキル2
		this.buttonSkillFlg[1] = ( mstData.skillId_2 > 0 );
		this.buttonSkillList[1].gameObject.collider.enabled = this.buttonSkillFlg[1];
		if( mstData.skillId_2 > 0 ) {
			SkillMasterData.Data skillMstData = SkillMasterData.Get( mstData.skillId_2 );
			this.labels[LabelEnum.SKILL_NAME_2].text = skillMstData.name;
		} else {
			this.labels[LabelEnum.SKILL_NAME_2].text = String.Empty;
		}

		// スキル3
		this.buttonSkillFlg[2] = ( mstData.skillId_3 > 0 );
		this.buttonSkillList[2].gameObject.collider.enabled = this.buttonSkillFlg[2];
		if( mstData.skillId_3 > 0 ) {
			SkillMasterData.Data skillMstData = SkillMasterData.Get( mstData.skillId_3 );
			this.labels[LabelEnum.SKILL_NAME_3].text = skillMstData.name;
		} else {
			this.labels[LabelEnum.SKILL_NAME_3].text = String.Empty;
		}

		// スキル4
		this.buttonSkillFlg[3] = ( mstData.skillId_4 > 0 );
		this.buttonSkillList[3].gameObject.collider.enabled = this.buttonSkillFlg[3];
		if( mstData.skillId_4 > 0 ) {
			SkillMasterData.Data skillMstData = SkillMasterData.Get( mstData.skillId_4 );
			this.labels[LabelEnum.SKILL_NAME_4].text = skillMstData.name;
		} else {
			this.labels[LabelEnum.SKILL_NAME_4].text = String.Empty;
		}
	}

	public void SetColliderEnable( bool enable ) {
		// The null checks let this run before Init. The backdrop collider stays off whenever
		// drawFlag hides the backdrop, whatever enable is.
		if( this.iconCollider != null ) {
			this.iconCollider.enabled = enable;
		}
		if( this.fadeCollider != null ) {
			this.fadeCollider.enabled = enable && !this.drawFlag;
		}
	}
	
	public void SetStart() {
		SetState( State.START );
	}

	public void SetEnd() {
		SetState( State.END );
	}

	public bool CheckFinished() {
		// True both before SetStart and after closing completes, so callers can poll it to wait
		// for the window to finish.
		return ( this.state == State.NONE );
	}

	public void SetNoneFadeView()
	{
		// Does nothing if there is already no backdrop. Otherwise it sets drawFlag so later START
		// and END skip the fade, stops any fade tween under way, and makes the backdrop invisible
		// at once.
		if( drawFlag == true )return;
		drawFlag = true;
		
		// ウインドウ表示直後に重ねて、フェードを表示してさらにタッチも処理してしまう等の
		// イレギュラーケースへの対応として。
		MyTween mt = fadeSp.gameObject.GetComponent<MyTween>();
		if( mt != null ) {
			mt.Clear();
		}
		fadeSp.alpha = 0.0f;
	}
	
	public void setY( float _y )
	{
		// The fade is a child of this object and gets the negated value, cancelling the window's
		// own vertical offset.
		Util.set_y( this.gameObject, _y );
		Util.set_y( this.fadeSp.gameObject, -_y );
	}

	//--------------------------- ボタンアクション -------------------
	// タッチ判定でデータ差し替えなどを行うため、レアリティ、アイコン部分へのアクセスを許可します。
	public void ChangeIconView() {
		// Lets callers toggle the zoom exactly as if the icon were tapped, including the
		// touchProtectFlag check.
		OnTouchIcon( this.iconSp.gameObject );
	}

	// 外部から決定ボタンを追加
	public void AddExecButton( string buttonName, System.Action onExec, int _onExecPlaySeId = -1 ) {
		// Replaces any earlier exec callback, and an SE id of -1 selects the default decision
		// sound. The window becomes 600 high, the upper block rises 25, and each gear moves 25
		// outward (50/2), which makes room for the button row. Calling it twice would apply these
		// shifts twice.
		this.onExec = onExec;
		if( _onExecPlaySeId == -1 ) {
			this.onExecPlaySeId = SoundManager.SE_DECISION;
		} else {
			this.onExecPlaySeId = _onExecPlaySeId;
		}
		this.windowSp.height = ADD_BUTON_WINDOW_HEIGHT;

		Vector3 pos = upObject.transform.localPosition;
		pos.y = pos.y + 25.0f;
		upObject.transform.localPosition = pos;

		this.buttonExec.gameObject.SetActive( true );
		this.buttonBack.gameObject.SetActive( true );
		// This overload shows the text labels and hides the image labels; the sprite-id overload
		// below does the opposite.
		this.buttonExecLabel.text = buttonName;
		this.buttonExecLabel.gameObject.SetActive( true );
		this.buttonBackLabel.gameObject.SetActive( true );
		this.buttonExecLabelSp.gameObject.SetActive( false );
		this.buttonBackLabelSp.gameObject.SetActive( false );

		// 背景タッチ処理を無効化 : 決定戻るにちゃんと対応させる
		fadeSp.collider.enabled = false;
		
		// ギア移動
		int changeSize = 50;
		Util.move_y( gearTop, changeSize/2 );
		Util.move_y( gearBottom, -changeSize/2 );
	}
	
	public void AddExecButton( int buttonSpId, System.Action onExec, int _onExecPlaySeId = -1 ) {
		this.onExec = onExec;
		if( _onExecPlaySeId == -1 ) {
			this.onExecPlaySeId = SoundManager.SE_DECISION;
		} else {
			this.onExecPlaySeId = _onExecPlaySeId;
		}
		this.windowSp.height = ADD_BUTON_WINDOW_HEIGHT;
		
		Vector3 pos = upObject.transform.localPosition;
		pos.y = pos.y + 25.0f;
		upObject.transform.localPosition = pos;

		this.buttonExec.gameObject.SetActive( true );
		this.buttonBack.gameObject.SetActive( true );
		// For example, buttonSpId 42 gives "042", which is loaded from Sprites/Text as the exec
		// button's image label.
		string buttonName = string.Format("{0:D3}", buttonSpId); // 3桁にゼロうめ : "001"
		Sprite sprite = AssetBundleManager.instance.LoadResource<UnityEngine.Sprite>( "Sprites/Text", buttonName,".png", true );
		this.buttonExecLabelSp.sprite2D = sprite;
		
		this.buttonExecLabel.gameObject.SetActive( false );
		this.buttonBackLabel.gameObject.SetActive( false );
		this.buttonExecLabelSp.gameObject.SetActive( true );
		this.buttonBackLabelSp.gameObject.SetActive( true );

		// 背景タッチ処理を無効化 : 決定戻るにちゃんと対応させる
		fadeSp.collider.enabled = false;
		
		// ギア移動
		int changeSize = 50;
		Util.move_y( this.gearTop, changeSize/2 );
		Util.move_y( this.gearBottom, -changeSize/2 );
	}
	
	// メッセージタグを追加
	public void AddMessage( string message, Color fontColor, int width = 500, int height = 26 ) {
		// メッセージ用の背景のため、表示されるものによって過不足が発生するため動的に生成して回避。
		int messageObjectY = ( MESSAGE_MARGIN + height ) / 2; // メッセージラベル差し替え分
		
		// 追加分大きさの差し替え
		this.windowSp.height = DEFAULT_WINDOW_HEIGHT + MESSAGE_MARGIN + height;
		
		// 武器部分オブジェクトを移動
		Vector3 pos = upObject.transform.localPosition;
		// Worked example with the default height of 26: the window becomes 550+32+26 = 608 high,
		// the upper block rises 13, the message y becomes -220+29 = -191, and each gear moves 29
		// outward.
		pos.y = pos.y + height/2; // up側は削れた分だけ移動
		upObject.transform.localPosition = pos;
		
		// メッセージ部分オブジェクトを移動
		pos = DEFAULT_MESSAGE_POS;
		pos.y = pos.y + messageObjectY;
		// The position is set from the fixed default rather than offset from the label's current
		// spot, unlike the upper block and gears, which move relative to where they are.
		this.addMessage.transform.localPosition = pos;
		
		// ラベルフォント設定
		this.addMessage.color = fontColor;
		this.addMessage.width = width;
		this.addMessage.height = height;
		this.addMessage.text = message;
		
		// ギア移動
		int changeSize = MESSAGE_MARGIN + height;
		Util.move_y( this.gearTop, changeSize/2 );
		Util.move_y( this.gearBottom, -changeSize/2 );
	}

	//------------------------------- イベントハンドラ ------------------
	// アプリ生成用
	//----------------------------------------------------------------------------
	// 生成
	public static WeaponDetailWindow CreateObject( bool selfDestroy = true, bool _drawFlag = false ) {
		// Requires GlobalData's uiPanel, under which the window is placed.
		Transform parentTransform = GlobalData.Get().uiPanel.transform;
		
		string resPath = "Prefabs/Common/WeaponDetailWindow";
		GameObject resObj = (GameObject)Instantiate( Resources.Load( resPath ), new Vector3( 0, 0, 0 ), parentTransform.transform.localRotation );
		
		// Assigning transform.parent keeps the world pose and rewrites the local values, so the
		// prefab's local position, rotation and scale are saved and restored around it.
		Vector3 backLocalPosition = resObj.transform.localPosition;
		Quaternion backLocalRotation = resObj.transform.localRotation;
		Vector3 backLocalScale = resObj.transform.localScale;
		resObj.transform.parent = parentTransform.transform;
		resObj.transform.localPosition = backLocalPosition;
		resObj.transform.localRotation = backLocalRotation;
		resObj.transform.localScale = backLocalScale;
		
		WeaponDetailWindow weaponDetail = resObj.GetComponent< WeaponDetailWindow >();
		// Init runs before the window is returned, so callers can call SetData at once. The state
		// is still NONE until SetStart.
		weaponDetail.Init( selfDestroy, _drawFlag );
		
		return weaponDetail;
	}
	
	// 外タッチからの決定系
	private void OnTouchScreen( GameObject go ) {
		// Plays the cancel sound in both cases below.
		if( this.touchProtectFlag == true ) return;
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL );
		}
		// The back button plays its effect, blocks further touches, and closes after 0.5 s. A
		// backdrop tap closes at once.
		if( go == this.buttonBack.gameObject ) {
			// 戻るボタンの時は演出
			this.buttonBackEffect.SetActive( true );

			this.iconSp.collider.enabled = false;
			this.fadeSp.collider.enabled = false;
			this.buttonExec.collider.enabled = false;
			this.buttonBack.collider.enabled = false;
			this.StartCoroutine( DelaySetEnd( false, 0.5f ) );
		} else {
			SetEnd();
		}
	}
	
	private void OnButtonExec( GameObject go ) {
		if( this.touchProtectFlag == true ) return;
		// Without a callback the press is ignored entirely, with no sound and no close.
		if( this.onExec != null ) {
			if( GlobalData.Get().soundManager != null ) {
				GlobalData.Get().soundManager.playSe( this.onExecPlaySeId );
			}
			
			// 決定ボタンの時は演出
			this.buttonExecEffect.SetActive( true );

			this.iconSp.collider.enabled = false;
			this.fadeSp.collider.enabled = false;
			this.buttonExec.collider.enabled = false;
			this.buttonBack.collider.enabled = false;
			this.StartCoroutine( DelaySetEnd( true, 0.5f ) );
		}
	}
	
	// 拡大表示
	private void OnTouchIcon( GameObject go ) {
		if( this.touchProtectFlag == true ) return;

		// タッチ無効化
		this.iconSp.collider.enabled = false;
		this.fadeSp.collider.enabled = false;
		this.buttonExec.collider.enabled = false;
		this.buttonBack.collider.enabled = false;
		for( int listIndex = 0; listIndex < 4; ++listIndex ) {
			this.buttonSkillList[listIndex].gameObject.collider.enabled = false;
		}
		
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}
		
		// アイコン拡大
		this.scaleUpViewFlg = !this.scaleUpViewFlg;
		if( this.scaleUpViewFlg == true ) { // 拡大処理
			// 吹き出し部分を削り、下背景も削り、枠サイズも調整する
			// 背景は真っ黒で
			// 名称はアイコンの上あたりに
			if( this.gameObject.activeSelf ) {
				// Activeな時はアニメーションで表示
				
				// アイコンを拡大して中央に持ってきて、背景は少しずつ黒く(フェードアルファ)
				this.iconSp.transform.parent = this.view.transform;
				this.iconSp.transform.localPosition = Vector3.zero;
				MyTween mySclTween = MyTween.Add( this.iconSp.gameObject, 0.3f );
				mySclTween.Scale( Vector3.one*4.0f );
				mySclTween.FadeUIWidget( 0.0f, 1.0f );
				// Only the icon becomes touchable again, so the next tap anywhere on its enlarged
				// hit area shrinks it back.
				mySclTween.OnFinish += () => {
					this.iconSp.collider.enabled = true;
				};
				
				// 背景はフエードイン
				MyTween myBgFadeTween = MyTween.Add( this.scaleUpBgSp.gameObject, 0.3f );
				myBgFadeTween.FadeUIWidget( 0.0f, 1.0f );

				// フレームもアイコン部分だけ見えるようにフェードイン
				MyTween myBgFrameFadeTween = MyTween.Add( this.scaleUpBgFrameSp.gameObject, 0.3f );
				myBgFrameFadeTween.FadeUIWidget( 0.0f, 1.0f );
			} else {
				// Active前だったら値変更のみ
				this.iconSp.transform.parent = this.view.transform;
				// Tweens need the object to be active, so an inactive window gets the final values
				// directly.
				this.iconSp.transform.localScale = Vector3.one * 4.0f;
				this.iconSp.transform.localPosition = Vector3.zero;
				this.iconSp.collider.enabled = true;
				this.scaleUpBgSp.alpha = 1.0f;
				this.scaleUpBgFrameSp.alpha = 1.0f;
			}
			
			// 当たり判定を全体に変更
			this.iconCollider.size = new Vector3( GlobalData.Get().screenWidth, GlobalData.Get().screenHeight, 0.0f );
			this.iconCollider.center = Vector3.zero;
		} else { // 通常時
			// 色々と広げて名称や画像などが見えるように
			if( this.gameObject.activeSelf ) {
				// Activeな時はアニメーションで表示
				this.iconSp.transform.parent = this.upObject.transform;
				MyTween mySclTween = MyTween.Add( this.iconSp.gameObject, 0.3f );
				mySclTween.Scale( Vector3.one );
				mySclTween.Move( this.iconSpInitPos );
				// After the tween, touches come back, with skill slots only where a skill is
				// shown, and the icon's hit strip is rebuilt from its restored position.
				mySclTween.OnFinish += () => {
					this.iconSp.collider.enabled = true;
					this.fadeSp.collider.enabled = true;
					this.buttonExec.collider.enabled = true;
					this.buttonBack.collider.enabled = true;
					for( int listIndex = 0; listIndex < 4; ++listIndex ) {
						this.buttonSkillList[listIndex].gameObject.collider.enabled = this.buttonSkillFlg[listIndex]; // データ表示されているものだけタッチ可能
					}
					
					// 当たり判定を全体に変更
					this.iconCollider.size = new Vector3( 600.0f, 130.0f, 0.0f );
					this.iconCollider.center = new Vector3( -this.iconSp.transform.localPosition.x, 0.0f, 0.0f );
				};
				
				// 背景色はなし
				MyTween myBgFadeTween = MyTween.Add( this.scaleUpBgSp.gameObject, 0.2f );
				myBgFadeTween.FadeUIWidget( 0.0f );

				// フレームもなし
				MyTween myBgFrameFadeTween = MyTween.Add( this.scaleUpBgFrameSp.gameObject, 0.2f );
				myBgFrameFadeTween.FadeUIWidget( 0.0f );
			} else {
				// Active前だったら値変更のみ
				this.iconSp.transform.parent = this.upObject.transform;
				this.iconSp.transform.localScale = Vector3.one;
				this.iconSp.transform.localPosition = this.iconSpInitPos;
				this.iconSp.collider.enabled = true;
				this.fadeSp.collider.enabled = true;
				this.buttonExec.collider.enabled = true;
				this.buttonBack.collider.enabled = true;
				for( int listIndex = 0; listIndex < 4; ++listIndex ) {
					this.buttonSkillList[listIndex].gameObject.collider.enabled = this.buttonSkillFlg[listIndex]; // データ表示されているものだけタッチ可能
				}
				this.scaleUpBgSp.alpha = 0.0f;
				this.scaleUpBgFrameSp.alpha = 0.0f;
				
				// 全体の当たり判定に変更
				this.iconCollider.size = new Vector3( 600.0f, 130.0f, 0.0f );
				this.iconCollider.center = new Vector3( -this.iconSp.transform.localPosition.x, 0.0f, 0.0f );
			}
		}
	}
	
	private void OnTouchSkill1( GameObject go ) {
		if( this.touchProtectFlag == true ) return;
		// Clears the hover highlight so the slot does not stay lit while this window is hidden.
		this.buttonSkillEffectList[0].CancelHoverEffect();

		// The skill window's SetData gets -1, and it is moved to this window's y so that it opens
		// in the same place.
		SkillDetailWindow skillWindow = SkillDetailWindow.CreateObject( true );
		
		// ステータス的には強化前の方を表示(NEXT情報は不採用に変更になりました / 2015/08/11)
		SkillMasterData.Data mstData = SkillMasterData.Get( this.mstData.skillId_1 );
		skillWindow.SetData( mstData, -1 );
		skillWindow.SetStart();
		skillWindow.setY( transform.localPosition.y );
		// This window is deactivated while the skill window is open; the skill window's onFinish
		// reactivates it. While inactive, Update does not run here.
		skillWindow.onFinish += () => {
			this.gameObject.SetActive( true );
		};
		this.gameObject.SetActive( false );
	}
	
	private void OnTouchSkill2( GameObject go ) {
		if( this.touchProtectFlag == true ) return;
		// Same flow as slot 1, using skillId_2.
		this.buttonSkillEffectList[1].CancelHoverEffect();

		SkillDetailWindow skillWindow = SkillDetailWindow.CreateObject( true );
		
		// ステータス的には強化前の方を表示(NEXT情報は不採用に変更になりました / 2015/08/11)
		SkillMasterData.Data mstData = SkillMasterData.Get( this.mstData.skillId_2 );
		skillWindow.SetData( mstData, -1 );
		skillWindow.SetStart();
		skillWindow.setY( transform.localPosition.y );
		skillWindow.onFinish += () => {
			this.gameObject.SetActive( true );
		};
		this.gameObject.SetActive( false );
	}
	
	private void OnTouchSkill3( GameObject go ) {
		if( this.touchProtectFlag == true ) return;
		// Same flow as slot 1, using skillId_3.
		this.buttonSkillEffectList[2].CancelHoverEffect();
		
		SkillDetailWindow skillWindow = SkillDetailWindow.CreateObject( true );
		
		// ステータス的には強化前の方を表示(NEXT情報は不採用に変更になりました / 2015/08/11)
		SkillMasterData.Data mstData = SkillMasterData.Get( this.mstData.skillId_3 );
		skillWindow.SetData( mstData, -1 );
		skillWindow.SetStart();
		skillWindow.setY( transform.localPosition.y );
		skillWindow.onFinish += () => {
			this.gameObject.SetActive( true );
		};	
		this.gameObject.SetActive( false );
	}
	
	private void OnTouchSkill4( GameObject go ) {
		if( this.touchProtectFlag == true ) return;
		// Same flow as slot 1, using skillId_4.
		this.buttonSkillEffectList[3].CancelHoverEffect();
		
		SkillDetailWindow skillWindow = SkillDetailWindow.CreateObject( true );
		
		// ステータス的には強化前の方を表示(NEXT情報は不採用に変更になりました / 2015/08/11)
		SkillMasterData.Data mstData = SkillMasterData.Get( this.mstData.skillId_4 );
		skillWindow.SetData( mstData, -1 );
		skillWindow.SetStart();
		skillWindow.setY( transform.localPosition.y );
		skillWindow.onFinish += () => {
			this.gameObject.SetActive( true );
		};	

		this.gameObject.SetActive( false );
	}
}
