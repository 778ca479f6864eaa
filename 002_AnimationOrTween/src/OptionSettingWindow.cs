/*
 * Drives an options panel that slides in from the right, lets the player step BGM and SE volume
 * between 0 and 5, toggles vibration, child lock, battle animation skip and battle speed, and can
 * hand off to a name-change or transfer-code window. CreateObject instantiates the prefab and runs
 * Init, which looks up child widgets into dictionaries keyed by ButtonPattern and wires click
 * handlers. Open, Close and the click handlers move a small state machine through SetState, while
 * Update polls a WaitTimeObject to end each timed slide. Every setting change is written to
 * UserSystemData and saved at once, then the matching label is refreshed from that stored value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


// ==================== オプション設定窓 ====================
public class OptionSettingWindow : MonoBehaviour {
	/// <summary>
	/// Resting offset used before opening and after closing, 700 units to the right of IN_POS;
	/// every slide tween moves between these two local positions.
	/// </summary>
	private static readonly UnityEngine.Vector3 OUT_POS = Vector3.right * 700f;
	private static readonly UnityEngine.Vector3 IN_POS = Vector3.zero;
	/// <summary>
	/// Keys shared by all four widget dictionaries; not every key is present in each one, for
	/// example BACK has no label, effect or on/off sprites.
	/// </summary>
	enum ButtonPattern {
		SOUND_BGM,
		SOUND_SE,
		VIBRATION,
		NAME_CHANGE,
		CHILD_LOCK,
		TRANSFER_CODE,
		BACK,
		SOUND_BGM_LEFT,
		SOUND_BGM_RIGHT,
		SOUND_SE_LEFT,
		SOUND_SE_RIGHT,
		BATTLE_ANIME_SKIP,
		BATTLE_SPEED
	}
	/// <summary>
	/// OPEN and TMP_OEPN end on a timer into WAIT, CLOSE ends on a timer into NONE, while WAIT and
	/// TMP_CLOSE only leave through an explicit SetState call.
	/// </summary>
	private enum State {
		NONE,
		OPEN,
		WAIT,
		TMP_OEPN,
		TMP_CLOSE,
		CLOSE,
	}
	private State state;
	/// <summary>
	/// Timer started by the OPEN, TMP_OEPN and CLOSE states; Update checks it to know when the 0.3
	/// second slide plus any delay has passed.
	/// </summary>
	private WaitTimeObject waitTime;
	/// <summary>
	/// Invoked once when the CLOSE state finishes, then cleared so it cannot fire a second time.
	/// </summary>
	public System.Action onFinish { get; set; }
	/// <summary>
	/// Work queued by the name-change and transfer-code handlers; it runs when the TMP_CLOSE
	/// slide-out tween completes and is then cleared.
	/// </summary>
	private System.Action onTmpClose;
	private UserStatusWindow2 userStatusWindow2;
	private Dictionary<ButtonPattern, UI2DSprite> buttons = new Dictionary<ButtonPattern, UI2DSprite>();
	private Dictionary<ButtonPattern, GameObject> buttonEffects = new Dictionary<ButtonPattern, GameObject>();
	/// <summary>
	/// Holds two sprites per toggle button: index 0 is the child named TextOffSp and index 1 is
	/// TextOnSp, and the Set...ButtonLabel methods rely on that order.
	/// </summary>
	private Dictionary<ButtonPattern, List<UI2DSprite>> buttonOnOffSp = new Dictionary<ButtonPattern, List<UI2DSprite>>();
	private Dictionary<ButtonPattern, GameObject> labels = new Dictionary<ButtonPattern, GameObject>();
	/// <summary>
	/// Seconds to wait before a slide tween starts; Back, name change and transfer code set it to
	/// 0.3 so their button feedback plays first, and OPEN and TMP_OEPN reset it to 0.
	/// </summary>
	private float delayTime;
	private bool titleFlag;
	/// <summary>
	/// Chooses what finishing CLOSE does: true destroys the GameObject, false only deactivates it
	/// so the same instance can be opened again.
	/// </summary>
	private bool selfDestroy = true;

	/// <summary>
	/// Must run before Open, which CreateObject guarantees. The steps are ordered: buttons is
	/// filled first because the on/off sprites and effects are found under those button transforms.
	/// Any missing child in the prefab makes FindChild return null, and the following .gameObject
	/// then throws. It ends with the window parked at OUT_POS in state NONE.
	/// </summary>
	private void Init( UserStatusWindow2 userStatusWindow2, bool selfDestroy)
	{
		this.selfDestroy = selfDestroy;
		this.userStatusWindow2 = userStatusWindow2;
		
		// ボタン
		Transform buttonsTransform = transform.FindChild( "Buttons");
		// The arrow entries are nested children of their volume buttons (paths such as
		// ButtonBgm/Left), but they sit in the same dictionary, so SetButtonColliderEnable covers
		// them too.
		buttons.Add(ButtonPattern.SOUND_BGM, buttonsTransform.FindChild("ButtonBgm").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.SOUND_SE, buttonsTransform.FindChild("ButtonSe").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.VIBRATION, buttonsTransform.FindChild("ButtonVib").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.NAME_CHANGE, buttonsTransform.FindChild("ButtonNameChange").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.CHILD_LOCK, buttonsTransform.FindChild("ButtonChildLock").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.TRANSFER_CODE, buttonsTransform.FindChild("ButtonTransferCode").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.BACK, buttonsTransform.FindChild("ButtonBack").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.SOUND_BGM_LEFT, buttonsTransform.FindChild("ButtonBgm/Left").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.SOUND_BGM_RIGHT, buttonsTransform.FindChild("ButtonBgm/Right").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.SOUND_SE_LEFT, buttonsTransform.FindChild("ButtonSe/Left").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.SOUND_SE_RIGHT, buttonsTransform.FindChild("ButtonSe/Right").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.BATTLE_ANIME_SKIP, buttonsTransform.FindChild("ButtonBattleAnimeSkip").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.BATTLE_SPEED, buttonsTransform.FindChild("ButtonBattleSpeed").gameObject.GetComponent<UI2DSprite>());
		
		// ラベル
		Transform labelsTransform = transform.FindChild("Labels");
		labels.Add(ButtonPattern.SOUND_BGM, labelsTransform.FindChild("spriteBgm").gameObject);
		labels.Add(ButtonPattern.SOUND_SE, labelsTransform.FindChild("spriteSe").gameObject);
		labels.Add(ButtonPattern.VIBRATION, labelsTransform.FindChild("spriteVib").gameObject);
		labels.Add(ButtonPattern.BATTLE_ANIME_SKIP, labelsTransform.FindChild("spriteBattleAnimeSkip").gameObject);
		labels.Add(ButtonPattern.BATTLE_SPEED, labelsTransform.FindChild("spriteBattleSpeed").gameObject);
		labels.Add(ButtonPattern.NAME_CHANGE, labelsTransform.FindChild("spriteName").gameObject);
		labels.Add(ButtonPattern.CHILD_LOCK, labelsTransform.FindChild("spriteChild").gameObject);
		labels.Add(ButtonPattern.TRANSFER_CODE, labelsTransform.FindChild("spriteCode").gameObject);
		
		// OnOff切り替えラベル
		buttonOnOffSp.Add( ButtonPattern.VIBRATION, new List<UI2DSprite>());
		buttonOnOffSp[ ButtonPattern.VIBRATION].Add( buttons[ButtonPattern.VIBRATION].transform.FindChild("TextOffSp").gameObject.GetComponent<UI2DSprite>());
		buttonOnOffSp[ ButtonPattern.VIBRATION].Add( buttons[ButtonPattern.VIBRATION].transform.FindChild("TextOnSp").gameObject.GetComponent<UI2DSprite>());
		buttonOnOffSp.Add( ButtonPattern.CHILD_LOCK, new List<UI2DSprite>());
		buttonOnOffSp[ ButtonPattern.CHILD_LOCK].Add( buttons[ButtonPattern.CHILD_LOCK].transform.FindChild("TextOffSp").gameObject.GetComponent<UI2DSprite>());
		buttonOnOffSp[ ButtonPattern.CHILD_LOCK].Add( buttons[ButtonPattern.CHILD_LOCK].transform.FindChild("TextOnSp").gameObject.GetComponent<UI2DSprite>());
		buttonOnOffSp.Add( ButtonPattern.BATTLE_ANIME_SKIP, new List<UI2DSprite>());
		buttonOnOffSp[ ButtonPattern.BATTLE_ANIME_SKIP].Add( buttons[ButtonPattern.BATTLE_ANIME_SKIP].transform.FindChild("TextOffSp").gameObject.GetComponent<UI2DSprite>());
		buttonOnOffSp[ ButtonPattern.BATTLE_ANIME_SKIP].Add( buttons[ButtonPattern.BATTLE_ANIME_SKIP].transform.FindChild("TextOnSp").gameObject.GetComponent<UI2DSprite>());
		buttonOnOffSp.Add( ButtonPattern.BATTLE_SPEED, new List<UI2DSprite>());
		buttonOnOffSp[ ButtonPattern.BATTLE_SPEED].Add( buttons[ButtonPattern.BATTLE_SPEED].transform.FindChild("TextOffSp").gameObject.GetComponent<UI2DSprite>());
		buttonOnOffSp[ ButtonPattern.BATTLE_SPEED].Add( buttons[ButtonPattern.BATTLE_SPEED].transform.FindChild("TextOnSp").gameObject.GetComponent<UI2DSprite>());
		
		// ボタン演出
		Transform tf = buttons[ButtonPattern.VIBRATION].transform;
		// Effects are found only for buttons that play click feedback; the plain BGM, SE and Back
		// buttons get none, so indexing buttonEffects with those keys would throw.
		buttonEffects.Add(ButtonPattern.VIBRATION, tf.FindChild("NGUIButtonEffect").gameObject);
		tf = buttons[ButtonPattern.NAME_CHANGE].transform;
		buttonEffects.Add(ButtonPattern.NAME_CHANGE, tf.FindChild("NGUIButtonEffect").gameObject);
		tf = buttons[ButtonPattern.CHILD_LOCK].transform;
		buttonEffects.Add(ButtonPattern.CHILD_LOCK, tf.FindChild("NGUIButtonEffect").gameObject);
		tf = buttons[ButtonPattern.TRANSFER_CODE].transform;
		buttonEffects.Add(ButtonPattern.TRANSFER_CODE, tf.FindChild("NGUIButtonEffect").gameObject);
		tf = buttons[ButtonPattern.SOUND_BGM_LEFT].transform;
		buttonEffects.Add(ButtonPattern.SOUND_BGM_LEFT, tf.FindChild("NGUIButtonEffect").gameObject);
		tf = buttons[ButtonPattern.SOUND_BGM_RIGHT].transform;
		buttonEffects.Add(ButtonPattern.SOUND_BGM_RIGHT, tf.FindChild("NGUIButtonEffect").gameObject);
		tf = buttons[ButtonPattern.SOUND_SE_LEFT].transform;
		buttonEffects.Add(ButtonPattern.SOUND_SE_LEFT, tf.FindChild("NGUIButtonEffect").gameObject);
		tf = buttons[ButtonPattern.SOUND_SE_RIGHT].transform;
		buttonEffects.Add(ButtonPattern.SOUND_SE_RIGHT, tf.FindChild("NGUIButtonEffect").gameObject);
		tf = buttons[ButtonPattern.BATTLE_ANIME_SKIP].transform;
		buttonEffects.Add(ButtonPattern.BATTLE_ANIME_SKIP, tf.FindChild("NGUIButtonEffect").gameObject);
		tf = buttons[ButtonPattern.BATTLE_SPEED].transform;
		buttonEffects.Add(ButtonPattern.BATTLE_SPEED, tf.FindChild("NGUIButtonEffect").gameObject);
		
		// イベント登録
		UIEventListener.Get(buttons[ButtonPattern.VIBRATION].gameObject).onClick = OnEventButtonVibration;
		UIEventListener.Get(buttons[ButtonPattern.NAME_CHANGE].gameObject).onClick = OnEventButtonNameChange;
		UIEventListener.Get(buttons[ButtonPattern.CHILD_LOCK].gameObject).onClick = OnEventButtonChildLock;
		UIEventListener.Get(buttons[ButtonPattern.TRANSFER_CODE].gameObject).onClick = OnEventButtonTransferCode;
		UIEventListener.Get(buttons[ButtonPattern.BACK].gameObject).onClick = OnEventButtonBack;
		UIEventListener.Get(buttons[ButtonPattern.SOUND_BGM_LEFT].gameObject).onClick = OnEventButtonBgmLeft;
		UIEventListener.Get(buttons[ButtonPattern.SOUND_BGM_RIGHT].gameObject).onClick = OnEventButtonBgmRight;
		UIEventListener.Get(buttons[ButtonPattern.SOUND_SE_LEFT].gameObject).onClick = OnEventButtonSeLeft;
		UIEventListener.Get(buttons[ButtonPattern.SOUND_SE_RIGHT].gameObject).onClick = OnEventButtonSeRight;
		UIEventListener.Get(buttons[ButtonPattern.BATTLE_ANIME_SKIP].gameObject).onClick = OnEventButtonBattleAnimeSkip;
		UIEventListener.Get(buttons[ButtonPattern.BATTLE_SPEED].gameObject).onClick = OnEventButtonBattleSpeed;

		// ボタンのラベル
		SetSoundBgmButtonLabel(0);
		SetSoundSeButtonLabel(0);
		SetVibrationButtonLabel();
		SetChildLockButtonLabel();
		SetBattleAnimeSkipButtonLabel();
		SetBattleSpeedButtonLabel();

		transform.localPosition = OUT_POS;
		state = State.NONE;
	}
	
	/// <summary>
	/// Only the timed states do anything here; a null waitTime simply leaves the state unchanged.
	/// </summary>
	void Update()
	{
		if ( state == State.OPEN) {
			if ( waitTime != null && waitTime.checkWaitTime()) {
				SetState( State.WAIT);
			}
		} else if( state== State.WAIT) {
		} else if( state== State.TMP_OEPN) {
			if ( waitTime != null && waitTime.checkWaitTime()) {
				SetState( State.WAIT);
			}
		} else if( state== State.TMP_CLOSE) {
		} else if( state== State.CLOSE) {
			if( waitTime != null && waitTime.checkWaitTime()) {
				SetState( State.NONE);
			}
		}
	}
	/// <summary>
	/// Exit work for the old state always runs before state is overwritten, so FinishState still
	/// sees the previous value and StartState sees the new one.
	/// </summary>
	private void SetState( State nextState) 
	{
		// 現在のステートの終了処理
		FinishState( nextState);
		
		// ステートを切り替える
		state = nextState;
		
		// ステートの開始処理
		StartState();
	}
	/// <summary>
	/// Leaving OPEN or TMP_OEPN turns the colliders back on that their start turned off, so buttons
	/// only respond once the slide-in is over. Leaving CLOSE fires onFinish before the object is
	/// destroyed or deactivated, so the callback still runs on a live object.
	/// </summary>
	private void FinishState(  State nextState)
	{
		if ( state == State.OPEN) {
			// ボタンの当たり判定を全て有効化
			SetButtonColliderEnable( true);
		}
		else if( state== State.WAIT) {
		}
		else if( state== State.TMP_OEPN) {
			// ボタンの当たり判定を全て有効化
			SetButtonColliderEnable( true);
		}
		else if( state== State.TMP_CLOSE) {
		}
		else if( state== State.CLOSE) {
			// 終了時イベントコール
			if ( this.onFinish != null) {
				this.onFinish();
				this.onFinish = null;
			}
			if( selfDestroy) {
				// Destroy takes effect at the end of the frame, so SetState can still assign NONE
				// afterwards without error.
				GameObject.Destroy(this.gameObject);
			} else {
				// Deactivating instead of destroying leaves state at NONE, which is the only state
				// Open accepts, so the window can be reopened.
				gameObject.SetActive( false);
			}
		}
		else {
		}		
	}
	/// <summary>
	/// Each slide lasts 0.3 seconds after delayTime, and the wait timer is started for the same
	/// total, so Update ends the state just as the tween ends. Example: Back sets delayTime to 0.3,
	/// so CLOSE waits 0.3 plus 0.3, which is 0.6 seconds.
	/// </summary>
	private void StartState()
	{
		// Activation is needed because a window closed with selfDestroy false was left inactive.
		if ( state == State.OPEN) {
			// ウインドウを有効化
			this.gameObject.SetActive( true);
			// ボタンの当たり判定を全て無効化
			SetButtonColliderEnable( false);
			
			this.delayTime = 0.0f;

			// Snapping to OUT_POS first keeps every open starting from the same offscreen point,
			// even if a previous tween stopped partway.
			transform.localPosition = OUT_POS;
			MyTween.Add( this.gameObject, 0.3f, this.delayTime, MyTween.Loop.ONCE)
				.Move( IN_POS, null);

			// 開始してから0.3秒待つ
			waitTime = WaitTimeObject.startTime( 0.3f + this.delayTime);
		}
		else if( state== State.WAIT) {
		}
		else if( state== State.TMP_OEPN) {
			// Unlike OPEN, this neither activates the object nor resets the position, since
			// TMP_CLOSE only slid it out and left it active at OUT_POS.
			this.delayTime = 0.0f;
			MyTween.Add( this.gameObject, 0.3f, this.delayTime, MyTween.Loop.ONCE)
				.Move( IN_POS, null);

			// 開始してから0.3秒待つ
			waitTime = WaitTimeObject.startTime( 0.3f + this.delayTime);
		}
		else if( state== State.TMP_CLOSE) {
			// ボタンの当たり判定を全て無効化
			SetButtonColliderEnable( false);
			
			// No wait timer is set here; the window stays in TMP_CLOSE until the child window's
			// onFinish calls SetState(TMP_OEPN).
			var tw = MyTween.Add( this.gameObject, 0.3f, this.delayTime, MyTween.Loop.ONCE)
				.Move( OUT_POS, new MyTween.Easing( MyTween.EaseBackIn));
			
			// 一時ページを開くなど
			if ( this.onTmpClose != null) {
				tw.OnFinish += delegate() {
					this.onTmpClose();
					this.onTmpClose = null;
				};
			}
		}
		else if( state== State.CLOSE) {
			// ボタンの当たり判定を全て無効化
			SetButtonColliderEnable( false);
			
			// Colliders stay off from here until the object is destroyed or reopened, so no click
			// can start another transition during the slide-out.
			MyTween.Add( this.gameObject, 0.3f, this.delayTime, MyTween.Loop.ONCE)
				.Move( OUT_POS, new MyTween.Easing( MyTween.EaseBackIn));

			// 開始してから0.3秒待つ
			waitTime = WaitTimeObject.startTime( 0.3f + this.delayTime);
		}
		else {
		}
	}
	
	/// <summary>
	/// The level is read from UserSystemData after bgmSet has stored it, and addValue is the step
	/// just applied (-1, 0 or +1). Exactly one of Nums/Text0 to Text5 is shown. During a step both
	/// arrows stay active so they can be animated. Example: going from 1 to 0 keeps Left active and
	/// fades it out after 0.2 seconds, while going from 0 to 1 sets Left to alpha 0 and fades it
	/// back in.
	/// </summary>
	private void SetSoundBgmButtonLabel( int addValue) {
		int soundBgmFlag = UserSystemData.Get().soundBgmFlg;
		for( int i = 0; i <= 5; i++) {
			buttons[ButtonPattern.SOUND_BGM].transform.Find("Nums/Text"+i).gameObject.SetActive( i == soundBgmFlag);
		}
		// With addValue 0 this hides Left at level 0 and Right at level 5. After a step the faded
		// arrow stays active but transparent, and the click handlers' range checks ignore presses
		// at the limit.
		buttons[ButtonPattern.SOUND_BGM_LEFT].gameObject.SetActive( addValue != 0 || soundBgmFlag != 0);
		buttons[ButtonPattern.SOUND_BGM_RIGHT].gameObject.SetActive( addValue != 0 || soundBgmFlag != 5);
		
		// フェード演出
		if( addValue < 0 && soundBgmFlag == 0) {
			// 最小になった時の「減らす」
			buttons[ButtonPattern.SOUND_BGM_LEFT].alpha = 1.0f;
			MyTween.Add( buttons[ButtonPattern.SOUND_BGM_LEFT].gameObject, 0.2f, 0.2f, MyTween.Loop.ONCE).FadeOutUIWidget( null);
		}
		if( addValue > 0 && soundBgmFlag == 5) {
			// 最大になった時の「増やす」
			buttons[ButtonPattern.SOUND_BGM_RIGHT].alpha = 1.0f;
			MyTween.Add( buttons[ButtonPattern.SOUND_BGM_RIGHT].gameObject, 0.2f, 0.2f, MyTween.Loop.ONCE).FadeOutUIWidget( null);
		}
		
		if( addValue > 0 && soundBgmFlag == 1) {
			// 最小状態時の「減らす」
			buttons[ButtonPattern.SOUND_BGM_LEFT].alpha = 0.0f;
			MyTween.Add( buttons[ButtonPattern.SOUND_BGM_LEFT].gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).FadeInUIWidget( null);
		}
		if( addValue < 0 && soundBgmFlag == 4) {
			// 最大状態時の「増やす」
			buttons[ButtonPattern.SOUND_BGM_RIGHT].alpha = 0.0f;
			MyTween.Add( buttons[ButtonPattern.SOUND_BGM_RIGHT].gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).FadeInUIWidget( null);
		}
	}
	/// <summary>
	/// Mirrors SetSoundBgmButtonLabel for the SE level, with the same 0 to 5 range, text children
	/// and arrow fades.
	/// </summary>
	private void SetSoundSeButtonLabel( int addValue) {
		int soundSeFlag = UserSystemData.Get().soundSeFlg;
		for( int i = 0; i <= 5; i++) {
			buttons[ButtonPattern.SOUND_SE].transform.Find("Nums/Text"+i).gameObject.SetActive( i == soundSeFlag);
		}
		buttons[ButtonPattern.SOUND_SE_LEFT].gameObject.SetActive( addValue != 0 || soundSeFlag != 0);
		buttons[ButtonPattern.SOUND_SE_RIGHT].gameObject.SetActive( addValue != 0 || soundSeFlag != 5);
		
		// フェード演出
		if( addValue < 0 && soundSeFlag == 0) {
			// 最小になった時の「減らす」
			buttons[ButtonPattern.SOUND_SE_LEFT].alpha = 1.0f;
			MyTween.Add( buttons[ButtonPattern.SOUND_SE_LEFT].gameObject, 0.2f, 0.2f, MyTween.Loop.ONCE).FadeOutUIWidget( null);
		}
		if( addValue > 0 && soundSeFlag == 5) {
			// 最大になった時の「増やす」
			buttons[ButtonPattern.SOUND_SE_RIGHT].alpha = 1.0f;
			MyTween.Add( buttons[ButtonPattern.SOUND_SE_RIGHT].gameObject, 0.2f, 0.2f, MyTween.Loop.ONCE).FadeOutUIWidget( null);
		}
		
		if( addValue > 0 && soundSeFlag == 1) {
			// 最小状態時の「減らす」
			buttons[ButtonPattern.SOUND_SE_LEFT].alpha = 0.0f;
			MyTween.Add( buttons[ButtonPattern.SOUND_SE_LEFT].gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).FadeInUIWidget( null);
		}
		if( addValue < 0 && soundSeFlag == 4) {
			// 最大状態時の「増やす」
			buttons[ButtonPattern.SOUND_SE_RIGHT].alpha = 0.0f;
			MyTween.Add( buttons[ButtonPattern.SOUND_SE_RIGHT].gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).FadeInUIWidget( null);
		}
	}
	private void SetVibrationButtonLabel() {
		// Only a stored 1 shows the TextOnSp sprite; any other value shows TextOffSp.
		bool onOff = UserSystemData.Get().vibrationFlag == 1;
		buttonOnOffSp[ButtonPattern.VIBRATION][0].gameObject.SetActive( !onOff);
		buttonOnOffSp[ButtonPattern.VIBRATION][1].gameObject.SetActive( onOff);
	}
	private void SetChildLockButtonLabel() {
		bool onOff = UserSystemData.Get().childLockFlg == 1;
		buttonOnOffSp[ButtonPattern.CHILD_LOCK][0].gameObject.SetActive( !onOff);
		buttonOnOffSp[ButtonPattern.CHILD_LOCK][1].gameObject.SetActive( onOff);
	}
	private void SetBattleAnimeSkipButtonLabel() {
		// The sense is reversed compared with vibration and child lock: TextOnSp is shown when the
		// stored flag is 0.
		bool onOff = UserSystemData.Get().battleAnimeSkipFlag == 0;
		buttonOnOffSp[ButtonPattern.BATTLE_ANIME_SKIP][0].gameObject.SetActive( !onOff);
		buttonOnOffSp[ButtonPattern.BATTLE_ANIME_SKIP][1].gameObject.SetActive( onOff);
	}
	private void SetBattleSpeedButtonLabel() {
		// As with battle animation skip, TextOnSp is shown when gameSpeed is 0 and TextOffSp when
		// it is anything else.
		bool onOff = UserSystemData.Get().gameSpeed == 0;
		buttonOnOffSp[ButtonPattern.BATTLE_SPEED][0].gameObject.SetActive( !onOff);
		buttonOnOffSp[ButtonPattern.BATTLE_SPEED][1].gameObject.SetActive( onOff);
	}

	/// <summary>
	/// Ignored unless the window is in NONE, so calling it again while it is opening or already
	/// open has no effect.
	/// </summary>
	public void Open()
	{
		if ( state == State.NONE) {
			SetState( State.OPEN);
		}
	}
	/// <summary>
	/// Accepted only in WAIT, so a close requested during a slide-in, a slide-out or while a child
	/// window is up is dropped, not queued.
	/// </summary>
	public void Close()
	{
		if ( state == State.WAIT) {
			SetState( State.CLOSE);
		}
	}
	private void SetButtonColliderEnable( bool enable)
	{
		// This loop covers every entry, including the arrow buttons, and widgets without a
		// collider are skipped.
		foreach( UI2DSprite bt in buttons.Values) {
			if ( bt.collider){
				bt.collider.enabled = enable;
			}
		}
	}
	/// <summary>
	/// Hides the name-change and transfer-code rows and shifts every other row by -72 on y to close
	/// the gap. It uses the widgets found by Init, so it must be called after CreateObject.
	/// </summary>
	public void SetTitleButton()
	{
		this.titleFlag = true;
		buttons[ButtonPattern.NAME_CHANGE].gameObject.SetActive( false);
		buttons[ButtonPattern.TRANSFER_CODE].gameObject.SetActive( false);
		labels[ButtonPattern.NAME_CHANGE].SetActive( false);
		labels[ButtonPattern.TRANSFER_CODE].SetActive( false);
		
		// 上にスライドさせる
		float yDiff = -72.0f;
		Util.move_y( buttons[ButtonPattern.SOUND_BGM].gameObject, yDiff);
		Util.move_y( buttons[ButtonPattern.SOUND_SE].gameObject, yDiff);
		Util.move_y( buttons[ButtonPattern.VIBRATION].gameObject, yDiff);
		Util.move_y( buttons[ButtonPattern.NAME_CHANGE].gameObject, yDiff);
		Util.move_y( buttons[ButtonPattern.TRANSFER_CODE].gameObject, yDiff);
		Util.move_y( buttons[ButtonPattern.BATTLE_ANIME_SKIP].gameObject, yDiff);
		Util.move_y( buttons[ButtonPattern.BATTLE_SPEED].gameObject, yDiff);

		Util.move_y( labels[ButtonPattern.SOUND_BGM].gameObject, yDiff);
		Util.move_y( labels[ButtonPattern.SOUND_SE].gameObject, yDiff);
		Util.move_y( labels[ButtonPattern.VIBRATION].gameObject, yDiff);
		Util.move_y( labels[ButtonPattern.BATTLE_ANIME_SKIP].gameObject, yDiff);
		Util.move_y( labels[ButtonPattern.BATTLE_SPEED].gameObject, yDiff);
	}

	/// <summary>
	/// Loads the prefab from Resources, parents it under the global UI panel and runs Init. The
	/// caller still has to call Open to show it. selfDestroy chooses between destroying and
	/// deactivating the window when it closes.
	/// </summary>
	static public OptionSettingWindow CreateObject(UserStatusWindow2 userStatusWindow2 = null, bool selfDestroy = true)
	{
		Transform parent = GlobalData.Get().uiPanel.transform;
		
		string path = "Prefabs/Common/OptionSettingWindow";
		
		GameObject prefab = UnityEngine.Object.Instantiate( UnityEngine.Resources.Load( path), new UnityEngine.Vector3( 0.0f, 0.0f, 0.0f), parent.transform.localRotation) as GameObject;
		
		// The local transform values are captured before reparenting and written back afterwards,
		// because setting Transform.parent keeps the world pose and would otherwise change the
		// local position, rotation and scale.
		UnityEngine.Vector3 localPos = prefab.transform.localPosition;
		UnityEngine.Quaternion rotation = prefab.transform.localRotation;
		UnityEngine.Vector3 localScale = prefab.transform.localScale;
		
		prefab.transform.parent = parent.transform;
		
		prefab.transform.localPosition = localPos;
		prefab.transform.localRotation = rotation;
		prefab.transform.localScale = localScale;
		
		
		OptionSettingWindow ret = prefab.GetComponent<OptionSettingWindow>();
		ret.Init( userStatusWindow2, selfDestroy);
		
		return ret;
	}



	/// <summary>
	/// Delays the slide-out by 0.3 seconds so the cancel sound can start first; if the window is
	/// not in WAIT, Close ignores the request.
	/// </summary>
	private void OnEventButtonBack( GameObject go)
	{
		if( GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL, 0, 0, 1, 0);
		}
		this.delayTime = 0.3f;
		Close();
	}
	/// <summary>
	/// The guard keeps the level from going below 0, since bgmSet itself applies the step without
	/// clamping. The effect is switched off first so that a quick repeat click switches it on
	/// again.
	/// </summary>
	private void OnEventButtonBgmLeft( GameObject go)
	{
		if( UserSystemData.Get().soundBgmFlg > 0) {
			if( buttonEffects[ButtonPattern.SOUND_BGM_LEFT].activeSelf) {
				buttonEffects[ButtonPattern.SOUND_BGM_LEFT].SetActive( false);
			}
			buttonEffects[ButtonPattern.SOUND_BGM_LEFT].SetActive( true);
			bgmSet( -1);
		}
	}
	/// <summary>
	/// The guard is the only upper bound on the BGM level: at 5 the click does nothing.
	/// </summary>
	private void OnEventButtonBgmRight( GameObject go)
	{
		if( UserSystemData.Get().soundBgmFlg < 5) {
			if( buttonEffects[ButtonPattern.SOUND_BGM_RIGHT].activeSelf) {
				buttonEffects[ButtonPattern.SOUND_BGM_RIGHT].SetActive( false);
			}
			buttonEffects[ButtonPattern.SOUND_BGM_RIGHT].SetActive( true);
			bgmSet( 1);
		}
	}
	/// <summary>
	/// Same pattern as the BGM arrows, with the SE level kept at 0 or above by this check.
	/// </summary>
	private void OnEventButtonSeLeft( GameObject go)
	{
		if( UserSystemData.Get().soundSeFlg > 0) {
			if( buttonEffects[ButtonPattern.SOUND_SE_LEFT].activeSelf) {
				buttonEffects[ButtonPattern.SOUND_SE_LEFT].SetActive( false);
			}
			buttonEffects[ButtonPattern.SOUND_SE_LEFT].SetActive( true);
			seSet( -1);
		}
	}
	/// <summary>
	/// Keeps the SE level at 5 or below, since seSet does not clamp.
	/// </summary>
	private void OnEventButtonSeRight( GameObject go)
	{
		if( UserSystemData.Get().soundSeFlg < 5) {
			if( buttonEffects[ButtonPattern.SOUND_SE_RIGHT].activeSelf) {
				buttonEffects[ButtonPattern.SOUND_SE_RIGHT].SetActive( false);
			}
			buttonEffects[ButtonPattern.SOUND_SE_RIGHT].SetActive( true);
			seSet( 1);
		}
	}

	/// <summary>
	/// Saves before refreshing the label because SetSoundBgmButtonLabel reads the level back from
	/// UserSystemData, and then applies the new level as the BGM volume. Example: level 3 with add
	/// -1 stores and applies 2.
	/// </summary>
	private void bgmSet( int add) {
		int soundBgmFlag = UserSystemData.Get().soundBgmFlg + add;
		UserSystemData.Get().soundBgmFlg = soundBgmFlag;
		UserSystemData.Get().Save();
		SetSoundBgmButtonLabel( add);
		if( GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.setVolumeBgm( soundBgmFlag);
		}
		if( GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0);
		}
	}
	/// <summary>
	/// Same order as bgmSet: store, save, refresh the label from the stored value, then apply the
	/// SE volume and play the confirm sound.
	/// </summary>
	private void seSet( int add) {
		int soundSeFlag = UserSystemData.Get().soundSeFlg + add;
		UserSystemData.Get().soundSeFlg = soundSeFlag;
		UserSystemData.Get().Save();
		SetSoundSeButtonLabel( add);
		if( GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.setVolumeSe( soundSeFlag);
		}
		if( GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0);
		}
	}
	/// <summary>
	/// The flag flips between 0 and 1 with (value + 1) % 2, and a 0.3 second vibration plays on
	/// every press, whether it is being switched on or off. The effect object is switched off again
	/// after the delay passed to the coroutine.
	/// </summary>
	private void OnEventButtonVibration( GameObject go)
	{
		if( GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0);
		}
		this.buttonEffects[ButtonPattern.VIBRATION].SetActive( true);
		StartCoroutine( Util.DelaySetActive( this.buttonEffects[ButtonPattern.VIBRATION], false, 1));
		int vibrationFlag = UserSystemData.Get().vibrationFlag;
		vibrationFlag = (vibrationFlag + 1) % 2;
		UserSystemData.Get().vibrationFlag = vibrationFlag;
		UserSystemData.Get().Save();
		VibrationManager.vibrationStart( 0.3f);
		SetVibrationButtonLabel();
	}
	private void OnEventButtonBattleAnimeSkip( GameObject go)
	{
		if( GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0);
		}
		this.buttonEffects[ButtonPattern.BATTLE_ANIME_SKIP].SetActive( true);
		StartCoroutine( Util.DelaySetActive( this.buttonEffects[ButtonPattern.BATTLE_ANIME_SKIP], false, 1));
		// 1 - value flips 0 and 1; the label method then shows TextOnSp when the result is 0.
		UserSystemData.Get().battleAnimeSkipFlag = 1 - UserSystemData.Get().battleAnimeSkipFlag;
		UserSystemData.Get().Save();
		SetBattleAnimeSkipButtonLabel();
	}
	private void OnEventButtonBattleSpeed( GameObject go)
	{
		if( GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0);
		}
		this.buttonEffects[ButtonPattern.BATTLE_SPEED].SetActive( true);
		StartCoroutine( Util.DelaySetActive( this.buttonEffects[ButtonPattern.BATTLE_SPEED], false, 1));
		UserSystemData.Get().gameSpeed = 1 - UserSystemData.Get().gameSpeed;
		UserSystemData.Get().Save();
		SetBattleSpeedButtonLabel();
	}
	/// <summary>
	/// Queues the name-change window to open once the slide-out finishes, then starts TMP_CLOSE
	/// with a 0.3 second delay. When that window finishes, the user status text is refreshed if a
	/// status window was given, and the options window slides back in through TMP_OEPN.
	/// </summary>
	private void OnEventButtonNameChange( GameObject go)
	{
		if( GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0);
		}
		this.delayTime = 0.3f;
		this.buttonEffects[ButtonPattern.NAME_CHANGE].SetActive( true);
		StartCoroutine( Util.DelaySetActive( this.buttonEffects[ButtonPattern.NAME_CHANGE], false, 0.5f));
		
		// Uses += on the queued action, and it is cleared only after it runs, so two queued
		// presses would both run when the tween finishes.
		onTmpClose += delegate() {
			NameChangeInputWindow nameChangeInputWindow = NameChangeInputWindow.CreateObject( true);
			nameChangeInputWindow.onFinish += delegate() {
				// ユーザーステータスウィンドウの文字を更新
				if( userStatusWindow2 != null) {
					userStatusWindow2.UpdateText();
				}
				
				SetState( State.TMP_OEPN);
			};
			nameChangeInputWindow.Open();
		};
		SetState( State.TMP_CLOSE);
	}
	/// <summary>
	/// Toggles the stored child-lock flag between 0 and 1, saves it and refreshes the label; the
	/// effect object is switched off after the delay passed to the coroutine.
	/// </summary>
	private void OnEventButtonChildLock ( GameObject go)
	{
		if( GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0);
		}
		this.buttonEffects[ButtonPattern.CHILD_LOCK].SetActive( true);
		StartCoroutine( Util.DelaySetActive( this.buttonEffects[ButtonPattern.CHILD_LOCK], false, 0.5f));
		int childLockFlg = UserSystemData.Get().childLockFlg;
		childLockFlg = (childLockFlg + 1) % 2;
		UserSystemData.Get().childLockFlg = childLockFlg;
		UserSystemData.Get().Save();
		SetChildLockButtonLabel();
	}
	/// <summary>
	/// Same flow as name change: the window slides out, the transfer-code window opens when the
	/// tween ends, and its onFinish slides the options window back in through TMP_OEPN.
	/// </summary>
	private void OnEventButtonTransferCode( GameObject go)
	{
		if( GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0);
		}
		this.delayTime = 0.3f;
		this.buttonEffects[ButtonPattern.TRANSFER_CODE].SetActive( true);
		StartCoroutine( Util.DelaySetActive( this.buttonEffects[ButtonPattern.TRANSFER_CODE], false, 0.5f));
		
		onTmpClose += delegate() {
			InheritWindow inheritWindow = InheritWindow.CreateObject( true);
			inheritWindow.onFinish += delegate() {
				SetState( State.TMP_OEPN);
			};
			inheritWindow.Open();
		};
		SetState( State.TMP_CLOSE);
	}


}
