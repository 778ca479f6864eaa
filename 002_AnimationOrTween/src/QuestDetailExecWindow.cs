/*
 * Drives a quest-chapter detail panel that slides in from the right, shows the chapter's title,
 * text, up to three unlock conditions and two rewards, and reports Exec or Back choices to a
 * listener. Init must run first: it finds the child objects, wires click handlers and builds the
 * labels that SetData later fills. Open and Close only start transitions; Update advances OPEN to
 * WAIT and CLOSE to NONE once each 0.3-second slide has elapsed. Clicks act only in WAIT, and
 * tapping a weapon or item reward hides the panel, opens that reward's detail window and reopens
 * the panel when it finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestDetailExecWindow : MonoBehaviour
{
	/// <summary>
	/// Callbacks raised after a button click has already started the closing slide.
	/// </summary>
	public interface EventListner
	{
		void OnEventQuestDetailExec();
		void OnEventQuestDetailBack();
	}

	/// <summary>
	/// NONE is idle (off screen at OUT_POS but still active), OPEN and CLOSE last while a slide
	/// tween runs, and WAIT is the only state that accepts clicks.
	/// </summary>
	private enum State
	{
		NONE,
		OPEN,
		WAIT,
		CLOSE,
	}

	private enum TextIndex
	{
		TITLE,
		DETAIL,
		UNLOCK,
		UNLOCK_MESSAGE_1,
		UNLOCK_MESSAGE_2,
		UNLOCK_MESSAGE_3,
		REWARD,
		REWARD_NUM_1,
		REWARD_NUM_2,
	}

	/// <summary>
	/// OUT_POS is 700 units right of the resting position IN_POS, so the panel starts and ends its
	/// slide at x = 700 and rests at x = 0.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.right * 700;
	private static readonly Vector3 IN_POS = Vector3.zero;
	private static readonly Vector2 ICON_SIZE = Vector2.one * 50;

	private GameObject buttonExec = null;
	private GameObject buttonBack = null;
	private GameObject labels = null;

	private State state;
	private EventListner listner;
	private WaitTimeObject waitTime;
	private List<UI2DSprite> checkSpList		= new List<UI2DSprite>();
	private List<UI2DSprite> rewardIconSpList = new List<UI2DSprite>();
	private List<UI2DSprite> rewardIconFrameSpList = new List<UI2DSprite>();
	private QuestSubMasterData.ChapterData chapterData;
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();
	/// <summary>
	/// True only when every shown unlock condition is cleared; it gates the Exec button's collider
	/// and colour.
	/// </summary>
	private bool execFlg;

	/// <summary>
	/// Every child is looked up by name, so a missing child raises an exception here. The reward
	/// sprites get a box collider sized 50 x 50 so they can receive clicks.
	/// </summary>
	public void Init( EventListner listner )
	{
		this.listner = listner;
		Transform trans = transform;

		// object
		this.buttonExec = trans.FindChild( "ButtonExec" ).gameObject;
		this.buttonBack = trans.FindChild( "ButtonBack" ).gameObject;
		this.labels = trans.FindChild( "Labels" ).gameObject;

		// sp
		trans = this.transform.FindChild( "SpObjects" );
		this.checkSpList.Clear();
		for( int i = 0; i < 3; ++i )
		{
			UI2DSprite sp = trans.FindChild( "CheckSp" + ( i+1 ) ).gameObject.GetComponent<UI2DSprite>();
			this.checkSpList.Add( sp );
			sp.gameObject.SetActive( false );
		}
		this.rewardIconSpList.Clear();
		this.rewardIconFrameSpList.Clear();
		for( int i = 0; i < 2; ++i )
		{
			UI2DSprite sp;
			sp = trans.FindChild( "RewardSp" + ( i+1 ) ).gameObject.GetComponent<UI2DSprite>();
			sp.gameObject.AddComponent<BoxCollider>().size = ICON_SIZE;
			this.rewardIconSpList.Add( sp );
			sp = trans.FindChild( "RewardFrameSp" + ( i+1 ) ).gameObject.GetComponent<UI2DSprite>();
			this.rewardIconFrameSpList.Add( sp );
		}

		// push event
		UIEventListener.Get( this.buttonExec ).onClick = this.OnEventExec;
		UIEventListener.Get( this.buttonBack ).onClick = this.OnEventBack;
		UIEventListener.Get( this.rewardIconSpList[0].gameObject ).onClick = this.OnEventRewardIcon1;
		UIEventListener.Get( this.rewardIconSpList[1].gameObject ).onClick = this.OnEventRewardIcon2;

		// create text
		this.CreateText();

		// 画面外へ配置しておく
		transform.localPosition = OUT_POS;

		// The panel is parked off screen in NONE; Open is the only way out of this state.
		this.state = State.NONE;
	}

	/// <summary>
	/// Only OPEN and CLOSE are timed; WAIT stays until Close is called.
	/// </summary>
	private void Update()
	{
		switch( this.state )
		{
		case State.OPEN:
			if( this.waitTime.checkWaitTime() ) SetState( State.WAIT );
			break;
		case State.WAIT:
			break;
		case State.CLOSE:
			if( this.waitTime.checkWaitTime() ) SetState( State.NONE );
			break;
		}
	}

	/// <summary>
	/// Order matters: FinishState reads the old state before it is replaced, then StartState acts
	/// on the new one.
	/// </summary>
	private void SetState( State nextState )
	{
		this.FinishState( nextState );
		this.state = nextState;
		this.StartState();
	}
	
	private void FinishState( State nextState )
	{
		switch( this.state )
		{
		// Colliders are turned back on only once the slide-in has finished, so clicks during the
		// tween are ignored.
		case State.OPEN:
			SetRewardIconEventEnable( true );
			SetButtonEventEnable( true );
			break;
		case State.WAIT:
			break;
		case State.CLOSE:
			break;
		}
	}

	private void StartState()
	{
		switch( this.state )
		{
		case State.OPEN:
			this.gameObject.SetActive( true );
			transform.localPosition = OUT_POS;
			MyTween.Add( this.gameObject, 0.3f, 0.0f ).Move( IN_POS );
			this.waitTime = WaitTimeObject.startTime( 0.3f );
			break;
		case State.WAIT:
			break;
		// Colliders go off before the slide-out starts, so a second click cannot reach the
		// listener again.
		case State.CLOSE:
			SetRewardIconEventEnable( false );
			SetButtonEventEnable( false );
			MyTween.Add( this.gameObject, 0.3f, 0.0f ).Move( OUT_POS, MyTween.EaseBackIn );
			this.waitTime = WaitTimeObject.startTime( 0.3f );
			break;
		}
	}

	/// <summary>
	/// Clear comes first because Dictionary.Add throws on a key that already exists if this runs
	/// again.
	/// </summary>
	private void CreateText()
	{
		this.dicText.Clear();

		NGUILabel text;
		text = NGUILabel.CreateObject( this.labels, "",	0, 316, 5 );
		text.setFontSize( 32 );
		text.setFontColor( Color.white );
		text.setEffectOutline( Color.black );
		text.setWidth( 280 ); text.setHeight( 36 );
		text.setDepth( 110 );
		this.dicText.Add( TextIndex.TITLE, text );
		text = NGUILabel.CreateObject( this.labels, "",		-250, 288, 0 );
		text.setFontSize( 24 );
		text.setFontColor( Color.white );
		text.setEffectOutline( Color.black );
		text.setWidth( 500 ); text.setHeight( 350 );
		text.setDepth( 110 );
		this.dicText.Add( TextIndex.DETAIL, text );
		text = NGUILabel.CreateObject( this.labels, "クエスト開放条件",	0, -84, 5 );
		text.setFontSize( 26 );
		text.setFontColor( Color.white );
		text.setEffectOutline( Color.black );
		text.setWidth( 500 ); text.setHeight( 350 );
		text.setDepth( 110 );
		this.dicText.Add( TextIndex.UNLOCK, text );
		text = NGUILabel.CreateObject( this.labels, "",		-200, -120, 3 );
		text.setFontSize( 20 );
		text.setFontColor( Color.white );
		text.setEffectOutline( Color.black );
		text.setWidth( 400 ); text.setHeight( 30 );
		text.setDepth( 110 );
		this.dicText.Add( TextIndex.UNLOCK_MESSAGE_1, text );
		text = NGUILabel.CreateObject( this.labels, "",		-200, -150, 3 );
		text.setFontSize( 20 );
		text.setFontColor( Color.white );
		text.setEffectOutline( Color.black );
		text.setWidth( 400 ); text.setHeight( 30 );
		text.setDepth( 110 );
		this.dicText.Add( TextIndex.UNLOCK_MESSAGE_2, text );
		text = NGUILabel.CreateObject( this.labels, "",		-200, -180, 3 );
		text.setFontSize( 20 );
		text.setFontColor( Color.white );
		text.setEffectOutline( Color.black );
		text.setWidth( 400 ); text.setHeight( 30 );
		text.setDepth( 110 );
		this.dicText.Add( TextIndex.UNLOCK_MESSAGE_3, text );
		text = NGUILabel.CreateObject( this.labels, "クエストクリア報酬",	0, -234, 5 );
		text.setFontSize( 26 );
		text.setFontColor( Color.white );
		text.setEffectOutline( Color.black );
		text.setWidth( 400 ); text.setHeight( 30 );
		text.setDepth( 110 );
		this.dicText.Add( TextIndex.REWARD, text );
		text = NGUILabel.CreateObject( this.labels, "",		-35, -318, 7 );
		text.setFontSize( 20 );
		text.setFontColor( Color.white );
		text.setEffectOutline( Color.black );
		text.setWidth( 50 ); text.setHeight( 23 );
		// Reward count labels use depth 200, above the depth-110 labels.
		text.setDepth( 200 );
		this.dicText.Add( TextIndex.REWARD_NUM_1, text );
		text = NGUILabel.CreateObject( this.labels, "",		85, -318, 7 );
		text.setFontSize( 20 );
		text.setFontColor( Color.white );
		text.setEffectOutline( Color.black );
		text.setWidth( 50 ); text.setHeight( 23 );
		text.setDepth( 200 );
		this.dicText.Add( TextIndex.REWARD_NUM_2, text );
	}

	private void SetButtonEventEnable( bool enable )
	{
		// Exec stays disabled while enable is true unless execFlg is also set.
		this.buttonExec.collider.enabled = enable && this.execFlg;
		this.buttonBack.collider.enabled = enable;
	}

	private void SetRewardIconEventEnable( bool enable )
	{
		foreach( UI2DSprite sp in this.rewardIconSpList )
		{
			sp.gameObject.collider.enabled = enable;
		}
	}

	/// <summary>
	/// Only types 1 and 2 open a detail window; any other type does nothing. The 0.3-second wait
	/// matches the close tween. Close acts only in WAIT, so the panel is hidden only if the tap
	/// came while it was resting.
	/// </summary>
	private IEnumerator OpenRewardItemDetailWindow( int type, int id )
	{
		switch( type )
		{
		case 1:	// 武器
			Close();
			yield return new WaitForSeconds( 0.3f );
			{
				WeaponDetailWindow obj = WeaponDetailWindow.CreateObject( true, false );
				obj.SetData( id, -1 );
				obj.SetStart();
				obj.SetNoneFadeView();
				// Reopens the panel when the detail window finishes; Open does nothing unless the
				// state is NONE by then.
				obj.onFinish += delegate(){
					Open();
				};
			}
			break;
		case 2:	// アイテム
			Close();
			yield return new WaitForSeconds( 0.3f );
			{
				ItemDetailWindow obj = ItemDetailWindow.CreateObject( true, false );
				obj.SetData( id, -1 );
				obj.SetStart();
				obj.SetNoneFadeView();
				obj.onFinish += delegate(){
					Open();
				};
			}
			break;
		}
	}

	public void SetData( QuestSubMasterData.ChapterData chapterData )
	{
		this.chapterData = chapterData;

		// title
		this.dicText[TextIndex.TITLE].setText( chapterData.title );
		// detail
		this.dicText[TextIndex.DETAIL].setText( chapterData.detail );

		// クエスト開放条件
		this.execFlg = true;
		// Only the first three entries are shown and counted. Example: entries cleared, uncleared
		// give execFlg false, a white line with a check, a red line without one, and a blank third
		// line.
		List<QuestUnlockMasterData.UnlockInfo> list = QuestUnlockMasterData.Get.GetUnlockMessage( QuestUnlockMasterData.QuestType.SUB_CHAPTER, chapterData.id, false );
		for( int i = 0; i < 3; ++i )
		{
			// Relies on UNLOCK_MESSAGE_1 to _3 being consecutive enum members, so i = 0..2 selects
			// each in turn.
			TextIndex textIdx = (TextIndex)( TextIndex.UNLOCK_MESSAGE_1 + i );
			if( i < list.Count )
			{
				this.dicText[textIdx].setText( list[i].unlockMessage );
				this.dicText[textIdx].setFontColor( list[i].unlockClearFlg ? Color.white : DefineData.FONT_RED );
				this.checkSpList[i].gameObject.SetActive( list[i].unlockClearFlg );
				this.execFlg = list[i].unlockClearFlg && this.execFlg;
			}
			else
			{
				this.dicText[textIdx].setText( string.Empty );
				this.checkSpList[i].gameObject.SetActive( false );
			}
		}
		// With no conditions, a fixed placeholder text goes on the first line and execFlg stays
		// true.
		if( list.Count == 0 ) this.dicText[TextIndex.UNLOCK_MESSAGE_1].setText( "なし" );

		// クエストクリア報酬
		this.SetRewardIcon( chapterData.rewardType1, chapterData.rewardId1, this.rewardIconSpList[0], this.rewardIconFrameSpList[0] );
		this.SetRewardIcon( chapterData.rewardType2, chapterData.rewardId2, this.rewardIconSpList[1], this.rewardIconFrameSpList[1] );
		// numText
		this.dicText[TextIndex.REWARD_NUM_1].setText( chapterData.rewardNum1 > 1 ? "×" + chapterData.rewardNum1 : string.Empty );
		this.dicText[TextIndex.REWARD_NUM_2].setText( chapterData.rewardNum2 > 1 ? "×" + chapterData.rewardNum2 : string.Empty );

		UI2DSprite execSp = this.buttonExec.GetComponent<UI2DSprite>();
		execSp.color = this.execFlg ? Color.white : Color.gray;
		// This can only turn the collider off. If execFlg becomes true, the collider is re-enabled
		// by SetButtonEventEnable when the next slide-in ends.
		this.buttonExec.collider.enabled = this.buttonExec.collider.enabled && this.execFlg;
	}

	/// <summary>
	/// Types 1 and 2 take icon and rarity frame from master data. Types 3 to 5 load a fixed icon
	/// from Resources with no frame. Any other type clears both sprites.
	/// </summary>
	private void SetRewardIcon( int type, int id, UI2DSprite iconSp, UI2DSprite iconFrameSp )
	{
		if( type == 2 )
		{
			ItemMasterData.Data data = ItemMasterData.Get( id );
			iconSp.sprite2D = ItemMasterData.GetIconSprite( data.imageId );
			iconFrameSp.sprite2D = ItemMasterData.GetIconFrameSprite( data.rare );
		}
		else if( type == 1 )
		{
			WeaponMasterData.Data data = WeaponMasterData.Get( id );
			iconSp.sprite2D = WeaponMasterData.GetIconSprite( data.weaponType, data.imageId );
			iconFrameSp.sprite2D = WeaponMasterData.GetIconFrameSprite( data.rare );
		}
		else if( type == 3 )
		{
			// コイン
			iconSp.sprite2D = Resources.Load<Sprite>( "Sprites/ItemIcon/coin_icon" );
			iconFrameSp.sprite2D = null;
		}
		else if( type == 4 )
		{
			// ゴールド
			iconSp.sprite2D = Resources.Load<Sprite>( "Sprites/ItemIcon/gold_icon" );
			iconFrameSp.sprite2D = null;
		}
		else if( type == 5 )
		{
			// 経験値
			iconSp.sprite2D = Resources.Load<Sprite>( "Sprites/ItemIcon/EXP_icon" );
			iconFrameSp.sprite2D = null;
		}
		else
		{
			iconSp.sprite2D = null;
			iconFrameSp.sprite2D = null;
		}
	}

	public void Open()
	{
		// Ignored while a transition is running or the panel is already shown.
		if( this.state == State.NONE )
		{
			this.gameObject.SetActive( true );
			SetState( State.OPEN );
		}
	}

	public void Close()
	{
		if( this.state == State.WAIT )
		{
			SetState( State.CLOSE );
		}
	}

	private void OnEventExec( GameObject go )
	{
		// Close is called before notifying the listener, so the slide-out is already running when
		// the callback fires.
		if( this.state == State.WAIT )
		{
			this.Close();
			if( this.listner != null ) this.listner.OnEventQuestDetailExec();
		}
	}

	private void OnEventBack( GameObject go )
	{
		if( this.state == State.WAIT )
		{
			this.Close();
			if( this.listner != null ) this.listner.OnEventQuestDetailBack();
		}
	}

	/// <summary>
	/// Reads the reward fields from the ChapterData given to the last SetData call.
	/// </summary>
	private void OnEventRewardIcon1( GameObject go )
	{
		StartCoroutine( this.OpenRewardItemDetailWindow( this.chapterData.rewardType1, this.chapterData.rewardId1 ) );
	}
	
	private void OnEventRewardIcon2( GameObject go )
	{
		StartCoroutine( this.OpenRewardItemDetailWindow( this.chapterData.rewardType2, this.chapterData.rewardId2 ) );
	}
}
