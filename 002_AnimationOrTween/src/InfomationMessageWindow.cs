/*
 * Runs a detail window for one message, sliding it in from the right with a back button and an
 * optional inherit button. Init finds the buttons, parks the window off-screen and creates its
 * title and message labels; SetDate fills them and decides whether the inherit button is shown;
 * Open and Close move it through OPEN, WAIT, CLOSE and NONE, with Update ending the timed states.
 * The inherit button routes through a timed WAIT_TIME state into WAIT_INHERIT, which hides this
 * window while a separate inherit window is open and returns to WAIT when that window finishes.
 * onFinish fires once, when a close completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfomationMessageWindow : MonoBehaviour
{
	/// <summary>
	/// Told when the back button closes the window.
	/// </summary>
	public interface EventListner
	{
		// イベントFunc
	void OnEventInfomationMessageWindowClose();
	}

	private enum State
	{
		NONE,
		OPEN,
		WAIT,
		WAIT_INHERIT,
		CLOSE,
		WAIT_TIME,
	}

	private State state;
	private WaitTimeObject waitTime;

	private EventListner listner;

	UI2DSprite buttonBackSp;
	UI2DSprite buttonInheritSp;
	GameObject buttonInheritDecision;
	
	/// <summary>
	/// The window slides between these two points; only x differs.
	/// </summary>
	private static readonly Vector3 OUT_POS = new Vector3( 800.0f, -60.0f, 0 );
	private static readonly Vector3 IN_POS = new Vector3( 0.0f, -60.0f, 0 );
	

	/// <summary>
	/// One-shot callback, invoked and cleared when the window leaves CLOSE.
	/// </summary>
	public System.Action onFinish;

	private Dictionary<TextIndex,NGUILabel>		dicText = new Dictionary<TextIndex,NGUILabel>();

	private UserMessageData.Data data;

	/// <summary>
	/// The state WAIT_TIME switches to once its timer expires.
	/// </summary>
	private State waiTimeState;
	
	// メンバ変数 ------------------------------------------------. 
	private enum TextIndex
	{
		TITLE,
		MESSAGE,
	}

	/**
	 * @brief 初期化
	 */
	public void Init( EventListner listner )
	{
		this.listner = listner;

		// These child names must exist in the prefab; the inherit button's NGUIButtonEffect child
		// is kept so it can be toggled on a press.
		buttonBackSp = transform.FindChild("ButtonBackSp").gameObject.GetComponent<UI2DSprite > ();
		buttonInheritSp = transform.FindChild("ButtonInheritSp").gameObject.GetComponent<UI2DSprite > ();
		buttonInheritDecision = buttonInheritSp.transform.FindChild("NGUIButtonEffect").gameObject;
		UIEventListener.Get(buttonBackSp.gameObject).onClick = OnEventClose;
		UIEventListener.Get(buttonInheritSp.gameObject).onClick = OnEventInherit;

		transform.localPosition = OUT_POS;

		CreateText();

		state = State.NONE;
	}

	/**
	 * @brief 更新
	 */
	private void Update()
	{
		// WAIT_TIME hands over to whatever state SetStateWaitTime stored, once its timer expires.
		switch(state){
		case State.OPEN:
			if(waitTime.checkWaitTime() == true){
				SetState(State.WAIT);
			}
			break;
		case State.WAIT:
			break;
		case State.CLOSE:
			if(waitTime.checkWaitTime() == true){
				SetState(State.NONE);
			}
			break;
		case State.WAIT_TIME:
			if(waitTime.checkWaitTime() == true){
				SetState(waiTimeState);
			}
			break;
		}
	}

	/**
	 * @brief ステート変更
	 */
	private void SetState( State nextState ){
		FinishState(nextState);
		state = nextState;
		StartState();
	}
	
	/**
	 * @brief 指定時間を待つステートへ変更
	 */
	private void SetStateWaitTime( float _waitTime, State nextState ){
		// The timer and target are stored before SetState, because Update reads both as soon as
		// the state is WAIT_TIME.
		waitTime = WaitTimeObject.startTime( _waitTime );
		waiTimeState = nextState;
		SetState(State.WAIT_TIME);
	}
	
	/**
	 * @brief ステート終了
	 */
	private void FinishState( State nextState ){
		switch(state){
		case State.OPEN:
			SetColliderEnable(true);
			break;
		case State.WAIT:
			break;
		case State.WAIT_INHERIT:
			break;
		case State.CLOSE:
			// Runs when the slide-out ends and the state moves to NONE.
			if( onFinish != null )
			{
				onFinish();
				onFinish = null;
			}
			gameObject.SetActive(false);
			break;
		}
	}
	
	/**
	 * @brief ステート開始
	 */
	private void StartState(){
		switch(state){
		case State.OPEN:
			gameObject.SetActive( true );
			SetColliderEnable(false);
			transform.localPosition = OUT_POS;
			MyTween.Add(gameObject,0.3f,0,MyTween.Loop.ONCE).Move(IN_POS,null);
			waitTime = WaitTimeObject.startTime(0.3f);
			break;
		case State.WAIT:
			break;
		case State.WAIT_INHERIT:
			// The window hides itself while the inherit window is open; that window's onFinish
			// shows it again and returns to WAIT, where the buttons work again.
			InheritNextAppWindow window = InheritNextAppWindow.CreateObject(true);
			window.onFinish += () => 
			{
				gameObject.SetActive(true);
				SetState(State.WAIT);
			};
			window.Open();
			gameObject.SetActive(false);
			buttonInheritDecision.SetActive(false);
			break;
		case State.CLOSE:

			SetColliderEnable(false);
			// Slides out with a back-in ease over 0.3 s; Update then ends CLOSE after the same 0.3
			// s.
			MyTween.Add(gameObject,0.3f,0,MyTween.Loop.ONCE).Move(OUT_POS,MyTween.EaseBackIn);
			waitTime = WaitTimeObject.startTime(0.3f);
			break;
		}
	}
	
	/**
	 * @brief テキスト生成
	 */
	private void CreateText(){
		Vector3 pos = Vector3.zero;
		NGUILabel label;
		// Labels are children of the window, so they move with it, unlike the row labels in the
		// list.
		label = NGUILabel.CreateObject( this.gameObject, "", pos.x, pos.y+320, 5 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setFontSize( 30 );
		label.setWidth( 500 );
		label.setHeight( 36 );
		label.setDepth( 150 );
		dicText.Add( TextIndex.TITLE, label );
		
		label = NGUILabel.CreateObject( this.gameObject, "", pos.x-250, pos.y+260, 0 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setFontSize( 26 );
		label.setWidth( 500 );
		label.setHeight( 500 );
		label.setDepth( 150 );
		dicText.Add( TextIndex.MESSAGE, label );
	}
	
	/**
	 * @brief テキストactive変更
	 */
	private void SetTextActive( bool active ){
		foreach(NGUILabel label in dicText.Values){
			label.gameObject.SetActive( active );
		}
	}

	/**
	 * @brief コライダー許可変更
	 */
	private void SetColliderEnable( bool enable ){
		// Both buttons' colliders are switched together, so neither responds while the window
		// moves.
		buttonBackSp.collider.enabled = enable;
		buttonInheritSp.collider.enabled = enable;
	}

	/**
	 * @brief 情報設定
	 */
	public void	SetDate(UserMessageData.Data data)
	{
		this.data = data;

		dicText[TextIndex.TITLE].setText( data.title );
		// When the marker text is present it is cut out of the message and the inherit button is
		// shown; otherwise the whole body is used and the button hidden.
		int idx = data.body.IndexOf("【引き継ぎボタン】");
		if( idx < 0 )
		{
			dicText[TextIndex.MESSAGE].setText( data.body );
			buttonInheritSp.gameObject.SetActive(false);
		}
		else
		{
			string message = data.body.Substring(0,idx) + data.body.Substring(idx + 9);	// 【引き継ぎボタン】の文字数
			dicText[TextIndex.MESSAGE].setText( message );
			buttonInheritSp.gameObject.SetActive(true);
		}

	}

	/**
	 * @brief 終了したかを返す
	 */
	public bool isFinidh(){

		// Also true after Init before the first Open, since the state starts as NONE.
		return state == State.NONE;
	}

	/**
	 * @brief 開く
	 */
	public void Open()
	{
		SetState(State.OPEN);
	}
	
	
	/**
	 * @brief 閉じる
	 */
	public void Close(){
		SetState(State.CLOSE);
	}

	/**
	 * @brief イベント
	 */
	private void OnEventClose( GameObject go )
	{
		// Presses count only in WAIT and only with a listener, so taps during a slide or the
		// inherit flow are ignored.
		if( state == State.WAIT && listner != null ){

			if(GlobalData.Get ().soundManager != null){
				GlobalData.Get ().soundManager.playSe(SoundManager.SE_DECISION,0f,0f,1.0f);
			}
			Close();
			SetColliderEnable(false);
			listner.OnEventInfomationMessageWindowClose();
		}
	}

	/**
	 * @brief 引き継ぎ確認ウインドウを開く
	 */
	private void OnEventInherit( GameObject go )
	{
		if( state == State.WAIT && listner != null )
		{
			if(GlobalData.Get ().soundManager != null){
				GlobalData.Get ().soundManager.playSe(SoundManager.SE_DECISION,0f,0f,1.0f);
			}
			// Switching the effect object off and then on activates it again for this press.
			buttonInheritDecision.SetActive(false);
			buttonInheritDecision.SetActive(true);
			// The 0.3 s delay comes before the inherit window opens.
			SetStateWaitTime(0.3f, State.WAIT_INHERIT);
		}
	}

}
