/*
 * Runs the world map quest selection screen as an integer state machine. Start wires up the UI and
 * enters a server sync chain (quest status, messages, news, then reward asset bundles).
 * SetGetStateConnectEndState then places the map and unit and picks one of three paths: clear
 * animations, unlock notices with queued story talks, or plain stage selection. Each frame Update
 * polls the current state. setState runs FinishState for the old state and then StartState for the
 * new one, which may chain into further states, and its coroutine overload can park the machine in
 * STATE_DELAY between the two halves. Page positions live in per-quest-type lists indexed 0 for
 * main and 2 for event, and map camera moves are serialized by mapPosMoveFlag plus a queue that
 * Update drains one entry at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//==============================================================================
// クエスト選択管理クラス
public class QuestSelectManager : MonoBehaviour, LeftSideMenu2.EventListner, QuestChangeButtons2.EventListner, QuestSelectChapter.EventListner, QuestSelectChapterContainer2.EventListner, QuestSelectRankingButton.EventListner
{
	// 定数.
	private static readonly Vector2 BG_SPRITE_SIZE = new Vector2(3294f, 3000f);
	/// <summary>
	/// Chapters per page; because it is 1, the page count equals the chapter count and a page index
	/// is also a chapter list index, e.g. 5 unlocked chapters give CeilToInt(5 / 1) = 5 pages with
	/// indices 0 to 4.
	/// </summary>
	private const int PAGE_MAX_NUM = 1;
	/// <summary>
	/// Horizontal step between the digit sprites of the chapter number label; starting from
	/// MAIN_PAGE_LABEL_NUM_POS.x = 70 the three digit renderers land at x 70, 90 and 110.
	/// </summary>
	private const int PAGE_LABEL_NUM_OFFSET = 20;
	/// <summary>
	/// Added to a map target by LimitMapMove only when adjustFlg is true, before clamping, so the
	/// focused map point sits offset from the exact camera center.
	/// </summary>
	private static readonly Vector3 MAP_CAMERA_ADJUST = new Vector3(-40f, 200f, 0f);
	/// <summary>
	/// Local position and scale given to the header sprite for event chapters that also show the
	/// limit label (weekday-only or dated), pulling the sprite up and shrinking it to make room.
	/// </summary>
	private static readonly Vector3 EVENT_LIMIT_SPRITE_POS = new Vector3(0f, 6f, 0f);
	private static readonly Vector3 EVENT_LIMIT_SPRITE_SCALE = new Vector3(0.85f, 0.85f, 1f);
	/// <summary>
	/// Local start positions for the first digit sprite; the event variant is only used as a start
	/// point since event headers clear every digit sprite anyway.
	/// </summary>
	private static readonly Vector3 MAIN_PAGE_LABEL_NUM_POS = new Vector3(70f, 0f, 0f);
	private static readonly Vector3 EVENT_PAGE_LABEL_NUM_POS = new Vector3(40f, 0f, 0f);
	/// <summary>
	/// Initial value of state; both FinishState and StartState treat it as a no-op.
	/// </summary>
	private const int STATE_INIT = 0;
	/// <summary>
	/// Entered from eventChapterSelectBack and OnButton_back; Update, FinishState and StartState
	/// have no branch for this value, so nothing runs on its own while the machine sits here.
	/// </summary>
	private const int STATE_QUEST_CHAPTER_SELECT = 2;
	/// <summary>
	/// Resting state where a chapter container is shown and the player picks pages or stages; a
	/// pending resume is only acted on while in this state.
	/// </summary>
	private const int STATE_QUEST_STAGE_SELECT = 3;
	/// <summary>
	/// Saves user data, fades the overlay to full, and after the 0.3 second wait loads the battle
	/// scene.
	/// </summary>
	private const int STATE_QUEST_START = 4;
	private const int STATE_QUEST_CLEAR = 5;
	/// <summary>
	/// The three adventure talk phases: opening the letterbox bars, waiting for AdvManager to
	/// finish, then closing the bars and routing by advStageBeforFlag.
	/// </summary>
	private const int STATE_EVENT_ADV_START = 6;
	private const int STATE_EVENT_ADV = 7;
	private const int STATE_EVENT_ADV_END = 8;
	/// <summary>
	/// Free map browsing: drag input feeds mapTargetVector and Update applies it with decay.
	/// </summary>
	private const int STATE_MAP_VIEW = 9;
	/// <summary>
	/// Held while LoadStageClearAdvAssetBundle runs; Update has no branch for it, and the coroutine
	/// itself moves on to STATE_EVENT_ADV_START once all loads end.
	/// </summary>
	private const int STATE_EVENT_ADV_ASSET_LOAD = 10;
	/// <summary>
	/// Dialog states: each creates a window in StartState and waits in Update for checkFinish
	/// before branching on the chosen button.
	/// </summary>
	private const int STATE_DIALOG_ACT_SHORTAGE = 20;
	private const int STATE_SORTIE_NOT = 21;
	private const int STATE_DIALOG_ALREADY_CLEAR_STAGE = 22;
	private const int STATE_ITEM_BUY_ITEM_BOX_CONFIRM = 23;
	private const int STATE_ITEM_BUY_UNIT_BOX_CONFIRM = 24;
	/// <summary>
	/// Builds the queue of post-sync talks (advEndStateList) in a single Update pass and starts the
	/// first one.
	/// </summary>
	private const int STATE_ADV_VIEW_CHECK = 25;
	/// <summary>
	/// Generated talk states: StartState requests the sprite and background bundles, and Update
	/// waits for loadEndFlg before building the talk script.
	/// </summary>
	private const int STATE_STORAGE_OVER_ADV = 26;
	private const int STATE_UNIT_OVER_ADV = 27;
	private const int STATE_COIN_OVER_ADV = 28;
	private const int STATE_NEW_STRENGTH_ADV = 29;
	private const int STATE_TERMEVENT_ADV = 30;
	/// <summary>
	/// News is driven by window onFinish callbacks in SetNewsView, so Update has nothing to do
	/// here.
	/// </summary>
	private const int STATE_VIEW_NEWS = 31;
	/// <summary>
	/// Review guide flow: show the guide window, then request QUEST_MAIN, then finish the
	/// interrupted chapter clear animation.
	/// </summary>
	private const int STATE_VIEW_REVIEW_GUIDE = 32;
	private const int STATE_VIEW_REVIEW_GUIDE_CONNECT = 33;
	private const int STATE_VIEW_REVIEW_GUIDE_AFTER = 34;
	private const int STATE_FIRST_HUNT_ADV = 35;
	private const int STATE_NEW_BIG_NEWS_ADV = 36;
	private const int STATE_HAVE_TICKET_ADV = 37;
	private const int STATE_BAR_DELIVERY_UNLOCK_ADV = 38;
	/// <summary>
	/// Shows newly unlocked menus, hunts and story sections, and moves on to STATE_ADV_VIEW_CHECK.
	/// </summary>
	private const int STATE_MENU_UNLOCK_CHECK = 39;
	
	
	/// <summary>
	/// Server request states; each creates a fresh connectObject in StartState and Update polls
	/// checkFinish on it.
	/// </summary>
	private const int STATE_CONNECT_STAGE_START = 50;
	private const int STATE_CONNECT_ACT_RECOVERY = 51;
	private const int STATE_CONNECT_ITEM_BUY_ITEM_BOX = 52;
	private const int STATE_CONNECT_ITEM_BUY_UNIT_BOX = 53;
	/// <summary>
	/// Startup sync chain: GET_STATE_START waits 0.1 s, then QUEST_MAIN, MESSAGE and NEWS run in
	/// order, each failure going to STATE_CONNECT_ERROR_TITLE_BACK.
	/// </summary>
	private const int STATE_CONNECT_GET_STATE_START = 54;
	private const int STATE_CONNECT_GET_STATE = 55;
	private const int STATE_CONNECT_GET_MESSAGE = 56;
	private const int STATE_CONNECT_GET_NEWS = 57;
	/// <summary>
	/// Reports to the server which event talks were shown, sending the quest type and id of each
	/// entry in eventInfoDataList.
	/// </summary>
	private const int STATE_CONNECT_READ_TERMEVENT_ADV = 61;
	/// <summary>
	/// START_LOAD_ASSETBUNDLE collects reward bundle names and kicks off the load in one frame; the
	/// CHECK state waits for the load and then runs SetGetStateConnectEndState.
	/// </summary>
	private const int STATE_START_LOAD_ASSETBUNDLE = 62;
	private const int STATE_CHECK_START_CONNECT_LOAD_ASSETBUNDLE = 63;
	private const int STATE_NEW_STAGE_7_ADV = 64;
	
	/// <summary>
	/// Resume sync run as sub-steps of resumeState rather than as separate states.
	/// </summary>
	private const int STATE_RESUME_CHECK = 80;
	
	/// <summary>
	/// 一時停止処理用.
	/// </summary>
	private enum RESUME_STATE
	{
		/// <summary>
		/// No resume pending; OnApplicationPause only moves from NONE to START, so a second resume
		/// during a running sync does not restart it.
		/// </summary>
		NONE,					// 初期値.
		/// <summary>
		/// Set when the app returns from the background; Update turns it into STATE_RESUME_CHECK
		/// only from the stage select state.
		/// </summary>
		START,					// 再開処理開始.
		/// <summary>
		/// Set by StartState of STATE_RESUME_CHECK while the QUEST_MAIN request is running.
		/// </summary>
		GET_STATEUS,			// ゲットステータス.
		GET_MESSAGE,			// ゲットメッセージ.
		GET_NEWS,				// ゲットニュース.
		/// <summary>
		/// Waits for the reward bundle load started after a successful QUEST_MAIN response.
		/// </summary>
		CHECK_LOAD_ASSETBUNDLE,	// アセットバンドルダウンロードチェック.
		/// <summary>
		/// Runs the data version check and refreshes chapter lists and menus before moving on to
		/// STATE_ADV_VIEW_CHECK.
		/// </summary>
		END,					// 再開終了.
	}
	
	/// <summary>
	/// Shows a communication error message, then loads the title scene once it is closed.
	/// </summary>
	private const int STATE_CONNECT_ERROR_TITLE_BACK = 97;
	/// <summary>
	/// No Update work; the message window callback set in CheckDataVersionUp performs the title
	/// transition.
	/// </summary>
	private const int STATE_STAGE_DATA_TITLE_BACK = 98;

	/// <summary>
	/// Fades out and loads leftSideNextSceneName after a 0.3 second wait.
	/// </summary>
	private const int STATE_LEFT_SIDE_SCENE_CHANGE = 99;
	
	/// <summary>
	/// Parking value used by the coroutine setState while it waits; no branch matches it, so Update
	/// and the state hooks do nothing during the delay.
	/// </summary>
	private const int STATE_DELAY = 100;					// ディレイステート.
	
	/// <summary>
	/// Current state id; write it only through setState so the FinishState/StartState hooks run.
	/// </summary>
	private int state = 0;
	
	/// <summary>
	/// Sub-step of the resume sync; reset to NONE by FinishState when STATE_RESUME_CHECK is left.
	/// </summary>
	private RESUME_STATE resumeState = RESUME_STATE.NONE;	// 再開ステート.
	
	
	
	/// <summary>
	/// uiRoot is also published as GlobalData.uiPanel, the parent for windows and labels created
	/// here; uiRootFront receives the status window text during chapter flicks.
	/// </summary>
	public UIPanel uiRoot;
	public UIPanel uiRootFront;
	/// <summary>
	/// Hidden while an adventure talk is showing and restored when STATE_EVENT_ADV_END is left.
	/// </summary>
	public GameObject chapterContainerTextRoot;
	
	/// <summary>
	/// Replaced by each connect state or resume sub-step; the Update branches always poll the most
	/// recently created instance.
	/// </summary>
	private ConnectObject connectObject = null;
	
	/// <summary>
	/// Holds the unit object and the loupe sprite; worldMap is the sprite whose image SetMapPos
	/// swaps when the map number changes.
	/// </summary>
	public GameObject panelMap;
	public SpriteRenderer worldMap;
	
	public UserStatusWindow2 userStatusWindow2;
	
	/// <summary>
	/// Quest type switch buttons; also a source of unlock messages in
	/// SetNewViewUnlockMessageWindow.
	/// </summary>
	public QuestChangeButtons2 questChangeButton2;
	
	/// <summary>
	/// At most one container per quest type; FinishState of stage select slides it out and clears
	/// the reference, and StartState creates a new one only while the field is null.
	/// </summary>
	private QuestSelectChapterContainer2 mainChapterContainer;
	private QuestSelectChapterContainer2 eventChapterContainer;
	
	/// <summary>
	/// Current zero-based page per quest type, indexed 0 for main and 2 for event.
	/// </summary>
	private List<int> pageList = new List<int>(){ 0, 0, 0 };
	/// <summary>
	/// Page counts per quest type; slots 0 and 2 are recomputed from the unlocked chapter lists
	/// after every sync.
	/// </summary>
	private List<int> pageMaxList = new List<int>(){ 1, 1, 1 };
	/// <summary>
	/// Unlocked main and event chapters in master order; with one chapter per page,
	/// mianChapterList[pageList[0]] is the chapter on the current page.
	/// </summary>
	private List<QuestMainMasterData.ChapterData> mianChapterList;
	private List<QuestSubMasterData.ChapterData> subChapterList;
	private List<QuestEventMasterData.ChapterData> eventChapterList;
	
	/// <summary>
	/// Cancelled when stage select is left and decided when OnButton_back runs.
	/// </summary>
	private	UiUnitCommandButton	backButton = null;
	
	//--------------------
	// サイドメニュー
	private LeftSideMenu2 leftSideMenu2;
	
	/// <summary>
	/// Scene objects destroyed by stageStart before a stage begins.
	/// </summary>
	public GameObject dataClearButton = null;
	public GameObject allOpenButton = null;
	public GameObject charaGetButton = null;
	
	public GameObject debugText = null;

	/// <summary>
	/// At most one message window at a time; StartState checks it for null before opening the
	/// event-ended notice so that notice is not stacked twice.
	/// </summary>
	private MessageWindow messageWindow = null;
	
	//--------------------------------------------------------------------------
	// クリア演出.
	private int selectQuestTypeId;
	/// <summary>
	/// Selected chapter and stage; written back to GlobalData on each entry into stage select so a
	/// later return to this scene restores them.
	/// </summary>
	private int selectChapterId;
	private int selectStageId;
	/// <summary>
	/// Routes STATE_EVENT_ADV_END: 0 is a pre-stage talk that continues to the battle, 1 is a
	/// post-clear talk that continues to STATE_QUEST_CLEAR, and 2 is a map talk that continues
	/// through advEndStateList.
	/// </summary>
	private int advStageBeforFlag = 0;
	public AdvManager advManager;
	private StageData stageData;
	/// <summary>
	/// Index of a stage talk (stageAdvBefor or stageAdvAfter minus one, e.g. 3 gives 2); -1 means
	/// StartState plays allAdvData and allAdvString instead.
	/// </summary>
	private int advId = -1;
	/// <summary>
	/// Talk script built in code or taken from event info: each inner list is one command of ints,
	/// and string operands index into allAdvString.
	/// </summary>
	private List<List<int>> allAdvData = null;
	private List<string> allAdvString = null;
	
	/// <summary>
	/// Copies of the GlobalData clear flags taken in STATE_QUEST_CLEAR; clapterNextFlg records
	/// whether a following main chapter exists, so the review guide path can resume the right
	/// animation afterwards.
	/// </summary>
	private int chapterClearFlg = 0;
	private int sectionClearFlg = 0;
	private bool clapterNextFlg = false;
	// --------------------------------------------------------------------------
	// アドベンチャー演出処理
	public CameraBattle cameraBattle = null;
	public CameraMap cameraOther = null;
	public CameraAdjust cameraNGUINearSide = null;
	/// <summary>
	/// Lerp factor per second for the talk bars; at 60 fps each frame closes about 16 / 60 = 0.27
	/// of the remaining gap, so from 0 toward 400 the first frame reaches about 107.
	/// </summary>
	private float ADV_WINDOW_OPEN_SPEED = 16.0f;
	/// <summary>
	/// Delay in seconds before each queued map talk after the previous one closes.
	/// </summary>
	private float ADV_WINDOW_OPEN_TIME = 0.6f;
	private float BATTLE_WINDOW_OPEN_HEIGHT = 400.0f;
	/// <summary>
	/// Current bar height, animated between 0 and BATTLE_WINDOW_OPEN_HEIGHT and snapped once within
	/// 1 unit of the target.
	/// </summary>
	private float battleWindowOpenHeight = 0.0f;

	/// <summary>
	/// Page UI: the left and right colliders fire onPageLeft and onPageRight, and
	/// SetPageButtonActive hides them at the first and last page.
	/// </summary>
	private GameObject pageObject;
	private GameObject pageLeft;
	private GameObject pageRight;

	/// <summary>
	/// Short-lived effects shown for 1 second on each page turn.
	/// </summary>
	private GameObject pageLeftEffect;
	private GameObject pageRightEffect;

	/// <summary>
	/// Holds at most one label, the "current/max" page counter, created on the first stage select
	/// entry and updated afterwards.
	/// </summary>
	private List<NGUILabel> pageTextList = new List<NGUILabel>();

	/// <summary>
	/// Map button: its text toggles between the map caption and the back caption, and mapViewObj is
	/// the drag collider active only in STATE_MAP_VIEW.
	/// </summary>
	private SpriteRenderer buttonMapSp;
	private SpriteRenderer buttonMapTextMapSp;
	private SpriteRenderer buttonMapTextBackSp;
	private GameObject mapViewObj;

	/// <summary>
	/// Scene fade registered in GlobalData; the item box purchase requests also receive it.
	/// </summary>
	public FadeObject fade;
	
	public WorldMapFadeObject worldMapFadeObject = null;
	
	/// <summary>
	/// Full-screen overlay animated by FadeUIWidget to 0.7 for dialogs, 1 before a scene change and
	/// 0 to clear.
	/// </summary>
	public UI2DSprite nguiFade;

	/// <summary>
	/// Current yes/no window; getSelectButton returns 0 for the accept choice in every branch that
	/// reads it.
	/// </summary>
	private SelectWindow selectWindow;
	
	private ReviewGuideWindow reviewGuideWindow = null;
	
	/// <summary>
	/// Timer shared by QUEST_START, GET_STATE_START and LEFT_SIDE_SCENE_CHANGE; each StartState
	/// replaces it with a fresh one.
	/// </summary>
	private WaitTimeObject waitTime = null;
	
	public GameObject mapCamera;
	/// <summary>
	/// Drag velocity in map units; Update multiplies it by 0.75 every frame and zeroes it once both
	/// axes fall below 1.
	/// </summary>
	private Vector2 mapTargetVector = Vector2.zero;
	
	/// <summary>
	/// Turned on while animations, dialogs and connections run, and off again when control returns
	/// to stage selection.
	/// </summary>
	public GameObject touchArea;
	
	// パズルユニット.
	private UnitObject	unitObject	= null;
	
	// 虫メガネ.
	private SpriteRenderer	loupeSp = null;
	/// <summary>
	/// Whether the focused main section has loupe_flag 1; drives the loupe shown above the unit.
	/// </summary>
	private bool loupeViewFlg = false;
	
	/// <summary>
	/// Map number where the unit stands; when it differs from the displayed map the unit is hidden,
	/// and -1 means the unit is always shown.
	/// </summary>
	private int nowUnitMapId = -1;
	
	/// <summary>
	/// Chapter header renderer and its three digit renderers Number1 to Number3, so chapter numbers
	/// up to three digits can be displayed.
	/// </summary>
	private SpriteRenderer pageLabelSpRenderer = null;
	private List<SpriteRenderer> pageLabelNumburSpRendererList = new List<SpriteRenderer>();
	
	/// <summary>
	/// Header sprites by role: index 0 for main chapters, 1 for period-limited events, 2 to 8 for
	/// weekday events with eventId 0 to 6.
	/// </summary>
	private List<Sprite> pageLabelSpList = new List<Sprite>();
	/// <summary>
	/// Digit sprites 0 to 9 loaded from consecutive sprite names, so list index equals the digit
	/// value.
	/// </summary>
	private List<Sprite> pageLabelNumburSpList = new List<Sprite>();
	/// <summary>
	/// Label under the header showing a weekday restriction or the event period.
	/// </summary>
	private NGUILabel pageLabelEventLimit = null;

	/// <summary>
	/// Disabled-look sprites shown when the page is the first (left) or the last (right).
	/// </summary>
	private SpriteRenderer pageLeftOffButtonSp;
	private SpriteRenderer pageRightOffButtonSp;
	
	/// <summary>
	/// Queue of states to visit after each map talk; null means no queue is active and the
	/// post-talk route goes straight back to stage select.
	/// </summary>
	private List<int> advEndStateList = null;
	
	/// <summary>
	/// Scene that STATE_LEFT_SIDE_SCENE_CHANGE loads after its fade.
	/// </summary>
	private string leftSideNextSceneName = string.Empty;
	
	/// <summary>
	/// Direction the outgoing container slides out in FinishState and the new one slides in from in
	/// StartState; StartState resets it to RIGHT after use.
	/// </summary>
	private QuestSelectChapterContainer2.Move pageMoveVec;
	
	/// <summary>
	/// True between OnEventChapterOnClick and OnEventChapterOnUp; drag events are ignored
	/// otherwise.
	/// </summary>
	private bool flickFlg = false;
	
	//--------------------------------------------------------------------------
	// ニュース.
	private List<NewsMasterData.Data> newsList = new List<NewsMasterData.Data>();
	
	//--------------------------------------------------------------------------
	// 期間限定イベント.
	private List<EventInfoData>	eventInfoDataList = null;
	/// <summary>
	/// Entry of eventInfoDataList the next STATE_TERMEVENT_ADV will play; advanced after each one
	/// is consumed.
	/// </summary>
	private int eventInfoDataListIndex = 0;
	
	//--------------------------------------------------------------------------
	// 移動.
	private Vector3 targetEventPos = Vector3.zero;
	/// <summary>
	/// EventMoveChara phase: 0 idle, 1 shrinking and fading out, 2 growing back in at the target.
	/// </summary>
	private int eventAnimeState = 0;
	/// <summary>
	/// Set when the quest type changes so the next stage select entry moves the unit with the warp
	/// animation.
	/// </summary>
	private bool changeSelectQuestType = false;

	/// <summary>
	/// Created once on first open and reused on later opens.
	/// </summary>
	private OtherWindow otherWindow = null;
	
	/// <summary>
	/// Becomes true at the end of Start, so a resume callback arriving earlier does not start a
	/// resume sync.
	/// </summary>
	private bool initEndFlg = false;
	
	/// <summary>
	/// Loading indicator shared by many states; each creator reuses an existing instance by
	/// reactivating it, and finishers destroy it and null the field.
	/// </summary>
	private Loading loadObj = null;
	/// <summary>
	/// True while LoadStageStartAdvAssetBundle is still loading; STATE_CONNECT_STAGE_START waits on
	/// it before starting the stage.
	/// </summary>
	private bool loadFlag = false;
	
	/// <summary>
	/// Camera tween of the last animated map move; stopped when a map image swap snaps the camera
	/// instead.
	/// </summary>
	private MyTween mapPosMyTween = null;
	/// <summary>
	/// Set while SetMapPos runs; a second call during that time returns at once, which is why
	/// queued moves wait for it to clear.
	/// </summary>
	private bool mapPosMoveFlag = false;
	/// <summary>
	/// Map moves requested through SetMapPosStack, drained one per frame by Update when no move is
	/// running.
	/// </summary>
	private List<SetMapPosStackData> setMapPosStackDataList = null;

	//--------------------------------------------------------------------------
	// Clear - MonoBehaviour
	/// <summary>
	/// 初期処理.
	/// </summary>
	private void Start()
	{
		// Publishes the sound manager and UI roots through GlobalData; later sound calls still
		// check it for null before use.
		GlobalData.Get().soundManager = SoundManager.Get();
		GlobalData.Get().soundManager.stopBgmField();
		GlobalData.Get().soundManager.playMapBgm();
		GlobalData.Get().uiPanel = uiRoot;
		// Scales the battle layer by the ratio of the actual screen width to the design width,
		// e.g. a screen twice the design width gives scale 2 on both axes.
		GlobalData.Get().uiPanelBattleLayer = uiRoot.transform.FindChild("battleLayer").gameObject;
		GlobalData.Get().fade = fade;
		float width = GlobalData.Get().screenWidth / DefineData.SCREEN_WIDTH;
		Util.set_scale(GlobalData.Get().uiPanelBattleLayer, width, width);
		
		// Sets the status window title 0.1 seconds later rather than in this frame.
		StartCoroutine(UserStatusWindowOpenSub());
		
		//--------------------
		// サイド
		leftSideMenu2 = this.transform.FindChild("LeftSide2").GetComponent<LeftSideMenu2>();
		leftSideMenu2.Init(this);
		
		pageObject = transform.FindChild("page2").gameObject;
		pageLeft = pageObject.transform.FindChild("LeftCollider").gameObject;
		// Page turns fire on release (onUp) of the left and right colliders.
		MyEventListener.Get(pageLeft).onUp = onPageLeft;

		pageRight = pageObject.transform.FindChild("RightCollider").gameObject;
		MyEventListener.Get(pageRight).onUp = onPageRight;

		pageLeftEffect = pageObject.transform.FindChild("button effect E decision L").gameObject;
		pageRightEffect = pageObject.transform.FindChild("button effect E decision R").gameObject;

		pageLabelSpRenderer = pageObject.transform.FindChild("PageLabelSp").gameObject.GetComponent<SpriteRenderer>();
		// Digit renderers Number1 to Number3 are collected in order; StartState fills them from
		// the most significant digit.
		for (int i = 1; i <= 3; i++)
		{
			pageLabelNumburSpRendererList.Add(pageLabelSpRenderer.transform.FindChild("Number" + i).gameObject.GetComponent<SpriteRenderer>());
		}

		pageLeftOffButtonSp = pageObject.transform.FindChild("LeftOffButtonSp").gameObject.GetComponent<SpriteRenderer>();
		pageLeftOffButtonSp.gameObject.SetActive(true);

		pageRightOffButtonSp = pageObject.transform.FindChild("RightOffButtonSp").gameObject.GetComponent<SpriteRenderer>();
		pageRightOffButtonSp.gameObject.SetActive(true);

		// The order of these loads defines the indices StartState uses for the chapter header
		// sprite.
		pageLabelSpList.Add(Resources.Load<Sprite>("Sprites/Text/106"));
		pageLabelSpList.Add(Resources.Load<Sprite>("Sprites/Text/930"));
		pageLabelSpList.Add(Resources.Load<Sprite>("Sprites/Text/943"));
		pageLabelSpList.Add(Resources.Load<Sprite>("Sprites/Text/931"));
		pageLabelSpList.Add(Resources.Load<Sprite>("Sprites/Text/932"));
		pageLabelSpList.Add(Resources.Load<Sprite>("Sprites/Text/933"));
		pageLabelSpList.Add(Resources.Load<Sprite>("Sprites/Text/934"));
		pageLabelSpList.Add(Resources.Load<Sprite>("Sprites/Text/935"));
		pageLabelSpList.Add(Resources.Load<Sprite>("Sprites/Text/936"));
		
		// Digit sprites come from consecutive sprite names starting at this base, so
		// pageLabelNumburSpList[d] shows digit d.
		int pageLabelNumbur = 108;
		for (int i = 0; i < 10; i++)
		{
			pageLabelNumburSpList.Add(Resources.Load<Sprite>("Sprites/Text/" + (pageLabelNumbur + i)));
		}
		
		// Limit label created hidden at a fixed UI position; StartState shows it only for event
		// chapters that have a restriction or period.
		pageLabelEventLimit = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, string.Empty, 48f, 192f, 5);
		pageLabelEventLimit.setWidth(345);
		pageLabelEventLimit.setHeight(20);
		pageLabelEventLimit.setFontSize(14);
		pageLabelEventLimit.setFontColor(NGUILabel.FONT_COLOR_TYPE.WHITE);
		pageLabelEventLimit.setEffectOutline(Color.black);
		pageLabelEventLimit.gameObject.SetActive(false);
		
		buttonMapSp = pageObject.transform.FindChild("ButtonMap").gameObject.GetComponent<SpriteRenderer>();
		Vector3 buttonMapSpPos = buttonMapSp.transform.position;

		buttonMapTextMapSp = pageObject.transform.FindChild("ButtonMapTextMap").gameObject.GetComponent<SpriteRenderer>();
		buttonMapTextBackSp = pageObject.transform.FindChild("ButtonMapTextBack").gameObject.GetComponent<SpriteRenderer>();

		MyEventListener.Get(buttonMapSp.gameObject).onUp = OnButtonEventMap;
		
		mapViewObj = pageObject.transform.FindChild("MapViewCollider").gameObject;
		MyEventListener.Get(mapViewObj).onDrag = OnEventMapDrag;

		// The map starts black and SetGetStateConnectEndState tweens it to white once the sync
		// finishes.
		worldMap.color = Color.black;
		// Opening map image is chosen from the map number of the main chapter stored in
		// GlobalData.selectChapterId.
		int mapNo = QuestMainMasterData.Get.GetChapterData(GlobalData.Get().selectChapterId).mapNo;
		string worldMapBgFileName = AssetBundleManager.GetAssetBundleFileNameWorldMap(mapNo);
		worldMap.sprite = AssetBundleManager.instance.LoadResourceFromFileName<Sprite>( "Sprites/SceneBg/", worldMapBgFileName, ".png" );
		// The map fade overlay is sized to the loaded sprite's pixel rect.
		worldMapFadeObject.setSize((int)worldMap.sprite.rect.width, (int)worldMap.sprite.rect.height);

		// 虫めがね.
		loupeSp = panelMap.transform.FindChild("LoupeSp").GetComponent<SpriteRenderer>();
		
		// Marked only after all lookups above succeed, enabling resume handling.
		initEndFlg = true;
		
		// Starts the startup sync chain; nothing below runs until SetGetStateConnectEndState is
		// reached from the asset bundle check state.
		setState(STATE_CONNECT_GET_STATE_START);
	}
	
	/// <summary>
	/// 一時停止.
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	private void OnApplicationPause(bool pause)
	{
		// Only a resume (pause false) after Start completed, with no resume already pending,
		// queues a resume sync; Update starts it once stage selection is active.
		if(pause == false)
		{
			if(initEndFlg == true)
			{
				if(resumeState == RESUME_STATE.NONE)
				{
					resumeState = RESUME_STATE.START;
				}
			}
		}
	}
	
	// 接続後の初期化
	private void SetGetStateConnectEndState()
	{
		// Fades the map in from black over 0.2 seconds now that data is ready.
		MyTween.Add( worldMap.gameObject, 0.2f, 0f, MyTween.Loop.ONCE).Color(Color.black, Color.white);
		
		// The unit object is built once from the first user unit and only reactivated on later
		// calls, which happen after a resume.
		if(unitObject == null)
		{
			// パズルユニット.
			UnitData unit = UserLegionData.Get().getUnitData(0);
			unitObject = UnitObject.CreateObject(panelMap.transform.FindChild("UnitObj").gameObject, unit, UnitObject.ATTRIBUTE_ALLY, 0);
			unitObject.setHpGaugeDraw(false);
			unitObject.setLayer_2(0);
			unitObject.setSortingLayer("Default");
			unitObject.setMoveSpeed_2(50);
		}
		else
		{
			unitObject.gameObject.SetActive(true);
		}
		// Parenting the loupe to the unit makes it follow every unit move, 35 units above it.
		loupeSp.transform.parent = unitObject.transform;
		loupeSp.transform.localPosition = new Vector3(0f, 35f, 0f);
		
		// On a pending data or version update the rest of the setup is skipped, and the message
		// window returns the player to the title.
		if(CheckDataVersionUp() == true)
		{
			return;
		}
		
		leftSideMenu2.RefreshUnlock();
		
		// Page counts are recomputed after the sync because unlocked chapters may have changed.
		mianChapterList = QuestMainMasterData.Get.GetChapterList(true, true);
		pageMaxList[0] = Mathf.CeilToInt((float)mianChapterList.Count / (float)PAGE_MAX_NUM);
		
		eventChapterList = QuestEventMasterData.Get.GetChapterList(true);
		pageMaxList[2] = Mathf.CeilToInt((float)eventChapterList.Count / (float)PAGE_MAX_NUM);
		
		// Quest type 1 has no page handling here; it is shown on button 0 and remapped to main
		// further down.
		selectQuestTypeId = GlobalData.Get().selectQuestTypeId;
		if(selectQuestTypeId == 1)
		{
			questChangeButton2.Init(this, 0);
		}
		else
		{
			questChangeButton2.Init(this, selectQuestTypeId);
		}
		
		// A flag of 1 means the scene was entered after clearing a stage; StartState of stage
		// select writes 2, so a plain return lands in the later branches.
		if(GlobalData.Get().selectStageClearFlag == 1)
		{
			selectChapterId = GlobalData.Get().selectChapterId;
			selectStageId = GlobalData.Get().selectStageId;

			// A main quest with a cleared section moves the unit onto the cleared section;
			// otherwise the unit stays at the last unlocked main chapter and only the camera goes
			// to the selected chapter.
			if(selectQuestTypeId == 0)
			{
				if(GlobalData.Get().quest_select_section_clear_flag == 1)
				{
					StartCoroutine(SetMapPos(selectQuestTypeId, selectChapterId, selectStageId, false, true, false));
				}
				else
				{
					int mainLastChapterId = GetMainLastChapterId();
					nowUnitMapId = QuestMainMasterData.Get.GetChapterData(mainLastChapterId).mapNo;
					SetUnitPos(0, mainLastChapterId);
					StartCoroutine(SetMapPos(0, selectChapterId, -1, false, false, false));
				}
			}
			else if(selectQuestTypeId == 2)
			{
				int mainLastChapterId = GetMainLastChapterId();
				SetUnitPos(0, mainLastChapterId);
				StartCoroutine(SetMapPos(2, selectChapterId, -1, false, false, false));
			}
			else
			{
				int mainLastChapterId = GetMainLastChapterId();
				nowUnitMapId = QuestMainMasterData.Get.GetChapterData(mainLastChapterId).mapNo;

				selectChapterId = mainLastChapterId;
				selectQuestTypeId = 0;
				StartCoroutine(SetMapPos(selectQuestTypeId, mainLastChapterId, -1, false, true, false));
			}

			// Derives the page of the restored chapter, so the clear animation indexes the right
			// chapter.
			SetPageNumWithChapterId();
			
			StageData stageData = GlobalData.Get().stageData;
			// A positive stageAdvAfter means a post-clear talk plays first, e.g. stageAdvAfter 3
			// plays talk index 2, and its asset loading takes over the state flow.
			if(0 < stageData.stageAdvAfter)
			{
				advStageBeforFlag = 1;
				advManager.setStageData(stageData);
				advId = stageData.stageAdvAfter - 1;
				
				setState(STATE_EVENT_ADV_ASSET_LOAD);
				StartCoroutine(LoadStageClearAdvAssetBundle());
			}
			else
			{
				leftSideMenu2.Open();
				setState(STATE_QUEST_CLEAR);
			}
		}
		else if(0 <= GlobalData.Get().selectChapterId)
		{
			leftSideMenu2.Open();
			
			selectChapterId = GlobalData.Get().selectChapterId;
			
			if(selectQuestTypeId == 0)
			{
				int mainLastChapterId = GetMainLastChapterId();
				nowUnitMapId = QuestMainMasterData.Get.GetChapterData(mainLastChapterId).mapNo;
				SetUnitPos(0, mainLastChapterId);
				StartCoroutine(SetMapPos(0, selectChapterId, -1, false, false, false));
			}
			else if(selectQuestTypeId == 2)
			{
				int mainLastChapterId = GetMainLastChapterId();
				SetUnitPos(0, mainLastChapterId);
				StartCoroutine(SetMapPos(2, selectChapterId, -1, false, true, false));
			}
			else
			{
				int mainLastChapterId = GetMainLastChapterId();
				nowUnitMapId = QuestMainMasterData.Get.GetChapterData(mainLastChapterId).mapNo;
				
				selectChapterId = mainLastChapterId;
				selectQuestTypeId = 0;
				StartCoroutine(SetMapPos(selectQuestTypeId, mainLastChapterId, -1, false, true, false));
			}

			SetPageNumWithChapterId();
			
			touchArea.SetActive(true);
			StartCoroutine(setState(STATE_MENU_UNLOCK_CHECK, 0.0f, 0.3f));
		}
		else
		{
			leftSideMenu2.Open();
			
			if(selectQuestTypeId != 0 && selectQuestTypeId != 2)
			{
				selectQuestTypeId = 0;
			}
			
			SetPageNum();
			
			if(selectQuestTypeId == 0)
			{
				int mainLastChapterId = GetMainLastChapterId();
				nowUnitMapId = QuestMainMasterData.Get.GetChapterData(mainLastChapterId).mapNo;
				StartCoroutine(SetMapPos(0, mainLastChapterId, -1, false, true, false));
			}
			else if(selectQuestTypeId == 2)
			{
				StartCoroutine(SetMapPos(2, selectChapterId, -1, false, true, false));
			}
			else
			{
				int mainLastChapterId = GetMainLastChapterId();
				nowUnitMapId = QuestMainMasterData.Get.GetChapterData(mainLastChapterId).mapNo;
				
				selectChapterId = mainLastChapterId;
				selectQuestTypeId = 0;
				StartCoroutine(SetMapPos(selectQuestTypeId, mainLastChapterId, -1, false, true, false));
			}
			
			touchArea.SetActive(true);
			StartCoroutine(setState(STATE_MENU_UNLOCK_CHECK, 0.0f, 0.3f));
		}
	}
	
	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update()
	{
		// Waits for the timer started in StartState before leaving for the battle scene.
		if(state == STATE_QUEST_START)
		{
			if(waitTime.checkWaitTime() == true)
			{
				SceneTransition.LoadLevel("SceneBattleField");
			}
		}
		else if(state == STATE_QUEST_STAGE_SELECT)
		{
			// A resume is acted on only in stage selection, and only once the other-menu window is
			// absent or closed, so a running flow is never cut.
			if(resumeState == RESUME_STATE.START)
			{
				if(otherWindow == null || otherWindow.CheckClosed() == true)
				{
					// 通信エラーが起きたままカードクローズボタンを押して
					// 再度ロビーに戻って来た場合の対応として
					// ここのメッセージウィンドウクローズ処理を追加.
					if(messageWindow != null)
					{
						messageWindow.onFinish = null;
						messageWindow.close();
						messageWindow = null;
					}
					
					// FinishState of stage select slides the current container out to the right as
					// the resume check begins.
					pageMoveVec = QuestSelectChapterContainer2.Move.RIGHT;
					setState(STATE_RESUME_CHECK);
				}
			}
		}
		else if(state == STATE_EVENT_ADV_START)
		{
			// The side menu is closed every frame while the bars open.
			leftSideMenu2.Close();
			
			// Eases the bar height toward 400; once within 1 unit it snaps to the target and the
			// talk itself starts.
			battleWindowOpenHeight = Mathf.Lerp(battleWindowOpenHeight, BATTLE_WINDOW_OPEN_HEIGHT, ADV_WINDOW_OPEN_SPEED * Time.deltaTime);
			
			if(battleWindowOpenHeight < BATTLE_WINDOW_OPEN_HEIGHT - 1f)
			{
				cameraBattle.setClipHeight_2(battleWindowOpenHeight);
				advManager.setBarHeight(battleWindowOpenHeight);
			}
			else
			{
				battleWindowOpenHeight = BATTLE_WINDOW_OPEN_HEIGHT;
				cameraBattle.setClipHeight_2(battleWindowOpenHeight);
				advManager.setBarHeight(battleWindowOpenHeight);
				setState(STATE_EVENT_ADV);
			}
		}
		else if(state == STATE_EVENT_ADV)
		{
			if(advManager.checkEnd() == true)
			{
				setState(STATE_EVENT_ADV_END);
			}
		}
		else if(state == STATE_EVENT_ADV_END)
		{
			// Eases the bars shut; below 1 unit they snap to 0, the bars fade, and the route
			// follows advStageBeforFlag.
			battleWindowOpenHeight = Mathf.Lerp(battleWindowOpenHeight, 0.0f, ADV_WINDOW_OPEN_SPEED * Time.deltaTime);
			
			if(1f < battleWindowOpenHeight)
			{
				cameraBattle.setClipHeight_2(battleWindowOpenHeight);
				advManager.setBarHeight(battleWindowOpenHeight);
			}
			else
			{
				battleWindowOpenHeight = 0f;
				cameraBattle.setClipHeight_2(battleWindowOpenHeight);
				advManager.setBarHeight(battleWindowOpenHeight);
				advManager.setBarFadeOut();

				// Pre-stage talk (0) goes on to the battle and post-clear talk (1) to the clear
				// animations; map talks (2) restart the map BGM and follow the queue.
				if(advStageBeforFlag == 0)
				{
					setState(STATE_QUEST_START);
				}
				else if(advStageBeforFlag == 1)
				{
				    GlobalData.Get().soundManager.playMapBgm();
					setState(STATE_QUEST_CLEAR);
				}
				else
				{
					GlobalData.Get().soundManager.playMapBgm();

					// With no queue active the map talk returns straight to stage select.
					if(advEndStateList == null)
					{
						setState(STATE_QUEST_STAGE_SELECT);
					}
					else
					{
						// An empty queue ends the sequence: if event info entries are left the
						// server is told they were read, otherwise stage select resumes.
						if(advEndStateList.Count == 0)
						{
							touchArea.SetActive(false);
							advEndStateList = null;
							
							if(eventInfoDataList != null && 0 < eventInfoDataList.Count)
							{
								setState(STATE_CONNECT_READ_TERMEVENT_ADV);
							}
							else
							{
								setState(STATE_QUEST_STAGE_SELECT);
							}
						}
						else
						{
							// Pops the next queued talk state and starts it after
							// ADV_WINDOW_OPEN_TIME, with the machine parked in STATE_DELAY
							// meanwhile.
							int endState = advEndStateList[0];
							advEndStateList.RemoveAt(0);
							StartCoroutine(setState(endState, ADV_WINDOW_OPEN_TIME, 0f));
						}
					}
				}
			}
		}
		else if(state == STATE_ADV_VIEW_CHECK)
		{
			// Rebuilt on every check; order of the Add calls below is the order the talks play.
			advEndStateList = new List<int>();
			
			if(eventInfoDataList != null)
			{
				eventInfoDataListIndex = 0;

				// Event info talks are dropped entirely while the event quest menu unlock
				// parameter is -1; otherwise one talk state is queued per entry.
				if(GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_EVENT_QUEST) == -1)
				{
					eventInfoDataList = null;
				}
				else
				{
					foreach(EventInfoData data in eventInfoDataList)
					{
						advEndStateList.Add(STATE_TERMEVENT_ADV);
					}
				}
			}
			
			// Each warning talk is shown once per field-map key: the key starts at -1, is set to 1
			// when queued, and the talk needs both the over-limit condition and the -1 key.
			if(UserLegionData.Get().getStorageItemMax() < UserLegionData.Get().getStorageItemNumber() && SceneTransition.GetFieldMapMoveClearState( "STATE_STORAGE_OVER_ADV", -1 ) == -1)
			{
				SceneTransition.SetFieldMapMoveClearState( "STATE_STORAGE_OVER_ADV", 1 );
				advEndStateList.Add(STATE_STORAGE_OVER_ADV);
			}

			if(UserLegionData.Get().boxUnitMax.Value < UserLegionData.Get().getUnitNumber() && SceneTransition.GetFieldMapMoveClearState( "STATE_UNIT_OVER_ADV", -1 ) == -1)
			{
				SceneTransition.SetFieldMapMoveClearState( "STATE_UNIT_OVER_ADV", 1 );
				advEndStateList.Add(STATE_UNIT_OVER_ADV);
			}

			// Coin warning fires when the hand total reaches or passes the cap, not only when it
			// exceeds it.
			if(DefineData.MAXNUM_COIN <= UserLegionData.Get().getChargeMoneyHand() && SceneTransition.GetFieldMapMoveClearState( "STATE_COIN_OVER_ADV", -1 ) == -1)
			{
				SceneTransition.SetFieldMapMoveClearState( "STATE_COIN_OVER_ADV", 1 );
				advEndStateList.Add(STATE_COIN_OVER_ADV);
			}

			// Crafting talk needs both weapon menus unlocked, a positive current count no lower
			// than the previous count, prevMuchFlg false and an unused key.
			if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.WEAPON) == true &&
				MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.WEAPON_CLAFT) == true)
			{
				if(	false == WeaponStrengthMasterData.Get.prevMuchFlg &&
					0<WeaponStrengthMasterData.Get.nowNum &&
					WeaponStrengthMasterData.Get.nowNum >= WeaponStrengthMasterData.Get.prevNum &&
					SceneTransition.GetFieldMapMoveClearState( "STATE_NEW_STRENGTH_ADV", -1 ) == -1)
				{
					//新しい武器を作れます
					SceneTransition.SetFieldMapMoveClearState( "STATE_NEW_STRENGTH_ADV", 1 );
					WeaponStrengthMasterData.Get.prevMuchFlg = false;
					advEndStateList.Add(STATE_NEW_STRENGTH_ADV);
				}
			}
			
			//初めて解除された場合のみ
			bool isStateNewBigNewsAdv = false;

			// First hunt talk requires the monster menu unlocked, its unlock parameter at 0 and
			// its key unused; when queued it suppresses the big news check.
			if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.MONSTER) == true)
			{
				if(GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_MONSTER) == 0 &&
					SceneTransition.GetFieldMapMoveClearState( "STATE_FIRST_HUNT_ADV", -1 ) == -1)
				{
					SceneTransition.SetFieldMapMoveClearState( "STATE_FIRST_HUNT_ADV", 1 );
					advEndStateList.Add(STATE_FIRST_HUNT_ADV);
					isStateNewBigNewsAdv = true;
				}
			}

			// Big news is considered only when the monster menu parameter is not -1 and at least
			// one hunt has run.
			if(isStateNewBigNewsAdv == false)
			{
				if(GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_MONSTER) != -1)
				{
					if( 0 < GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) )
					{
						List<BigNewsMasterData.Data> dataList = BigNewsMasterData.Get.GetOpenBigNewsList();
						//表示済みリストを取得
						List<int> viewBigNewsAdvList = GlobalData.Get().viewBigNewsAdvList;
						
						bool checkViewAdv = false;
						// Any unread open news id not yet in GlobalData.viewBigNewsAdvList is
						// recorded there, so one talk covers all new ids and an id already listed
						// never queues it again.
						foreach(var data in dataList)
						{
							if(BigNewsMasterData.Get.CheckReadFlg(data.id) == false)
							{
								//表示済みでないか
								if(viewBigNewsAdvList.Contains(data.id) == false)
								{
									//表示済みリストに入ってないので追加してイベント表示を予約
									viewBigNewsAdvList.Add(data.id);
									checkViewAdv = true;
								}
							}
						}

						if(checkViewAdv == true)
						{
							advEndStateList.Add(STATE_NEW_BIG_NEWS_ADV);
							isStateNewBigNewsAdv = true;
						}
					}
				}
			}
			
			// Because && binds tighter than ||, this runs when the monster menu is unlocked and no
			// big news talk was queued, or whenever the stored ticket number is negative.
			if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.MONSTER) == true &&
					isStateNewBigNewsAdv == false ||
					UserLegionData.Get().haveTicketNumber < 0)
			{
				int haveTicketCounter = UserLegionData.Get().getHaveItemCounter(DefineData.HaveItemData.HAVE_ITEM_TYPE.AUTO_TICKET, 13);
				
				// The talk plays only when the stored count was non-negative and has grown, e.g.
				// stored 2 and now 3; a stored -1 only records the current count.
				if( 0 <= UserLegionData.Get().haveTicketNumber && UserLegionData.Get().haveTicketNumber < haveTicketCounter)
				{
					//チケットを入手しました
					advEndStateList.Add(STATE_HAVE_TICKET_ADV);
				}

				UserLegionData.Get().haveTicketNumber = haveTicketCounter;
			}
			
			if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.BAR) == true &&
				MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.BAR_QUEST_DELIVERY) == true)
			{
				// The delivery talk plays once: the parameter moves from -1 to 1 when the talk is
				// queued.
				if(GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_BAR_DELIVERY_ADV) == -1)
				{
					//納品クエスト解放演出
					GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.MENU_UNLOCK_BAR_DELIVERY_ADV, 1);
					advEndStateList.Add(STATE_BAR_DELIVERY_UNLOCK_ADV);
				}
			}

			// Starts the first queued talk after 0.6 seconds; with an empty queue stage select
			// resumes at once.
			if(0 < advEndStateList.Count)
			{
				touchArea.SetActive(true);
				int endState = advEndStateList[0];
				advEndStateList.RemoveAt(0);
				StartCoroutine(setState(endState, 0.6f, 0f));
			}
			else
			{
				setState(STATE_QUEST_STAGE_SELECT);
			}
		}
		else if(state == STATE_TERMEVENT_ADV)
		{
			// Waits for the bundles requested in StartState, then copies this entry's script and
			// text and advances the index so the next queued entry uses the next event.
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				advStageBeforFlag = 2;
				advId = -1;
				allAdvData = eventInfoDataList[eventInfoDataListIndex].getAdvBinary();
				allAdvString = eventInfoDataList[eventInfoDataListIndex].getAdvText();
				eventInfoDataListIndex++;

				setState(STATE_EVENT_ADV_START);
			}
		}
		else if(state == STATE_STORAGE_OVER_ADV)
		{
			// Each generated talk follows the same pattern: wait for its bundles, mark it as a map
			// talk with advId -1, rebuild the script lists, and open the bars.
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				advStageBeforFlag = 2;
				advId = -1;
				allAdvData = new List<List<int>>();
				allAdvString = new List<string>();
				
				createStorageOverAdvData(ref allAdvData, ref allAdvString);
				
				setState(STATE_EVENT_ADV_START);
			}
		}
		else if(state == STATE_UNIT_OVER_ADV)
		{
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				advStageBeforFlag = 2;
				advId = -1;
				allAdvData = new List<List<int>>();
				allAdvString = new List<string>();
				
				createUnitOverAdvData(ref allAdvData, ref allAdvString);
				
				setState(STATE_EVENT_ADV_START);
			}
		}
		else if(state == STATE_COIN_OVER_ADV)
		{
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				advStageBeforFlag = 2;
				advId = -1;
				allAdvData = new List<List<int>>();
				allAdvString = new List<string>();
				
				createCoinOverAdvData(ref allAdvData, ref allAdvString);
				
				setState(STATE_EVENT_ADV_START);
			}
		}
		else if(state == STATE_NEW_STRENGTH_ADV)
		{
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				advStageBeforFlag = 2;
				advId = -1;
				allAdvData = new List<List<int>>();
				allAdvString = new List<string>();
				
				createCanStrengthAdvData(ref allAdvData, ref allAdvString);
				
				setState(STATE_EVENT_ADV_START);
			}
		}
		else if(state == STATE_FIRST_HUNT_ADV)
		{
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				advStageBeforFlag = 2;
				advId = -1;
				allAdvData = new List<List<int>>();
				allAdvString = new List<string>();
				
				createFirstHuntAdvData(ref allAdvData, ref allAdvString);
				
				setState(STATE_EVENT_ADV_START);
			}
		}
		else if(state == STATE_NEW_BIG_NEWS_ADV)
		{
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				advStageBeforFlag = 2;
				advId = -1;
				allAdvData = new List<List<int>>();
				allAdvString = new List<string>();
				
				createNewBigNewsAdvData(ref allAdvData, ref allAdvString);
				
				setState(STATE_EVENT_ADV_START);
			}
		}
		else if(state == STATE_HAVE_TICKET_ADV)
		{
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				advStageBeforFlag = 2;
				advId = -1;
				allAdvData = new List<List<int>>();
				allAdvString = new List<string>();
				
				createHaveTicketAdvData(ref allAdvData, ref allAdvString);
				
				setState(STATE_EVENT_ADV_START);
			}
		}
		else if(state == STATE_BAR_DELIVERY_UNLOCK_ADV)
		{
			//納品クエスト解放演出
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				advStageBeforFlag = 2;
				advId = -1;
				allAdvData = new List<List<int>>();
				allAdvString = new List<string>();
				
				createUnlockBarDeliveryAdvData(ref allAdvData, ref allAdvString);
				
				setState(STATE_EVENT_ADV_START);
			}
		}
		else if(state == STATE_DIALOG_ACT_SHORTAGE)
		{
			// Button 0 recovers stamina through the server; any other choice returns to stage
			// select.
			if(selectWindow.checkFinish() == true)
			{
				int selectID = selectWindow.getSelectButton();
				if(selectID == 0)
				{
					setState(STATE_CONNECT_ACT_RECOVERY);
				}else{
					setState(STATE_QUEST_STAGE_SELECT);
				}
			}
		}
		else if(state == STATE_MAP_VIEW)
		{
			// Map inertia: the drag vector decays by 0.75 per frame, e.g. a 40-unit push moves 30,
			// then 22.5, then 16.9 units, and the camera is clamped every frame.
			mapTargetVector *= 0.75f;
			
			Vector3 pos = mapCamera.transform.localPosition;
			pos.x += mapTargetVector.x;
			pos.y += mapTargetVector.y;
			pos = LimitMapMove(pos);
			mapCamera.transform.localPosition = pos;
			
			if(Mathf.Abs(mapTargetVector.x) < 1f && Mathf.Abs(mapTargetVector.y) < 1f)
			{
				mapTargetVector = Vector2.zero;
			}
		}
		else if(state == STATE_SORTIE_NOT)
		{
			// After the warning closes, a storage expansion offer follows if storage is over and
			// below its cap, then a unit expansion offer under the same rule; otherwise the
			// overlay clears.
			if(messageWindow.checkFinish() == true)
			{
				if(UserLegionData.Get().getStorageItemMax() < UserLegionData.Get().getStorageItemNumber() &&
					UserLegionData.Get().getStorageItemMax() < DefineData.MAXNUM_BOX_ITEM)
				{
					//金塊の店での拡張にした
					setState(STATE_ITEM_BUY_ITEM_BOX_CONFIRM);
				}
				else if(UserLegionData.Get().boxUnitMax.Value < UserLegionData.Get().getUnitNumber() &&
					UserLegionData.Get().boxUnitMax.Value < DefineData.MAXNUM_BOX_UNIT)
				{
					setState(STATE_ITEM_BUY_UNIT_BOX_CONFIRM);
				}
				else
				{
					MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
					tween.OnFinish = delegate()
					{
						touchArea.gameObject.SetActive(false);
					};
					
					// The literal 3 is the value of STATE_QUEST_STAGE_SELECT.
					setState(3);
				}
			}
		}
		else if(state == STATE_DIALOG_ALREADY_CLEAR_STAGE)
		{
			// Button 0 replays the cleared stage through the server when DebugDefine.connectFlag
			// is set, or starts it locally otherwise.
			if(selectWindow.checkFinish() == true)
			{
				int selectID = selectWindow.getSelectButton();
				if(selectID == 0)
				{
					if( DebugDefine.connectFlag == true )
					{
						setState(STATE_CONNECT_STAGE_START);
					}
					else
					{
						stageStart();
					}
				}
				else
				{
					MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
					tween.OnFinish = delegate()
					{
						touchArea.gameObject.SetActive(false);
					};
					
					setState(STATE_QUEST_STAGE_SELECT);
				}
			}
		}
		else if(state == STATE_ITEM_BUY_ITEM_BOX_CONFIRM)
		{
			// Accepting sends the storage expansion purchase; declining clears the overlay and
			// returns to stage select.
			if(selectWindow.checkFinish() == true)
			{
				int selectID = selectWindow.getSelectButton();
				if(selectID == 0)
				{
					setState(STATE_CONNECT_ITEM_BUY_ITEM_BOX);
				}
				else
				{
					MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
					tween.OnFinish = delegate()
					{
						touchArea.gameObject.SetActive(false);
					};

					setState(STATE_QUEST_STAGE_SELECT);
				}
			}
		}
		else if(state == STATE_ITEM_BUY_UNIT_BOX_CONFIRM)
		{
			if(selectWindow.checkFinish() == true)
			{
				int selectID = selectWindow.getSelectButton();
				if(selectID == 0)
				{
					setState(STATE_CONNECT_ITEM_BUY_UNIT_BOX);
				}
				else
				{
					MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
					tween.OnFinish = delegate()
					{
						touchArea.gameObject.SetActive(false);
					};

					setState(STATE_QUEST_STAGE_SELECT);
				}
			}
		}
		else if(state == STATE_CONNECT_STAGE_START)
		{
			// A loading indicator is only created when the request has finished while pre-stage
			// talk assets are still loading.
			StageData stageData = GlobalData.Get().stageData;

			if(connectObject.checkFinish() == true && loadObj == null && AssetBundleManager.instance.loadEndFlg == false && loadFlag == true)
			{
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			}
			
			// Proceeds once there is no pre-stage talk, its loading finished, or loadFlag dropped;
			// only result 0 with result state 1 starts the stage, all else returns to stage
			// select.
			if(stageData.stageAdvBefor == 0 || AssetBundleManager.instance.loadEndFlg == true || loadFlag == false)
			{
				if(connectObject.checkFinish() == true)
				{
					MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
					tween.OnFinish = delegate()
					{
						touchArea.gameObject.SetActive(false);
					};

					if(loadObj != null)
					{
						GameObject.Destroy(loadObj.gameObject);
						loadObj = null;
					}

					if(connectObject.getConnectResult() == 0)
					{
						if(connectObject.getResultState() == 1)
						{
							stageStart();
						}
						else
						{
							touchArea.SetActive(false);
							setState(STATE_QUEST_STAGE_SELECT);
						}
					}
					else
					{
						touchArea.SetActive(false);
						setState(STATE_QUEST_STAGE_SELECT);
					}
				}
			}
		}
		else if(state == STATE_CONNECT_ACT_RECOVERY)
		{
			// Both results return to stage select; the request itself performs the recovery.
			if(connectObject.checkFinish() == true)
			{
				touchArea.gameObject.SetActive(false);
				
				if(connectObject.getConnectResult() == 0)
				{
					setState(STATE_QUEST_STAGE_SELECT);
				}
				else
				{
					setState(STATE_QUEST_STAGE_SELECT);
				}
			}
		}
		else if(state == STATE_CONNECT_ITEM_BUY_ITEM_BOX)
		{
			// The status window text is refreshed only on a successful purchase; either way the
			// overlay clears and stage select resumes.
			if(connectObject.checkFinish() == true)
			{
				MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
				tween.OnFinish = delegate()
				{
					touchArea.gameObject.SetActive(false);
				};
				
				if(connectObject.getConnectResult() == 0)
				{
					userStatusWindow2.UpdateText();
					
					setState(STATE_QUEST_STAGE_SELECT);
				}
				else
				{
					setState(STATE_QUEST_STAGE_SELECT);
				}
			}
		}
		else if(state == STATE_CONNECT_ITEM_BUY_UNIT_BOX)
		{
			if(connectObject.checkFinish() == true)
			{
				MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
				tween.OnFinish = delegate()
				{
					touchArea.gameObject.SetActive(false);
				};
				
				if(connectObject.getConnectResult() == 0)
				{
					userStatusWindow2.UpdateText();
					
					setState(STATE_QUEST_STAGE_SELECT);
				}
				else
				{
					setState(STATE_QUEST_STAGE_SELECT);
				}
			}
		}
		else if(state == STATE_CONNECT_GET_STATE_START)
		{
			// The 0.1 second wait lets the loading indicator appear before the first request.
			if(waitTime.checkWaitTime() == true)
			{
				setState(STATE_CONNECT_GET_STATE);
			}
		}
		else if(state == STATE_CONNECT_GET_STATE)
		{
			// The QUEST_MAIN response may carry event_info_arr, parsed into the talks queued
			// later; any failure ends in the error message and a return to the title.
			if(connectObject.checkFinish() == true)
			{
				if(connectObject.getConnectResult() == 0)
				{
					Dictionary<string, object> objDic = connectObject.parseMsg;
					if(objDic.ContainsKey("event_info_arr"))
					{
						Dictionary<string, object> objDicEventInfoArr = (Dictionary<string, object>)objDic["event_info_arr"];
						eventInfoDataList = EventInfoData.ParseDataList(objDicEventInfoArr);
					}
					
					setState(STATE_CONNECT_GET_MESSAGE);
				}
				else
				{
					if(loadObj != null)
					{
						GameObject.Destroy(loadObj.gameObject);
						loadObj = null;
					}
					
					setState(STATE_CONNECT_ERROR_TITLE_BACK);
				}
			}
		}
		else if(state == STATE_CONNECT_GET_MESSAGE)
		{
			if(connectObject.checkFinish() == true)
			{
				if(connectObject.getConnectResult() == 0)
				{
					setState(STATE_CONNECT_GET_NEWS);
				}
				else
				{
					if(loadObj != null)
					{
						GameObject.Destroy(loadObj.gameObject);
						loadObj = null;
					}
					
					setState(STATE_CONNECT_ERROR_TITLE_BACK);
				}
			}
		}
		else if(state == STATE_CONNECT_GET_NEWS)
		{
			if(connectObject.checkFinish() == true)
			{
				if(connectObject.getConnectResult() == 0)
				{
					setState(STATE_START_LOAD_ASSETBUNDLE);
				}
				else
				{
					if(loadObj != null)
					{
						GameObject.Destroy(loadObj.gameObject);
						loadObj = null;
					}
					
					setState(STATE_CONNECT_ERROR_TITLE_BACK);
				}
			}
		}
		else if(state == STATE_START_LOAD_ASSETBUNDLE)
		{
			// Gathers the reward bundle names of every unlocked main and event chapter and each of
			// their sections; empty names and duplicates are skipped, so each bundle is requested
			// once.
			List<string> loadFileList = new List<string>();

			// メインクエストアセットバンドルロードリストを作成
			List<QuestMainMasterData.ChapterData> chapterDataList = QuestMainMasterData.Get.GetChapterList(true, true);
			foreach(var chapterData in chapterDataList)
			{
				string assetBundleFileName = string.Empty;

				//----------
				// 章
				// 報酬（チャプター）媒体１
				assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(chapterData.rewardType1, chapterData.rewardId1);
				if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }

				// 報酬（チャプター）媒体２
				assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(chapterData.rewardType2, chapterData.rewardId2);
				if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }

				//----------
				// 節
				List<QuestMainMasterData.SectionData> sectionDataList = chapterData.GetSectionList();
				foreach(var sectionData in sectionDataList)
				{
					// 報酬（セクション）媒体１
					assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(sectionData.rewardType1, sectionData.rewardId1);
					if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }

					// 報酬（セクション）媒体２
					assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(sectionData.rewardType2, sectionData.rewardId2);
					if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
				}
			}

			// イベントクエストアセットバンドルロードリストを作成
			List<QuestEventMasterData.ChapterData> chapterDataListEvent = QuestEventMasterData.Get.GetChapterList(true);
			foreach(var chapterData in chapterDataListEvent)
			{
				string assetBundleFileName = string.Empty;
				
				//----------
				// 章
				// 報酬（チャプター）媒体１
				assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(chapterData.rewardType1, chapterData.rewardId1);
				if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
				
				// 報酬（チャプター）媒体２
				assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(chapterData.rewardType2, chapterData.rewardId2);
				if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
				
				//----------
				// 節
				List<QuestEventMasterData.SectionData> sectionDataList = chapterData.GetSectionList();
				foreach(var sectionData in sectionDataList)
				{
					// 報酬（セクション）媒体１
					assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(sectionData.rewardType1, sectionData.rewardId1);
					if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
					
					// 報酬（セクション）媒体２
					assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(sectionData.rewardType2, sectionData.rewardId2);
					if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
				}
			}
			
			// The load runs as a coroutine; the next state polls loadEndFlg for completion.
			StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadFileList, (int)AssetBundleManager.ASSET_TYPE.OTHER_1 ) );
			
			setState(STATE_CHECK_START_CONNECT_LOAD_ASSETBUNDLE);
		}
		else if(state == STATE_CHECK_START_CONNECT_LOAD_ASSETBUNDLE)
		{
			// Once all bundles are loaded the indicator is removed, the overlay fades over 0.9
			// seconds and the map setup runs.
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				if(loadObj != null)
				{
					GameObject.Destroy(loadObj.gameObject);
					loadObj = null;
				}
				
				MyTween tween = MyTween.Add( nguiFade.gameObject, 0.9f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
				touchArea.gameObject.SetActive(false);
				
				SetGetStateConnectEndState();
			}
		}
		else if(state == STATE_NEW_STAGE_7_ADV)
		{
			// Waits for the bundles requested in StartState; the script was already set there.
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				setState(STATE_EVENT_ADV_START);
			}
		}
		else if(state == STATE_VIEW_NEWS)
		{
		}
		else if(state == STATE_VIEW_REVIEW_GUIDE)
		{
			if(reviewGuideWindow.checkFinish() == true)
			{
				setState(STATE_VIEW_REVIEW_GUIDE_CONNECT);
			}
		}
		else if(state == STATE_VIEW_REVIEW_GUIDE_CONNECT)
		{
			if(connectObject.checkFinish() == true)
			{
				if(loadObj != null)
				{
					GameObject.Destroy(loadObj.gameObject);
					loadObj = null;
				}
				
				setState(STATE_VIEW_REVIEW_GUIDE_AFTER);
			}
		}
		else if(state == STATE_VIEW_REVIEW_GUIDE_AFTER)
		{
		}
		else if(state == STATE_CONNECT_READ_TERMEVENT_ADV)
		{
			// The read report clears the event list whatever the result; an error is only logged
			// in debug builds before stage select resumes.
			if(connectObject.checkFinish() == true)
			{
				eventInfoDataList = null;
				eventInfoDataListIndex = 0;
				
				touchArea.gameObject.SetActive(false);
				
				if(loadObj != null)
				{
					GameObject.Destroy(loadObj.gameObject);
					loadObj = null;
				}
				
				if(Debug.isDebugBuild == true)
				{
					if(connectObject.getConnectResult() != 0)
					{
						Debug.Log("STATE_CONNECT_READ_TERMEVENT_ADV connect error");
					}
				}

				setState(STATE_QUEST_STAGE_SELECT);
			}
		}
		else if(state == STATE_RESUME_CHECK)
		{
			// Page labels stay hidden while the resume request runs, since the container was
			// already slid out.
			if(resumeState == RESUME_STATE.GET_STATEUS)
			{
				foreach(NGUILabel obj in pageTextList)
				{
					obj.gameObject.SetActive(false);
				}

				pageLabelEventLimit.gameObject.SetActive(false);

				if(connectObject.checkFinish() == true)
				{
					if(connectObject.getConnectResult() == 0)
					{
						Dictionary<string, object> objDic = connectObject.parseMsg;
						if(objDic.ContainsKey("event_info_arr"))
						{
							Dictionary<string, object> objDicEventInfoArr = (Dictionary<string, object>)objDic["event_info_arr"];
							eventInfoDataList = EventInfoData.ParseDataList(objDicEventInfoArr);
						}

						// メインクエストアセットバンドルロードリストを作成
						List<string> loadFileList = new List<string>();
						// Same reward bundle list as the startup chain, so chapters unlocked while
						// paused get their rewards loaded.
						List<QuestMainMasterData.ChapterData> chapterDataList = QuestMainMasterData.Get.GetChapterList(true, true);
						foreach(var chapterData in chapterDataList)
						{
							string assetBundleFileName = string.Empty;
							
							//----------
							// 章
							// 報酬（チャプター）媒体１
							assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(chapterData.rewardType1, chapterData.rewardId1);
							if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
							
							// 報酬（チャプター）媒体２
							assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(chapterData.rewardType2, chapterData.rewardId2);
							if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
							
							//----------
							// 節
							List<QuestMainMasterData.SectionData> sectionDataList = chapterData.GetSectionList();
							foreach(var sectionData in sectionDataList)
							{
								// 報酬（セクション）媒体１
								assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(sectionData.rewardType1, sectionData.rewardId1);
								if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
								
								// 報酬（セクション）媒体２
								assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(sectionData.rewardType2, sectionData.rewardId2);
								if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
							}
						}
						
						// イベントクエストアセットバンドルロードリストを作成
						List<QuestEventMasterData.ChapterData> chapterDataListEvent = QuestEventMasterData.Get.GetChapterList(true);
						foreach(var chapterData in chapterDataListEvent)
						{
							string assetBundleFileName = string.Empty;
							
							//----------
							// 章
							// 報酬（チャプター）媒体１
							assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(chapterData.rewardType1, chapterData.rewardId1);
							if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
							
							// 報酬（チャプター）媒体２
							assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(chapterData.rewardType2, chapterData.rewardId2);
							if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
							
							//----------
							// 節
							List<QuestEventMasterData.SectionData> sectionDataList = chapterData.GetSectionList();
							foreach(var sectionData in sectionDataList)
							{
								// 報酬（セクション）媒体１
								assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(sectionData.rewardType1, sectionData.rewardId1);
								if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
								
								// 報酬（セクション）媒体２
								assetBundleFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(sectionData.rewardType2, sectionData.rewardId2);
								if( !string.IsNullOrEmpty(assetBundleFileName) && !loadFileList.Contains(assetBundleFileName) ){ loadFileList.Add(assetBundleFileName); }
							}
						}
						
						StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadFileList, (int)AssetBundleManager.ASSET_TYPE.OTHER_1 ) );

						// さらに通信
						connectObject = ConnectObject.createObject( this.gameObject, (int)ConnectObject.API.MESSAGE);
						connectObject.setdDrawLoadingFlag(false, true);
						resumeState = RESUME_STATE.GET_MESSAGE;
					}
					else
					{
						if(loadObj != null)
						{
							GameObject.Destroy(loadObj.gameObject);
							loadObj = null;
						}
						setState(STATE_CONNECT_ERROR_TITLE_BACK);
					}
				}
			}
			else if(resumeState == RESUME_STATE.GET_MESSAGE)
			{
				if(connectObject.checkFinish() == true)
				{
					if(connectObject.getConnectResult() == 0)
					{
						connectObject = ConnectObject.createObject( this.gameObject, (int)ConnectObject.API.NEWS);
						connectObject.setdDrawLoadingFlag(false, true);
						resumeState = RESUME_STATE.GET_NEWS;
					}
					else
					{
						if(loadObj != null)
						{
							GameObject.Destroy(loadObj.gameObject);
							loadObj = null;
						}
						setState(STATE_CONNECT_ERROR_TITLE_BACK);
					}
				}
			}
			else if(resumeState == RESUME_STATE.GET_NEWS)
			{
				if(connectObject.checkFinish() == true)
				{
					if(connectObject.getConnectResult() == 0)
					{
						resumeState = RESUME_STATE.CHECK_LOAD_ASSETBUNDLE;
					}
					else
					{
						if(loadObj != null)
						{
							GameObject.Destroy(loadObj.gameObject);
							loadObj = null;
						}
						setState(STATE_CONNECT_ERROR_TITLE_BACK);
					}
				}
			}
			else if(resumeState == RESUME_STATE.CHECK_LOAD_ASSETBUNDLE)
			{
				// Proceeds only once the bundle load started after QUEST_MAIN has finished.
				if(AssetBundleManager.instance.loadEndFlg == true)
				{
					resumeState = RESUME_STATE.END;
				}
			}
			else if(resumeState == RESUME_STATE.END)
			{
				// If a version update is found, CheckDataVersionUp has already switched to
				// STATE_STAGE_DATA_TITLE_BACK, and the resume sync stops here.
				if(CheckDataVersionUp() == true)
				{
					return;
				}
				
				// Refreshes page counts, side menu unlocks and quest type buttons before the talk
				// queue check; leaving the resume state resets resumeState to NONE.
				mianChapterList = QuestMainMasterData.Get.GetChapterList(true, true);
				pageMaxList[0] = Mathf.CeilToInt((float)mianChapterList.Count / (float)PAGE_MAX_NUM);
				
				eventChapterList = QuestEventMasterData.Get.GetChapterList(true);
				pageMaxList[2] = Mathf.CeilToInt((float)eventChapterList.Count / (float)PAGE_MAX_NUM);

				leftSideMenu2.RefreshUnlock();
				questChangeButton2.EventNotification();
				
				setState(STATE_ADV_VIEW_CHECK);
			}
		}
		else if(state == STATE_CONNECT_ERROR_TITLE_BACK)
		{
			// After the error message closes, all BGM is stopped and cleared before the title
			// scene loads.
			if(messageWindow.checkFinish() == true)
			{
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.stopBgm();
					GlobalData.Get().soundManager.stopBgmField();
					GlobalData.Get().soundManager.clearTitleBgm();
				}
				
				SceneTransition.LoadLevel("SceneTitle");
			}
		}
		else if(state == STATE_STAGE_DATA_TITLE_BACK)
		{
		}
		else if(state == STATE_LEFT_SIDE_SCENE_CHANGE)
		{
			// Loads the chosen scene once the 0.3 second fade wait ends.
			if(waitTime.checkWaitTime() == true)
			{
				SceneTransition.LoadLevel(leftSideNextSceneName);
			}
		}
		
		// 溜まったマップ位置調整を順に実行.
		if(setMapPosStackDataList != null)
		{
			if(0 < setMapPosStackDataList.Count && mapPosMoveFlag == false)
			{
				SetMapPosStackData setMapPosStackData = setMapPosStackDataList[0];
				StartCoroutine(SetMapPos(setMapPosStackData.questType, setMapPosStackData.chapterId,
				                         setMapPosStackData.sectionId, setMapPosStackData.moveTweenFlg,
				                         setMapPosStackData.unitMove, setMapPosStackData.warp));
				setMapPosStackDataList.Remove(setMapPosStackData);
			}
		}
	}
	
	/// <summary>
	/// ステータス設定.
	/// </summary>
	/// <param name="nextState">Next state.</param>
	private void setState(int nextState)
	{
		// FinishState still sees the old state and knows the next one; StartState runs after the
		// assignment and may itself call setState, e.g. stage select moving on to news.
		FinishState(nextState);
		
		state = nextState;
		
		StartState();
	}
	
	/// <summary>
	/// Coroutine form: firstDelay parks in STATE_DELAY and restores the old state so FinishState
	/// runs for it; secondDelay parks after FinishState, e.g. (stage select, 0, 0.4) slides the
	/// container out now and starts the new state 0.4 s later.
	/// </summary>
	private IEnumerator setState(int nextState, float firstDelay, float secondDelay)
	{
		int stateTmp = state;
		if(0 < firstDelay)
		{
			state = STATE_DELAY;
			yield return new WaitForSeconds(firstDelay);
			state = stateTmp;
		}
		FinishState(nextState);
		
		if(0 < secondDelay)
		{
			state = STATE_DELAY;
			yield return new WaitForSeconds(secondDelay);
		}
		
		state = nextState;
		
		StartState();
	}
	
	/// <summary>
	/// ステージクリア演出_章進行.
	/// </summary>
	/// <returns></returns>
	private IEnumerator StageClearNextChapterAnimetion()
	{
		// Main chapter clear: replays the cleared chapter, plays the chapter clear animation,
		// slides it out left, advances one page and moves the map, then brings in the next chapter
		// with its last section marked new.
		if(selectQuestTypeId == 0)
		{
			touchArea.SetActive(true);
			
			yield return StartCoroutine(StageClearAnimetion(null, true));
			
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(mainChapterContainer.StartChapterClearAnimetion());
			
			yield return new WaitForSeconds(0.5f);
			mainChapterContainer.SetMoveOut(QuestSelectChapterContainer2.Move.LEFT);
			mainChapterContainer = null;
			
			//--------------------
			// 章移動
			pageList[selectQuestTypeId]++;
			
			// Relies on PAGE_MAX_NUM being 1, so the incremented page is the next chapter's list
			// index.
			QuestMainMasterData.ChapterData mstMainChapterData = mianChapterList[pageList[selectQuestTypeId]];
			selectChapterId = mstMainChapterData.id;

			StartCoroutine(SetMapPos(selectQuestTypeId, selectChapterId, -1, true, true, false));
			
			yield return new WaitForSeconds(1f);
			
			// The map move starts first; the new container appears a second later.
			mainChapterContainer = QuestSelectChapterContainer2.CreateObject( this.gameObject, (QuestSelectChapterContainer2.EventListner)this, mstMainChapterData, touchArea, true );
			List<QuestMainMasterData.SectionData> mainSectionList = mstMainChapterData.GetSectionList();
			
			mainChapterContainer.SetMoveIn(QuestSelectChapterContainer2.Move.RIGHT);
			
			yield return new WaitForSeconds(2f);
			
			if(0 < mainSectionList.Count)
			{
				mainChapterContainer.AddSection(mstMainChapterData, mainSectionList[mainSectionList.Count - 1].id, false);
				
				yield return StartCoroutine(mainChapterContainer.StartLastSectionNewAnimetion());
				yield return new WaitForSeconds(0.3f);
			}
			
			touchArea.SetActive(false);
			
			setState(STATE_MENU_UNLOCK_CHECK);
		}
		else if(selectQuestTypeId == 2)
		{
			touchArea.SetActive(true);
			
			yield return StartCoroutine(StageClearAnimetion(null, true));
			
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(eventChapterContainer.StartChapterClearAnimetion());
			
			yield return new WaitForSeconds(0.5f);
			
			touchArea.SetActive(false);
			
			setState(STATE_MENU_UNLOCK_CHECK);
		}
	}
	
	/// <summary>
	/// ステージクリア演出_節進行.
	/// </summary>
	/// <returns></returns>
	private IEnumerator StageClearNextSectionAnimetion()
	{
		// Main section clear: replays the chapter without its newest section, closes the section
		// view, moves the map, then reopens and appends the last section with its new animation.
		if(selectQuestTypeId == 0)
		{
			touchArea.SetActive(true);
			
			yield return StartCoroutine(StageClearAnimetion(null, false));
			
			yield return new WaitForSeconds(0.5f);
			mainChapterContainer.CloseSection();
			
			yield return new WaitForSeconds(1f);

			StartCoroutine(SetMapPos(selectQuestTypeId, GlobalData.Get().selectChapterId, -1, true, true, false));

			yield return new WaitForSeconds(1f);
			
			QuestMainMasterData.ChapterData mstMainChapterData = mianChapterList[pageList[selectQuestTypeId]];
			List<QuestMainMasterData.SectionData> mainSectionList = mstMainChapterData.GetSectionList();
			
			mainChapterContainer.OpenSection();
			mainChapterContainer.AddSection(mstMainChapterData, mainSectionList[mainSectionList.Count - 1].id, false);
			
			yield return StartCoroutine(mainChapterContainer.StartLastSectionNewAnimetion());
			yield return new WaitForSeconds(0.3f);
			
			touchArea.SetActive(false);
			
			setState(STATE_MENU_UNLOCK_CHECK);
		}
		else if(selectQuestTypeId == 2)
		{
			touchArea.SetActive(true);
			
			yield return StartCoroutine(StageClearAnimetion(null, false));
			
			yield return new WaitForSeconds(0.5f);
			
			QuestEventMasterData.ChapterData mstEventChapterData = eventChapterList[pageList[selectQuestTypeId]];
			List<QuestEventMasterData.SectionData> eventSectionList = mstEventChapterData.GetSectionList();

			// For an eventType 1 chapter whose first section was just cleared and which has more
			// sections, the remaining sections are added and opened, and section 1 plays the
			// unlock animation.
			if(mstEventChapterData.eventType == 1 && eventSectionList[0].id == selectStageId && 1 < eventSectionList.Count)
			{
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_SCROLL );
				}
				
				List<int> newUnlockSectionIdList = QuestEventMasterData.Get.GetNewViewUnlockSection();
				List<int> unlockViewIndexList = new List<int>();
				
				for(int i = 1; i < eventSectionList.Count; i++)
				{
					eventChapterContainer.AddSection(mstEventChapterData, eventSectionList[i].id, true);
					
					// 1コ目の節をまだ移動させていないので
					// 解放済みフラグを立てたまま
					// 2コ目を追加
					if(i == 1)
					{
						eventChapterContainer.SetTargetSectionViewUnLock(i, false);
					}
					
					eventChapterContainer.OpenTargetSection(i);
				}
				
				yield return new WaitForSeconds(1f);
				
				yield return StartCoroutine(eventChapterContainer.StartTargetSectionUnlockAnimetion(1));
			}
			
			touchArea.SetActive(false);
			
			setState(STATE_MENU_UNLOCK_CHECK);
		}
	}

	// レビュー案内を挟む章進行（前半）.
	private IEnumerator StageClearNextChapterAnimetionReviewInterrupt_befor()
	{
		// First half of a chapter clear interrupted by the review guide; it stops after the clear
		// animation and StartState of STATE_VIEW_REVIEW_GUIDE_AFTER runs the second half.
		touchArea.SetActive(true);
		
		yield return StartCoroutine(StageClearAnimetion(null, true));
		
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(mainChapterContainer.StartChapterClearAnimetion());
		
		yield return new WaitForSeconds(0.5f);
		setState(STATE_VIEW_REVIEW_GUIDE);
	}
	// レビュー案内を挟む章進行（後半）.
	private IEnumerator StageClearNextChapterAnimetionReviewInterrupt_after()
	{
		// Second half: same chapter advance as the main branch of StageClearNextChapterAnimetion.
		mainChapterContainer.SetMoveOut(QuestSelectChapterContainer2.Move.LEFT);
		mainChapterContainer = null;
		
		//--------------------
		// 章移動
		pageList[selectQuestTypeId]++;
		
		QuestMainMasterData.ChapterData mstMainChapterData = mianChapterList[pageList[selectQuestTypeId]];
		selectChapterId = mstMainChapterData.id;
		
		StartCoroutine(SetMapPos(selectQuestTypeId, selectChapterId, -1, true, true, false));
		
		yield return new WaitForSeconds(1f);
		
		mainChapterContainer = QuestSelectChapterContainer2.CreateObject( this.gameObject, (QuestSelectChapterContainer2.EventListner)this, mstMainChapterData, touchArea, true );
		List<QuestMainMasterData.SectionData> mainSectionList = mstMainChapterData.GetSectionList();
		
		mainChapterContainer.SetMoveIn(QuestSelectChapterContainer2.Move.RIGHT);
		
		yield return new WaitForSeconds(2f);
		
		if(0 < mainSectionList.Count)
		{
			mainChapterContainer.AddSection(mstMainChapterData, mainSectionList[mainSectionList.Count - 1].id, false);
			
			yield return StartCoroutine(mainChapterContainer.StartLastSectionNewAnimetion());
			yield return new WaitForSeconds(0.3f);
		}
		
		touchArea.SetActive(false);
		
		setState(STATE_MENU_UNLOCK_CHECK);
	}
	/// <summary>
	/// ステージクリア演出本体.
	/// </summary>
	/// <returns>The clear animetion.</returns>
	private IEnumerator StageClearAnimetion(Action finish = null, bool lastFlg = false)
	{
		// Rebuilds the container of the current page's chapter in its cleared look, then animates
		// the cleared section; finish runs one frame after all animations end.
		if(selectQuestTypeId == 0)
		{
			QuestMainMasterData.ChapterData mstMainChapterData = mianChapterList[pageList[selectQuestTypeId]];

			mainChapterContainer = QuestSelectChapterContainer2.CreateObject( this.gameObject, (QuestSelectChapterContainer2.EventListner)this, mstMainChapterData, touchArea, !lastFlg );
			List<QuestMainMasterData.SectionData> mainSectionList = mstMainChapterData.GetSectionList();
			
			// クリア演出できるように
			// チャプタークリアの場合は最後の節を作らない.
			int max = lastFlg ? mainSectionList.Count : mainSectionList.Count - 1;
			for(int i = 0; i < max; i++)
			{
				mainChapterContainer.AddSection(mstMainChapterData, mainSectionList[i].id, i != (max - 1));
			}
			
			mainChapterContainer.SetNoneAnimation();
			
			yield return new WaitForSeconds(1f);
			
			yield return StartCoroutine(mainChapterContainer.StartLastSectionClearAnimetion());
		}
		else if(selectQuestTypeId == 2)
		{
			QuestEventMasterData.ChapterData mstEventChapterData = eventChapterList[pageList[selectQuestTypeId]];

			eventChapterContainer = QuestSelectChapterContainer2.CreateObject( this.gameObject, (QuestSelectChapterContainer2.EventListner)this, (QuestSelectRankingButton.EventListner)this, mstEventChapterData, touchArea, !lastFlg );
			List<QuestEventMasterData.SectionData> eventSectionList = mstEventChapterData.GetSectionList();
			
			List<int> newUnlockSectionIdList = QuestEventMasterData.Get.GetNewViewUnlockSection();
			List<int> unlockViewIndexList = new List<int>();
			
			int clearIndex = 0;
			
			// An eventType 1 chapter whose first section was cleared shows only that section, and
			// it is the clear target at index 0.
			if(mstEventChapterData.eventType == 1 && eventSectionList[0].id == selectStageId)
			{
				eventChapterContainer.AddSection(mstEventChapterData, eventSectionList[0].id, false);
				clearIndex = 0;
			}
			else
			{
				// Otherwise all sections are added, the cleared one becomes the clear index (0 if
				// none matches), and sections listed as newly unlocked get unlock animations
				// afterwards.
				for(int i = 0; i < eventSectionList.Count; i++)
				{
					bool stateIconViewFlg = eventSectionList[i].id == selectStageId;
					
					eventChapterContainer.AddSection(mstEventChapterData, eventSectionList[i].id, !stateIconViewFlg);
					
					if(stateIconViewFlg == true)
					{
						clearIndex = i;
					}
					
					if(newUnlockSectionIdList.Contains(eventSectionList[i].id) == true)
					{
						eventChapterContainer.SetTargetSectionViewUnLock(i, false);
						unlockViewIndexList.Add(i);
					}
				}
			}

			eventChapterContainer.SetNoneAnimation();
			
			yield return new WaitForSeconds(1f);
			
			yield return StartCoroutine(eventChapterContainer.StartTargetSectionClearAnimetion(clearIndex));
			
			if(0 < unlockViewIndexList.Count)
			{
				yield return new WaitForSeconds(0.6f);
				
				foreach(int index in unlockViewIndexList)
				{
					yield return StartCoroutine(eventChapterContainer.StartTargetSectionUnlockAnimetion(index));
				}
				
				// The unlock list is cleared only after its animations played, so each unlock is
				// animated once.
				QuestEventMasterData.Get.ClearNewViewUnlockSection();
			}
		}
		
		yield return null;
		
		if(finish != null){ finish(); }
	}
	
	
	/// <summary>
	/// ステータス終了処理.
	/// </summary>
	/// <param name="nextState">Next state.</param>
	private void FinishState(int nextState)
	{
		// 初期.
		if(state == STATE_INIT)
		{
		}
		else if(state == STATE_QUEST_STAGE_SELECT)
		{
			// Entering a talk from stage select closes the side menu, fades in the scene fade and
			// hides the status text.
			if(nextState == STATE_EVENT_ADV_START)
			{
				leftSideMenu2.Close();
				fade.setParam(0.6f, 0.7f, 0f);
				fade.fadeIn();
				userStatusWindow2.SetTextActive(false);
			}
			
			if(backButton != null)
			{
				backButton.cancel();
				backButton = null;
			}
			
			// Outgoing containers slide in pageMoveVec's direction and are released, so the next
			// entry builds a fresh one.
			if(mainChapterContainer != null)
			{
				mainChapterContainer.SetMoveOut(pageMoveVec);
				mainChapterContainer = null;
			}
			
			if(eventChapterContainer != null)
			{
				eventChapterContainer.SetMoveOut(pageMoveVec);
				eventChapterContainer = null;
			}
		}
		else if(state == STATE_EVENT_ADV_END)
		{
			// After a talk the chapter text returns; when the battle follows, the adventure
			// manager is disabled without reopening the side menu or status text.
			chapterContainerTextRoot.SetActive(true);
			
			if(nextState == STATE_QUEST_START)
			{
				advManager.setActive(false, false);
			}
			else
			{
				leftSideMenu2.Open();
				
				advManager.setActive(false, true);
				userStatusWindow2.SetTextActive(true);
			}
		}
		else if(state == STATE_MAP_VIEW)
		{
			// Leaving map view disables the drag collider and restores the map caption.
			mapViewObj.SetActive(false);
			buttonMapTextMapSp.gameObject.SetActive(true);
			buttonMapTextBackSp.gameObject.SetActive(false);
		}
		else if(state == STATE_RESUME_CHECK)
		{
			// Ending the resume sync clears the overlay, makes the next container slide in from
			// the left and allows the next resume.
			if(loadObj != null)
			{
				GameObject.Destroy(loadObj.gameObject);
				loadObj = null;
			}
			
			MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
			tween.OnFinish = delegate()
			{
				touchArea.gameObject.SetActive(false);
			};
			
			pageMoveVec = QuestSelectChapterContainer2.Move.LEFT;
			
			// ステートの初期化
			resumeState = RESUME_STATE.NONE;
		}
	}
	
	/// <summary>
	/// ステータス開始処理.
	/// </summary>
	private void StartState()
	{
		
		// 初期.
		if(state == STATE_INIT)
		{
		}
		else if(state == STATE_QUEST_STAGE_SELECT)
		{
			// Pending news is shown first; SetNewsView re-enters this state after the last item,
			// and setup continues only when GetViewList returns nothing.
			newsList = NewsMasterData.Get.GetViewList();
			if(0 < newsList.Count)
			{
				setState(STATE_VIEW_NEWS);
			}
			else
			{
				// Stores the selection in GlobalData; flag 2 keeps a later scene entry from taking
				// the stage clear branch, which tests for 1.
				GlobalData.Get().selectStageClearFlag = 2;
				GlobalData.Get().selectQuestTypeId = selectQuestTypeId;
				GlobalData.Get().selectChapterId = selectChapterId;
				GlobalData.Get().selectStageId = -1;
				
				if(selectQuestTypeId == 0)
				{
					// Clears a chapter's new mark on first view: missing save data counts as new,
					// and the save is written only when the flag was set.
					QuestPlayData.QuestMainChapterSaveData mainChapterData = QuestPlayData.Get.GetMainChapter(selectChapterId);
					
					if(mainChapterData == null)
					{
						mainChapterData = new QuestPlayData.QuestMainChapterSaveData();
						mainChapterData.id = selectChapterId;
						mainChapterData.newFlg = true;
					}
					
					if(mainChapterData.newFlg == true)
					{
						mainChapterData.newFlg = false;
						QuestPlayData.Get.SaveMainChapter(mainChapterData);
					}
				}
				else if(selectQuestTypeId == 2)
				{
					if(selectChapterId != -1)
					{
						// If the selected event chapter no longer exists, a notice is shown and
						// its callback switches to main quests and re-enters stage select; return
						// skips container creation.
						QuestEventMasterData.ChapterData eventChapterDataTemp = QuestEventMasterData.Get.GetChapterData(selectChapterId);
						if(eventChapterDataTemp == null)
						{
							// イベントが終わった
							if(messageWindow == null)
							{
								touchArea.gameObject.SetActive(true);
								MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0.7f );
								messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "イベントは終了しました。", 180, true );
								messageWindow.onFinish += delegate()
								{
									messageWindow = null;
									
									selectQuestTypeId = 0;
									
									questChangeButton2.SetButtonActiveIndex(0);
									
									pageMoveVec = QuestSelectChapterContainer2.Move.LEFT;
									
									SetPageNum();
									
									StartCoroutine(setState(STATE_QUEST_STAGE_SELECT, 0f, 0.4f));
									
									MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
									tween.OnFinish = delegate()
									{
										touchArea.gameObject.SetActive(false);
									};
								};
							}
							
							return;
						}
						
						QuestPlayData.QuestEventChapterSaveData eventChapterData = QuestPlayData.Get.GetEventChapter(selectChapterId);
						if(eventChapterData == null)
						{
							eventChapterData = new QuestPlayData.QuestEventChapterSaveData();
							eventChapterData.id = selectChapterId;
							eventChapterData.newFlg = true;
						}
						
						if(eventChapterData.newFlg == true)
						{
							eventChapterData.newFlg = false;
							QuestPlayData.Get.SaveEventChapter(eventChapterData);
						}
					}
					else
					{
						// 転送できるイベントがない
						if(messageWindow == null)
						{
							touchArea.gameObject.SetActive(true);
							
							MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0.7f );
							
							messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "現在、転送できる\n場所（イベント）はありません。", 180, true );
							messageWindow.onFinish += delegate()
							{
								messageWindow = null;
								
								selectQuestTypeId = 0;
								
								changeSelectQuestType = false;
								
								questChangeButton2.SetButtonActiveIndex(0);
								
								pageMoveVec = QuestSelectChapterContainer2.Move.LEFT;
								
								SetPageNum();
								
								StartCoroutine(setState(STATE_QUEST_STAGE_SELECT, 0f, 0.4f));
								
								MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
								tween.OnFinish = delegate()
								{
									touchArea.gameObject.SetActive(false);
								};
							};
						}
						
						return;
					}
				}
				
				int chapterNumber = 0;
				
				if(selectQuestTypeId == 0)
				{
					QuestMainMasterData.ChapterData mainChapterData = QuestMainMasterData.Get.GetChapterData(selectChapterId);
					
					if(mainChapterData != null)
					{
						chapterNumber = mainChapterData.chapter;
						
						// A container is built only when none is shown, so re-entering without
						// leaving keeps the current one.
						if(mainChapterContainer == null)
						{
							mainChapterContainer = QuestSelectChapterContainer2.CreateObjectWithSection( this.gameObject, (QuestSelectChapterContainer2.EventListner)this, mianChapterList[pageList[selectQuestTypeId]], touchArea );
							mainChapterContainer.SetMoveIn(pageMoveVec);
						}
					}
				}
				else if(selectQuestTypeId == 2)
				{
					if(selectChapterId != -1)
					{
						QuestEventMasterData.ChapterData eventChapterData = QuestEventMasterData.Get.GetChapterData(selectChapterId);
						
						if(eventChapterData != null)
						{
							chapterNumber = eventChapterData.chapter;
							
							if(eventChapterContainer == null)
							{
								eventChapterContainer = QuestSelectChapterContainer2.CreateObjectWithSection( this.gameObject, (QuestSelectChapterContainer2.EventListner)this, (QuestSelectRankingButton.EventListner)this, eventChapterList[pageList[selectQuestTypeId]], touchArea );
								eventChapterContainer.SetMoveIn(pageMoveVec);
							}
						}
					}
				}
				// The next entry slides in from the right unless a caller sets the direction
				// first.
				pageMoveVec = QuestSelectChapterContainer2.Move.RIGHT;

				if(0 < pageMaxList[selectQuestTypeId])
				{
					pageObject.SetActive(true);
					
					Vector3 pageLabelNumPos = (selectQuestTypeId == 0) ? MAIN_PAGE_LABEL_NUM_POS : EVENT_PAGE_LABEL_NUM_POS;

					if(selectQuestTypeId == 0)
					{
						pageLabelSpRenderer.sprite = pageLabelSpList[0];

						pageLabelSpRenderer.transform.localPosition = Vector3.zero;
						pageLabelSpRenderer.transform.localScale = Vector3.one;
						
						// Digits are collected least significant first (n - n / 10 * 10 is n mod
						// 10), so chapter 12 gives [2, 1] and the renderers read it backwards to
						// show 1 then 2; unused renderers get no sprite.
						List<int> numberList = new List<int>();
						int n = chapterNumber;
						while(0 < n)
						{
							numberList.Add(n - n / 10 * 10);
							n /= 10;
						}
						for(int i = 0; i < pageLabelNumburSpRendererList.Count; i++)
						{
							if(i < numberList.Count)
							{
								pageLabelNumburSpRendererList[i].sprite = pageLabelNumburSpList[numberList[numberList.Count - (i + 1)]];
							}
							else
							{
								pageLabelNumburSpRendererList[i].sprite = null;
							}
							
							pageLabelNumburSpRendererList[i].transform.localPosition = pageLabelNumPos;
							pageLabelNumPos.x += PAGE_LABEL_NUM_OFFSET;
						}
						
						pageLabelEventLimit.gameObject.SetActive(false);
					}
					else if(selectQuestTypeId == 2)
					{
						if(selectChapterId != -1)
						{
							QuestEventMasterData.ChapterData eventChapterData = QuestEventMasterData.Get.GetChapterData(selectChapterId);
							
							// 曜日限定
							if(eventChapterData.eventType == 2)
							{
								pageLabelSpRenderer.transform.localPosition = EVENT_LIMIT_SPRITE_POS;
								pageLabelSpRenderer.transform.localScale = EVENT_LIMIT_SPRITE_SCALE;

								String limitString = string.Empty;
								switch(eventChapterData.eventId)
								{
								case 0: // 日曜
									pageLabelSpRenderer.sprite = pageLabelSpList[2];
									limitString = "日";
									break;
								case 1: // 月曜
									pageLabelSpRenderer.sprite = pageLabelSpList[3];
									limitString = "月";
									break;
								case 2: // 火曜
									pageLabelSpRenderer.sprite = pageLabelSpList[4];
									limitString = "火";
									break;
								case 3: // 水曜
									pageLabelSpRenderer.sprite = pageLabelSpList[5];
									limitString = "水";
									break;
								case 4: // 木曜
									pageLabelSpRenderer.sprite = pageLabelSpList[6];
									limitString = "木";
									break;
								case 5: // 金曜
									pageLabelSpRenderer.sprite = pageLabelSpList[7];
									limitString = "金";
									break;
								case 6: // 土曜
									pageLabelSpRenderer.sprite = pageLabelSpList[8];
									limitString = "土";
									break;
								default:
									pageLabelSpRenderer.sprite = null;
									break;
								}
								
								pageLabelSpRenderer.transform.localPosition = EVENT_LIMIT_SPRITE_POS;
								pageLabelSpRenderer.transform.localScale = EVENT_LIMIT_SPRITE_SCALE;
								pageLabelEventLimit.gameObject.SetActive(true);
								pageLabelEventLimit.setText(limitString + "曜日のみ");
							}
							// 期間限定
							else
							{
								pageLabelSpRenderer.sprite = pageLabelSpList[1];
								
								// An all-zero timestamp string counts as unset; the label shows a
								// range, an end date, a start date, or nothing depending on which
								// dates are set.
								bool openDate = !eventChapterData.openDate.Equals("0000-00-00 00:00:00");
								bool closeDate = !eventChapterData.closeDate.Equals("0000-00-00 00:00:00");
								
								if(openDate == true && closeDate == true)
								{
									pageLabelSpRenderer.transform.localPosition = EVENT_LIMIT_SPRITE_POS;
									pageLabelSpRenderer.transform.localScale = EVENT_LIMIT_SPRITE_SCALE;
									pageLabelEventLimit.gameObject.SetActive(true);
									// DateTime.Parse uses the current culture; only year, month
									// and day reach the label.
									DateTime startDay = DateTime.Parse(eventChapterData.openDate);
									DateTime endDay = DateTime.Parse(eventChapterData.closeDate);
									pageLabelEventLimit.setText((startDay.Year) + "年" + (startDay.Month) + "月" + (startDay.Day) + "日" + " ～ " + 
									                            (endDay.Year) + "年" + (endDay.Month) + "月" + (endDay.Day) + "日");
								}
								else if(closeDate == true)
								{
									pageLabelSpRenderer.transform.localPosition = EVENT_LIMIT_SPRITE_POS;
									pageLabelSpRenderer.transform.localScale = EVENT_LIMIT_SPRITE_SCALE;
									pageLabelEventLimit.gameObject.SetActive(true);
									DateTime endDay = DateTime.Parse(eventChapterData.closeDate);
									pageLabelEventLimit.setText((endDay.Year) + "年" + (endDay.Month) + "月" + (endDay.Day) + "日まで");
								}
								else if(openDate == true)
								{
									// 期間開始日のみ指定
									pageLabelSpRenderer.transform.localPosition = EVENT_LIMIT_SPRITE_POS;
									pageLabelSpRenderer.transform.localScale = EVENT_LIMIT_SPRITE_SCALE;
									pageLabelEventLimit.gameObject.SetActive(true);
									DateTime startDay = DateTime.Parse(eventChapterData.openDate);
									pageLabelEventLimit.setText((startDay.Year) + "年" + (startDay.Month) + "月" + (startDay.Day) + "日から");
								}
								else
								{
									pageLabelSpRenderer.transform.localPosition = Vector3.zero;
									pageLabelSpRenderer.transform.localScale = Vector3.one;
									pageLabelEventLimit.gameObject.SetActive(false);
								}
							}
						}
						else
						{
							pageLabelSpRenderer.sprite = null;
						}
						
						foreach(SpriteRenderer sp in pageLabelNumburSpRendererList)
						{
							sp.sprite = null;
						}
					}
					else
					{
						pageLabelSpRenderer.sprite = null;
						
						foreach(SpriteRenderer sp in pageLabelNumburSpRendererList)
						{
							sp.sprite = null;
						}
						
						pageLabelEventLimit.gameObject.SetActive(false);
					}

					// The page counter position comes from the page object's world position plus
					// fixed offsets.
					pageLabelNumPos = pageObject.transform.position;
					
					// One-based page text, e.g. page index 2 of 5 pages reads 3/5.
					string pageCounter = (pageList[selectQuestTypeId] + 1) + "/" + pageMaxList[selectQuestTypeId];
					
					if(pageTextList.Count == 0)
					{
						NGUILabel tempText = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, pageCounter, pageLabelNumPos.x + 145f, pageLabelNumPos.y + 6f, 4);

						tempText.setFontSize(18);
						tempText.setFontColor(NGUILabel.FONT_COLOR_TYPE.WHITE);
						tempText.setEffectOutline(Color.black);
						pageTextList.Add(tempText);
					}
					else
					{
						pageTextList[0].setText(pageCounter);
					}
				}

				foreach(NGUILabel obj in pageTextList)
				{
					obj.gameObject.SetActive(true);
				}

				// Disabled-look sprites show on the first page (left) and the last page (right).
				pageLeftOffButtonSp.gameObject.SetActive(pageList[selectQuestTypeId] == 0);
				pageRightOffButtonSp.gameObject.SetActive(pageList[selectQuestTypeId] + 1 == pageMaxList[selectQuestTypeId]);

				SetPageButtonActive();

				// A quest type change moves the unit with the warp animation; otherwise only the
				// camera tweens to the chapter.
				if(changeSelectQuestType == true)
				{
					SetMapPosStack(selectQuestTypeId, selectChapterId, -1, true, true, true);
					changeSelectQuestType = false;
				}
				else
				{
					SetMapPosStack(selectQuestTypeId, selectChapterId, -1, true, false, false);
				}
			}
		}
		else if(state == STATE_QUEST_START)
		{
			// Saves user data before the battle, then fades to full and starts the 0.3 second wait
			// polled in Update.
			UserLegionData.Get().Save(false);
			leftSideMenu2.Close();

			touchArea.gameObject.SetActive(true);
			
			MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 1f );
			
			userStatusWindow2.SetTextActive(false);

			waitTime = WaitTimeObject.startTime( 0.3f );
		}
		else if(state == STATE_EVENT_ADV_START)
		{
			// The bar height starts at 0 and the chapter text hides while the talk plays.
			if(loadObj != null)
			{
				GameObject.Destroy(loadObj.gameObject);
				loadObj = null;
			}
			chapterContainerTextRoot.SetActive(false);
			
			battleWindowOpenHeight = 0f;
			cameraBattle.setClipHeight_2(battleWindowOpenHeight);
			advManager.setActive(true, true);
			// Stage talks play by index; useSectionFlag is false only for the pre-stage talk.
			if(0 <= advId)
			{
				bool useSectionFlag = true;
				if(advStageBeforFlag == 0)
				{
					useSectionFlag = false;
				}
				advManager.startAdv(advId, useSectionFlag);
				
				// setSkipHideFlag(true) is applied for a post-clear talk after a section clear,
				// and for a talk on a section that is neither cleared nor sortied, passing quest
				// type plus one.
				if(advStageBeforFlag == 1 && GlobalData.Get().quest_select_section_clear_flag == 1)
				{
					advManager.setSkipHideFlag(true);
				}
				
				userStatusWindow2.SetTextActive(false);
				
				if(QuestPlayData.Get.CheckSectionClear(selectQuestTypeId + 1, selectStageId) == false
				   && UserLegionData.Get().checkStageSortie(GlobalData.Get().selectQuestTypeId + 1, GlobalData.Get().selectStageId) == false)
				{
					advManager.setSkipHideFlag(true);
				}
			}
			else
			{
				// Generated and event talks run from the prepared script with both the skip and
				// history hide flags set.
				advManager.startAdv(allAdvData, allAdvString, true);
				advManager.setSkipHideFlag(true);
				advManager.setHistoryHideFlag(true);
				userStatusWindow2.SetTextActive(false);
			}
		}
		else if(state == STATE_QUEST_CLEAR)
		{
			// 次の節・章が開放されるかどうか、アニメーションを演出する
			if(selectQuestTypeId == 0)
			{
				// The clear flags are copied and reset in GlobalData at once, so the clear
				// animation plays only once.
				chapterClearFlg = GlobalData.Get().quest_select_chapter_clear_flag;
				sectionClearFlg = GlobalData.Get().quest_select_section_clear_flag;
				GlobalData.Get().quest_select_chapter_clear_flag = 0;
				GlobalData.Get().quest_select_section_clear_flag = 0;
				
				// 節クリア
				if(sectionClearFlg == 1)
				{
					QuestMainMasterData.ChapterData chapterData = QuestMainMasterData.Get.GetChapterData(GlobalData.Get().selectChapterId);
					QuestMainMasterData.SectionData sectionData = QuestMainMasterData.Get.GetSectionData(GlobalData.Get().selectStageId);

					StartCoroutine(SetMapPos(selectQuestTypeId, selectChapterId, selectStageId, false, true, false));

					// 章クリア
					if(chapterClearFlg == 1)
					{
						// 章クリアによって次の章が解放されたかどうか
						List<QuestMainMasterData.ChapterData> mainChapterDataList = QuestMainMasterData.Get.GetChapterList(true, true);
						clapterNextFlg = false;
						int newChapterId = selectChapterId;
						// Searches unlocked chapters for the one numbered one higher, e.g.
						// clearing chapter 3 looks for chapter 4; if none is found the clear
						// animation plays without advancing.
						foreach(var mainChapterData in mainChapterDataList)
						{
							// クリアした章の次の章ならば
							if(chapterData.chapter + 1 == mainChapterData.chapter)
							{
								newChapterId = mainChapterData.id;
								clapterNextFlg = true;
								break;
							}
						}

						// レビュー案内の対象章ならば案内を挟む
						if(0 <= UserLegionData.Get().reviewId && selectQuestTypeId == 0 && chapterClearFlg == 1 &&
						   UserLegionData.Get().reviewChapterMin <= selectChapterId && selectChapterId <= UserLegionData.Get().reviewChapterMax)
						{
							StartCoroutine(StageClearNextChapterAnimetionReviewInterrupt_befor());
						}
						else if(clapterNextFlg == true)
						{
							StartCoroutine(StageClearNextChapterAnimetion());
						}
						else
						{
							StartCoroutine(StageClearAnimetion(delegate(){ setState(STATE_MENU_UNLOCK_CHECK); }, true));
						}
					}
					else
					{
						// A section clear without a chapter clear reveals the next section in
						// place.
						StartCoroutine(StageClearNextSectionAnimetion());
					}
				}
				else
				{
					setState(STATE_MENU_UNLOCK_CHECK);
				}
			}
			else if(selectQuestTypeId == 2)
			{
				chapterClearFlg = GlobalData.Get().quest_select_chapter_clear_flag;
				sectionClearFlg = GlobalData.Get().quest_select_section_clear_flag;
				GlobalData.Get().quest_select_chapter_clear_flag = 0;
				GlobalData.Get().quest_select_section_clear_flag = 0;
				
				// 節クリア
				if(sectionClearFlg == 1)
				{
					// 章クリア
					if(chapterClearFlg == 1)
					{
						StartCoroutine(StageClearNextChapterAnimetion());
					}
					else
					{
						StartCoroutine(StageClearNextSectionAnimetion());
					}
				}
				else
				{
					setState(STATE_MENU_UNLOCK_CHECK);
				}
			}
			else
			{
				setState(STATE_MENU_UNLOCK_CHECK);
			}
		}
		else if(state == STATE_MAP_VIEW)
		{
			// Entering map view resets inertia, enables the drag collider and switches the caption
			// to back.
			mapTargetVector = Vector2.zero;
			mapViewObj.SetActive(true);
			buttonMapTextMapSp.gameObject.SetActive(false);
			buttonMapTextBackSp.gameObject.SetActive(true);
		}
		else if(state == STATE_DIALOG_ACT_SHORTAGE)
		{
			selectWindow = SelectWindow.CreateObject(  GlobalData.Get().uiPanel.gameObject,
			                                         "APが不足しています\nAPを回復しますか？\n1回" + UserLegionData.getChargeMoneyText(1) + "（所持" + UserLegionData.getChargeMoneyText(UserLegionData.Get().getChargeMoneyHand()) + "）",
			                                         false,
			                                         true);
		}
		else if(state == STATE_SORTIE_NOT)
		{
			// Message lines (3 or 4) set the window height; storage takes precedence when both
			// limits are exceeded.
			string messageText = string.Empty;
			int messageLine = 0;
			if(UserLegionData.Get().getStorageItemMax() < UserLegionData.Get().getStorageItemNumber())
			{
				if(UserLegionData.Get().getStorageItemMax() < DefineData.MAXNUM_BOX_ITEM)
				{
					messageText += "倉庫がいっぱいです。\n金塊購入の店で倉庫を拡張するか\n道具屋でアイテムを売ってください。";
				}
				else
				{
					messageText += "倉庫がいっぱいです。\nゴミ箱へアイテムを捨てるか\n道具屋でアイテムを売ってください。";
				}
				messageLine += 3;
			}
			else if(UserLegionData.Get().boxUnitMax.Value < UserLegionData.Get().getUnitNumber())
			{
				messageText += "所持しているユニット数が\nオーバーしています\n神殿でベスティアを\nアイテム化してください";
				messageLine += 4;
			}
			
			messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, messageText, MessageWindow.getHeight(messageLine), true );
		}
		else if(state == STATE_DIALOG_ALREADY_CLEAR_STAGE)
		{
			selectWindow = SelectWindow.CreateObject(  GlobalData.Get().uiPanel.gameObject, "このステージは既にクリアしています。\nこのステージで仲間にする予定のキャラは\n出撃できず、同じキャラは新たに仲間には\nなりません。\n\nもう一度チャレンジしますか？",
			                                         SelectWindow.getHeight(5),
			                                         true);
		}
		else if(state == STATE_ITEM_BUY_ITEM_BOX_CONFIRM)
		{
			// The offer shows the current capacity and the capacity after one purchase, e.g.
			// current plus DefineData.BASENUM_BOX_ITEM.
			selectWindow = SelectWindow.CreateObject(  GlobalData.Get().uiPanel.gameObject,
			                                        "倉庫を拡張しますか？\n1回" + UserLegionData.getChargeMoneyText(1) + "（所持" + UserLegionData.getChargeMoneyText(UserLegionData.Get().getChargeMoneyHand()) + "）\n"+
			                                        "倉庫" + UserLegionData.Get().getStorageItemMax() + "個 ⇒ " + (UserLegionData.Get().getStorageItemMax() + DefineData.BASENUM_BOX_ITEM) + "個",
			                                        SelectWindow.getHeight(3),
			                                         true);
		}
		else if(state == STATE_ITEM_BUY_UNIT_BOX_CONFIRM)
		{
			selectWindow = SelectWindow.CreateObject(  GlobalData.Get().uiPanel.gameObject,
			                                         "所持可能ユニット数を拡張しますか？\n1回" + UserLegionData.getChargeMoneyText(1) + "（所持" + UserLegionData.getChargeMoneyText(UserLegionData.Get().getChargeMoneyHand()) + "）\n"+
			                                         "ユニット数" + UserLegionData.Get().boxUnitMax.Value + " ⇒ " + (UserLegionData.Get().boxUnitMax.Value + DefineData.BASENUM_BOX_UNIT),
			                                         SelectWindow.getHeight(3),
			                                         true);
		}
		else if(state == STATE_TERMEVENT_ADV)
		{
			// The loading indicator is reused if present; the event entry prepares its data and
			// lists the files it needs.
			if(loadObj == null)
			{
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			}
			else
			{
				loadObj.gameObject.SetActive(true);
			}
			
			eventInfoDataList[eventInfoDataListIndex].Prepare();
			List<string> loadData = eventInfoDataList[eventInfoDataListIndex].getPrepareLoadData();
			StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadData, (int)AssetBundleManager.ASSET_TYPE.SELECT_1 ) );
		}
		else if(state == STATE_STORAGE_OVER_ADV)
		{
			if(loadObj == null)
			{
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			}
			else
			{
				loadObj.gameObject.SetActive(true);
			}
			
			//アセットバンドルに必要か調べる
			List<string> loadData = new List<string>();
			
			{
				// Character sprite names use the id zero-padded to four digits, e.g. 0 becomes
				// advChara_0000 and 5011 becomes advChara_5011; the ids must match those in the
				// talk scripts built later.
				List<string> advLoad = new List<string>(){"Sprites/advChara/advChara_" + string.Format("{0:D4}", 0) + ".png" };
				loadData.AddRange(advLoad);
			}

			//バトル背景
			{
				List<string> battleBgLoad = new List<string>();
				// Background image files come from the background data entry whose id the talk
				// script uses; loadUrl 0 selects the battle background folder, any other value the
				// scene background folder.
				var bgData = BattleBackGroundData.getData(10000);
				var tgtList = bgData.getImageFileNameList();
				string prefix = (bgData.loadUrl == 0) ? "Sprites/BattleBg/" : "Sprites/SceneBg/";
				foreach(var filename in tgtList)
				{
					battleBgLoad.Add(prefix + filename + ".png");
				}
				loadData.AddRange(battleBgLoad);
			}
			
			StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadData, (int)AssetBundleManager.ASSET_TYPE.SELECT_1 ) );
		}
		else if(state == STATE_UNIT_OVER_ADV)
		{
			if(loadObj == null)
			{
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			}
			else
			{
				loadObj.gameObject.SetActive(true);
			}
			
			//アセットバンドルに必要か調べる
			List<string> loadData = new List<string>();
			
			{
				//セドリック
				List<string> advLoad = new List<string>(){"Sprites/advChara/advChara_" + string.Format("{0:D4}", 5011) + ".png" };
				loadData.AddRange(advLoad);
			}
			
			//バトル背景
			{
				List<string> battleBgLoad = new List<string>();
				var bgData = BattleBackGroundData.getData(10002);
				var tgtList = bgData.getImageFileNameList();
				string prefix = (bgData.loadUrl == 0) ? "Sprites/BattleBg/" : "Sprites/SceneBg/";
				foreach(var filename in tgtList)
				{
					battleBgLoad.Add(prefix + filename + ".png");
				}
				loadData.AddRange(battleBgLoad);
			}
			
			StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadData, (int)AssetBundleManager.ASSET_TYPE.SELECT_1 ) );
		}
		else if(state == STATE_COIN_OVER_ADV)
		{
			if(loadObj == null)
			{
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			}
			else
			{
				loadObj.gameObject.SetActive(true);
			}
			
			//アセットバンドルに必要か調べる
			List<string> loadData = new List<string>();
			
			{
				List<string> advLoad = new List<string>(){"Sprites/advChara/advChara_" + string.Format("{0:D4}", 0) + ".png" };
				loadData.AddRange(advLoad);
			}
			
			//バトル背景
			{
				List<string> battleBgLoad = new List<string>();
				var bgData = BattleBackGroundData.getData(10000);
				var tgtList = bgData.getImageFileNameList();
				string prefix = (bgData.loadUrl == 0) ? "Sprites/BattleBg/" : "Sprites/SceneBg/";
				foreach(var filename in tgtList)
				{
					battleBgLoad.Add(prefix + filename + ".png");
				}
				loadData.AddRange(battleBgLoad);
			}
			
			StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadData, (int)AssetBundleManager.ASSET_TYPE.SELECT_1 ) );
		}
		else if(state == STATE_NEW_STRENGTH_ADV)
		{
			if(loadObj == null)
			{
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			}
			else
			{
				loadObj.gameObject.SetActive(true);
			}
			
			//アセットバンドルに必要か調べる
			List<string> loadData = new List<string>();
			
			{
				//ダルトン
				List<string> advLoad = new List<string>(){"Sprites/advChara/advChara_" + string.Format("{0:D4}", 5010) + ".png" };
				loadData.AddRange(advLoad);
			}
			
			//バトル背景
			{
				List<string> battleBgLoad = new List<string>();
				var bgData = BattleBackGroundData.getData(10001);
				var tgtList = bgData.getImageFileNameList();
				string prefix = (bgData.loadUrl == 0) ? "Sprites/BattleBg/" : "Sprites/SceneBg/";
				foreach(var filename in tgtList)
				{
					battleBgLoad.Add(prefix + filename + ".png");
				}
				loadData.AddRange(battleBgLoad);
			}
			
			StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadData, (int)AssetBundleManager.ASSET_TYPE.SELECT_1 ) );
		}
		else if(state == STATE_FIRST_HUNT_ADV)
		{
			if(loadObj == null)
			{
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			}
			else
			{
				loadObj.gameObject.SetActive(true);
			}

			//アセットバンドルに必要か調べる
			List<string> loadData = new List<string>();
			
			{
				//プート
				List<string> advLoad = new List<string>(){"Sprites/advChara/advChara_" + string.Format("{0:D4}", 5009) + ".png" };
				loadData.AddRange(advLoad);
			}

			//バトル背景
			{
				List<string> battleBgLoad = new List<string>();
				var bgData = BattleBackGroundData.getData(10003);
				var tgtList = bgData.getImageFileNameList();
				string prefix = (bgData.loadUrl == 0) ? "Sprites/BattleBg/" : "Sprites/SceneBg/";
				foreach(var filename in tgtList)
				{
					battleBgLoad.Add(prefix + filename + ".png");
				}
				loadData.AddRange(battleBgLoad);
			}
			
			StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadData, (int)AssetBundleManager.ASSET_TYPE.SELECT_1 ) );
		}
		else if(state == STATE_NEW_BIG_NEWS_ADV || state == STATE_HAVE_TICKET_ADV)
		{
			//プートの会話を参照
			if(loadObj == null)
			{
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			}
			else
			{
				loadObj.gameObject.SetActive(true);
			}

			//アセットバンドルに必要か調べる
			List<string> loadData = new List<string>();
			
			{
				//プート
				List<string> advLoad = new List<string>(){"Sprites/advChara/advChara_" + string.Format("{0:D4}", 5009) + ".png" };
				loadData.AddRange(advLoad);
			}

			//バトル背景
			{
				List<string> battleBgLoad = new List<string>();
				var bgData = BattleBackGroundData.getData(10003);
				var tgtList = bgData.getImageFileNameList();
				string prefix = (bgData.loadUrl == 0) ? "Sprites/BattleBg/" : "Sprites/SceneBg/";
				foreach(var filename in tgtList)
				{
					battleBgLoad.Add(prefix + filename + ".png");
				}
				loadData.AddRange(battleBgLoad);
			}
			
			StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadData, (int)AssetBundleManager.ASSET_TYPE.SELECT_1 ) );
		}
		else if(state == STATE_BAR_DELIVERY_UNLOCK_ADV)
		{
			//納品クエスト解放演出
			if(loadObj == null)
			{
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			}
			else
			{
				loadObj.gameObject.SetActive(true);
			}
			
			//アセットバンドルに必要か調べる
			List<string> loadData = new List<string>();
			
			{
				//シャーロット
				List<string> advLoad = new List<string>(){"Sprites/advChara/advChara_" + string.Format("{0:D4}", 5005) + ".png" };
				loadData.AddRange(advLoad);
			}
			
			//バトル背景
			{
				List<string> battleBgLoad = new List<string>();
				var bgData = BattleBackGroundData.getData(10004);
				var tgtList = bgData.getImageFileNameList();
				string prefix = (bgData.loadUrl == 0) ? "Sprites/BattleBg/" : "Sprites/SceneBg/";
				foreach(var filename in tgtList)
				{
					battleBgLoad.Add(prefix + filename + ".png");
				}
				loadData.AddRange(battleBgLoad);
			}
			
			StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadData, (int)AssetBundleManager.ASSET_TYPE.SELECT_1 ) );
		}
		else if(state == STATE_MENU_UNLOCK_CHECK)
		{
			// Collects unlock messages; the window callback or the empty case moves on to
			// STATE_ADV_VIEW_CHECK.
			SetNewViewUnlockMessageWindow();
		}
		else if(state == STATE_CONNECT_STAGE_START)
		{
			touchArea.gameObject.SetActive(true);

			// Stage data is loaded while the stage start request runs; with a pre-stage talk its
			// assets load in parallel and loadFlag tracks that load.
			connectObject = ConnectObject.createObject( this.gameObject, (int)ConnectObject.API.STAGE_START);

			if(selectQuestTypeId == 0)
			{
				// メインクエストのデータ
				GlobalData.Get().selectStageDataId = QuestMainMasterData.Get.GetSectionData(selectStageId).resName;
			}
			else if(selectQuestTypeId == 2)
			{
				// イベントクエストのデータ
				GlobalData.Get().selectStageDataId = QuestEventMasterData.Get.GetSectionData(selectStageId).resName;
			}

			StageData stageData = new StageData();
			GlobalData.Get().stageData = stageData;
			stageData.Load(GlobalData.Get().selectStageDataId);

			if(0 < stageData.stageAdvBefor)
			{
				loadFlag = true;
				StartCoroutine(LoadStageStartAdvAssetBundle());
			}
			else
			{
				loadFlag = false;
			}
		}
		else if(state == STATE_CONNECT_ACT_RECOVERY)
		{
			touchArea.gameObject.SetActive(true);

			// The static exec_item_use_item selects the item operation and must be set before the
			// request object is created.
			ConnectObject.exec_item_use_item = 1;
			connectObject = ConnectObject.createObject( this.gameObject, (int)ConnectObject.API.ITEM_USE_ITEM);
		}
		else if(state == STATE_CONNECT_ITEM_BUY_ITEM_BOX)
		{
			ConnectObject.exec_item_use_item = 3;
			connectObject = ConnectObject.createObject( this.gameObject, (int)ConnectObject.API.ITEM_USE_ITEM, fade);
		}
		else if(state == STATE_CONNECT_ITEM_BUY_UNIT_BOX)
		{
			ConnectObject.exec_item_use_item = 4;
			connectObject = ConnectObject.createObject( this.gameObject, (int)ConnectObject.API.ITEM_USE_ITEM, fade);
		}
		else if(state == STATE_CONNECT_GET_STATE_START)
		{
			// Shows the loading indicator before the 0.1 second wait that precedes the first
			// request.
			if(loadObj == null)
			{
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			}
			else
			{
				loadObj.gameObject.SetActive(true);
			}
			
			waitTime = WaitTimeObject.startTime( 0.1f );
		}
		else if(state == STATE_CONNECT_GET_STATE)
		{
			// Startup requests hide their own loading drawing because the shared indicator is
			// already up.
			touchArea.gameObject.SetActive(true);
			connectObject = ConnectObject.createObject( this.gameObject, (int)ConnectObject.API.QUEST_MAIN);
			connectObject.setdDrawLoadingFlag(false, true);
		}
		else if(state == STATE_CONNECT_GET_MESSAGE)
		{
			touchArea.gameObject.SetActive(true);
			connectObject = ConnectObject.createObject( this.gameObject, (int)ConnectObject.API.MESSAGE);
			connectObject.setdDrawLoadingFlag(false, true);
		}
		else if(state == STATE_CONNECT_GET_NEWS)
		{
			touchArea.gameObject.SetActive(true);
			connectObject = ConnectObject.createObject( this.gameObject, (int)ConnectObject.API.NEWS);
			connectObject.setdDrawLoadingFlag(false, true);
		}
		else if(state == STATE_START_LOAD_ASSETBUNDLE)
		{
		}
		else if(state == STATE_CHECK_START_CONNECT_LOAD_ASSETBUNDLE)
		{
			touchArea.gameObject.SetActive(true);
		}
		else if(state == STATE_NEW_STAGE_7_ADV)
		{
			// ７章攻略ボタンからのADV開始時.
			StageData clearStageData = new StageData();
			clearStageData.loadAdvData("007-1");

			advStageBeforFlag = 2;
			advId = -1;
			allAdvData = clearStageData.advData[0];
			allAdvString = clearStageData.strList;
			
			List<string> loadData = EventInfoData.getPrepareLoadData(clearStageData);
			StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadData, (int)AssetBundleManager.ASSET_TYPE.SELECT_1 ) );
		}
		else if(state == STATE_VIEW_NEWS)
		{
			// A chime plays only when there is news to show.
			touchArea.SetActive(true);
			
			if(0 < newsList.Count)
			{
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playJingle( SoundManager.JINGLE_CHIME, true );
				}
			}
			
			SetNewsView();
		}
		else if(state == STATE_VIEW_REVIEW_GUIDE)
		{
			reviewGuideWindow = ReviewGuideWindow.CreateObject( GlobalData.Get().uiPanel.gameObject);
		}
		else if(state == STATE_VIEW_REVIEW_GUIDE_CONNECT)
		{
			if(loadObj == null)
			{
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			}
			else
			{
				loadObj.gameObject.SetActive(true);
			}
			
			touchArea.gameObject.SetActive(true);
			connectObject = ConnectObject.createObject( this.gameObject, (int)ConnectObject.API.QUEST_MAIN);
			connectObject.setdDrawLoadingFlag(false, true);
		}
		else if(state == STATE_VIEW_REVIEW_GUIDE_AFTER)
		{
			// Finishes the clear animation interrupted for the review guide, advancing a chapter
			// only if a next one was found.
			if(clapterNextFlg == true)
			{
				// 次の章が解放されている場合は章進行
				StartCoroutine(StageClearNextChapterAnimetionReviewInterrupt_after());
			}
			else
			{
				StartCoroutine(StageClearAnimetion(delegate(){ setState(STATE_MENU_UNLOCK_CHECK); }, true));
			}
		}
		else if(state == STATE_CONNECT_READ_TERMEVENT_ADV)
		{
			// Sends event_info_arr with keys _1, _2 and so on, each holding quest_type and
			// quest_id, e.g. two entries give _1 and _2.
			if(eventInfoDataList != null && 0 < eventInfoDataList.Count)
			{
				touchArea.gameObject.SetActive(true);
				
				connectObject = ConnectObject.createObject( this.gameObject, (int)ConnectObject.API.CONNECTING);
				
				Dictionary<string, object> cdf = new Dictionary<string, object>();
				
				int dataCounter = 1;
				Dictionary<string, object> innerDictionary = new Dictionary<string, object>();
				
				foreach(var data in eventInfoDataList)
				{
					Dictionary<string, object> innerInnerDictionary = new Dictionary<string, object>();
					innerInnerDictionary.Add( "quest_type", data.questType );
					innerInnerDictionary.Add( "quest_id", data.questId );
					innerDictionary.Add("_" + dataCounter, innerInnerDictionary);
					dataCounter++;
				}
				
				cdf.Add( "event_info_arr", innerDictionary );
				
				connectObject.dicSendParam = cdf;
			}
			else
			{
				setState(STATE_QUEST_STAGE_SELECT);
			}
		}
		else if(state == STATE_CONNECT_ERROR_TITLE_BACK)
		{
			// The window is polled in Update; closing it returns to the title.
			messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "通信エラーが発生しました。\nタイトルに戻ります。", 180, true );
		}
		else if(state == STATE_STAGE_DATA_TITLE_BACK)
		{
		}
		else if(state == STATE_LEFT_SIDE_SCENE_CHANGE)
		{
			touchArea.gameObject.SetActive(true);
			
			MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 1f );
			
			userStatusWindow2.SetTextActive(false);

			leftSideMenu2.Close();
			
			waitTime = WaitTimeObject.startTime( 0.3f );
		}
		else if(state == STATE_RESUME_CHECK)
		{
			// Starts the resume sync by dimming the overlay, showing the indicator and requesting
			// QUEST_MAIN.
			resumeState = RESUME_STATE.GET_STATEUS;
			
			touchArea.gameObject.SetActive(true);

			MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0.7f );
			if(loadObj == null)
			{
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			}
			else
			{
				loadObj.gameObject.SetActive(true);
			}
			connectObject = ConnectObject.createObject( this.gameObject, (int)ConnectObject.API.QUEST_MAIN);
			connectObject.setdDrawLoadingFlag(false, true);
		}
	}
	
	/// <summary>
	/// サブクエスト取得処理.
	/// </summary>
	/// <returns>The take sub chapter list.</returns>
	private List<QuestSubMasterData.ChapterData> GetTakeSubChapterList()
	{
		return null;
	}
	
	/// <summary>
	/// ページ数のページ設定.
	/// </summary>
	private void SetPageNum()
	{
		// メインクエストの場合
		if( selectQuestTypeId == 0 )
		{
			// メインクエストの開放済み情報の取得
			List<QuestMainMasterData.ChapterData> mainChapterDataList = QuestMainMasterData.Get.GetChapterList(true, true);

			// Selects the unlocked main chapter with the highest chapter number (ties keep the
			// first) and the last page, e.g. 5 chapters give page 4; with none it falls back to
			// chapter id 1 on page 0.
			if(0 < mainChapterDataList.Count)
			{
				QuestMainMasterData.ChapterData mainChapterDataTemp = mainChapterDataList[0];
				
				for(int i = 1; i < mainChapterDataList.Count; i++)
				{
					if(mainChapterDataTemp.chapter < mainChapterDataList[i].chapter)
					{
						mainChapterDataTemp = mainChapterDataList[i];
					}
				}
				
				this.selectChapterId = mainChapterDataTemp.id;

				pageList[selectQuestTypeId] = Mathf.CeilToInt((float)mainChapterDataList.Count / (float)PAGE_MAX_NUM) - 1;
			}
			else
			{
				this.selectChapterId = 1;
				pageList[selectQuestTypeId] = 0;
			}
		}
		// イベントクエストの場合
		else if( selectQuestTypeId == 2 )
		{
			List<QuestEventMasterData.ChapterData> eventChapterDataList = QuestEventMasterData.Get.GetChapterList(true);
			
			// Event quests start on the first unlocked event chapter, or on chapter -1 when none
			// exists.
			if(0 < eventChapterDataList.Count)
			{
				this.selectChapterId = eventChapterDataList[0].id;
				pageList[selectQuestTypeId] = 0;
			}
			else
			{
				this.selectChapterId = -1;
				pageList[selectQuestTypeId] = 0;
			}
		}
		
		SetPageButtonActive();
	}
	
	/// <summary>
	/// Returns the id of the unlocked main chapter with the highest chapter number, or 0 when none
	/// are unlocked.
	/// </summary>
	private int GetMainLastChapterId()
	{
		int id = 0;
		
		// メインクエストの開放済み情報の取得
		List<QuestMainMasterData.ChapterData> mainChapterDataList = QuestMainMasterData.Get.GetChapterList(true, true);
		
		if(0 < mainChapterDataList.Count)
		{
			QuestMainMasterData.ChapterData mainChapterDataTemp = mainChapterDataList[0];
			
			for(int i = 1; i < mainChapterDataList.Count; i++)
			{
				if(mainChapterDataTemp.chapter < mainChapterDataList[i].chapter)
				{
					mainChapterDataTemp = mainChapterDataList[i];
				}
			}
			
			id = mainChapterDataTemp.id;
		}
		
		return id;
	}
	
	private void SetPageNumWithChapterId()
	{
		if(selectQuestTypeId == 0)
		{
			// メインクエストの開放済み情報の取得
			List<QuestMainMasterData.ChapterData> mainChapterDataList = QuestMainMasterData.Get.GetChapterList(true, true);

			// The page equals the chapter's list index because PAGE_MAX_NUM is 1; if the chapter
			// is not found the page stays as it was.
			for(int i = 0; i < mainChapterDataList.Count; i++)
			{
				if(mainChapterDataList[i].id == this.selectChapterId)
				{
					pageList[selectQuestTypeId] = Mathf.CeilToInt((float)i / (float)PAGE_MAX_NUM);
					break;
				}
			}
		}
		// イベントクエストの場合
		else if(selectQuestTypeId == 2)
		{
			List<QuestEventMasterData.ChapterData> eventChapterDataList = QuestEventMasterData.Get.GetChapterList(true);

			for(int i = 0; i < eventChapterDataList.Count; i++)
			{
				if(eventChapterDataList[i].id == this.selectChapterId)
				{
					pageList[selectQuestTypeId] = Mathf.CeilToInt((float)i / (float)PAGE_MAX_NUM);
					break;
				}
			}
		}
		
		SetPageButtonActive();
	}
	
	/// <summary>
	/// 送り右左ボタンのチェック.
	/// </summary>
	private void SetPageButtonActive()
	{
		// 送りボタン.
		if(pageMaxList[selectQuestTypeId] <= pageList[selectQuestTypeId] + 1)
		{
			pageRight.SetActive(false);
		}
		else if(pageRight.activeSelf == false)
		{
			pageRight.SetActive(true);
		}

		if(pageList[selectQuestTypeId] - 1 < 0)
		{
			pageLeft.SetActive(false);
		}
		else if(pageLeft.activeSelf == false)
		{
			pageLeft.SetActive(true);
		}
	}
	
	/// <summary>
	/// クエスト種別切替.
	/// </summary>
	public void eventQuestTypePlate(int _typeId)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}
		
		int oldSelectQuestTypeId = selectQuestTypeId;
		
		// The new type is applied before SetPageNum, which reads it to choose the chapter and
		// page.
		selectQuestTypeId = _typeId;
		pageMoveVec = QuestSelectChapterContainer2.Move.LEFT;
		
		changeSelectQuestType = true;
		
		SetPageNum();
		
		// The container slides out now and the new type's stage select starts 0.4 seconds later.
		StartCoroutine(setState(STATE_QUEST_STAGE_SELECT, 0f, 0.4f));
	}
	
	/// <summary>
	/// ステージメインチャプタープレート.
	/// </summary>
	public void eventChapterPlate(int _chapterId)
	{
		selectChapterId = _chapterId;
		setState(STATE_QUEST_STAGE_SELECT);
	}
	
	/// <summary>
	/// ステージクエスト選択節プレートイベント処理.
	/// </summary>
	/// <param name="_chapterId">_chapter identifier.</param>
	/// <param name="_stageId">_stage identifier.</param>
	public void eventStagePlate(int _chapterId, int _stageId)
	{
		// Checks in order: storage over, units over, then the server path when
		// DebugDefine.connectFlag is set, otherwise a local start.
		selectStageId = _stageId;
		
		GlobalData.Get().selectStageId = selectStageId;
		
		if(UserLegionData.Get().getStorageItemMax() < UserLegionData.Get().getStorageItemNumber())
		{
			StartCoroutine(setState(STATE_SORTIE_NOT, 0f, 0.6f));
		}
		else if(UserLegionData.Get().boxUnitMax.Value < UserLegionData.Get().getUnitNumber())
		{
			StartCoroutine(setState(STATE_SORTIE_NOT, 0f, 0.6f));
		}
		else if( DebugDefine.connectFlag == true )
		{
			setState(STATE_CONNECT_STAGE_START);
		}
		else
		{
			stageStart();
		}
	}
	
	/// <summary>
	/// ステージスタート.
	/// </summary>
	public void stageStart()
	{
		// データクリアボタンを削除する
		Destroy(dataClearButton);
		Destroy(allOpenButton);
		Destroy(charaGetButton);
		Destroy(debugText);

		GlobalData.Get().gameModeType = 0;
		// Event chapters set the ranking type from eventType: 10 gives 1, 11 gives 2, anything
		// else 0.
		if(selectQuestTypeId == 2)
		{
			QuestEventMasterData.ChapterData rankingData = QuestEventMasterData.Get.GetChapterData(selectChapterId);
			GlobalData.Get().rankingStageType = 0;
			if(rankingData.eventType == 10)
			{
				GlobalData.Get().rankingStageType = 1;
			}
			else if(rankingData.eventType == 11)
			{
				GlobalData.Get().rankingStageType = 2;
			}
		}

		if(selectQuestTypeId == 0)
		{
			GlobalData.Get().selectStageDataId = QuestMainMasterData.Get.GetSectionData(selectStageId).resName;
		}
		else if(selectQuestTypeId == 2)
		{
			GlobalData.Get().selectStageDataId = QuestEventMasterData.Get.GetSectionData(selectStageId).resName;
		}
		
		// Ranking type 1 replaces the last character of the stage data name with a random digit 1
		// to 5, since Random.Range with ints excludes the upper bound.
		if( GlobalData.Get().rankingStageType == 1 )
		{
			GlobalData.Get().selectStageDataId = GlobalData.Get().selectStageDataId.Substring( 0, GlobalData.Get().selectStageDataId.Length - 1 );
			GlobalData.Get().selectStageDataId += UnityEngine.Random.Range( 1, 6 );
		}

		StageData stageData = new StageData();
		GlobalData.Get().stageData = stageData;
		stageData.Load(GlobalData.Get().selectStageDataId);

		// A pre-stage talk hides the page counter and plays talk index stageAdvBefor - 1 after 0.4
		// seconds; otherwise the battle starts directly.
		if(0 < stageData.stageAdvBefor)
		{
			foreach(NGUILabel obj in pageTextList)
			{
				obj.gameObject.SetActive(false);
			}

			advStageBeforFlag = 0;
			advManager.setStageData(stageData);
			advId = stageData.stageAdvBefor - 1;
			StartCoroutine(setState(STATE_EVENT_ADV_START, 0f, 0.4f));
		}
		else
		{
			setState(STATE_QUEST_START);
		}
	}

	/// <summary>
	/// ステージ開始時の演出データのアセットバンドルロード
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoadStageStartAdvAssetBundle()
	{
		// Loads the pre-stage talk assets in three rounds (sprites and backgrounds, BGM, SE),
		// waiting for each before starting the next, then clears loadFlag for
		// STATE_CONNECT_STAGE_START.
		StageData stageData = GlobalData.Get().stageData;

		List<string> loadList = new List<string>();

		//////////////////////////////////////////////////
		// アドベンチャー用キャラ.
		List<string> advFileNameList = new List<string>();
		int advCharaCount = stageData.getAdvCharaIdCount();
		for(int i = 0; i < advCharaCount; i++)
		{
			// Character ids are zero-padded to four digits and duplicates are skipped before
			// loading.
			string advCharaFileName = "Sprites/advChara/advChara_" + string.Format("{0:D4}", stageData.getAdvCharaId(i)) + ".png";
			if(advFileNameList.Contains(advCharaFileName) == false)
			{
				advFileNameList.Add(advCharaFileName);
			}
		}
		
		loadList.AddRange(advFileNameList);
		
		//////////////////////////////////////////////////
		// バトル背景.
		List<string> battleBgList = new List<string>();
		int advBattleBgIdCnt = stageData.getAdvBgIdCount();
		for(int i = 0; i < advBattleBgIdCnt; i++)
		{
			string prefix = (stageData.getAdvBgLoadUrl(i) == 0) ? "Sprites/BattleBg/" : "Sprites/SceneBg/";
			
			string fileName = prefix + string.Format("{0:D4}", stageData.getAdvBgId(i)) + ".png";
			
			if(battleBgList.Contains(fileName) == false)
			{
				battleBgList.Add(fileName);
			}
		}
		
		loadList.AddRange(battleBgList);
		
		StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadList, (int)AssetBundleManager.ASSET_TYPE.SELECT_1 ) );
		while( AssetBundleManager.instance.loadEndFlg == false ){ yield return null; }
		
		loadList.Clear();
		
		//////////////////////////////////////////////////
		// BGM.
		List<int> useBgmIdList = stageData.getUseBgmList();
		List<string> soundBgmList = new List<string>();
		
		foreach(var bgmId in useBgmIdList)
		{
			// BGM ids index SoundManager.BGM_FILE_NAMES, and SE ids index SE_FILE_NAMES.
			string fileName = "Sounds/" + SoundManager.BGM_FILE_NAMES[bgmId] + ".wav";
			if(soundBgmList.Contains(fileName) == false)
			{
				soundBgmList.Add(fileName);
			}
		}
		
		loadList.AddRange(soundBgmList);

		StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadList, (int)AssetBundleManager.ASSET_TYPE.BGM ) );
		while( AssetBundleManager.instance.loadEndFlg == false ){ yield return null; }
		
		loadList.Clear();
		
		//////////////////////////////////////////////////
		// SE.
		List<int> useSeIdList = stageData.getUseSeList();
		List<string> soundSeList = new List<string>();
		
		foreach(var seId in useSeIdList)
		{
			string fileName = "Sounds/" + SoundManager.SE_FILE_NAMES[seId].fileName + ".wav";
			if(soundSeList.Contains(fileName) == false)
			{
				soundSeList.Add(fileName);
			}
		}
		
		loadList.AddRange(soundSeList);
		
		StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadList, (int)AssetBundleManager.ASSET_TYPE.OTHER_1 ) );
		while( AssetBundleManager.instance.loadEndFlg == false ){ yield return null; }

		loadFlag = false;
	}

	/// <summary>
	/// ステージクリア演出データのロード
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoadStageClearAdvAssetBundle()
	{
		// Loads the post-clear talk assets in the same three rounds, yielding one frame after each
		// start before polling, then opens the talk.
		touchArea.gameObject.SetActive(true);
		
		StageData stageData = GlobalData.Get().stageData;

		if(loadObj == null)
		{
			loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
		}
		else
		{
			loadObj.gameObject.SetActive(true);
		}

		List<string> loadList = new List<string>();
		
		//////////////////////////////////////////////////
		// アドベンチャー用キャラ.
		List<string> advFileNameList = new List<string>();
		int advCharaCount = stageData.getAdvCharaIdCount();
		for(int i = 0; i < advCharaCount; i++)
		{
			string advCharaFileName = "Sprites/advChara/advChara_" + string.Format("{0:D4}", stageData.getAdvCharaId(i)) + ".png";
			if(advFileNameList.Contains(advCharaFileName) == false)
			{
				advFileNameList.Add(advCharaFileName);
			}
		}
		
		loadList.AddRange(advFileNameList);

		//////////////////////////////////////////////////
		// バトル背景.
		List<string> battleBgList = new List<string>();
		int advBattleBgIdCnt = stageData.getAdvBgIdCount();
		for(int i = 0; i < advBattleBgIdCnt; i++)
		{
			string prefix = (stageData.getAdvBgLoadUrl(i) == 0) ? "Sprites/BattleBg/" : "Sprites/SceneBg/";

			string fileName = prefix + string.Format("{0:D4}", stageData.getAdvBgId(i)) + ".png";
			
			if(battleBgList.Contains(fileName) == false)
			{
				battleBgList.Add(fileName);
			}
		}
		
		loadList.AddRange(battleBgList);

		StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadList, (int)AssetBundleManager.ASSET_TYPE.SELECT_1 ) );
		yield return null;
		while( AssetBundleManager.instance.loadEndFlg == false ){ yield return null; }
		
		loadList.Clear();
		
		//////////////////////////////////////////////////
		// BGM.
		List<string> soundBgmList = new List<string>();
		List<int> useBgmIdList = stageData.getUseBgmList();
		foreach(var bgmId in useBgmIdList)
		{
			string fileName = "Sounds/" + SoundManager.BGM_FILE_NAMES[bgmId] + ".wav";
			if(soundBgmList.Contains(fileName) == false)
			{
				soundBgmList.Add(fileName);
			}
		}
		
		loadList.AddRange(soundBgmList);

		StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadList, (int)AssetBundleManager.ASSET_TYPE.BGM ) );
		yield return null;
		while( AssetBundleManager.instance.loadEndFlg == false ){ yield return null; }
		
		loadList.Clear();
		
		//////////////////////////////////////////////////
		// SE.
		List<string> soundSeList = new List<string>();
		List<int> useSeIdList = stageData.getUseSeList();
		foreach(var seId in useSeIdList)
		{
			string fileName = "Sounds/" + SoundManager.SE_FILE_NAMES[seId].fileName + ".wav";
			if(soundSeList.Contains(fileName) == false)
			{
				soundSeList.Add(fileName);
			}
		}
		
		loadList.AddRange(soundSeList);

		StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadList, (int)AssetBundleManager.ASSET_TYPE.OTHER_1 ) );
		yield return null;
		while( AssetBundleManager.instance.loadEndFlg == false ){ yield return null; }
		
		Destroy(loadObj.gameObject);
		loadObj = null;
		
		touchArea.gameObject.SetActive(false);
		
		setState(STATE_EVENT_ADV_START);
	}

	public void OnEventChapterOnClick( GameObject container, GameObject textLabelRoot )
	{
		// Starts a chapter flick: moves the side menu and status window by the near-side camera
		// offset and disables the page colliders so they do not fire during the drag.
		if( flickFlg == true )
		{
			return;
		}
							
		Vector3 pos = cameraNGUINearSide.transform.localPosition;
		pos.z = 0.0f;
		leftSideMenu2.SetOffestPos( pos );
		userStatusWindow2.SetOffsetPos( pos );
		userStatusWindow2.ChangeLayer( "NGUINearSideLayer" );
		userStatusWindow2.ChangeTextLayer( uiRootFront, "NGUIFrontLayer", 2 );

		pageLeft.collider2D.enabled = false;
		pageRight.collider2D.enabled = false;
		flickFlg = true;
	}

	public void OnEventChapterOnDrag( Vector2 delta, GameObject container, GameObject textLabelRoot )
	{
		// Dragging is ignored with a single page or without a started flick; only the x delta
		// moves the container and its text root.
		if( pageMaxList[selectQuestTypeId] == 1 )
		{
			return; // 1ページのみならドラッグ不可.
		}

		if( flickFlg == false )
		{
			return;
		}
		
		Vector3 pos = container.transform.localPosition;
		pos.x += delta.x;
		container.transform.localPosition = pos;

		pos = textLabelRoot.transform.localPosition;
		pos.x += delta.x;
		textLabelRoot.transform.localPosition = pos;
	}

	public void OnEventChapterOnUp( GameObject container, GameObject textLabelRoot )
	{
		if( flickFlg == false )
		{
			return;
		}

		// The layer and offset changes made when the flick began are reversed.
		leftSideMenu2.SetOffestPos( Vector3.zero );
		userStatusWindow2.SetOffsetPos( Vector3.zero );
		userStatusWindow2.ChangeLayer( "UiLayer" );
		userStatusWindow2.ChangeTextLayer( uiRoot, "NGUILayer", 1 );

		pageLeft.collider2D.enabled = true;
		pageRight.collider2D.enabled = true;
		
		MyTween tween;
		
		Vector3 pos = container.transform.localPosition;
		Vector3 textLabelRootPos = textLabelRoot.transform.localPosition;
		textLabelRootPos.x = 0f;
		
		// A drag past 100 units right turns to the previous page and past -100 to the next, within
		// page bounds; otherwise both parts tween back over 0.2 seconds.
		if(100f < pos.x && 0 < pageList[selectQuestTypeId])
		{
			tween = container.GetComponent<MyTween>();
			if(tween != null)
			{
				tween.Clear();
			}
			
			tween = textLabelRoot.GetComponent<MyTween>();
			if(tween != null)
			{
				tween.Clear();
			}
			
			onPageLeft(null);
			textLabelRoot.transform.localPosition = textLabelRootPos;
		}
		else if(pos.x < -100f && pageList[selectQuestTypeId] + 1 < pageMaxList[selectQuestTypeId])
		{
			tween = container.GetComponent<MyTween>();
			if(tween != null)
			{
				tween.Clear();
			}
			
			tween = textLabelRoot.GetComponent<MyTween>();
			if(tween != null)
			{
				tween.Clear();
			}
			
			onPageRight(null);
			textLabelRoot.transform.localPosition = textLabelRootPos;
		}
		else
		{
			pos.x = QuestSelectChapterContainer2.MOVE_IN_POS.x;

			tween = MyTween.Add( container, 0.2f );
			tween.Move( pos );
			tween = MyTween.Add( textLabelRoot, 0.2f );
			tween.Move( textLabelRootPos );
		}

		flickFlg = false;
	}

	public void eventChapterSelectBack()
	{
		// Parks 0.4 seconds after sliding the container out, then enters the chapter select state.
		StartCoroutine(setState(STATE_QUEST_CHAPTER_SELECT, 0f, 0.4f));
	}

	public void OnEventSelectSectionWindowOpen()
	{
		// Dims the overlay while the section window is open and clears it on close.
		touchArea.gameObject.SetActive(true);
		MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0.7f );
	}

	public void OnEventSelectSectionWindowClose()
	{
		MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
		tween.OnFinish = delegate()
		{
			touchArea.gameObject.SetActive(false);
		};
	}
	
	private IEnumerator UserStatusWindowOpenSub()
	{
		yield return new WaitForSeconds(0.1f);
		userStatusWindow2.SetTitle("ワールドマップ");
	}

	/// <summary>
	/// ボタン処理_戻る.
	/// </summary>
	/// <param name="_go">Go.</param>
	private void OnButton_back( GameObject _go )
	{
		// The back button is consumed once; the state change only happens from stage select.
		if(backButton != null)
		{
			backButton.decision();
			backButton = null;
		}
		
		if(state == STATE_QUEST_STAGE_SELECT)
		{
			StartCoroutine(setState(STATE_QUEST_CHAPTER_SELECT, 0f, 0.4f));
		}
	}
	
	/// <summary>
	/// ボタン処理_ホーム.
	/// </summary>
	/// <param name="_go">Go.</param>
	private void onHomeButton( GameObject _go )
	{
		SceneTransition.LoadLevel("SceneHome");
	}
	
	/// <summary>
	/// ボタン処理.
	/// </summary>
	/// <param name="_go">オブジェクト</param>
	private void onPageLeft( GameObject _go )
	{
		// Does nothing on page 0; otherwise the chapter on the new page becomes selected, and
		// event quests also queue a map move to it.
		if(0 <= pageList[selectQuestTypeId] - 1)
		{
			pageList[selectQuestTypeId]--;
		}
		else
		{
			return;
		}
		
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT );
		}
		
		pageMoveVec = QuestSelectChapterContainer2.Move.RIGHT;
		
		if(selectQuestTypeId == 0)
		{
			List<QuestMainMasterData.ChapterData> mainChapterDataList = QuestMainMasterData.Get.GetChapterList(true, true);
			int mainChapterIndex = pageList[selectQuestTypeId] / PAGE_MAX_NUM;
			selectChapterId = mainChapterDataList[mainChapterIndex].id;
		}
		else if(selectQuestTypeId == 2)
		{
			List<QuestEventMasterData.ChapterData> eventChapterDataList = QuestEventMasterData.Get.GetChapterList(true);
			int eventChapterIndex = pageList[selectQuestTypeId] / PAGE_MAX_NUM;
			selectChapterId = eventChapterDataList[eventChapterIndex].id;
		}
		
		SetPageButtonActive();
		
		if(selectQuestTypeId == 2)
		{
			SetMapPosStack(2, selectChapterId, -1, true, true, false);
		}
		
		pageLeftEffect.SetActive(true);
		StartCoroutine( Util.DelaySetActive( pageLeftEffect, false, 1f ) );

		// Re-entering stage select slides the old container out right and the new one in.
		setState(STATE_QUEST_STAGE_SELECT);
	}
	
	/// <summary>
	/// ボタン処理.
	/// </summary>
	/// <param name="_go">オブジェクト</param>
	private void onPageRight( GameObject _go )
	{
		// Does nothing on the last page; otherwise mirrors onPageLeft with the slide direction
		// reversed.
		if(pageList[selectQuestTypeId] + 1 < pageMaxList[selectQuestTypeId])
		{
			pageList[selectQuestTypeId]++;
		}
		else
		{
			return;
		}
		
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT );
		}
		
		pageMoveVec = QuestSelectChapterContainer2.Move.LEFT;
		
		if(selectQuestTypeId == 0)
		{
			List<QuestMainMasterData.ChapterData> mainChapterDataList = QuestMainMasterData.Get.GetChapterList(true, true);
			int mainChapterIndex = pageList[selectQuestTypeId] / PAGE_MAX_NUM;
			selectChapterId = mainChapterDataList[mainChapterIndex].id;
		}
		else if(selectQuestTypeId == 2)
		{
			List<QuestEventMasterData.ChapterData> eventChapterDataList = QuestEventMasterData.Get.GetChapterList(true);
			int eventChapterIndex = pageList[selectQuestTypeId] / PAGE_MAX_NUM;
			selectChapterId = eventChapterDataList[eventChapterIndex].id;
		}
		
		SetPageButtonActive();
		
		if(selectQuestTypeId == 2)
		{
			SetMapPosStack(2, selectChapterId, -1, true, true, false);
		}

		pageRightEffect.SetActive(true);
		StartCoroutine( Util.DelaySetActive( pageRightEffect, false, 1f ) );

		setState(STATE_QUEST_STAGE_SELECT);
	}
	
	private void OnButtonEventMap(GameObject go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT );
		}
		
		// The map button toggles between stage select and map view and sets the matching slide
		// direction.
		if(state == STATE_QUEST_STAGE_SELECT)
		{
			pageMoveVec = QuestSelectChapterContainer2.Move.LEFT;
			setState(STATE_MAP_VIEW);
		}
		else if(state == STATE_MAP_VIEW)
		{
			pageMoveVec = QuestSelectChapterContainer2.Move.RIGHT;
			setState(STATE_QUEST_STAGE_SELECT);
		}
	}
	
	private void OnEventMapDrag(GameObject go, Vector2 delta)
	{
		if(state == STATE_MAP_VIEW)
		{
			// The drag is subtracted, so the camera moves opposite to the finger and the map
			// follows it.
			mapTargetVector -= delta;
		}
	}
	
	/// <summary>
	/// マップ位置調整の遅延実行用.
	/// </summary>
	/// <param name="questType"></param>
	/// <param name="chapterId"></param>
	/// <param name="sectionId"></param>
	/// <param name="moveTweenFlg"></param>
	/// <param name="unitMove"></param>
	/// <param name="warp"></param>
	private void SetMapPosStack(int questType, int chapterId, int sectionId = -1, bool moveTweenFlg = false, bool unitMove = false, bool warp = false)
	{
		// Queues a map move instead of running it, so it is not dropped while another SetMapPos is
		// in progress.
		if(setMapPosStackDataList == null)
		{
			setMapPosStackDataList = new List<SetMapPosStackData>();
		}
		
		SetMapPosStackData setMapPosStackData = new SetMapPosStackData();
		setMapPosStackData.questType = questType;
		setMapPosStackData.chapterId = chapterId;
		setMapPosStackData.sectionId = sectionId;
		setMapPosStackData.moveTweenFlg = moveTweenFlg;
		setMapPosStackData.unitMove = unitMove;
		setMapPosStackData.warp = warp;
		setMapPosStackDataList.Add(setMapPosStackData);
	}
	/// <summary>
	/// マップ位置調整の遅延実行用の構造体.
	/// </summary>
	private struct SetMapPosStackData
	{
		/// <summary>
		/// Arguments of one deferred SetMapPos call.
		/// </summary>
		public int questType;
		public int chapterId;
		public int sectionId;
		public bool moveTweenFlg;
		public bool unitMove;
		public bool warp;
	}

	/// <summary>
	/// マップ位置調整
	/// </summary>
	/// <param name="questType"></param>
	/// <param name="chapterId"></param>
	/// <param name="sectionId"></param>
	/// <param name="moveTweenFlg"></param>
	/// <param name="unitMove"></param>
	/// <param name="warp"></param>
	/// <returns></returns>
	private IEnumerator SetMapPos(int questType, int chapterId, int sectionId = -1, bool moveTweenFlg = false, bool unitMove = false, bool warp = false)
	{

		// Only one map move runs at a time; a call during a running move ends immediately without
		// effect.
		if(mapPosMoveFlag == true)
		{
			yield break;
		}
		
		mapPosMoveFlag = true;

		Vector3 pos = Vector3.zero;
		// A negative chapter id means nothing to show.
		if(chapterId < 0)
		{
			mapPosMoveFlag = false;
			yield break;
		}

		int tmpSectionId = sectionId;
		int tmpMapNo = 0;
		if(questType == 0)
		{
			QuestMainMasterData.ChapterData chapter = QuestMainMasterData.Get.GetChapterData(chapterId);
			QuestMainMasterData.SectionData sectionData = QuestMainMasterData.Get.GetSectionData(tmpSectionId);

			tmpMapNo = chapter.mapNo;

			// Without a valid section the chapter's last section is used, or the chapter position
			// when it has none.
			if(sectionData == null)
			{
				int maxSection = chapter.dicSection.Count;
				if(maxSection == 0)
				{
					pos = chapter.pos;
				}
				else
				{
					tmpSectionId = chapter.GetSectionList()[maxSection - 1].id;
					pos = QuestMainMasterData.Get.GetSectionData(tmpSectionId).pos;
				}

			}
			else
			{
				pos = sectionData.pos;
			}
		}
		else if(questType == 2)
		{
			QuestEventMasterData.ChapterData chapter = QuestEventMasterData.Get.GetChapterData(chapterId);
			// A missing or empty event chapter retries as a main quest with the same chapter id,
			// clearing the busy flag first so that call is not rejected.
			if(chapter == null || chapter.dicSection.Count == 0)
			{
				mapPosMoveFlag = false;
				StartCoroutine(SetMapPos(0, chapterId, -1, false, true, false));
				yield break;
			}

			QuestEventMasterData.SectionData sectionData = QuestEventMasterData.Get.GetSectionData(tmpSectionId);

			if(sectionData == null)
			{
				int maxSection = chapter.dicSection.Count;
				if(maxSection == 0)
				{
					pos = chapter.pos;
				}
				else
				{
					tmpSectionId = chapter.GetSectionList()[maxSection - 1].id;
					pos = QuestEventMasterData.Get.GetSectionData(tmpSectionId).pos;
				}
			}
			else
			{
				pos = sectionData.pos;
			}
			
			tmpMapNo = chapter.mapNo;
		}

		// Converts master positions to map coordinates centered on the background: x shifts by
		// half the width and y flips, e.g. (1647, 1500) maps to (0, 0).
		pos.x = pos.x - BG_SPRITE_SIZE.x / 2;
		pos.y = -( pos.y - BG_SPRITE_SIZE.y / 2 );

		if(moveTweenFlg == true)
		{
			loupeViewFlg = false;
			
			if(questType == 0)
			{
				QuestMainMasterData.ChapterData chapter = QuestMainMasterData.Get.GetChapterData(chapterId);
				QuestMainMasterData.SectionData section = QuestMainMasterData.Get.GetSectionData(tmpSectionId);
				if(section != null)
				{
					loupeViewFlg = section.loupe_flag == 1;
				}
			}

			// A map change loads the new image behind the fade and snaps the unit and camera; the
			// same map walks or warps the unit and tweens the camera.
			if(checkLoadMapImage(tmpMapNo, GlobalData.Get().selectWorldMapNo) == true)
			{
				yield return StartCoroutine( LoadMapImage( tmpMapNo, true ) );
				
				GlobalData.Get().selectWorldMapNo = tmpMapNo;
				if(unitMove == true)
				{
					unitObject.transform.localPosition = pos;
				}
				
				if(mapPosMyTween != null)
				{
					mapPosMyTween.Stop();
					mapPosMyTween = null;
				}
				
				pos.z = -100f;
				pos = LimitMapMove(pos, true);
				mapCamera.transform.localPosition = pos;
			}
			else
			{
				if(unitMove == true)
				{
					// Warps and event quests use the shrink and reappear animation; main moves
					// walk the unit and update the loupe after the walk.
					if(warp == true || questType == 2)
					{
						targetEventPos = pos;
						StartCoroutine("EventMoveChara");
					}
					else
					{
						unitObject.setMovePositionAbsolutely(pos.x, pos.y);
						StartCoroutine("UnitMoveLoupeAnime");
					}
				}

				pos.z = -100f;
				pos = LimitMapMove(pos, true);
				
				// Camera tween over 1 second after a 0.2 second delay.
				mapPosMyTween = MyTween.Add( mapCamera, 1f, 0.2f, MyTween.Loop.ONCE ).Move(pos);
			}
		}
		else
		{
			loupeViewFlg = false;
			
			if(questType == 0)
			{
				QuestMainMasterData.ChapterData chapter = QuestMainMasterData.Get.GetChapterData(chapterId);
				QuestMainMasterData.SectionData section = QuestMainMasterData.Get.GetSectionData(tmpSectionId);
				if(section != null)
				{
					loupeViewFlg = section.loupe_flag == 1;
				}
			}
			
			// Without a tween the loupe visibility is set at once.
			loupeSp.gameObject.SetActive(loupeViewFlg);

			if(checkLoadMapImage(tmpMapNo, GlobalData.Get().selectWorldMapNo) == true)
			{
				yield return StartCoroutine( LoadMapImage( tmpMapNo, false ) );
				
				GlobalData.Get().selectWorldMapNo = tmpMapNo;
				unitObject.transform.localPosition = pos;
			}
			else if(unitMove == true)
			{
				unitObject.transform.localPosition = pos;
			}

			pos.z = -100f;
			pos = LimitMapMove(pos, true);
			mapCamera.transform.localPosition = pos;
		}
		
		// ユニットのいるマップ以外を表示している場合はユニットを隠す
		if(0 <= nowUnitMapId && nowUnitMapId != GlobalData.Get().selectWorldMapNo)
		{
			unitObject.gameObject.SetActive(false);
		}
		else
		{
			unitObject.gameObject.SetActive(true);
		}

		mapPosMoveFlag = false;
	}
	
	/// <summary>
	/// ユニットの位置調整.
	/// </summary>
	/// <param name="questType"></param>
	/// <param name="chapterId"></param>
	/// <param name="sectionId"></param>
	private void SetUnitPos(int questType, int chapterId, int sectionId = -1)
	{
		// Places the unit on the given chapter or section using the same fallbacks and coordinate
		// conversion as SetMapPos, without moving the camera.
		Vector3 pos = Vector3.zero;
		
		int tmpSectionId = sectionId;
		if(questType == 0)
		{
			QuestMainMasterData.ChapterData chapter = QuestMainMasterData.Get.GetChapterData(chapterId);
			QuestMainMasterData.SectionData sectionData = QuestMainMasterData.Get.GetSectionData(sectionId);
			
			if(sectionData == null)
			{
				int maxSection = chapter.dicSection.Count;
				if(maxSection == 0)
				{
					pos = chapter.pos;
				}
				else
				{
					tmpSectionId = chapter.GetSectionList()[maxSection - 1].id;
					pos = QuestMainMasterData.Get.GetSectionData(tmpSectionId).pos;
				}
			}
			else
			{
				pos = sectionData.pos;
			}
		}
		else if(questType == 2)
		{
			QuestEventMasterData.ChapterData chapter = QuestEventMasterData.Get.GetChapterData(chapterId);
			
			QuestEventMasterData.SectionData sectionData = QuestEventMasterData.Get.GetSectionData(tmpSectionId);
			
			if(sectionData == null)
			{
				int maxSection = chapter.dicSection.Count;
				if(maxSection == 0)
				{
					pos = chapter.pos;
				}
				else
				{
					tmpSectionId = chapter.GetSectionList()[maxSection - 1].id;
					pos = QuestEventMasterData.Get.GetSectionData(tmpSectionId).pos;
				}
			}
			else
			{
				pos = sectionData.pos;
			}
		}
		
		pos.x = pos.x - BG_SPRITE_SIZE.x / 2;
		pos.y = -( pos.y - BG_SPRITE_SIZE.y / 2 );

		unitObject.transform.localPosition = pos;
	}
	
	private Vector3 LimitMapMove(Vector3 pos, bool adjustFlg = false)
	{
		// Clamps so the screen stays inside the background, e.g. a 960-wide screen limits x to
		// ±(3294 - 960) / 2 = ±1167.
		Vector3 adjust = (adjustFlg == true) ? MAP_CAMERA_ADJUST : Vector3.zero;
		
		Vector3 retPos = pos + adjust;
		
		float screenWidth = GlobalData.Get().screenWidth;
		float screenHeight = GlobalData.Get().screenHeight;
		
		float limitMaoWidth = (BG_SPRITE_SIZE.x - screenWidth) / 2;
		float limitMaoHeight = (BG_SPRITE_SIZE.y - screenHeight) / 2;
		
		
		if(retPos.x < -limitMaoWidth){ retPos.x = -limitMaoWidth; }
		else if(limitMaoWidth < retPos.x){ retPos.x = limitMaoWidth; }
		
		if(retPos.y < -limitMaoHeight){ retPos.y = -limitMaoHeight; }
		else if(limitMaoHeight < retPos.y){ retPos.y = limitMaoHeight; }
		
		return retPos;
	}

	private IEnumerator EventMoveChara()
	{
		// Ignored while the disappear phase runs; the unit shrinks and fades, the loupe shrinks
		// away, and after 0.8 seconds the unit appears at targetEventPos.
		if(eventAnimeState == 1)
		{
			yield break;
		}
		
		MyTween tween;
		
		if(eventAnimeState == 0)
		{
			eventAnimeState = 1;

			tween = MyTween.Add( unitObject.gameObject, 0.5f, 0.0f, MyTween.Loop.ONCE );
			tween.Scale( Vector3.one * 0.25f, null );
			unitObject.fadeOut_2();

			if(loupeSp.gameObject.activeSelf == true)
			{
				tween = MyTween.Add( loupeSp.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
				tween.Scale( Vector3.zero, null );
				tween.OnFinish += delegate()
				{
					loupeSp.gameObject.SetActive(false);
					loupeSp.transform.localScale = Vector3.one;
				};
			}

			yield return new WaitForSeconds(0.8f);
		}
		
		unitObject.transform.localPosition = targetEventPos;

		// The reappear phase restores scale and fade, brings the loupe back only when the new spot
		// wants it, and returns to idle after 0.8 seconds.
		if(eventAnimeState == 1)
		{
			eventAnimeState = 2;
			
			tween = MyTween.Add( unitObject.gameObject, 0.5f, 0.0f, MyTween.Loop.ONCE );
			tween.Scale( Vector3.one, null );
			unitObject.fadeIn_2();
			
			if(loupeViewFlg == true)
			{
				loupeSp.gameObject.SetActive(true);
				loupeSp.transform.localScale = Vector3.zero;
				tween = MyTween.Add( loupeSp.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
				tween.Scale( Vector3.one, null );
			}
			
			yield return new WaitForSeconds(0.8f);
			
			eventAnimeState = 0;
		}
	}
	
	private IEnumerator UnitMoveLoupeAnime()
	{
		// Hides the loupe right away when it is no longer wanted, or shows it only after the unit
		// finishes walking when it becomes wanted.
		if(loupeSp.gameObject.activeSelf == true && loupeViewFlg == false)
		{
			MyTween tween = MyTween.Add( loupeSp.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
			tween.Scale( Vector3.zero, null );
			
			yield return new WaitForSeconds(0.3f);
			
			loupeSp.gameObject.SetActive(false);
			loupeSp.transform.localScale = Vector3.one;
		}
		else if(loupeSp.gameObject.activeSelf == false && loupeViewFlg == true)
		{
			while(unitObject.checkWalkFinish() == false)
			{
				yield return null;
			}
			
			loupeSp.gameObject.SetActive(true);
			loupeSp.transform.localScale = Vector3.zero;
			MyTween tween = MyTween.Add( loupeSp.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
			tween.Scale( Vector3.one, null );
		}
	}

	private void SetNewViewUnlockMessageWindow()
	{
		// Gathers pending unlock messages from the side menu, quest type buttons, story sections
		// and hunts, clearing each source so they show only once.
		List<UnlockViewWindow.ViewData> unlockViewDataList = new List<UnlockViewWindow.ViewData>();
		
		unlockViewDataList.AddRange(leftSideMenu2.GetUnlockViewMessageList());
		leftSideMenu2.ClearUnlockViewMessageList();
		
		unlockViewDataList.AddRange(questChangeButton2.GetUnlockViewMessageList());
		questChangeButton2.ClearUnlockViewMessageList();
		
		List<int> newUnlockSectionIdList = QuestMainMasterData.Get.GetNewViewUnlockSection();
		for(int i = 0; i < newUnlockSectionIdList.Count; i++)
		{
			int sectionId = newUnlockSectionIdList[i];
			
			if(sectionId != -1)
			{
				QuestMainMasterData.SectionData sectionTemp = QuestMainMasterData.Get.GetSectionData( sectionId );
				QuestMainMasterData.ChapterData chapterTemp = QuestMainMasterData.Get.GetChapterData(sectionTemp.chapterId);
				
				UnlockViewWindow.ViewData temp = new UnlockViewWindow.ViewData( string.Empty,
				                                                               "ストーリー ステージ" + chapterTemp.chapter + "-" + sectionTemp.section + "\nが開放されました。",
				                                                               null,
				                                                               0f,
				                                                               null,
				                                                               0f);
				// Each section message starts the section unlock animation 4.5 seconds into its
				// display.
				temp.SetOnViewStart(delegate { StartCoroutine(StartMainSectionUnlock(sectionId)); }, 4.5f);
				unlockViewDataList.Add(temp);
			}
		}
		QuestMainMasterData.Get.ClearNewViewUnlockSection();
		
		if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.MONSTER) == true)
		{
			List<HuntUnlockMasterData.Data> newHuntUnlockList = HuntUnlockMasterData.Get.NewHuntUnlockNum();
			if(0 < newHuntUnlockList.Count)
			{
				foreach(var data in newHuntUnlockList)
				{
					UnlockViewWindow.ViewData temp = new UnlockViewWindow.ViewData(string.Empty,
																				   data.unlockMessage,
					                                                               null,
					                                                               0f,
					                                                               null,
					                                                               0f);
					unlockViewDataList.Add(temp);
				}
				
				HuntUnlockMasterData.Get.HuntUnlockFlgUpdateSave();
			}
		}

		// After the window the unlock state is saved before the talk queue check; with no messages
		// the check runs directly.
		if(0 < unlockViewDataList.Count)
		{
			touchArea.SetActive(true);
			
			UnlockViewWindow window = UnlockViewWindow.CreateObject();
			window.SetViewData(unlockViewDataList);
			window.StartView(delegate(){ MenuUnlockPlayData.Get.Save(); touchArea.SetActive(false); setState(STATE_ADV_VIEW_CHECK); });
		}
		else
		{
			touchArea.SetActive(false);
			
			setState(STATE_ADV_VIEW_CHECK);
		}
	}
	
	private IEnumerator StartMainSectionUnlock(int sectionId)
	{
		// Shows the unlocked section's chapter sliding in from the left, animates that section's
		// unlock, then slides it out right and drops the reference.
		touchArea.gameObject.SetActive(true);
		
		QuestMainMasterData.SectionData mstMainSectionData = QuestMainMasterData.Get.GetSectionData(sectionId);
		QuestMainMasterData.ChapterData mstMainChapterData = QuestMainMasterData.Get.GetChapterData(mstMainSectionData.chapterId);
		List<QuestMainMasterData.SectionData> mainSectionList = mstMainChapterData.GetSectionList();
		
		mainChapterContainer = QuestSelectChapterContainer2.CreateObject( this.gameObject, (QuestSelectChapterContainer2.EventListner)this, mstMainChapterData, touchArea, true);
		mainChapterContainer.SetMoveIn(QuestSelectChapterContainer2.Move.LEFT);
		
		yield return new WaitForSeconds(1.5f);
		
		int unlockIndex = 0;
		for(int i = 0; i < mainSectionList.Count; i++)
		{
			mainChapterContainer.AddSection(mstMainChapterData, mainSectionList[i].id, true);
			
			if(mainSectionList[i].id == sectionId)
			{
				mainChapterContainer.SetTargetSectionViewUnLock(i, false);
				unlockIndex = i;
			}
			
			mainChapterContainer.OpenTargetSection(i);
		}
		

		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(mainChapterContainer.StartTargetSectionUnlockAnimetion(unlockIndex));
		
		yield return new WaitForSeconds(0.5f);
		mainChapterContainer.SetMoveOut(QuestSelectChapterContainer2.Move.RIGHT);
		
		yield return new WaitForSeconds(1.5f);
		mainChapterContainer = null;
		
		touchArea.gameObject.SetActive(false);
	}
	
	// ニュースを1件づつ見せる.
	// NewsTextWindowかWebViewWindowを使う.
	private void SetNewsView()
	{
		// Shows one news item per call; each window's close calls this again, and an item of
		// unknown type discards the rest.
		if(0 < newsList.Count)
		{
			NewsMasterData.Data data = newsList[0];
			newsList.Remove(data);
			
			if(data.viewType == NewsMasterData.ViewType.TEXT)
			{
				NewsTextWindow window = NewsTextWindow.CreateObject(data.viewString, true);
				window.onFinish += delegate(){ SetNewsView(); };
				window.Open();
			}
			else if(data.viewType == NewsMasterData.ViewType.URL)
			{
				WebViewWindow window = WebViewWindow.CreateObject(DefineData.GetPostUrlWeb() + "WebView/" + data.viewString, 800, 560, true);
				window.onFinish += delegate(){ SetNewsView(); };
				window.Open();
			}
			else
			{
				touchArea.SetActive(false);
				
				newsList.Clear();
				NewsMasterData.Get.ViewEnd();
				
				setState(STATE_QUEST_STAGE_SELECT);
			}
		}
		else
		{
			touchArea.SetActive(false);
			
			NewsMasterData.Get.ViewEnd();
			setState(STATE_QUEST_STAGE_SELECT);
		}
	}
	
	//--------------------------------------------------------------------------
	// データバージョンチェック.
	
	private bool CheckDataVersionUp()
	{
		// A master or bundle version update marks both versions on close and returns to the title;
		// a stale stage data version starts the stage data download first. True stops the caller.
		if(DataVersionUpdateMasterData.Get.CheckVersionUp(DataVersionUpdateMasterData.ID_PATTERN.MASTER_DATA_ID) == true ||
			DataVersionUpdateMasterData.Get.CheckVersionUp(DataVersionUpdateMasterData.ID_PATTERN.ASSETBUNDLE_DATA_ID) == true)
		{
			touchArea.SetActive(true);
			
			MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0.7f );
			messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "データの更新があるため\nタイトルに戻ります。", 180, true );
			messageWindow.onFinish += delegate () { DataVersionUpdateMasterData.Get.SetVersionUp(DataVersionUpdateMasterData.ID_PATTERN.MASTER_DATA_ID); DataVersionUpdateMasterData.Get.SetVersionUp(DataVersionUpdateMasterData.ID_PATTERN.ASSETBUNDLE_DATA_ID); if(GlobalData.Get().soundManager != null){GlobalData.Get().soundManager.stopBgm();GlobalData.Get().soundManager.stopBgmField();GlobalData.Get().soundManager.clearTitleBgm();}SceneTransition.LoadLevel("SceneTitle"); };
			
			setState(STATE_STAGE_DATA_TITLE_BACK);
			
			return true;
		}
		else if(StageData.getStageDataVersion() < DataVersionUpdateMasterData.Get.GetVersionValue(DataVersionUpdateMasterData.ID_PATTERN.STAGE_DATA_ID))
		{
			MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0.7f );
			messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "データの更新があるため\nタイトルに戻ります。", 180, true );
			messageWindow.onFinish += delegate () { AssetBundleManager.instance.StageDataDownloadStart(); if(GlobalData.Get().soundManager != null){GlobalData.Get().soundManager.stopBgm();GlobalData.Get().soundManager.stopBgmField();GlobalData.Get().soundManager.clearTitleBgm();}SceneTransition.LoadLevel("SceneTitle"); };
			
			setState(STATE_STAGE_DATA_TITLE_BACK);
			
			return true;
		}
		
		return false;
	}
	
	private bool checkLoadMapImage(int _nowMapNo, int _nextMapNo)
	{
		// No reload when the map stays the same or when both numbers are at most 1, e.g. 0 to 1
		// keeps the image but 1 to 2 reloads it.
		if(_nowMapNo == _nextMapNo)
		{
			return false;
		}

		if(_nowMapNo <= 1 && _nextMapNo <= 1)
		{
			return false;
		}
		
		return true;
	}

	private IEnumerator LoadMapImage( int _mapNo, bool _fadeFlag )
	{
		// Loads the map bundle behind an optional fade, waits for both the load and the fade, then
		// swaps the sprite and fades back out.
		if(_fadeFlag == true)
		{
			worldMapFadeObject.fadeIn();
		}
		
		int mapNo = _mapNo;
		string worldMapBgFileName = AssetBundleManager.GetAssetBundleFileNameWorldMap(mapNo);
		
		StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFile( "Sprites/SceneBg/" + worldMapBgFileName + ".png", (int)AssetBundleManager.ASSET_TYPE.WORLD_2 ) );
		yield return null;
		
		while( AssetBundleManager.instance.loadEndFlg == false ){ yield return null; } // マップ読込は割とかかる.

		while(_fadeFlag == true && worldMapFadeObject.checkFinish() == false)
		{
			yield return null;
		}
		
		worldMap.sprite = AssetBundleManager.instance.LoadResourceFromFileName<Sprite>( "Sprites/SceneBg/", worldMapBgFileName, ".png" );

		if(_fadeFlag == true)
		{
			worldMapFadeObject.fadeOut();
		}
	}
	
	/// <summary>
	/// 左側の共通メニューから遷移処理
	/// </summary>
	/// <param name="nextScene"></param>
	public void OnEventSceneChange(string nextScene)
	{
		// The monster scene is refused while storage is over its limit; other scenes fade out
		// through STATE_LEFT_SIDE_SCENE_CHANGE.
		if(nextScene == "SceneMonster")
		{
			if(UserLegionData.Get().getStorageItemMax() < UserLegionData.Get().getStorageItemNumber())
			{
				touchArea.gameObject.SetActive(true);
				MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0.7f );
				messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject,
				                                           "倉庫がいっぱいです。\n金塊購入の店で倉庫を拡張するか\n道具屋でアイテムを売ってください。",
				                                           MessageWindow.getHeight(3),
				                                           true );
				
				messageWindow.onFinish += delegate(){
					MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
					tween.OnFinish = delegate()
					{
						touchArea.gameObject.SetActive(false);
					};
				};
				
				return;
			}
		}

		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}
		
		leftSideNextSceneName = nextScene;
		setState(STATE_LEFT_SIDE_SCENE_CHANGE);
	}
	
	/// <summary>
	/// OtherWindow表示処理
	/// </summary>
	public void OnEventOpenOtherWindow()
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}
		
		touchArea.gameObject.SetActive(true);

		MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0.7f );
		
		// The window is created on first use and reopened afterwards; its close handler clears the
		// overlay.
		if(otherWindow == null)
		{
			otherWindow = OtherWindow.CreateObject(userStatusWindow2, true, nguiFade.gameObject);
		}
		otherWindow.onFinish += delegate() {
			MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).FadeUIWidget( 0f );
			tween.OnFinish = delegate()
			{
				touchArea.gameObject.SetActive(false);
			};
		};
		otherWindow.Open();
	}
	
	/// <summary>
	/// ランキングボタン.
	/// </summary>
	public void OnButtonRankingButton()
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}

	    // The ranking scene uses the same fade-out state as the side menu transitions.
	    leftSideNextSceneName = "SceneRanking";
	    setState(STATE_LEFT_SIDE_SCENE_CHANGE);
	}



    /// <summary>
    /// 倉庫が上限を超えた時の会話データ作成.</summary>
    /// <param name="dataList">D data list.</param>
    /// <param name="strList">String list.</param>
	public void createStorageOverAdvData( 	ref List<List<int>> dataList,
	                                   		ref List<string> strList)
	{
		// talkIndex counts the strings added so far, so each string index in a command matches
		// that string's position in strList.
		int talkIndex = 0;
		List<int> data;
		
		data = new List<int>();
		data.Add(23);
		data.Add(10000);					//----------背景画像
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(34);
		dataList.Add(data);

		data = new List<int>();
		data.Add(2);					//----------立ち絵とメッセージ
		data.Add(0);					//----------左のキャラ
		data.Add(0);					//----------真ん中のキャラ
		data.Add(0);					//----------右のキャラ
		data.Add(0);
		data.Add(5);
		dataList.Add(data);
	
		data = new List<int>();
		data.Add(32);
		dataList.Add(data);

		data = new List<int>();
		data.Add(12);					//----------キャラ名
		data.Add(0);
		data.Add(talkIndex);			//----------ストリングのインデックス
		talkIndex++;
		strList.Add("アン");
		dataList.Add(data);
		
		data = new List<int>();
		
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "あら！？倉庫がいっぱいだわ！\nまずは持ち物を整理しなくちゃ！" );
		
		dataList.Add(data);
		
		// The extra line suggesting expansion is only added while storage is below its cap.
		if(UserLegionData.Get().getStorageItemMax() < DefineData.MAXNUM_BOX_ITEM)
		{
			data = new List<int>();
			
			data.Add(14);					//----------台詞
			data.Add(talkIndex);
			talkIndex++;
			strList.Add( "あ、そうそう。\n金塊のお店で倉庫を拡張する\n手もあるわね！" );
			
			dataList.Add(data);
		}
		
		data = new List<int>();
		data.Add(15);					//----------会話終了命令
		dataList.Add(data);
	
		data = new List<int>();
		data.Add(33);
		dataList.Add(data);

		data = new List<int>();
		data.Add(35);
		dataList.Add(data);
	}

    /// <summary>
    /// 金塊が上限に達した時の会話データ作成.</summary>
    /// <param name="dataList">D data list.</param>
    /// <param name="strList">String list.</param>
	public void createCoinOverAdvData( 	ref List<List<int>> dataList,
	                                   	ref List<string> strList)
	{
		
		// Same script layout as the storage warning, with a fixed two-line message.
		int talkIndex = 0;
		List<int> data;
		
		data = new List<int>();
		data.Add(23);
		data.Add(10000);					//----------背景画像
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(34);
		dataList.Add(data);

		data = new List<int>();
		data.Add(2);					//----------立ち絵とメッセージ
		data.Add(0);					//----------左のキャラ
		data.Add(0);					//----------真ん中のキャラ
		data.Add(0);					//----------右のキャラ
		data.Add(0);
		data.Add(5);
		dataList.Add(data);

		data = new List<int>();
		data.Add(32);
		dataList.Add(data);
	
		data = new List<int>();
		data.Add(12);					//----------キャラ名
		data.Add(0);
		data.Add(talkIndex);			//----------ストリングのインデックス
		talkIndex++;
		strList.Add( "アン" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "あら！？金塊がいっぱいで、これ以上持てないわ！" );
		dataList.Add(data);

		data = new List<int>();
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "手に入っても捨てなくちゃいけないから\nどこかで使った方が良さそうね！" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(15);					//----------会話終了命令
		dataList.Add(data);

		data = new List<int>();
		data.Add(33);
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(35);
		dataList.Add(data);
	}
    /// <summary>
    /// ユニットが上限を超えた時の会話データ作成.</summary>
    /// <param name="dataList">D data list.</param>
    /// <param name="strList">String list.</param>
	private void createUnitOverAdvData( 	ref List<List<int>> dataList,
	                                   	ref List<string> strList)
	{
		// The middle character id must match the sprite StartState preloads for this talk.
		int talkIndex = 0;
		List<int> data;
		
		data = new List<int>();
		data.Add(23);
		data.Add(10002);					//----------背景画像
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(34);
		dataList.Add(data);

		data = new List<int>();
		data.Add(2);					//----------立ち絵とメッセージ
		data.Add(0);					//----------左のキャラ
		data.Add(5011);				//----------真ん中のキャラ
		data.Add(0);					//----------右のキャラ
		data.Add(0);
		data.Add(5);
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(32);
		dataList.Add(data);

		data = new List<int>();
		data.Add(12);					//----------キャラ名
		data.Add(0);
		data.Add(talkIndex);			//----------ストリングのインデックス
		talkIndex++;
		strList.Add( "セドリック" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "おやおや！\nユニットがいっぱいだね。" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "もう戦えないベスティアたちは、\n私のところ（神殿）でアイテム化するといいよ！" );
		dataList.Add(data);
		
		// The unit expansion line is only added while the unit limit is below its cap.
		if(UserLegionData.Get().boxUnitMax.Value < DefineData.MAXNUM_BOX_UNIT)
		{
			data = new List<int>();
			data.Add(14);					//----------台詞
			data.Add(talkIndex);
			talkIndex++;
			strList.Add( "まあ、イルマさんの金塊のお店で、\nユニット枠を拡張するのもひとつの手だけどね！" );
			dataList.Add(data);
		}
		
		data = new List<int>();
		data.Add(15);					//----------会話終了命令
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(33);
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(35);
		dataList.Add(data);
	}
	
	//--------------------------------------------------------------------------
	
	/// <summary>
	/// 新しい武器が作れる時の会話データ作成.</summary>
	/// <param name="dataList">D data list.</param>
	/// <param name="strList">String list.</param>
	private void createCanStrengthAdvData(ref List<List<int>> dataList,
	                                   ref List<string> strList)
	{
		// Builds the crafting talk with the background and character that StartState preloads for
		// it.
		int talkIndex = 0;
		List<int> data;
		
		data = new List<int>();
		data.Add(23);
		data.Add(10001);					//----------背景画像
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(34);
		dataList.Add(data);

		data = new List<int>();
		data.Add(2);					//----------立ち絵とメッセージ
		data.Add(0);					//----------左のキャラ
		data.Add(5010);				//----------真ん中のキャラ
		data.Add(0);					//----------右のキャラ
		data.Add(0);
		data.Add(5);
		dataList.Add(data);

		data = new List<int>();
		data.Add(32);
		dataList.Add(data);
	
		data = new List<int>();
		data.Add(12);					//----------キャラ名
		data.Add(0);
		data.Add(talkIndex);			//----------ストリングのインデックス
		talkIndex++;
		strList.Add( "ダルトン" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "おっ！\nその素材があれば、新しい武器がつくれるぜ！\n時間があるなら、鍛冶屋によってくれよな！" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(15);					//----------会話終了命令
		dataList.Add(data);

		data = new List<int>();
		data.Add(33);
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(35);
		dataList.Add(data);
	}
	
	//--------------------------------------------------------------------------

	/// <summary>
	/// 初めてのハント開放
	/// </summary>
	/// <param name="dataList">D data list.</param>
	/// <param name="strList">String list.</param>
	private void createFirstHuntAdvData(ref List<List<int>> dataList,
	                                   ref List<string> strList)
	{
		// Builds the first hunt talk; the background and character ids match the files StartState
		// preloads for it.
		int talkIndex = 0;
		List<int> data;
		
		data = new List<int>();
		data.Add(23);
		data.Add(10003);					//----------背景画像
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(34);
		dataList.Add(data);

		data = new List<int>();
		data.Add(2);					//----------立ち絵とメッセージ
		data.Add(0);					//----------左のキャラ
		data.Add(5009);				//----------真ん中のキャラ
		data.Add(0);					//----------右のキャラ
		data.Add(0);
		data.Add(5);
		dataList.Add(data);
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(32);
		dataList.Add(data);

		data = new List<int>();
		data.Add(12);					//----------キャラ名
		data.Add(0);
		data.Add(talkIndex);			//----------ストリングのインデックス
		talkIndex++;
		strList.Add( "プート" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "この前は世話になっちまったな！" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "あんたには恩があるから、\nオレがとっておきのイイものを\n森で拾ってきてやるぜ！" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "…ってことで、すまねえが、\n左のメニューから「森の探索」を\n選んで森に来てくれよな！" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(15);					//----------会話終了命令
		dataList.Add(data);

		data = new List<int>();
		data.Add(33);
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(35);
		dataList.Add(data);
	}
	
	/// <summary>
	/// Builds the big news talk on the same background and character as the first hunt talk.
	/// </summary>
	private void createNewBigNewsAdvData(ref List<List<int>> dataList,
	                                    ref List<string> strList)
	{
		int talkIndex = 0;
		List<int> data;
		
		data = new List<int>();
		data.Add(23);
		data.Add(10003);					//----------背景画像
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(34);
		dataList.Add(data);

		data = new List<int>();
		data.Add(2);					//----------立ち絵とメッセージ
		data.Add(0);					//----------左のキャラ
		data.Add(5009);				//----------真ん中のキャラ
		data.Add(0);					//----------右のキャラ
		data.Add(0);
		data.Add(5);
		dataList.Add(data);
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(32);
		dataList.Add(data);

		data = new List<int>();
		data.Add(12);					//----------キャラ名
		data.Add(0);
		data.Add(talkIndex);			//----------ストリングのインデックス
		talkIndex++;
		strList.Add( "プート" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "おいおい！大変だ！\n新しいビッグニュースがあるぜ！\n詳細は森で教えてやるから来てくれよな！" );
		dataList.Add(data);

		data = new List<int>();
		data.Add(15);					//----------会話終了命令
		dataList.Add(data);

		data = new List<int>();
		data.Add(33);
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(35);
		dataList.Add(data);
	}
	
	/// <summary>
	/// Builds the ticket talk, which StartState loads together with the big news talk.
	/// </summary>
	private void createHaveTicketAdvData(ref List<List<int>> dataList,
	                                     ref List<string> strList)
	{
		int talkIndex = 0;
		List<int> data;
		
		data = new List<int>();
		data.Add(23);
		data.Add(10003);					//----------背景画像
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(34);
		dataList.Add(data);

		data = new List<int>();
		data.Add(2);					//----------立ち絵とメッセージ
		data.Add(0);					//----------左のキャラ
		data.Add(5009);				//----------真ん中のキャラ
		data.Add(0);					//----------右のキャラ
		data.Add(0);
		data.Add(5);
		dataList.Add(data);
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(32);
		dataList.Add(data);

		data = new List<int>();
		data.Add(12);					//----------キャラ名
		data.Add(0);
		data.Add(talkIndex);			//----------ストリングのインデックス
		talkIndex++;
		strList.Add( "プート" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "おっ！\nオレ（プート）の好物を持ってんじゃねえか？" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "それをくれるならお前にあった武器を\n森で探してきてやるぜ！" );
		dataList.Add(data);

		data = new List<int>();
		data.Add(15);					//----------会話終了命令
		dataList.Add(data);

		data = new List<int>();
		data.Add(33);
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(35);
		dataList.Add(data);
	}

	/// <summary>
	/// Builds the delivery quest unlock talk with the background and character preloaded for it.
	/// </summary>
	private void createUnlockBarDeliveryAdvData(ref List<List<int>> dataList,
	                                     ref List<string> strList)
	{
		int talkIndex = 0;
		List<int> data;
		
		data = new List<int>();
		data.Add(23);
		data.Add(10004);					//----------背景画像
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(34);
		dataList.Add(data);

		data = new List<int>();
		data.Add(2);					//----------立ち絵とメッセージ
		data.Add(0);					//----------左のキャラ
		data.Add(5005);				//----------真ん中のキャラ
		data.Add(0);					//----------右のキャラ
		data.Add(0);
		data.Add(5);
		dataList.Add(data);
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(32);
		dataList.Add(data);

		data = new List<int>();
		data.Add(12);					//----------キャラ名
		data.Add(0);
		data.Add(talkIndex);			//----------ストリングのインデックス
		talkIndex++;
		strList.Add( "シャーロット" );
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(14);					//----------台詞
		data.Add(talkIndex);
		talkIndex++;
		strList.Add( "納品クエストの準備が出来たわ。\n酒場で依頼したアイテムを納品してくれれば\n報酬をあげるわよ!" );
		dataList.Add(data);

		data = new List<int>();
		data.Add(15);					//----------会話終了命令
		dataList.Add(data);

		data = new List<int>();
		data.Add(33);
		dataList.Add(data);
		
		data = new List<int>();
		data.Add(35);
		dataList.Add(data);
	}
}
