/*
 * Shows one message row in a list: the row slides in from the right, waits, and slides back out on
 * close, and a tap on it reports its slot index to a listener. CreateObject builds the row from a
 * prefab and calls Init, which places it at its slot, builds its labels and hides everything in
 * state NONE. The caller then fills it with SetDate (or hides it with SetNoneData) before calling
 * Open, because Open does nothing on an inactive object. Update advances OPEN and CLOSE through a
 * WaitTimeObject, and SetState runs FinishState on the old state before StartState on the new one.
 */
using UnityEngine;
using System.Collections.Generic;


public class InfomationContainer : MonoBehaviour
{
	/// <summary>
	/// Receives the slot index of the row that was tapped.
	/// </summary>
	public interface EventListner
	{
		void OnEventSelectInfomation( int index );
	}

	private enum State
	{
		NONE,
		OPEN,
		WAIT,
		CLOSE
	}

	/// <summary>
	/// NONE after Init and after a close completes; OPEN and CLOSE last until waitTime expires;
	/// WAIT has no timeout.
	/// </summary>
	private State state;
	/// <summary>
	/// Set in StartState for OPEN and CLOSE and polled by Update to end those states.
	/// </summary>
	private WaitTimeObject waitTime;

	private EventListner listner;
	private int index;

	private const float ICON_SIZE = 60.0f;

	/// <summary>
	/// Slot layout: row y is BASE_POS_Y minus OFFSET_POS_Y times index, so index 0 sits at 200 and
	/// index 2 at 200-260 = -60; OUT_POS_X is the off-screen x the row slides from and back to.
	/// </summary>
	private const int BASE_POS_Y = 200;
	private const int	OFFSET_POS_Y = 130;
	private const int	OUT_POS_X = 800;


	/// <summary>
	/// These labels are created under the global UI panel rather than under this row, so they do
	/// not follow the row's slide; they are hidden whenever the row moves.
	/// </summary>
	private  Dictionary<TextIndex,NGUILabel>		dicText = new Dictionary<TextIndex,NGUILabel>();

	private UserMessageData.Data data;


	// メンバ変数 ------------------------------------------------. 
	private enum TextIndex
	{
		SENDER,
		TITLE,
		DATE,
		STATE,
		PROTECT,
	}

	/**
	 * @brief 初期化
	 */
	private void Init( EventListner listner, int index )
	{
		this.listner = listner;
		this.index = index;

		// A tap on the row's own object routes to OnEventSelect.
		MyEventListener.Get(gameObject).onUp = OnEventSelect;

		// InitPos must run before CreateText, since the labels are placed relative to the row's
		// resting position.
		InitPos();
		CreateText();

		// The row starts hidden; SetDate or Open makes it visible later.
		SetTextActive( false );
		gameObject.SetActive( false );
		state = State.NONE;
	}

	/**
	 * @brief 更新
	 */
	private void Update()
	{
		// Only OPEN and CLOSE end on a timer; WAIT stays until Close is called.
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
		}
	}

	/**
	 * @brief ステート変更
	 */
	private void SetState( State nextState ){
		// FinishState runs while state still holds the outgoing value, so its cleanup applies to
		// the state being left.
		FinishState(nextState);
		state = nextState;
		StartState();
	}

	/**
	 * @brief ステート終了
	 */
	private void FinishState( State nextState ){
		// Leaving OPEN shows the labels and re-enables the tap collider; leaving CLOSE hides the
		// row.
		switch(state){
		case State.OPEN:
			SetTextActive(true);
			SetColliderEnable(true);
			break;
		case State.WAIT:
			break;
		case State.CLOSE:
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
			SetTextActive(false);
			SetColliderEnable(false);

			// Example for index 2: the row jumps to (800, -60) and tweens to (0, -60) over 0.3 s
			// after a 0.2 s delay, so waitTime is 0.5 s and each lower row arrives a little later.
			Vector3 pos = new Vector3( OUT_POS_X, BASE_POS_Y-OFFSET_POS_Y*index, 0 );
			transform.localPosition = pos;
			pos.x = 0;
			MyTween.Add(gameObject,0.3f,0.1f*index,MyTween.Loop.ONCE).Move(pos,null);
			waitTime = WaitTimeObject.startTime(0.3f+0.1f*index);
			break;
		case State.WAIT:
			break;
		case State.CLOSE:
			SetTextActive(false);
			SetColliderEnable(false);
			Vector3 closePos = new Vector3( OUT_POS_X, BASE_POS_Y-OFFSET_POS_Y*index, 0 );
			// Closing uses a far smaller per-index delay (0.01 s), so rows leave almost together:
			// index 2 waits 0.02 s and finishes after 0.32 s.
			MyTween.Add(gameObject,0.3f,0.01f*index,MyTween.Loop.ONCE).Move(closePos,null);
			waitTime = WaitTimeObject.startTime(0.3f+0.01f*index);
			break;
		}
	}

	/**
	 * @brief テキスト生成
	 */
	private void CreateText(){
		Vector3 pos = transform.localPosition;
		NGUILabel label;
		// Offsets from the row's position lay out the sender, title, date, state and protect
		// labels around it; all start inactive.
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-168, pos.y-28, 3 );
		label.setFontSize( 24 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 250 );
		label.setHeight( 30 );
		label.gameObject.SetActive( false );
		dicText.Add( TextIndex.SENDER, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-240, pos.y+18, 3 );
		label.setFontSize( 24 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 320 );
		label.setHeight( 30 );
		label.gameObject.SetActive( false );
		dicText.Add( TextIndex.TITLE, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+172, pos.y-28, 3 );
		label.setFontSize( 24 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 90 );
		label.setHeight( 30 );
		label.gameObject.SetActive( false );
		dicText.Add( TextIndex.DATE, label );


		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+172, pos.y+18, 3 );
		label.setFontSize( 24 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 250 );
		label.setHeight( 30 );
		label.gameObject.SetActive( false );
		dicText.Add( TextIndex.STATE, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+100, pos.y+18, 3 );
		label.setFontSize( 24 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 250 );
		label.setHeight( 30 );
		label.gameObject.SetActive( false );
		dicText.Add( TextIndex.PROTECT, label );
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
		// Disabling the 2D collider stops taps while the row is moving.
		gameObject.collider2D.enabled = enable;
	}

	/**
	 * @brief フォントフェードイン
	 */
	private void FontFadeIn( NGUILabel label ){
		// FontFadeIn and FontFadeOut chain through OnFinish, so once started the label keeps
		// blinking: a 2 s pause, a 1 s fade to 0, a 0.5 s fade back to 1, and repeat.
		MyTween tween = MyTween.Add(label.gameObject, 0.5f, 0, MyTween.Loop.ONCE );
		tween.FadeUIWidget( 1, null );
		tween.OnFinish += () => {
			FontFadeOut( label );
		};
	}

	/**
	 * @brief フォントフェードアウト
	 */
	private void FontFadeOut( NGUILabel label ){
		MyTween tween = MyTween.Add(label.gameObject, 1f, 2, MyTween.Loop.ONCE );
		tween.FadeUIWidget( 0, null );
		tween.OnFinish += () => {
			FontFadeIn( label );
		};
	}

	/**
	 * @brief 位置初期化
	 */
	public void InitPos()
	{
		// Puts the row at its on-screen resting slot for the current index.
		transform.localPosition = new Vector3( 0, BASE_POS_Y-OFFSET_POS_Y*index, 0 );
	}

	/**
	 * @brief 情報設定
	 */
	public void SetDate( UserMessageData.Data data ){
		this.data = data;
		// Makes the row and its labels visible at once, without the slide.
		gameObject.SetActive(true);
		SetTextActive(true);
		dicText[TextIndex.SENDER].setText( "運営より" );
		dicText[TextIndex.TITLE].setText( data.title );
		dicText[TextIndex.DATE].setText( data.time );

		// A receipt value of 0 gets the state text and starts the blinking loop on that label.
		if( data.receipt == 0 )
		{
			dicText[TextIndex.STATE].setText( "未受領" );
			FontFadeOut( dicText[TextIndex.STATE] );
		}
		else
		{
			dicText[TextIndex.STATE].setText( "" );
			
			// Otherwise any MyTween on the state label is cleared and its alpha reset to 1, so the
			// label is shown at full opacity.
			MyTween mon = dicText[TextIndex.STATE].gameObject.GetComponent<MyTween>();
			if(mon != null)
			{
				mon.Clear();
			}
			
			dicText[TextIndex.STATE].setAlpha(1);
			
		}

		// Only protect == 1 shows the protect text; every other value leaves it empty.
		dicText[TextIndex.PROTECT].setText( data.protect == 1 ? "保護" : "" );




	}

	/**
	 * @brief 閉じた状態にする
	 */
	public void SetNoneData(){
		gameObject.SetActive( false );
		SetTextActive( false );
	}

	/**
	 * @brief 開く
	 */
	public void Open()
	{
		// Rows hidden by Init or SetNoneData ignore Open.
		if(gameObject.activeSelf){
			SetState(State.OPEN);
		}
	}


	/**
	 * @brief 閉じる
	 */
	public void Close(){
		SetState(State.CLOSE);
	}


	/**
	情報枠生成
	*/
	public static InfomationContainer CreateObject( GameObject parent, EventListner listner, int index )
	{
		string path = "Prefabs/SceneInfomation/InfomationContainer";
		// The prefab's local position, rotation and scale are saved before reparenting and
		// restored after it, so the parent's transform does not change them.
		GameObject prefab = (GameObject)GameObject.Instantiate( Resources.Load(path), new Vector3(0,0,-1), parent.transform.localRotation );
		Vector3 pos = prefab.transform.localPosition;
		Quaternion rot = prefab.transform.localRotation;
		Vector3 scale = prefab.transform.localScale;
		prefab.transform.parent = parent.transform;
		prefab.transform.localPosition = pos;
		prefab.transform.localRotation = rot;
		prefab.transform.localScale = scale;

		InfomationContainer obj = prefab.GetComponent<InfomationContainer>();
		
		obj.Init(listner,index);
		
		return obj;
	}		
	
	
	/**
	 * @brief イベント
	 */
	private void OnEventSelect( GameObject go )
	{
		// The sound plays only when a sound manager exists, and the listener is notified only when
		// one was given.
		if(GlobalData.Get ().soundManager != null){
			GlobalData.Get ().soundManager.playSe(SoundManager.SE_DECISION_SHORT,0f,0f,1.0f);
		}
		
		if(listner != null){
			listner.OnEventSelectInfomation(index);
		}
	}
}
