/*
 * Runs a quest detail popup as a four-state machine: NON (closed), OPEN (intro panel shown), WAIT
 * (content shown) and CLOSE (outro panel shown). Open stores the chapter data and enters OPEN,
 * which shows the "start" child and starts a 0.4 s timer. Update then moves to WAIT, and leaving
 * OPEN swaps in the "wait" panel and builds labels and reward icons from that data. Close removes
 * the labels, shows "end" for 0.2 s, and then returns to NON, which isFinished reports. Start must
 * have run before Open, because the state handlers use the children it looks up.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestDetailWindow : MonoBehaviour
{
	/// <summary>
	/// Callback for the owner of this window. Its single method fires when the receive button is
	/// released, through OnButtonReceive.
	/// </summary>
	public interface EventListner
	{
		void OnEventDetailReceiveButton();
	}

	/// <summary>
	/// The longer side of each reward icon and frame sprite is scaled to this size. For example, a
	/// 100x80 sprite gets a scale of 50/100 = 0.5.
	/// </summary>
	private const float ICON_SIZE = 50.0f;
	private static readonly Vector2 BUTTON_SIZE = new Vector2( 200, 80 );

	public SpriteRenderer buttonSp;
	/// <summary>
	/// Optional object that is shown while a reward's weapon or item detail window is open, and
	/// hidden again by that window's onFinish callback.
	/// </summary>
	public GameObject touchArea;

	/// <summary>
	/// NON means closed and idle. isFinished checks for this value.
	/// </summary>
	private State state = State.NON;

	private GameObject start;
	private GameObject wait;
	private GameObject end;

	private List<SpriteRenderer> checkSpList = new List<SpriteRenderer>();
	private SpriteRenderer rewardIcon1;
	private SpriteRenderer rewardIcon2;
	private SpriteRenderer rewardIconFrame1;
	private SpriteRenderer rewardIconFrame2;

	private List<NGUILabel> textList = new List<NGUILabel>();

	private WaitTimeObject waitTime;

	private QuestSubMasterData.ChapterData chapterData;

	private EventListner listner;

	private WeaponDetailWindow weaponDetailWindow;
	private ItemDetailWindow itemDetailWindow;

	/// <summary>
	/// Looks up child objects by fixed names. FindChild returns null for a missing name, so the
	/// .gameObject access that follows throws if the hierarchy is renamed.
	/// </summary>
	private void Start()
	{
		Transform tr = transform;

		start = tr.FindChild( "start" ).gameObject;
		wait = tr.FindChild( "wait" ).gameObject;
		end = tr.FindChild( "end" ).gameObject;

		tr = wait.transform.FindChild( "Bar qest detail wait" ).FindChild( "1 Quest_0" );
		checkSpList.Clear();
		checkSpList.Add( tr.FindChild( "0 Chack mark" ).gameObject.GetComponent<SpriteRenderer>() );
		checkSpList.Add( tr.FindChild( "1 Chack mark" ).gameObject.GetComponent<SpriteRenderer>() );
		checkSpList.Add( tr.FindChild( "2 Chack mark" ).gameObject.GetComponent<SpriteRenderer>() );

		tr = wait.transform.FindChild( "Bar qest detail wait" ).FindChild( "2 Quest_1" );
		rewardIcon1 = tr.FindChild( "IconSp1" ).gameObject.GetComponent<SpriteRenderer>();
		rewardIconFrame1 = tr.FindChild( "IconFrameSp1" ).gameObject.GetComponent<SpriteRenderer>();
		rewardIcon2 = tr.FindChild( "IconSp2" ).gameObject.GetComponent<SpriteRenderer>();
		rewardIconFrame2 = tr.FindChild( "IconFrameSp2" ).gameObject.GetComponent<SpriteRenderer>();

		buttonSp.gameObject.AddComponent<BoxCollider2D>().size = BUTTON_SIZE;
		MyEventListener.Get( buttonSp.gameObject ).onUp = OnButtonReceive;
		// These colliders are added without a size. SetRewardSprite sizes them later for each
		// sprite so the tap area stays constant.
		rewardIcon1.gameObject.AddComponent<BoxCollider2D>();
		rewardIcon2.gameObject.AddComponent<BoxCollider2D>();
		MyEventListener.Get( rewardIcon1.gameObject ).onUp = OnButtonRewardIcon1;
		MyEventListener.Get( rewardIcon2.gameObject ).onUp = OnButtonRewardIcon2;
		state = State.NON;
	}

	/// <summary>
	/// Drives the timed transitions. OPEN advances to WAIT once the 0.4 s timer expires, and CLOSE
	/// advances to NON after 0.2 s. WAIT does nothing here and lasts until Close is called.
	/// </summary>
	private void Update()
	{
		if( state == State.OPEN )
		{
			if( waitTime.checkWaitTime() == true )
			{
				SetState( State.WAIT );
			}
		}
		else if( state == State.WAIT )
		{

		}
		else if( state == State.CLOSE )
		{
			if( waitTime.checkWaitTime() == true )
			{
				SetState( State.NON );
			}
		}
	}

	/// <summary>
	/// The listener may stay null, in which case a tap on the receive button is ignored.
	/// </summary>
	public void Init( EventListner listner )
	{
		this.listner = listner;
	}

	/// <summary>
	/// Labels are created under the shared UI panel rather than under this window, so they must be
	/// destroyed explicitly. Clearing the list stops the next CreateText from stacking on old
	/// labels.
	/// </summary>
	private void DestroyText()
	{
		if( textList.Count > 0 )
		{
			for( int i=0; i<textList.Count; i++ )
			{
				Object.Destroy( textList[i].gameObject );
			}
			textList.Clear();
		}
	}

	/// <summary>
	/// FinishState runs while state still holds the old value, so it tears down the phase being
	/// left. StartState then sets up the new one.
	/// </summary>
	private void SetState( State nextState )
	{
		FinishState( nextState );
		state = nextState;
		StartState();
	}

	/// <summary>
	/// Leaving OPEN is where the content is built. Because of this, text and icons appear only
	/// after the intro panel's 0.4 s has passed.
	/// </summary>
	private void FinishState( State nextState )
	{
		if( state == State.OPEN )
		{
			start.gameObject.SetActive( false );
			wait.gameObject.SetActive( true );

			CreateText();

			SetRewardSprite( rewardIcon1, rewardIconFrame1, chapterData.rewardType1, chapterData.rewardId1, chapterData.rewardNum1 );
			SetRewardSprite( rewardIcon2, rewardIconFrame2, chapterData.rewardType2, chapterData.rewardId2, chapterData.rewardNum2 );
		}
		else if( state == State.WAIT )
		{

		}
		else if( state == State.CLOSE )
		{
			end.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// On OPEN, the wait panel is hidden in case a previous open left it active. On CLOSE, the wait
	/// panel is hidden and the labels are removed before the end panel appears.
	/// </summary>
	private void StartState()
	{
		if( state == State.OPEN )
		{
			if( wait.gameObject.activeSelf == true )
			{
				wait.gameObject.SetActive( false );
			}

			start.gameObject.SetActive( true );
			waitTime = WaitTimeObject.startTime( 0.4f );
		}
		else if( state == State.WAIT )
		{

		}
		else if( state == State.CLOSE )
		{
			if( wait.gameObject.activeSelf == true )
			{
				wait.gameObject.SetActive( false );
			}

			DestroyText();

			end.gameObject.SetActive( true );
			waitTime = WaitTimeObject.startTime( 0.2f );
		}
	}

	/// <summary>
	/// Rebuilds every label at fixed panel coordinates. The flag stays true only if every unlock
	/// condition is cleared, and it decides at the end whether the receive button can be pressed.
	/// </summary>
	private void CreateText()
	{
		DestroyText();

		string s = string.Empty;
		NGUILabel label;

		bool flag = true;

		// 詳細
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, chapterData.detail, -290, -100 );
		SetLabelParam( label, 20 );
		label.setWidth( 580 );
		label.setHeight( 130 );
		textList.Add( label );
		// 受注条件
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "クエスト受注条件", -230, -256 );
		SetLabelParam( label, 18 );
		textList.Add( label );

		List<QuestUnlockMasterData.UnlockInfo> unlockList = QuestUnlockMasterData.Get.GetUnlockMessage( QuestUnlockMasterData.QuestType.SUB_CHAPTER, chapterData.id );
		// With no unlock conditions, a single placeholder label is shown and the flag remains
		// true.
		if( unlockList.Count == 0 )
		{
			s = "なし";
			label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, s, -200, -282 );
			SetLabelParam( label, 18 );
			textList.Add( label );
		}
		else
		{
			// Each condition is placed 23 units below the previous one; for example, i=2 lands at
			// y = -282 - 46 = -328. An uncleared condition is drawn with font color 5 and clears
			// the flag.
			for( int i=0; i<unlockList.Count; i++ )
			{
				QuestUnlockMasterData.UnlockInfo info = unlockList[i];
				s = info.unlockMessage;
				label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, s, -200, -282.0f - ( 23 * i ) );

				if( info.unlockClearFlg == true )
				{
					SetLabelParam( label, 18 );
				}
				else
				{
					SetLabelParam( label, 18, 5, Color.black );
					flag = false;
				}

				textList.Add( label );
			}
		}

		// タイトル
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, chapterData.title, 0, -50, 2 );
		SetLabelParam( label, 24 );
		textList.Add( label );

		// 報酬
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "クリア報酬", -220, -364 );
		SetLabelParam( label, 16 );
		textList.Add( label );

		// The receive button's collider is enabled, and its sprite drawn white, only when all
		// conditions are cleared. Otherwise the button is grayed out and cannot be tapped.
		BoxCollider2D col = buttonSp.GetComponent<BoxCollider2D>();
		col.enabled = flag;
		buttonSp.color = ( flag == true ) ? Color.white : Color.gray;
	}

	/// <summary>
	/// Type 1 (weapon) and type 2 (item) get an icon and a rarity frame, and types 3 and 5 load a
	/// fixed icon with no frame. Any other type leaves both sprites null while their objects stay
	/// active.
	/// </summary>
	private void SetRewardSprite( SpriteRenderer iconSpRender, SpriteRenderer frameSpRender, int type, int id, int num )
	{
		iconSpRender.gameObject.SetActive( true );
		frameSpRender.gameObject.SetActive( true );

		Sprite iconSprite = null;
		Sprite iconFrameSprite = null;

		switch( type )
		{
		case 1:
			{
				var data = WeaponMasterData.Get( id );
				iconSprite = WeaponMasterData.GetIconSprite( data.weaponType, data.imageId );
				iconFrameSprite = WeaponMasterData.GetIconFrameSprite( data.rare );
			}
			break;
		case 2:
			{
				var data = ItemMasterData.Get( id );
				iconSprite = ItemMasterData.GetIconSprite( data.imageId );
				iconFrameSprite = ItemMasterData.GetIconFrameSprite( data.rare );
			}
			break;
		case 3: iconSprite = Resources.Load<Sprite>( "Sprites/ItemIcon/coin_icon" ); break;
		case 5: iconSprite = Resources.Load<Sprite>( "Sprites/ItemIcon/EXP_icon" ); break;
		}

		iconSpRender.sprite = iconSprite;
		frameSpRender.sprite = iconFrameSprite;

		if( iconSprite != null )
		{
			// Worked example: a 64x48 sprite gives size 64 and scale 0.78125. The collider's local
			// size is then 60/0.78125 = 76.8, which the transform scales back to a 60x60 tap area
			// whatever the sprite's pixel size.
			float size = ( iconSprite.rect.height > iconSprite.rect.width ) ? iconSprite.rect.height : iconSprite.rect.width;
			float scale = ICON_SIZE / size;
			iconSpRender.transform.localScale = Vector3.one * scale;

			BoxCollider2D col = iconSpRender.GetComponent<BoxCollider2D>();
			col.size = new Vector2( 60, 60 ) / scale;

			// A count label is shown only for more than one reward. It sits 25 units right of and
			// 12 units below the icon's world position, and goes into textList so Close removes
			// it.
			if( num > 1 )
			{
				var pos = iconSpRender.transform.position;
				NGUILabel label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "x" + num, pos.x + 25, pos.y - 12, 1 );
				SetLabelParam( label, 18 );
				textList.Add( label );
				label.setFontSize( 16 );
				label.setHeight( 16 );
				label.setWidth( 50 );
				label.setFontColor( 1 );
				label.setEffectOutline( Color.black );
			}
		}
		if( iconFrameSprite != null )
		{
			float size = ( iconFrameSprite.rect.height > iconFrameSprite.rect.width ) ? iconFrameSprite.rect.height : iconFrameSprite.rect.width;
			float scale = ICON_SIZE / size;
			frameSpRender.transform.localScale = Vector3.one * scale;
		}
	}

	/// <summary>
	/// Only types 1 and 2 open a detail window; other reward types ignore the tap. Each window is
	/// created on the first tap and reused after that, and touchArea stays visible until the window
	/// finishes.
	/// </summary>
	private void OpenRewardItemDetailWindow( int type, int id )
	{
		switch( type ){
		case 1:
			{
				if( touchArea != null )
				{
					touchArea.SetActive( true );
				}

				if( weaponDetailWindow == null )
				{
					weaponDetailWindow = WeaponDetailWindow.CreateObject( false, false );
				}

				weaponDetailWindow.SetData( id, -1 );
				weaponDetailWindow.SetStart();
				weaponDetailWindow.onFinish += () =>
				{
					if( touchArea != null )
					{
						touchArea.SetActive( false );
					}
				};
			}
			break;
		case 2:
			{
				if( touchArea != null )
				{
					touchArea.SetActive( true );
				}

				if( itemDetailWindow == null )
				{
					itemDetailWindow = ItemDetailWindow.CreateObject( false, false );
				}

				itemDetailWindow.SetData( id, -1 );
				itemDetailWindow.SetStart();
				itemDetailWindow.onFinish += () =>
				{
					if( touchArea != null )
					{
						touchArea.SetActive( false );
					}
				};
			}
			break;
		}
	}

	/// <summary>
	/// The data is stored before the state change because the OPEN→WAIT transition reads it later
	/// to build the content.
	/// </summary>
	public void Open( QuestSubMasterData.ChapterData chapterData )
	{
		this.chapterData = chapterData;
		SetState( State.OPEN );
	}

	public void Close()
	{
		SetState( State.CLOSE );
	}

	/// <summary>
	/// True before the first Open and again once the close timer has run out.
	/// </summary>
	public bool isFinished()
	{
		return state == State.NON;
	}

	/// <summary>
	/// Default style: font color 1 with a black outline.
	/// </summary>
	private void SetLabelParam( NGUILabel label, int size )
	{
		SetLabelParam( label, size, 1, Color.black );
	}
	private void SetLabelParam( NGUILabel label, int size, int fontCol, Color outLineCol )
	{
		label.setFontSize( size );
		label.setFontColor( fontCol );
		label.setEffectOutline( outLineCol );
	}

	private void OnButtonReceive( GameObject _go )
	{
		if( listner != null )
		{
			listner.OnEventDetailReceiveButton();
		}
	}

	/// <summary>
	/// The reward type and id are read from the current chapter data at tap time.
	/// </summary>
	private void OnButtonRewardIcon1( GameObject go )
	{
		OpenRewardItemDetailWindow( chapterData.rewardType1, chapterData.rewardId1 );
	}
	private void OnButtonRewardIcon2( GameObject go )
	{
		OpenRewardItemDetailWindow( chapterData.rewardType2, chapterData.rewardId2 );
	}

	private enum State
	{
		NON,
		OPEN,
		WAIT,
		CLOSE,
	}
}
