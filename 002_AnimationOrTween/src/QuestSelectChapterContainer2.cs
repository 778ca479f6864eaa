/*
 * Shows one chapter panel on the quest-select screen. Static factories load a prefab and fill it
 * from main or event chapter data plus save data, then attach a chapter info window and,
 * optionally, section plates and a ranking button. A small state machine moves the panel:
 * StartState begins a tween and a WaitTimeObject, Update polls that timer, and SetState runs
 * FinishState for the old state before entering the next. Plate and section input is forwarded to
 * the owning listener, and a press disables the other colliders until release. Picking a section
 * opens one shared section info window, whose confirm callback reports the chapter and section ids
 * upward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestSelectChapterContainer2 : MonoBehaviour , QuestSelectChapterInfoWindow2.EventListner , QuestSelectSectionContainer2.EventListner , QuestSelectSectionInfoWindow.EventListner
{

	/// <summary>
	/// MOVE_IN_POS is the resting local position. MOVE_OUT_POS gives the off-screen x, used as +800
	/// or mirrored to -800 depending on the Move direction.
	/// </summary>
	public static readonly Vector3 MOVE_IN_POS = new Vector3(48.0f, 100.0f, 0.0f);
	public static readonly Vector3 MOVE_OUT_POS = new Vector3(800.0f, 100.0f, 0.0f);

	/// <summary>
	/// In MOVE_IN, RIGHT starts at x -800 and LEFT starts at +800. In MOVE_OUT, LEFT exits to -800
	/// and RIGHT exits to +800. A panel moving RIGHT therefore enters from the left and leaves to
	/// the right.
	/// </summary>
	public enum Move
	{
		LEFT,
		RIGHT,
	}

	private SpriteRenderer lockSp;
	private SpriteRenderer unlockSp;
	private SpriteRenderer clearTextSp;

	/// <summary>
	/// The labels are parented to a shared UI-panel root, not to this object. The panel's tween
	/// does not carry them, so they are hidden during slides and destroyed one by one in
	/// DestroySelf.
	/// </summary>
	private List<NGUILabel> textList = new List<NGUILabel>();
	private GameObject textLabelRoot;

	private BoxCollider2D plateCollider;

	private GameObject lock2UnlockObj;

	/// <summary>
	/// WAIT is the idle state and the only one in which plate input is accepted. MOVE_IN, MOVE_OUT
	/// and NONE_ANIME are timed and advance from Update.
	/// </summary>
	private enum State
	{
		NONE,
		START,
		WAIT,
		END,
		MOVE_IN,
		MOVE_OUT,
		NONE_ANIME,
	}

	private State state;
	/// <summary>
	/// Timer for the current timed state. Update clears it before changing state, so a finished
	/// timer is never polled twice.
	/// </summary>
	private WaitTimeObject waitTime;


	private int questType;
	private int chapterId;
	/// <summary>
	/// Position in sectionList of the section last chosen through OnEventSelectSection. It is -1
	/// until a section is chosen.
	/// </summary>
	private int selectSectionIndex = -1;

	private List<QuestSelectSectionContainer2> sectionList = new List<QuestSelectSectionContainer2>();

	private EventListner listner;

	private QuestSelectChapterInfoWindow2 questChapterInfoWindow;
	private QuestSelectSectionInfoWindow questSectionInfoWindow;
	private Move move;

	/// <summary>
	/// Locked state read from save data in SetData. When true, finishing the slide-in calls the
	/// info window's detail-button handler directly.
	/// </summary>
	private bool lockFlg = false;

	private QuestSelectRankingButton rankButton;

	public interface EventListner
	{
		void eventStagePlate(int _chapterId, int _stageId);

		void OnEventChapterOnClick(GameObject container, GameObject textRoot);
		void OnEventChapterOnDrag(Vector2 delta, GameObject container, GameObject textRoot);
		void OnEventChapterOnUp(GameObject container, GameObject textRoot);

		void OnEventSelectSectionWindowOpen();
		void OnEventSelectSectionWindowClose();
	}

	/// <summary>
	/// Finds child sprites and the plate collider by the prefab's child names and routes plate
	/// input to the handlers below. It must run before SetData, which toggles these sprites, and
	/// both factories call it first.
	/// </summary>
	void Init()
	{
		lockSp   = transform.FindChild("LockSp"  ).gameObject.GetComponent<SpriteRenderer>();
		unlockSp = transform.FindChild("UnlockSp").gameObject.GetComponent<SpriteRenderer>();
		clearTextSp = transform.FindChild("ClearSp").gameObject.GetComponent<SpriteRenderer>();

		textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("ChapterContainerTextRoot").gameObject;
		lock2UnlockObj = transform.FindChild("lock to unlock").gameObject;

		plateCollider = transform.FindChild("PlateSp").gameObject.GetComponent<BoxCollider2D>();
		MyEventListener myev = MyEventListener.Get(plateCollider.gameObject);
		myev.onClick = OnEventClick;
		myev.onUp    = OnEventUp;
		myev.onDrag  = OnEventDrag;
		myev.onHover = OnEventHover;
	}

	/// <summary>
	/// MOVE_IN and NONE_ANIME fall back to WAIT once their timer elapses. MOVE_OUT goes to NONE
	/// after its FinishState has destroyed the object.
	/// </summary>
	void Update()
	{
		if( state == State.WAIT )
		{
		}
		else
		if( state == State.MOVE_IN )
		{
			if( waitTime != null && waitTime.checkWaitTime() == true )
			{
				waitTime = null;

				SetState( State.WAIT );
			}
		}
		else
		if( state == State.MOVE_OUT )
		{
			if( waitTime != null && waitTime.checkWaitTime() == true )
			{
				waitTime = null;

				SetState( State.NONE );
			}
		}
		else
		if( state == State.NONE_ANIME )
		{
			if( waitTime != null && waitTime.checkWaitTime() == true )
			{
				waitTime = null;

				SetState( State.WAIT );
			}
		}
	}

	/// <summary>
	/// FinishState still sees the old state, so the follow-up for the phase just ended runs before
	/// StartState sets up the new one.
	/// </summary>
	void SetState( State nextState )
	{
		this.FinishState( nextState );

		this.state = nextState;
		
		this.StartState();
	}

	void FinishState( State nextState )
	{
		if( state == State.WAIT )
		{
		}
		else
		if( state == State.MOVE_IN )
		{
			// Locked chapters get their detail view opened as soon as the slide-in ends.
			if( lockFlg == true )
			{
				questChapterInfoWindow.OnButtonEventDetail( null );
			}

			SetTextActive( true );

			// サウンド
			if( sectionList.Count > 0 && GlobalData.Get().soundManager != null )
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_SCROLL);
            }

			foreach( QuestSelectSectionContainer2 sct in sectionList )
			{
				sct.SetStart();
			}

			questChapterInfoWindow.SetOpen();
		}
		else
		if( state == State.MOVE_OUT )
		{
			// A finished slide-out removes the panel, its labels and its ranking button.
			DestroySelf();
		}
		else
		if( state == State.NONE_ANIME )
		{
		}

	}

	void StartState()
	{
		if( state == State.WAIT )
		{
		}
		else
		if( state == State.MOVE_IN ) 
		{
			SetTextActive( false );

			// For Move.RIGHT, start becomes (-800,100,0). The panel then tweens to (48,100,0) over
			// 0.7s.
			Vector3 start = MOVE_OUT_POS;
			Vector3 goal  = MOVE_IN_POS;

			if( move == Move.RIGHT )
			{
				start.x = -start.x;
			}

			gameObject.transform.localPosition = start;

			MyTween tw = MyTween.Add( gameObject , 0.7f , 0.0f , MyTween.Loop.ONCE );
			
			tw.Move( goal );

			// 0.75s is longer than the 0.7s tween, so the move has ended before the state
			// advances.
			waitTime = WaitTimeObject.startTime( 0.75f );
		}
		else
		if( state == State.MOVE_OUT )
		{
			SetTextActive( false );

			// Sections, the chapter window and any open section window are closed before the panel
			// leaves, so nothing stays on screen after the panel is destroyed.
			foreach( QuestSelectSectionContainer2 sct in sectionList )
			{
				sct.SetNoneCloseEnd();
			}

			questChapterInfoWindow.SetClose();

			if( questSectionInfoWindow != null )
			{
				questSectionInfoWindow.Close();
				questSectionInfoWindow = null;
			}

			Vector3 goal  = MOVE_OUT_POS;

			// For Move.LEFT, the panel exits to (-800,100,0).
			if( move == Move.LEFT )
			{
				goal.x = -goal.x;
			}
			
			MyTween tw = MyTween.Add( gameObject , 0.7f , 0.0f , MyTween.Loop.ONCE );

			tw.Move( goal );
			
			waitTime = WaitTimeObject.startTime( 0.75f );
		}
		else
		if( state == State.NONE_ANIME )
		{
			// This path skips the slide: text and window appear in place, and sections open over
			// 0.2s, matching the 0.2s timer.
			SetTextActive( true );
			foreach( QuestSelectSectionContainer2 sct in sectionList )
			{
				sct.SetOpen( 0.2f );
			}

			questChapterInfoWindow.SetOpen();

			waitTime = WaitTimeObject.startTime( 0.2f );
		}
	}

	/// <summary>
	/// The label position is fixed once, at creation. Both terms read the same transform, so with
	/// the panel at (48,100,0) pos is (96,200,0) and the label is placed at (-119,106). Labels
	/// start inactive and are shown through SetTextActive.
	/// </summary>
	void CreateText(string title, string unlock)
	{
		NGUILabel label;

		Vector3 pos = transform.localPosition + gameObject.transform.localPosition;
		label = NGUILabel.CreateObject( textLabelRoot, title, pos.x-215, pos.y- 94 );
		label.setWidth( 400 );
		label.setHeight( 40 );
		label.setFontSize( 32 );
		label.setFontColor(FontColor.White);

		label.setEffectOutline( Color.black );
		label.gameObject.SetActive( false );
		textList.Add( label );
	}

	/// <summary>
	/// Forwards to the two-argument version, so the open and close dates do not change the label.
	/// </summary>
	void CreateText(string title, string unlock, string openDate, string closeDate)
	{
		CreateText(title, unlock);
	}

	/// <summary>
	/// Labels are destroyed individually because they live under textLabelRoot and would outlive
	/// this object. The ranking button is removed through its own Delete.
	/// </summary>
	void DestroySelf()
	{
		for( int i = 0 ; i < textList.Count ; i++ )
		{
			Destroy( textList[i].gameObject );
		}

		textList.Clear();

		// ランキングボタン
		if( rankButton != null ) {
			rankButton.Delete();
		}

		Destroy( this.gameObject );
	}

	void SetTextActive(bool active)
	{
		foreach( NGUILabel label in textList )
		{
			label.gameObject.SetActive( active );
		}
	}

	// Questのデータを設定する
	public void SetData( QuestMainMasterData.ChapterData questData , bool clearViewFlg = true )
	{
		chapterId = questData.id;

		lockFlg = QuestPlayData.Get.GetMainChapter( questData.id ).lockFlg;

		unlockSp.gameObject.SetActive( lockFlg == false );
		lockSp  .gameObject.SetActive( lockFlg == true );

		QuestPlayData.QuestMainChapterSaveData pd = QuestPlayData.Get.GetMainChapter( questData.id );
		clearTextSp.gameObject.SetActive( clearViewFlg==true && pd.newFlg==false && pd.clearFlg==true );

		CreateText( questData.title , string.Empty );
	}

	// Eventのデータを設定する
	public void SetData(QuestEventMasterData.ChapterData questData, bool clearViewFlg = true)
	{
		chapterId = questData.id;

		lockFlg   = QuestPlayData.Get.GetEventChapter( questData.id ).lockFlg;

		unlockSp.gameObject.SetActive(lockFlg == false);
		lockSp  .gameObject.SetActive(lockFlg == true );

		// Stores this event's id in shared global data, so the most recently filled event panel
		// determines the value.
		GlobalData.Get().getRankingId = questData.eventId;

		QuestPlayData.QuestEventChapterSaveData pd = QuestPlayData.Get.GetEventChapter( questData.id );
		clearTextSp.gameObject.SetActive( clearViewFlg==true && pd.newFlg==false && pd.clearFlg==true );

		// eventType 2 builds the label without dates, and other types pass the open and close
		// dates.
		if( questData.eventType == 2)
		{
			CreateText(questData.title, string.Empty);
		}
		else
		{
			CreateText(questData.title, string.Empty, questData.openDate, questData.closeDate);
		}
	}

	// スライドインする
	public void SetMoveIn( Move move )
	{
		// The direction must be stored before SetState, because StartState reads it.
		this.move = move;

		SetState( State.MOVE_IN );
	}

	// スライドアウトして消去する
	public void SetMoveOut( Move move )
	{
		this.move = move;

		SetState( State.MOVE_OUT );
	}

	// Startモーション無
	public void SetNoneAnimation()
	{
		SetState( State.NONE_ANIME );
	}

	// セクションを全部閉じる
	public void CloseSection()
	{
		for ( int i = 0 ; i < sectionList.Count ; i++ )
		{
			sectionList[i].SetClose();
		}
	}

	// セクションを全部開く
	public void OpenSection()
	{
		if( sectionList.Count > 0 && GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_SCROLL);
		}

		for ( int i = 0 ; i < sectionList.Count ; i++ )
		{
			sectionList[i].SetStart();
		}
	}

	// 指定セクションを開く
	public void OpenTargetSection( int index )
	{
		// An index at or above Count does nothing except log in debug builds.
		if( index < sectionList.Count )
		{
			sectionList[index].SetStart();
		}
		else
		if( Debug.isDebugBuild == true )
		{
			Debug.Log( "OpenTargetSection index:" + index + " count:" + sectionList.Count );
		}
	}

	/// <summary>
	/// Appends one section by id. Its index is its position in sectionList, and the section passes
	/// it back in callbacks such as OnEventSelectSection. Unknown ids are skipped and logged in
	/// debug builds.
	/// </summary>
	public void AddSection( QuestMainMasterData.ChapterData questData , int sectionId , bool stateIconViewFlg = true )
	{
		if( questData.dicSection.ContainsKey( sectionId ) == false )
		{
			if( Debug.isDebugBuild == true )
			{
				Debug.Log( "AddSection sectionId:" + sectionId + " chapterId:" + questData.id );
			}

			return ;
		}

		int index = sectionList.Count;

		QuestMainMasterData.SectionData data = questData.dicSection[ sectionId ];

		QuestSelectSectionContainer2 sectionCont = QuestSelectSectionContainer2.CreateObject( gameObject , data, this , index , stateIconViewFlg );
		sectionList.Add( sectionCont );
	}

	public void AddSection( QuestEventMasterData.ChapterData questData , int sectionId , bool stateIconViewFlg = true )
	{
		if( questData.dicSection.ContainsKey( sectionId ) == false )
		{
			// The event overload skips unknown ids without logging.
			return ;
		}

		int index = sectionList.Count;

		QuestEventMasterData.SectionData data = questData.dicSection[ sectionId ];

		QuestSelectSectionContainer2 sectionCont = QuestSelectSectionContainer2.CreateObject( gameObject , data, this , index , stateIconViewFlg );
		sectionList.Add( sectionCont );
	}

	/// <summary>
	/// The badge starts at double scale and fades in over 0.2s. It then shrinks to 1x over 0.3s
	/// with back-in easing. The sound plays 0.4s in, while the shrink is still running, and the
	/// coroutine ends at 0.5s, when the shrink finishes.
	/// </summary>
	public IEnumerator StartChapterClearAnimetion()
	{
		clearTextSp.gameObject.SetActive( true );
		clearTextSp.transform.localScale = Vector3.one * 2.0f;
		
		MyTween tween = MyTween.Add( clearTextSp.gameObject , 0.2f , 0.0f , MyTween.Loop.ONCE );
		tween.Fade( 0 , 1.0f );
		
		yield return new WaitForSeconds( 0.2f );
		
		tween = MyTween.Add( clearTextSp.gameObject , 0.3f , 0.0f , MyTween.Loop.ONCE );
		tween.Scale( Vector3.one * 1.0f , MyTween.EaseBackIn );
		
		yield return new WaitForSeconds( 0.2f );

		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_BOARD);
		}
		
		yield return new WaitForSeconds( 0.1f );

		yield break;
	}

	public void SetTargetSectionViewUnLock( int index , bool unlockView )
	{
		if( index < sectionList.Count )
		{
			sectionList[index].SetViewUnLock( unlockView );
		}
	}

	/// <summary>
	/// Targets the last appended section, so at least one section must exist.
	/// </summary>
	public IEnumerator StartLastSectionClearAnimetion()
	{
		QuestSelectSectionContainer2 sectionCont = sectionList[ sectionList.Count-1 ];

		yield return StartCoroutine( sectionCont.StartClearAnimetion() );
	}

	public IEnumerator StartTargetSectionClearAnimetion( int index )
	{
		QuestSelectSectionContainer2 sectionCont = null;

		if( index < sectionList.Count )
		{
			sectionCont = sectionList[ index ];
		}
		else
		{
			sectionCont = sectionList[ sectionList.Count-1 ];
		}

		yield return StartCoroutine( sectionCont.StartClearAnimetion() );
	}

	public IEnumerator StartLastSectionNewAnimetion()
	{
		if( sectionList.Count > 0 && GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_SCROLL);
		}

		// The newest section opens and is drawn above the others. The 0.31s wait lets its opening
		// finish before the new-item animation starts.
		QuestSelectSectionContainer2 sectionCont = sectionList[ sectionList.Count-1 ];

		sectionCont.SetStart();

		// 特別に上に表示
		sectionCont.SelectEffectOn();

		yield return new WaitForSeconds( 0.31f );

		yield return StartCoroutine( sectionCont.StartNewAnimetion() );

		yield break;
	}

	
	// 指定したセクションを開放する
	public IEnumerator StartTargetSectionUnlockAnimetion( int index )
	{
		// Out-of-range indices finish immediately without animating.
		if( index < sectionList.Count )
		{
			yield return StartCoroutine( sectionList[index].StartUnlockAnimetion() );
		}

		yield break;
	}

	// クエスト数固定
	public static QuestSelectChapterContainer2 CreateObject( GameObject parent , EventListner listner , QuestMainMasterData.ChapterData questData , GameObject touchArea = null , bool clearViewFlg = true )
	{
		QuestSelectChapterContainer2 cont = _CreateObject(parent);
		
		cont.Init();
		cont.SetData( questData , clearViewFlg );
		
		cont.listner   = listner;
		cont.questType = 0;
		
		cont.questChapterInfoWindow = QuestSelectChapterInfoWindow2.CreateObject( cont.gameObject , cont , touchArea );
		cont.questChapterInfoWindow.SetData( questData );

		return cont;
	}
	
	// クエスト数可変
	public static QuestSelectChapterContainer2 CreateObjectWithSection( GameObject parent , EventListner listner , QuestMainMasterData.ChapterData questData , GameObject touchArea = null )
	{
		QuestSelectChapterContainer2 cont = CreateObject( parent , listner , questData , touchArea , true );

		List<QuestMainMasterData.SectionData> sectionList = questData.GetSectionList();

		int index = 0;

		foreach( QuestMainMasterData.SectionData data in sectionList )
		{
			QuestSelectSectionContainer2 sectionCont = QuestSelectSectionContainer2.CreateObject( cont.gameObject , data, cont , index , true );

			cont.sectionList.Add( sectionCont );
			
			index ++;
		}

		return cont;
	}
	
	// クエスト数固定
	public static QuestSelectChapterContainer2 CreateObject( GameObject parent , EventListner listner , QuestSelectRankingButton.EventListner rankingEventListner , QuestEventMasterData.ChapterData questData , GameObject touchArea = null , bool clearViewFlg = true )
	{
		QuestSelectChapterContainer2 cont = _CreateObject(parent);
		
		cont.Init();
		cont.SetData( questData , clearViewFlg );
		
		cont.listner   = listner;
		cont.questType = 2;
		
		cont.questChapterInfoWindow = QuestSelectChapterInfoWindow2.CreateObject( cont.gameObject , cont , touchArea );
		cont.questChapterInfoWindow.SetData( questData );
		
		cont.rankButton = QuestSelectRankingButton.CreateObject( cont.gameObject , rankingEventListner );
		
		return cont;
	}
	
	// クエスト数可変
	public static QuestSelectChapterContainer2 CreateObjectWithSection( GameObject parent , EventListner listner , QuestSelectRankingButton.EventListner rankingEventListner , QuestEventMasterData.ChapterData questData , GameObject touchArea = null )
	{
		QuestSelectChapterContainer2 cont = CreateObject( parent , listner, rankingEventListner, questData, touchArea, true );
		
		List<QuestEventMasterData.SectionData> sectionList = questData.GetSectionList();
		
		int index = 0;
		
		foreach( QuestEventMasterData.SectionData data in sectionList )
		{
			QuestSelectSectionContainer2 sectionCont = QuestSelectSectionContainer2.CreateObject( cont.gameObject , data, cont , index , true );
			
			cont.sectionList.Add( sectionCont );
			
			index ++;
		}
		
		return cont;
	}

	/// <summary>
	/// Instantiating without a parent puts the copy at world MOVE_IN_POS, which is also its local
	/// position. Reparenting would change local values to keep the world pose, so the captured
	/// local position, rotation and scale are written back. The panel therefore sits at MOVE_IN_POS
	/// relative to its parent.
	/// </summary>
	static QuestSelectChapterContainer2 _CreateObject( GameObject parent )
	{
		string path = "Prefabs/SceneQuestSelect/QuestSelectChapterContainer2";

		GameObject prefab = (GameObject)UnityEngine.Object.Instantiate( Resources.Load( path ) , MOVE_IN_POS , parent.transform.localRotation );

		Vector3 pos = prefab.transform.localPosition;
		Quaternion rot = prefab.transform.localRotation;
		Vector3 scale = prefab.transform.localScale;
		
		prefab.transform.parent = parent.transform;
		
		prefab.transform.localPosition = pos;
		prefab.transform.localRotation = rot;
		prefab.transform.localScale = scale;
		
		QuestSelectChapterContainer2 cont = prefab.GetComponent<QuestSelectChapterContainer2>();

		return cont;
	}

	/// <summary>
	/// Confirm callback from the section info window. It reports the section chosen in
	/// OnEventSelectSection, so selectSectionIndex must already be set.
	/// </summary>
	public void OnEventExecSelectSection()
	{
		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		if ( listner != null )
		{
			listner.eventStagePlate( sectionList[ selectSectionIndex ].chapterId , sectionList[ selectSectionIndex ].sectionId );
		}
	}

	/// <summary>
	/// Back callback: plays the cancel sound, closes the section window and lets the listener
	/// restore its own state.
	/// </summary>
	public void OnEventBackSectionInfo()
	{
		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}

		if( questSectionInfoWindow != null )
		{
			questSectionInfoWindow.Close();
			questSectionInfoWindow = null;
		}

		if ( listner != null )
		{
			listner.OnEventSelectSectionWindowClose();
		}
	}

	void OnEventClick( GameObject go )
	{
		// Taps are ignored while the panel is sliding or fading in, matching OnEventUp.
		if( state != State.WAIT )
		{
			return ;
		}

		// While the plate is pressed, sections, the info window and the ranking button stop taking
		// input, so a drag over them only scrolls. OnEventUp restores them.
		foreach (QuestSelectSectionContainer2 sectCont in sectionList)
		{
			sectCont.collider2D.enabled = false;
		}

		if( questChapterInfoWindow != null )
		{
			questChapterInfoWindow.SetColliderEnable( false );
		}

		// ランキングボタン
		if( rankButton != null ) {
			rankButton.collider2D.enabled = false;
		}
		
		if ( listner != null )
		{
			listner.OnEventChapterOnClick( gameObject , textLabelRoot );
		}
	}

	void OnEventDrag( GameObject go , Vector2 delta )
	{
		// Drags that begin during a slide or fade are not forwarded.
		if( state != State.WAIT )
		{
			return ;
		}

		if ( listner != null )
		{
			listner.OnEventChapterOnDrag( delta , gameObject , textLabelRoot );
		}
	}

	void OnEventHover( GameObject go , bool hover )
	{
		if( state != State.WAIT )
		{
			return ;
		}

		// Losing hover is treated as a release, so a pointer that leaves the plate still
		// re-enables the colliders.
		if( hover == false )
		{
			OnEventUp( go );
		}
	}

	void OnEventUp( GameObject go )
	{
		if( state != State.WAIT )
		{
			return ;
		}
		
		foreach (QuestSelectSectionContainer2 sectCont in sectionList)
		{
			if( sectCont.collider2D != null )
			{
				sectCont.collider2D.enabled = true;
			}
		}
		
		if( questChapterInfoWindow != null )
		{
			questChapterInfoWindow.SetColliderEnable( true );
		}

		// ランキングボタン
		if( rankButton != null ) {
			rankButton.collider2D.enabled = true;
		}

		if ( listner != null )
		{
			listner.OnEventChapterOnUp( gameObject , textLabelRoot );
		}
	}

	/// <summary>
	/// The section info window is created on first use with this panel as its listener, then reused
	/// for later picks.
	/// </summary>
	public void OnEventSelectSection( int idx )
	{
		selectSectionIndex = idx;

		if( listner != null )
		{
			listner.OnEventSelectSectionWindowOpen();
		}

		if( questSectionInfoWindow == null )
		{
			questSectionInfoWindow = QuestSelectSectionInfoWindow.CreateObject(this);
		}

		// The section id for the window is looked up from the stored index.
		questSectionInfoWindow.SetData( questType , sectionList[selectSectionIndex].sectionId );
		questSectionInfoWindow.Open();
	}

	
	/// <summary>
	/// When a drag starts on a section, only that section keeps its collider. The chapter window
	/// and ranking button are disabled and the listener is told, as for a plate press.
	/// </summary>
	public void OnEventDragStartSection(int index , BoxCollider2D collider)
	{
		for( int i = 0 ; i < sectionList.Count ; i ++ )
		{
			sectionList[i].collider2D.enabled = ( i == index );
		}

		if( questChapterInfoWindow != null )
		{
			questChapterInfoWindow.SetColliderEnable( false );
		}
		
		// ランキングボタン
		if( rankButton != null ) {
			rankButton.collider2D.enabled = false;
		}
		
		if ( listner != null )
		{
			listner.OnEventChapterOnClick( gameObject , textLabelRoot );
		}

		// The dragged section's collider is stretched to cover the whole plate, so the drag keeps
		// registering anywhere on it. Its centre is the plate centre minus the section's local
		// offset: with the plate centred at (0,0) and the section at (0,-50), the centre becomes
		// (0,50).
		Vector2 v = (Vector2)collider.transform.localPosition;
		collider.center = plateCollider.center - v;
		collider.size = plateCollider.size;

		if ( listner != null )
		{
			listner.OnEventChapterOnClick( gameObject , textLabelRoot );
		}
	}

	/// <summary>
	/// Section drags are forwarded as chapter drags, so dragging a section scrolls the same way as
	/// dragging the plate.
	/// </summary>
	public void OnEventSectionDrag( Vector2 delta )
	{
		if ( listner != null )
		{
			listner.OnEventChapterOnDrag( delta , gameObject , textLabelRoot );
		}
	}

	/// <summary>
	/// Ends a section drag by turning every section collider, the chapter window and the ranking
	/// button back on. Unlike OnEventUp, it does not check the state first.
	/// </summary>
	public void OnEventSectionUp()
	{
		foreach (QuestSelectSectionContainer2 sectCont in sectionList)
		{
			if( sectCont.collider2D != null )
			{
				sectCont.collider2D.enabled = true;
			}
		}


		if( questChapterInfoWindow != null )
		{
			questChapterInfoWindow.SetColliderEnable( true );
		}
		
		// ランキングボタン
		if( rankButton != null ) {
			rankButton.collider2D.enabled = true;
		}

		if ( listner != null )
		{
			listner.OnEventChapterOnUp( gameObject , textLabelRoot );
		}
	}

	/// <summary>
	/// The detail view and the sections take turns: opening the detail hides the sections, and
	/// closing it reopens them.
	/// </summary>
	public void OnEventDetailOpen()
	{
		CloseSection();
	}

	public void OnEventDetailClose()
	{
		OpenSection();
	}

}
