/*
 * Draws one row of a sub-chapter quest list and animates it. Init binds the row to a listener and
 * an index, and the index fixes the row's vertical slot and its animation delays.
 * SetQuestSubChapterData fills the row with labels and reward icons, or hides it when given null.
 * The labels are created under a shared UI panel rather than under the row, so textList is used to
 * hide them during slides and to destroy them. The clear effect runs as a coroutine that steps
 * clearAnimeState through IN and WAIT; a caller then starts ClearAnimeEnd, which returns it to
 * NONE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestInfoListContainer : MonoBehaviour
{
	public interface EventListner
	{
		void OnEventDetailButton( QuestSubMasterData.ChapterData chapterData );
		void OnEventReceiveButton( QuestSubMasterData.ChapterData chapterData );
	}

	/// <summary>
	/// IN while the clear effect plays, WAIT once it has finished until ClearAnimeEnd runs, and
	/// NONE before and after.
	/// </summary>
	public enum ClearAnimeState
	{
		NONE,
		IN,
		WAIT,
		OUT,
	}

	private const float ICON_SIZE = 50.0f;
	/// <summary>
	/// Vertical spacing between rows. For example, the row at index 2 sits at y = -206.
	/// </summary>
	private const float OFFSET_POS_Y = -103f;
	private static readonly Vector2 WINDOW_SIZE = new Vector2( 640, 100 );

	/// <summary>
	/// Set only by SetClearAnimetion, ClearAnimetion and ClearAnimeEnd, so callers can poll it to
	/// know when each phase is done.
	/// </summary>
	public ClearAnimeState clearAnimeState { get; protected set; }

	public GameObject touchArea;

	private GameObject okWindow;
	private GameObject ngWindow;
	private GameObject eventWindow;
	private GameObject buttonLock;

	private SpriteRenderer rewardIcon1;
	private SpriteRenderer rewardIcon2;
	private SpriteRenderer rewardIconFrame1;
	private SpriteRenderer rewardIconFrame2;

	private WeaponDetailWindow weaponDetailWindow;
	private ItemDetailWindow itemDetailWindow;

	private EventListner listner;

	private List<NGUILabel> textList = new List<NGUILabel>();

	private QuestSubMasterData.ChapterData chapterData;
	private int index;

	/// <summary>
	/// Must be called before any other method, because the rest of the class uses the children
	/// looked up here. Both the OK and NG windows send taps to OnButtonDetail.
	/// </summary>
	public void Init( EventListner listner, int index )
	{
		this.listner = listner;

		okWindow = transform.FindChild( "OkWindow" ).gameObject;
		ngWindow = transform.FindChild( "NgWindow" ).gameObject;
		eventWindow = transform.FindChild( "EventWindow" ).gameObject;
		buttonLock = transform.FindChild( "ButtonLock" ).gameObject;

		rewardIcon1 = transform.FindChild( "RewardIcon1" ).gameObject.GetComponent<SpriteRenderer>();
		rewardIconFrame1 = transform.FindChild( "RewardIconFrame1" ).gameObject.GetComponent<SpriteRenderer>();
		rewardIcon2 = transform.FindChild( "RewardIcon2" ).gameObject.GetComponent<SpriteRenderer>();
		rewardIconFrame2 = transform.FindChild( "RewardIconFrame2" ).gameObject.GetComponent<SpriteRenderer>();

		this.index = index;
		SetInitPos();

		okWindow.AddComponent<BoxCollider2D>().size = WINDOW_SIZE;
		ngWindow.AddComponent<BoxCollider2D>().size = WINDOW_SIZE;
		rewardIcon1.gameObject.AddComponent<BoxCollider2D>();
		rewardIcon2.gameObject.AddComponent<BoxCollider2D>();

		MyEventListener.Get( okWindow ).onUp = OnButtonDetail;
		MyEventListener.Get( ngWindow ).onUp = OnButtonDetail;
		MyEventListener.Get( rewardIcon1.gameObject ).onUp = OnButtonRewardIcon1;
		MyEventListener.Get( rewardIcon2.gameObject ).onUp = OnButtonRewardIcon2;
	}

	/// <summary>
	/// Removes only the labels, since they live under the shared panel and are not destroyed with
	/// the row.
	/// </summary>
	public void Destroy()
	{
		DestroyText();
	}

	private void Update()
	{

	}

	/// <summary>
	/// Passing null destroys the labels and hides the row. Otherwise the unlock check chooses
	/// between the OK and NG window, and the lock overlay is shown only when the row is locked.
	/// </summary>
	public void SetQuestSubChapterData( QuestSubMasterData.ChapterData chapterData )
	{
		this.chapterData = chapterData;

		CreateText();

		if( chapterData != null )
		{
			gameObject.SetActive( true );

			//解放
			bool flag = QuestUnlockMasterData.Get.CheckUnlock( QuestUnlockMasterData.QuestType.SUB_CHAPTER, chapterData.id );
			okWindow.SetActive( flag );
			ngWindow.SetActive( !flag );
			buttonLock.SetActive( !flag );

			SetRewardSprite( rewardIcon1, rewardIconFrame1, chapterData.rewardType1, chapterData.rewardId1, chapterData.rewardNum1 );
			SetRewardSprite( rewardIcon2, rewardIconFrame2, chapterData.rewardType2, chapterData.rewardId2, chapterData.rewardNum2 );
		}
		else
		{
			gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Label positions come from the row's local position shifted up by 259. For example, a row at
	/// index 1 (y = -103) puts its title at y = -103 + 259 + 38 = 194.
	/// </summary>
	private void CreateText()
	{
		if( chapterData == null )
		{
			CreateEmptyText();
			return;
		}
		DestroyText();

		string s = string.Empty;
		Vector3 v = transform.localPosition + Vector3.up * 259;
		NGUILabel label;

		// クエスト番号
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "No." + chapterData.chapter, v.x - 300, v.y + 38 );
		SetLabelParam( label, 18 );
		textList.Add( label );
		// タイトル
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, chapterData.title, v.x - 200, v.y + 38 );
		SetLabelParam( label, 18 );
		textList.Add( label );
		// 報酬
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "クリア報酬", v.x - 300, v.y +  1 );
		SetLabelParam( label, 16 );
		textList.Add( label );

		// クリア
		QuestPlayData.QuestSubChapterSaveData data = QuestPlayData.Get.GetSubChapter( chapterData.id );
		if( data.clearFlg == true )
		{
			s = "Clear";
			label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, s, v.x + 215, v.y + 30, 5 );
			SetLabelParam( label, 18 );
			textList.Add( label );
		}
		else if( data.viewNewFlg == true )
		{
			s = "New";
			label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, s, v.x + 215, v.y + 30, 5 );
			SetLabelParam( label, 18 );
			textList.Add( label );
		}
		else
		{
			s = string.Empty;
			label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, s, v.x + 215, v.y + 30, 5 );
			SetLabelParam( label, 18 );
			textList.Add( label );
		}
	}

	private void CreateEmptyText()
	{
		DestroyText();
	}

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
		// Types 3, 4 and 5 load fixed icons with no frame. Any other type leaves both sprites
		// null.
		case 3: iconSprite = Resources.Load<Sprite>( "Sprites/ItemIcon/coin_icon" ); break;
		case 4: iconSprite = Resources.Load<Sprite>( "Sprites/ItemIcon/gold_icon" ); break;
		case 5: iconSprite = Resources.Load<Sprite>( "Sprites/ItemIcon/EXP_icon" ); break;
		}

		iconSpRender.sprite = iconSprite;
		frameSpRender.sprite = iconFrameSprite;

		if( iconSprite != null )
		{
			float size = ( iconSprite.rect.height > iconSprite.rect.width ) ? iconSprite.rect.height : iconSprite.rect.width;
			float scale = ICON_SIZE / size;
			iconSpRender.transform.localScale = Vector3.one * scale;

			BoxCollider2D col = iconSpRender.GetComponent<BoxCollider2D>();
			// Dividing by the scale keeps the effective tap area at 60x60 after the transform's
			// scaling.
			col.size = new Vector2( 60, 60 ) / scale;

			if( num > 1 )
			{
				var pos = iconSpRender.transform.position;
				// The label's height comes from the row slot, not from the icon. For index 0 this
				// gives y = 242, so the label is drawn at y = 212.
				pos.y = transform.localPosition.y + 242;
				NGUILabel label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "x" + num, pos.x + 25, pos.y - 30, 7 );
				SetLabelParam( label, 20 );
				label.setHeight( 23 );
				label.setWidth( 50 );
				textList.Add( label );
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
	/// Only types 1 and 2 open a detail window. Each window is created on first use and reused, and
	/// touchArea stays visible until the window finishes.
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

	//============
	// 座標調整

	public void SetInitPos()
	{
		// Places the row in its slot at x = 0 and y = -103 × index.
		Vector3 pos = Vector3.zero;
		pos.y = OFFSET_POS_Y * index;
		transform.localPosition = pos;
	}

	/// <summary>
	/// Starts the row 800 units to the right and slides it into its slot over 0.3 s after a delay
	/// of 0.15 × (index+1), so the rows arrive top to bottom: index 0 waits 0.15 s and index 3
	/// waits 0.6 s. The labels are not children of the row, so they are hidden during the slide and
	/// shown again when the tween finishes.
	/// </summary>
	public void MoveInAnime()
	{
		// Rows hidden for lack of data do not animate.
		if( this.gameObject.activeSelf == false )
		{
			return;
		}

		SetViewText( false );

		Vector3 pos = Vector3.zero;
		pos.y = OFFSET_POS_Y * index;
		pos.x = 800f;
		transform.localPosition = pos;
		pos.x = 0f;

		MyTween tween = MyTween.Add( gameObject, 0.3f, 0.15f * (index+1), MyTween.Loop.ONCE );
		tween.Move( pos, null );
		tween.OnFinish += () =>
		{
			SetViewText( true );
		};
	}

	/// <summary>
	/// Slides the row out to x = 800 over 0.9 s with the stagger reversed. With max = 5, the row at
	/// index 4 leaves at once and index 0 leaves after 0.2 s. The labels are hidden and are not
	/// shown again here.
	/// </summary>
	public void MoveOutAnime( int max )
	{
		if( this.gameObject.activeSelf == false )
		{
			return;
		}

		SetViewText( false );

		Vector3 pos = Vector3.zero;
		pos.y = OFFSET_POS_Y * index;
		pos.x = 800f;

		MyTween tween = MyTween.Add( gameObject, 0.9f, 0.05f * ( max - (index+1) ), MyTween.Loop.ONCE );
		tween.Move( pos, null );
	}

	//============
	// テキスト

	public void SetViewText( bool active )
	{
		foreach( NGUILabel label in textList )
		{
			label.gameObject.SetActive( active );
		}
	}

	/// <summary>
	/// Destroys every label this row created and empties the list.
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

	//============
	// クリア演出

	public void SetClearAnimetion( QuestSubMasterData.ChapterData chapterData  )
	{
		// Rebuilds the row and blanks the status label (index 3) so that "Clear" can appear later.
		// The tap handlers are removed so the row cannot be pressed during the effect, and nothing
		// here restores them.
		SetQuestSubChapterData( chapterData );

		textList[3].setText( string.Empty );

		clearAnimeState = ClearAnimeState.IN;
		MyEventListener.Get( okWindow ).onUp = null;
		MyEventListener.Get( ngWindow ).onUp = null;
		MyEventListener.Get( rewardIcon1.gameObject ).onUp = null;
		MyEventListener.Get( rewardIcon2.gameObject ).onUp = null;

		gameObject.SetActive( true );
		SetViewText( false );
		StartCoroutine( ClearAnimetion() );
	}

	/// <summary>
	/// Timeline: the row slides from x = 800 to 0 at y = 0 (not its indexed slot) over 0.3 s, then
	/// the labels appear. After 1 s, "Clear" is shown at double scale and shrinks to normal over
	/// 0.3 s. After another 0.8 s, the state becomes WAIT, about 2.1 s after the start.
	/// </summary>
	private IEnumerator ClearAnimetion()
	{
		Vector3 pos = Vector3.zero;
		pos.x = 800f;
		transform.localPosition = pos;
		pos.x = 0f;

		MyTween tween = MyTween.Add( gameObject, 0.3f, 0f, MyTween.Loop.ONCE );
		tween.Move( pos, null );

		yield return new WaitForSeconds( 0.3f );

		SetViewText( true );

		yield return new WaitForSeconds( 1.0f );

		textList[3].setText( "Clear" );
		textList[3].transform.localScale = Vector3.one * 2;
		tween = MyTween.Add( textList[3].gameObject, 0.3f, 0f, MyTween.Loop.ONCE );
		tween.Scale( Vector3.one, MyTween.EaseBackIn );

		yield return new WaitForSeconds( 0.8f );

		clearAnimeState = ClearAnimeState.WAIT;
	}

	/// <summary>
	/// Public iterator that the caller must run with StartCoroutine. It destroys the labels before
	/// sliding out to x = 800 over 0.3 s, then hides the row and sets the state to NONE.
	/// </summary>
	public IEnumerator ClearAnimeEnd()
	{
		DestroyText();

		Vector3 pos = Vector3.zero;

		MyTween tween = MyTween.Add( gameObject, 0.3f, 0f, MyTween.Loop.ONCE );
		pos.x = 800f;
		tween.Move( pos, null );
		yield return new WaitForSeconds( 0.3f );

		gameObject.SetActive( false );

		clearAnimeState = ClearAnimeState.NONE;
	}

	//============
	// 各ボタン

	private void OnButtonDetail( GameObject _go )
	{
		// The New flag is cleared and saved before the listener is notified, so the next rebuild
		// of this row shows no New label.
		QuestPlayData.QuestSubChapterSaveData data = QuestPlayData.Get.GetSubChapter( chapterData.id );
		if( data.viewNewFlg == true )
		{
			data.viewNewFlg = false;
			QuestPlayData.Get.SaveSubChapter( data );
		}

		if( listner != null && chapterData != null )
		{
			listner.OnEventDetailButton( chapterData );
		}
	}

	private void OnButtonReceive( GameObject _go )
	{
		if( listner != null && chapterData != null )
		{
			listner.OnEventReceiveButton( chapterData );
		}
	}

	private void OnButtonRewardIcon1( GameObject go )
	{
		OpenRewardItemDetailWindow( chapterData.rewardType1, chapterData.rewardId1 );
	}
	private void OnButtonRewardIcon2( GameObject go )
	{
		OpenRewardItemDetailWindow( chapterData.rewardType2, chapterData.rewardId2 );
	}

	private void OnEventClick( GameObject go ){}
	private void OnEventDrag( GameObject go, Vector2 delta ){}
	private void OnEventHover( GameObject go, bool hover ){}
}
