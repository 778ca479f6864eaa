/// <summary>
/// シーン遷移サンプル1（タイトル画面）
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneTitleManager : MonoBehaviour
{
    /// <summary>
    /// Also used as the x inset of the version and connection labels from the left edge of the
    /// screen, so changing it moves those labels too.
    /// </summary>
    private const float NEWS_WAIT_TIME = 10.0f;
    /// <summary>
    /// Horizontal offset added to the resting x of the support and option buttons to park them off
    /// to the left while hidden; setState tweens between the two positions when entering or leaving
    /// STATE_WAIT.
    /// </summary>
    private const float SUPPORT_BUTTON_OUT_OFFSET_X = -100.0f;

	/// <summary>
	/// Title-flow state ids: Update polls the current one each frame and setState runs its one-time
	/// entry action, so a state is only ever entered through setState.
	/// </summary>
	const int STATE_INIT = 1;
	const int STATE_GET_MASTER = 2;
	const int STATE_GET_STATE = 3;
	const int STATE_UNIT_DATA_GET = 4;
	const int STATE_WAIT = 5;
	const int STATE_NAME_INPUT = 6;
	const int STATE_NAME_INPUT_CONFIM = 7;
	const int STATE_NAME_INPUT_ERROR = 8;
	const int STATE_CONNECT_USER_ENTRY = 9;
	const int STATE_ERROR = 10;
	const int STATE_RES_DOWNLOAD = 11;
	const int STATE_RES_DOWNLOAD_TOUCH_WAIT = 12;
	const int STATE_START_TITLE = 14;
	const int STATE_GOTO_SELECT_QUEST = 15;
	const int STATE_GAME_START_CONNECT = 16;
	const int STATE_GOTO_GAME = 17;
	const int STATE_GOTO_QUEST_SELECT = 18;
	const int STATE_INTERRUPT_DIALOG = 19;
	const int STATE_INTERRUPT_DIALOG_2 = 20;
	const int STATE_INHERIT_INPUT = 21;
	const int STATE_TITLELOGO_FADEIN = 22;
	const int STATE_INIT_CONFIRM = 23;
	const int STATE_CONNECT_USER_CHECK = 24;
	const int STATE_PROLOG = 25;
    const int STATE_AGREEMENT_CONFIRM = 26;
    const int STATE_AGREEMENT_SELECT_NO = 27;
	const int STATE_RES_READ_ONLY = 28;
    const int STATE_OPTION_WINDOW = 29;
	const int STATE_INHERIT_NEXT_APP = 30;

    // 課金関連
    const int STATE_PURCHASE_INIT = 50;
    /// <summary>
    /// The purchase states run as a loop, CHECK, CONNECT, MESSAGE and back to CHECK, once per
    /// stored purchase record, then END once no record remains.
    /// </summary>
    const int STATE_PURCHASE_CHECK = 51;
    const int STATE_PURCHASE_CONNECT = 52;
    const int STATE_PURCHASE_MESSAGE = 53;
    const int STATE_PURCHASE_END = 54;

	/// <summary>
	/// Entered only when UserLegionData's boxGiftGetFlag is set after the resource step; Start
	/// clears that flag, so it is reached only if something sets it later in this scene.
	/// </summary>
	const int STATE_CONNECT_UNIT_SAVE = 91;

	/// <summary>
	/// Master-data path: CHECK_GET_MASTER decides between loading stored data and fetching,
	/// GET_MASTER_1 and GET_MASTER_2 fetch in two requests, and LOAD_MASTER reads it all through
	/// the LoadMasterData coroutine.
	/// </summary>
	const int STATE_CHECK_GET_MASTER = 92;
	const int STATE_GET_MASTER_1 = 93;
	const int STATE_GET_MASTER_2 = 94;
	const int STATE_LOAD_MASTER = 95;
	const int STATE_LOAD_MASTER_ERROR = 96;
	const int STATE_GET_RESOURCE_LIST = 97;

	/// <summary>
	/// Current state; setState reads the old value before overwriting it so it can run the exit
	/// animation for STATE_WAIT.
	/// </summary>
	int state;

	public GameObject root;
	public UIPanel uiPanel;
	public FadeObject fade;
	public InputNameWindow inputNameWindow;
	public InheritInputWindow inheritInputWindow;
	/// <summary>
	/// Holds the nickname between NAME_INPUT, the confirm dialog text and the registration request,
	/// already truncated if it was too long.
	/// </summary>
	string inputText;
	NGUILabel titleText;
	NGUILabel versionText;
	NGUILabel confirmPostText;
	public GameObject touchArea;
	/// <summary>
	/// Replaced by each state that starts a request; Update polls checkFinish on whichever object
	/// the current state created.
	/// </summary>
	ConnectObject connectObject;
	Loading loadingObject;
	MessageWindow messageWindow;
	SelectWindow selectWindow;
	AssetBundleDownloadWindow assetbundleDlWindow;

    List<UserNewsData.Data> newsList;
	int newsIndex;

    // -------------------------------------------------
    // 課金関連
    private PurchaseData.Record purchaseRecord;

	// 利用規約関連
    AgreeUseConfirmWindow agreeConfirm;

	// マスターデータ
	private bool masterDataLoadFlag;
	/// <summary>
	/// masterDataLoadFlag is true while LoadMasterData runs; masterDataLoadState is 0 for success
	/// and 1 once a loader failed, and Update reads it only after the flag drops.
	/// </summary>
	private int masterDataLoadState;
	/// <summary>
	/// Counts failed load attempts in this scene and is never reset here, so the first failure
	/// refetches and the second ends in STATE_LOAD_MASTER_ERROR.
	/// </summary>
	private int masterDataLoadErrorCounter;

	// タイトル画像
	public GameObject titleBg;
	public GameObject titleImage_Logo;
	public GameObject titleImage_AnnBase;
	public GameObject titleImage_Ann;
	/// <summary>
	/// Driven by MyTween through its field name string, so the field must stay public under this
	/// exact name; each tween update copies it into the alpha of the logo material's _AddColor.
	/// </summary>
	[HideInInspector]
	public float titleImage_ann_tParam;
	public Camera titleRendererCamera;
	public GameObject titleFireAnn;
	public GameObject titleFireBoot;
	public GameObject titleShadeBoot;
	public GameObject titleShade;
	WaitTimeObject waitObject;
	public UI2DSprite touchTextSp;
	public UI2DSprite dlEndSp;

	// 初期化確認
	private GameObject initConfirmObj;
	private GameObject initButtonObj;
	private GameObject initButtonEffect;
	private GameObject inheritButtonObj;
	private GameObject inheritButtonEffect;

	// サポートボタン
	private GameObject supportButton;
	private GameObject supportButtonEffect;
	/// <summary>
	/// Resting on-screen position of the support button, computed in Start from the screen size.
	/// </summary>
	private float supportButtonPosX;
	private float supportButtonPosY;

	// オプションボタン
	private GameObject optionButton;
	private GameObject optionButtonEffect;
	private float optionButtonPosX;
	private float optionButtonPosY;

	// オプション戻り先
	private int optionBackState;
	/// <summary>
	/// Created when the option state is entered and destroyed by Update once it is no longer active
	/// and enabled.
	/// </summary>
	private OptionSettingWindow optionSettingWindow;

	// ヘルプ用カメラ
	public Camera mainCamera;

	// プロローグ
	[SerializeField]
	private PrologText[] prologTexts;

	// ネンド広告バナー
	public NendUnityPlugin.AD.NendAdBanner nendAdBanner;

	// 消費処理の排他フラグ
	private bool consumeEndFlg;

	/// <summary>
	/// Caches the scene objects and buttons, hides everything that later fades in, and ends by
	/// entering STATE_PROLOG, which starts the whole state machine.
	/// </summary>
	void Start () {
		Application.targetFrameRate = 30;

		UserDebugUserIdData.Get().LoadUserIdList();


		// The connection setting last run with is stored in PlayerPrefs, defaulting to -1 when
		// none is stored.
		int savedConnectVersion = PlayerPrefs.GetInt("postUrlFlag", -1);
		if(DebugDefine.postUrlFlag!=savedConnectVersion){
			// Stored data is wiped only when a different, previously stored setting exists: stored
			// 2 with current 12 clears everything, while a fresh install (-1) just stores 12.
			if(0<=savedConnectVersion) PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("postUrlFlag", DebugDefine.postUrlFlag);
			PlayerPrefs.Save();
		}

		GlobalData.Get().uiPanel = uiPanel;
		GlobalData.Get().soundManager = SoundManager.Get();

		// ネンド広告バナー
		GlobalData.Get().nendAdBanner = nendAdBanner;

		Util.set_alpha(titleImage_Logo.GetComponent<SpriteRenderer>(), 0.0f);
		Util.set_alpha(titleImage_AnnBase.GetComponent<SpriteRenderer>(), 0.0f);
		// sharedMaterial is the material asset used by every renderer of it, so a changed alpha
		// would carry over; it is reset to zero here before the fade-in raises it.
		titleImage_Ann.renderer.sharedMaterial.SetColor("_AddColor", new Color(1.0f, 1.0f, 1.0f, 0.0f));
		// Parks the shade far below the view until STATE_START_TITLE tweens it in.
		titleShade.transform.localPosition = Vector3.down * 1000.0f;
		touchTextSp.gameObject.SetActive(false);

		// 初期化ボタン
		initConfirmObj = uiPanel.transform.FindChild("InitConfirmObj").gameObject;
		initButtonObj = initConfirmObj.transform.FindChild("InitButton").gameObject;
		initButtonEffect = initButtonObj.transform.FindChild("NGUIButtonEffect").gameObject;
		inheritButtonObj = initConfirmObj.transform.FindChild("InheritButton").gameObject;
		inheritButtonEffect = inheritButtonObj.transform.FindChild("NGUIButtonEffect").gameObject;

		// These handlers disable both buttons on use; entering STATE_INIT_CONFIRM re-enables them.
		UIEventListener.Get(initButtonObj).onClick = OnInitButton;
		UIEventListener.Get(inheritButtonObj).onClick = OnInheritButton;
		UserLegionData.Get().boxGiftGetFlag = false;

		// Stretches the touch catcher over the whole screen; it starts hidden and PrologPrepare
		// turns it on so the prologue can be skipped by touch.
		Util.set_scale(touchArea, GlobalData.Get().screenWidth, GlobalData.Get().screenHeight);
		MyEventListener.Get(touchArea).onUp = onTouch;
		touchArea.SetActive(false);

		// Places the label 10 units in from the left edge and 32 below the top, so with a 640-wide
		// screen x is -310.
		versionText = NGUILabel.CreateObject(uiPanel.gameObject, "ver "+GlobalData.Get().app_version, -GlobalData.Get().screenWidth/2.0f+NEWS_WAIT_TIME, GlobalData.Get().screenHeight/2.0f-32 );
		versionText.setFontSize(32);
		versionText.setFontColor(1);

		string conPost = string.Empty;
		bool confirmPostFlg = true;
		// Values 1, 2, 10 and 11 pick a connection label, 12 hides the label, and any other value
		// still creates it with empty text.
		if (DebugDefine.postUrlFlag == 1) {
			conPost = "接続先：社内開発用（あおば）";
		} else if (DebugDefine.postUrlFlag == 2) {
			conPost = "接続先：ステージング（あおば）";
		} else if (DebugDefine.postUrlFlag == 10) {
			conPost = "接続先：確認（IIJ）";
		} else if (DebugDefine.postUrlFlag == 11) {
			conPost = "接続先：ステージング（IIJ）";
		} else if (DebugDefine.postUrlFlag == 12) {
			confirmPostFlg = false;
		}
		
		if (confirmPostFlg) {
			confirmPostText = NGUILabel.CreateObject( uiPanel.gameObject , conPost, 
                -GlobalData.Get().screenWidth/2.0f + NEWS_WAIT_TIME, 
                GlobalData.Get().screenHeight/2.0f - 32 * 2 - 10);
			confirmPostText.setFontSize(32);
			confirmPostText.setFontColor(1);
		}
		
		AssetBundleManager.instance.InitFlag();
		AssetBundleManager.instance.UnLoadBundlesBgm();
		
		PurchaseData.Init();
		inheritInputWindow.Init();
		
		loadingObject = Loading.CreateObject(GlobalData.Get().uiPanel.gameObject);
		loadingObject.gameObject.SetActive(false);

		supportButton = root.transform.FindChild("SupportButton").gameObject;
		supportButtonEffect = supportButton.transform.FindChild("EffectButtonMenuLight").gameObject;
		// Buttons rest 45 in from the left and 80 (support) or 180 (option) up from the bottom;
		// with a 640 by 1136 screen the support button rests at (-275, -488).
		supportButtonPosX = -GlobalData.Get().screenWidth / 2.0f + 45;
		supportButtonPosY = -GlobalData.Get().screenHeight / 2.0f + 80;
		// Starts at the hidden x, 100 further left, so the first tween in STATE_WAIT slides it
		// into view.
		supportButton.transform.localPosition = new Vector3(supportButtonPosX + SUPPORT_BUTTON_OUT_OFFSET_X, supportButtonPosY, -1.0f);
		supportButton.SetActive(false);
		// Handlers are added with +=, so they run alongside any other onUp listeners already on
		// the same object.
		MyEventListener.Get(supportButton).onUp += OnSupportButton;

		optionButton = root.transform.FindChild("OptionButton").gameObject;
		optionButtonEffect = optionButton.transform.FindChild("EffectButtonMenuLight").gameObject;
		optionButtonPosX = -GlobalData.Get().screenWidth / 2.0f + 45;
		optionButtonPosY = -GlobalData.Get().screenHeight / 2.0f + 180;
		optionButton.transform.localPosition = new Vector3(optionButtonPosX + SUPPORT_BUTTON_OUT_OFFSET_X, optionButtonPosY, -1.0f);
		optionButton.SetActive(false);
		MyEventListener.Get(optionButton).onUp += OnOptionButton;

		// Nothing else in Start moves the flow on; the prologue coroutine and touches take it from
		// here.
		setState(STATE_PROLOG);
	}

	/// <summary>
	/// Polls the current state once per frame and moves on when its dialog, request or loader
	/// reports completion; states with empty branches are advanced by coroutines, tween callbacks
	/// or touches instead.
	/// </summary>
	void Update () {
		if(state == STATE_INIT ) {

		}else if(state == STATE_PROLOG ) {

		}else if(state == STATE_GET_MASTER ) {
			// Success here and in the other request states means both a connect result of 0 and a
			// result state of 1.
			if(connectObject.checkFinish()) {
				if(connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1) {
					GlobalData.Get().saveMasterDataVersion();
					setState(STATE_LOAD_MASTER);
				}else {
					loadingObject.gameObject.SetActive(false);
					setState(STATE_ERROR);
				}
			}
		}else if(state == STATE_CHECK_GET_MASTER ) {
			// Matching saved version means the stored master data is current, so it is read
			// locally without downloading.
			if(GlobalData.Get().checkMasterDataVersion()) {
				setState(STATE_LOAD_MASTER);
			}else {
				setState(STATE_GET_MASTER_1);
			}
		}else if(state == STATE_GET_MASTER_1 ) {
			// First of two fetch requests; the version is not saved until the second also
			// succeeds, so a half-finished download is fetched again next time.
			if(connectObject.checkFinish()) {
				if(connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1) {
					setState(STATE_GET_MASTER_2);
				}else {
					loadingObject.gameObject.SetActive(false);
					setState(STATE_ERROR);
				}
			}
		}else if(state == STATE_GET_MASTER_2 ) {
			// Saving the version only after both requests keeps CHECK_GET_MASTER from trusting
			// incomplete data.
			if(connectObject.checkFinish()) {
				if(connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1) {
					GlobalData.Get().saveMasterDataVersion();
					setState(STATE_LOAD_MASTER);
				}else {
					loadingObject.gameObject.SetActive(false);
					setState(STATE_ERROR);
				}
			}
		}else if(state == STATE_LOAD_MASTER ) {
			// Waits for LoadMasterData to clear the flag, then routes on its result.
			if(!masterDataLoadFlag) {
                if ( masterDataLoadState == 0) {
					if(GlobalData.Get().interruptFlag) {
						setState(STATE_RES_READ_ONLY);
					}else {
						setState(STATE_UNIT_DATA_GET);
					}
				}else {
					// Counter 1 after the first failure retries the fetch from GET_MASTER_1;
					// counter 2 after a second failure gives up.
					if(masterDataLoadErrorCounter > 1) {
						setState(STATE_LOAD_MASTER_ERROR);
					}else {
						setState(STATE_GET_MASTER_1);
					}
				}
			}
		}else if(state == STATE_LOAD_MASTER_ERROR ) {
			// The data error is final: closing the message quits the application.
			if(messageWindow.checkFinish()) {
				Application.Quit();
			}
		}else if(state == STATE_GET_RESOURCE_LIST ) {
			if(connectObject.checkFinish()) {
				if(connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1) {
					// Shows the terms of use either when they were never accepted (stored version
					// -1) or when the server reports a newer terms version.
					if(GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.AGREE_RULE_CHECK_VER) == -1
					   || DataVersionUpdateMasterData.Get.CheckVersionUp(DataVersionUpdateMasterData.ID_PATTERN.AGREEMENT_ID,
					                                                     GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.AGREE_RULE_CHECK_VER))) {
						// Marks the version change as seen before asking, so the confirm dialog is
						// built against the server's version.
						DataVersionUpdateMasterData.Get.SetVersionUp(DataVersionUpdateMasterData.ID_PATTERN.AGREEMENT_ID);
						setState(STATE_AGREEMENT_CONFIRM);
					}
					else {
						setState(STATE_PURCHASE_INIT);
					}
				}else {
					loadingObject.gameObject.SetActive(false);
					setState(STATE_ERROR);
				}
			}
		}else if(state == STATE_GET_STATE ) {
			// Connect result 0 needs result state 1 to continue; result 1 is a plain error, and
			// result 2 resets the local account.
			if(connectObject.checkFinish()) {
				if(connectObject.getConnectResult() == 0) {
					if(connectObject.getResultState() == 1) {
						if(PlayerPrefs.GetInt("InheritNextAppFlag", 0) != 0) {
							setState(STATE_INHERIT_NEXT_APP);
						} else {
							setState(STATE_GET_RESOURCE_LIST);
						}
					}else {
						loadingObject.gameObject.SetActive(false);
						setState(STATE_ERROR);
					}
				}else if(connectObject.getConnectResult() == 1){
					loadingObject.gameObject.SetActive(false);
					setState(STATE_ERROR);
				}else if(connectObject.getConnectResult() == 2){
					PlayerPrefs.DeleteAll();
					AssetBundleManager.instance.LocalSaveResVersionAll();
					UserLegionData.Get().Init();
					loadingObject.gameObject.SetActive(false);
					setState(STATE_INIT_CONFIRM);
				}
			}
		}else if(state == STATE_UNIT_DATA_GET ) {
			if(connectObject.checkFinish()) {
				loadingObject.gameObject.SetActive(false);
				if(connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1) {
					// A missing or empty user name means registration never finished, so name
					// entry comes before any resource download.
					if(UserLegionData.Get().userName == null || UserLegionData.Get().userName.Length == 0) {
						setState(STATE_NAME_INPUT);
					}else {
						setState(STATE_RES_DOWNLOAD);
					}
				}else {
					setState(STATE_ERROR);
				}	
			}
		}else if(state == STATE_NAME_INPUT ) {
			if(inputNameWindow.checkFinish()) {
				inputText = inputNameWindow.inputText;
				// A null text leaves the state unchanged, so the window is polled again next
				// frame.
				if(inputText != null) {
					if(inputText.Length == 0) {
						messageWindow = MessageWindow.CreateObject(uiPanel.gameObject, "入力されていません。", 180, true);
						setState(STATE_NAME_INPUT_ERROR);
					}else if(inputText.Length < DefineData.MINNUM_NICKNAME) {
						messageWindow = MessageWindow.CreateObject(uiPanel.gameObject, "名前が短すぎます。", 180, true);
						setState(STATE_NAME_INPUT_ERROR);
					}else if(DefineData.MAXNUM_NICKNAME < inputText.Length) {
						inputText = inputText.Substring(0, 12);
						setState(STATE_NAME_INPUT_CONFIM);
					}else {
						setState(STATE_NAME_INPUT_CONFIM);
					}
				}
			}			
		}else if(state == STATE_NAME_INPUT_CONFIM ) {
			// Button 0 registers the name; any other button reopens name entry.
			if(selectWindow.checkFinish()) {
				if(selectWindow.getSelectButton() == 0) {
					setState(STATE_CONNECT_USER_ENTRY);
				}else {
					setState(STATE_NAME_INPUT);
				}
			}
		}else if(state == STATE_NAME_INPUT_ERROR ) {
			if(messageWindow.checkFinish()) {
				setState(STATE_NAME_INPUT);
			}
		}else if(state == STATE_CONNECT_USER_ENTRY ) {
			if(connectObject.checkFinish()) {
				loadingObject.gameObject.SetActive(false);
				// On success the player becomes a guest and quest progress and menu unlocks are
				// cleared before the full user state is fetched.
				if(connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1) {
					if(connectObject.getResultState() == 1) {
						UserLegionData.Get().initializeState = 1;	// ゲスト状態
                        UserLegionData.Get().SaveLegionData();        // 初期化状態を保存
                        // 名前入力のときクエストデータの削除を行う
                        QuestPlayData.Get.DeleteMain();
                        QuestPlayData.Get.DeleteSub();
                        QuestPlayData.Get.DeleteEvent();
						// メニュー画面の「ハンティングエリア」の解放フラグをクリアする
						MenuUnlockPlayData.Get.ClearUnlockState();
                        setState(STATE_GET_STATE);
					}else {
						setState(STATE_NAME_INPUT);
					}
				}else {
					setState(STATE_ERROR);
				}
			}
		}else if(state == STATE_ERROR ) {
			// After any communication error the flow returns to the idle title, where a touch
			// starts the sequence again from the top.
			if(messageWindow.checkFinish()) {
				setState(STATE_WAIT);
			}
		}else if(state == STATE_CONNECT_USER_CHECK ) {
			if(connectObject.checkFinish()) {
				loadingObject.gameObject.SetActive(false);
				if(connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1) {
					// A user_status_check of 1 with a stored name continues normally; any other
					// value, a missing key or a missing name goes to the start-over or inherit
					// choice.
					if(connectObject.parseMsg.ContainsKey("user_status_check")) {
						int checkedUserStatus = int.Parse((string)connectObject.parseMsg["user_status_check"]);
						if(checkedUserStatus == 1){
                            if ( UserLegionData.Get().userName == null || UserLegionData.Get().userName.Length == 0) {
								setState(STATE_INIT_CONFIRM);
							}else{
								setState(STATE_GET_STATE);
							}
						} else {
							setState(STATE_INIT_CONFIRM);
						}
					} else {
						setState(STATE_INIT_CONFIRM);
					}
				}else {
					setState(STATE_ERROR);
				}	
			}
		}else if(state == STATE_RES_DOWNLOAD ) {
			// Download finished: restores the sleep timeout that entering STATE_RES_DOWNLOAD set
			// to never sleep.
			if(assetbundleDlWindow.isFinished()) {
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
				// When bundles were actually downloaded, the player must touch to continue;
				// otherwise the flow moves on at once.
				if(assetbundleDlWindow.CheckExecDl()) {
					// end DL.
					touchArea.SetActive(true);
					touchTextSp.gameObject.SetActive(true);
					dlEndSp.gameObject.SetActive(true);
					setState(STATE_RES_DOWNLOAD_TOUCH_WAIT);
				}else {
					if(UserLegionData.Get().boxGiftGetFlag){
						setState(STATE_CONNECT_UNIT_SAVE);
					}else{
						setState(STATE_GOTO_SELECT_QUEST);
					}
				}
			}
		}else if(state == STATE_START_TITLE ) {
			// waitObject was started for 2 seconds on entry to STATE_START_TITLE.
			if(waitObject.checkWaitTime()) {
				setState(STATE_TITLELOGO_FADEIN);	
			}
		}else if(state == STATE_GOTO_SELECT_QUEST ) {
			// キャラクターデータ
			List<UnitData> unitDataList = UserLegionData.Get().LoadUnitData(true);

			// The list is loaded once with the flag true; a first character is created and saved
			// only when the list is empty.
			if(unitDataList.Count == 0) {
				// はじめのキャラデータ
				UserLegionData.Get().firstUnit();
				UserLegionData.Get().Save(false);
			}

			// Finds one past the highest stored dataId: ids 0, 3 and 1 give 4, and an empty list
			// gives 0.
			int maxDataIdPlus1 = 0;
			// 保存するキャラデータidを決める
			for(int i = 0; i< unitDataList.Count; i++) {
				if(maxDataIdPlus1 <= unitDataList[i].dataId) {
					maxDataIdPlus1 = unitDataList[i].dataId + 1;
				}
			}

			// Raises the next-id counter so a new character cannot reuse an id already stored; it
			// is never lowered.
			if(UserLegionData.Get().unitDataIdIndex < maxDataIdPlus1) {
				UserLegionData.Get().unitDataIdIndex = maxDataIdPlus1;
			}

			// 中断データがあるか
			if(UserSystemData.Get().checkInterruptStageData()) {

				// Saved battle data takes priority: the player goes straight back into battle.
				setState(STATE_GOTO_GAME);
				return;
			}

			// 最初のクエスト選択
			if(GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.FIRST_STAGE_STATE) == -1) {
				// FIRST_STAGE_STATE still -1 means the first stage has not been started, so the
				// game registers the start with the server and opens the first stage.
				setState(STATE_GAME_START_CONNECT);
			}else {
				setState(STATE_GOTO_QUEST_SELECT);
			}
		}else if(state == STATE_GAME_START_CONNECT ) {
			if(connectObject.checkFinish()) {
				// Any failure re-enters the state, which rebuilds the stage selection and sends
				// the request again, repeating until it succeeds.
				if(connectObject.getConnectResult() == 0) {
					if(connectObject.getResultState() == 1) {
						setState(STATE_GOTO_GAME);
					}else {
						if (Debug.isDebugBuild) Debug.Log("STATE_GAME_START_CONNECT getResultState:" + connectObject.getResultState());
						setState(STATE_GAME_START_CONNECT);
					}
				}else {
					if (Debug.isDebugBuild) Debug.Log("STATE_GAME_START_CONNECT getConnectResult:" + connectObject.getConnectResult());
					// 失敗したらリトライ
					setState(STATE_GAME_START_CONNECT);
				}
			}
		}else if(state == STATE_GOTO_GAME ) {
			// The null check guards against a wait object not yet created; the scene loads once
			// the 0.5 second fade wait has run out.
			if(waitObject != null && waitObject.checkWaitTime()) {
				SceneTransition.LoadLevel("SceneBattleField");
			}
		}else if(state == STATE_GOTO_QUEST_SELECT ) {
			if(waitObject != null && waitObject.checkWaitTime()) {
				SceneTransition.LoadLevel("SceneQuestSelect");
			}
		}else if(state == STATE_INTERRUPT_DIALOG ) {
			if(selectWindow.checkFinish()) {
				// Resuming sets interruptFlag and loads stored master data directly, skipping the
				// version check and download.
				if(selectWindow.getSelectButton() == 0) {
					GlobalData.Get().interruptFlag = true;
					setState(STATE_LOAD_MASTER);
				}else {
					setState(STATE_INTERRUPT_DIALOG_2);
				}
			}
		}else if(state == STATE_INTERRUPT_DIALOG_2 ) {
			if(selectWindow.checkFinish()) {
				// Button 0 confirms deleting the saved battle and continues normally; any other
				// button returns to the idle title.
				if(selectWindow.getSelectButton() == 0) {
					UserSystemData.Get().deleteInterruptStageData();
					setState(STATE_CHECK_GET_MASTER);
				}else {
					setState(STATE_WAIT);
				}
			}
		}else if(state == STATE_INHERIT_INPUT ) {
			if(inheritInputWindow.isFinish()) {
				// selectResult 1 means the inherit succeeded; the player is saved as a guest and
				// the user state is fetched, otherwise the start-over or inherit panel returns.
				if(inheritInputWindow.selectResult == 1) {
					UserLegionData.Get().initializeState = 1;	// ゲスト状態
					UserLegionData.Get().SaveLegionData();		// 初期化状態を保存
					setState(STATE_GET_STATE);
				}else {
					setState(STATE_INIT_CONFIRM);
				}
			}
    }
    // ここから課金関連処理
    else if (state == STATE_PURCHASE_INIT)
    {
    }
    else if (state == STATE_PURCHASE_CHECK) // トランザクションを取得して未処理のデータがあるかチェック
    {
        // レコードがあるか
        purchaseRecord = PurchaseData.GetPurchaseRecord();
        // GetPurchaseRecord yields one pending record per pass; null means every record has been
        // sent.
        if (purchaseRecord != null) {
            setState(STATE_PURCHASE_CONNECT);
        }else {
            setState(STATE_PURCHASE_END);
        }
    }
    else if (state == STATE_PURCHASE_CONNECT) // 通信して完了したら削除して次へ
    {
        if (connectObject.checkFinish()) {
            // Only after the server accepts the receipt is the record removed and the file saved,
            // so an unsent purchase survives a restart; result 1 resends and any other result
            // keeps waiting.
            if (connectObject.getConnectResult() == 0) {
                // レコード削除
                PurchaseData.RemovePurchaseRecord(purchaseRecord.transactionId);
                // ファイルを更新
                PurchaseData.Save();

                // メッセージウィンドウは待ちしてる意味がないので、下で処理
                setState(STATE_PURCHASE_MESSAGE);

            } else if (connectObject.getConnectResult() == 1) {
                // Logging runs only in development builds.
                if (Debug.isDebugBuild) Debug.Log("STATE_PURCHASE_CONNECT getConnectResult:" + connectObject.getConnectResult());
                // 失敗したらリトライ
                setState(STATE_PURCHASE_CONNECT);
            }

        }
    }
    else if (state == STATE_PURCHASE_MESSAGE) // メッセージウィンドウ
    {
        // Closing the message loops back to look for another pending record.
        if (messageWindow.checkFinish()) {
            // 最初に戻ってレコードを削除して終わり
            setState(STATE_PURCHASE_CHECK);
        }
    }
    else if (state == STATE_PURCHASE_END)
    {
    }
    // ここまで課金関連処理
    else if (state == STATE_CONNECT_UNIT_SAVE) {
       // The unit save request was sent on entering the state.
       if (connectObject.checkFinish()) {
          if (connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1) {
             setState(STATE_GOTO_SELECT_QUEST);
          } else {
             setState(STATE_ERROR);
          }
       }
    }
    else if (state == STATE_AGREEMENT_CONFIRM)
    {
        // CheckSelect reports that a button was pressed; yes stores the server's terms version so
        // the same version is not asked again.
        if (agreeConfirm.CheckSelect()) {
            if (agreeConfirm.CheckYesButton()) {
                int setAgreeFromServerVer = DataVersionUpdateMasterData.Get.GetVersionValue(DataVersionUpdateMasterData.ID_PATTERN.AGREEMENT_ID);
                GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.AGREE_RULE_CHECK_VER, setAgreeFromServerVer);

                loadingObject.gameObject.SetActive(true);
                setState(STATE_PURCHASE_INIT);
            }
            else {
                // Declining shows a notice and then reopens the terms, so the flow cannot continue
                // without agreement.
                setState(STATE_AGREEMENT_SELECT_NO);
            }
        }
    }
    else if (state == STATE_AGREEMENT_SELECT_NO)
    {
        if (messageWindow.checkFinish()) {
            setState(STATE_AGREEMENT_CONFIRM);
        }
	}
	else if(state == STATE_RES_READ_ONLY ) {
		// The read-only resource path for a resumed battle goes straight on without the
		// touch-to-continue step.
		if(assetbundleDlWindow.isFinished()) {
			if(UserLegionData.Get().boxGiftGetFlag){
				setState(STATE_CONNECT_UNIT_SAVE);
			}else{
				setState(STATE_GOTO_SELECT_QUEST);
			}
		}
    }
    else if (state == STATE_OPTION_WINDOW)
    {
        // The option window reports closing by becoming inactive; it is destroyed here and the
        // saved state is re-entered, which runs that state's entry action again.
        if (optionSettingWindow.isActiveAndEnabled == false) {
            Destroy(optionSettingWindow.gameObject);
            setState(optionBackState);
        }
    }
}

/// <summary>
/// Runs the exit action of STATE_WAIT if leaving it, stores the new state, then runs the entry
/// action for the new state; several entry actions start requests or coroutines that Update later
/// polls.
/// </summary>
void setState(int _state) {

	// Entering the idle title shows the touch prompt and slides the support and option buttons in.
	if(_state == STATE_WAIT) {
		touchArea.SetActive(true);
		touchTextSp.gameObject.SetActive(true);

		// サポートボタン＆オプションボタンアニメ
		supportButton.SetActive(true);
		// Colliders stay off until the slide-in tween finishes, so a moving button cannot be
		// pressed.
		supportButton.collider2D.enabled = false;
		MyTween tween = MyTween.Add(supportButton, 0.3f, 0.0f, MyTween.Loop.ONCE);
		tween.Move(new Vector3(supportButtonPosX, supportButtonPosY, -1.0f));
		// Lambdas capture the button fields, so they act on whatever object the field holds when
		// the tween ends.
		tween.OnFinish += () => {
			supportButton.collider2D.enabled = true;
		};
		optionButton.SetActive(true);
		optionButton.collider2D.enabled = false;
		tween = MyTween.Add(optionButton, 0.3f, 0.1f, MyTween.Loop.ONCE);
		tween.Move(new Vector3(optionButtonPosX, optionButtonPosY, -1.0f));
		tween.OnFinish += () => {
			optionButton.collider2D.enabled = true;
		};
	}
	// Exit action for the idle title, checked against the old state before it is replaced: buttons
	// slide out and deactivate when the tween ends.
	if(state == STATE_WAIT ) {
		touchArea.SetActive(false);
		touchTextSp.gameObject.SetActive(false);

		// サポートボタン＆オプションボタンアニメ
		supportButton.collider2D.enabled = false;
		MyTween tween = MyTween.Add(supportButton, 0.3f, 0.1f, MyTween.Loop.ONCE);
		tween.Move(new Vector3(supportButtonPosX + SUPPORT_BUTTON_OUT_OFFSET_X, supportButtonPosY, -1.0f));
		tween.OnFinish += () => {
			supportButton.SetActive(false);
		};
		optionButton.collider2D.enabled = false;
		tween = MyTween.Add(optionButton, 0.3f, 0.0f, MyTween.Loop.ONCE);
		tween.Move(new Vector3(optionButtonPosX + SUPPORT_BUTTON_OUT_OFFSET_X, optionButtonPosY, -1.0f));
		tween.OnFinish += () => {
			optionButton.SetActive(false);
		};
	}

	// From here the new state is current, so a nested setState call from an entry action overrides
	// it.
	state = _state;
	if(state == STATE_GET_MASTER ) {
		connectObject = ConnectObject.createObject(gameObject, STATE_INHERIT_INPUT,null,loadingObject);
		loadingObject.gameObject.SetActive(true);
		UserLegionData.Get().initializeState = 1;	// ゲスト状態
	}
	else if(state == STATE_CHECK_GET_MASTER ) {

	}
	else if(state == STATE_GET_MASTER_1 ) {
		// Both fetch requests run with the player marked as a guest; only the first one shows the
		// loading indicator.
		connectObject = ConnectObject.createObject(gameObject, 58, null, loadingObject);
		loadingObject.gameObject.SetActive(true);
		UserLegionData.Get().initializeState = 1;	// ゲスト状態
	}
	else if(state == STATE_GET_MASTER_2 ) {
		connectObject = ConnectObject.createObject(gameObject, 59, null, loadingObject);
	}
	else if(state == STATE_LOAD_MASTER ) {
		// Raises the flag before starting the coroutine so Update does not read a stale result in
		// the same frame.
		masterDataLoadFlag = true;
		StartCoroutine( LoadMasterData() );
	}
	else if(state == STATE_LOAD_MASTER_ERROR ) {
		// Deletes the saved master-data version so the next launch downloads the data again.
		loadingObject.gameObject.SetActive(false);
		GlobalData.Get().deleteMasterDataVersion();
		messageWindow = MessageWindow.CreateObject(uiPanel.gameObject, "データに異常があります\n\n問題が解決しない場合は\nお問い合わせから\nご連絡をお願い致します", MessageWindow.getHeight(5), true);
	}
	else if(state == STATE_GET_RESOURCE_LIST ) {
		// Sent with false in the last argument and the loading indicator hidden, so this request
		// shows no loading screen.
		connectObject = ConnectObject.createObject(gameObject, 57, null, loadingObject, false); //ロード不要なので、ロードせずそのままSAKIに進む。
		loadingObject.gameObject.SetActive(false);
	}
	else if(state == STATE_GET_STATE ) {
		// The user-state request also asks for general parameters and is flagged as the first
		// connection of the session.
		connectObject = ConnectObject.createObject(gameObject, 1, null, loadingObject);
		connectObject.getGeneralParamFlg = true;
		connectObject.firstConnectFlag = true;
		loadingObject.gameObject.SetActive(true);
	}
	else if(state == STATE_UNIT_DATA_GET ) {
		connectObject = ConnectObject.createObject(gameObject, 2, null, loadingObject);
		loadingObject.gameObject.SetActive(true);
	}
	else if(state == STATE_TITLELOGO_FADEIN ) {
		// Enables the logo render camera and plays the fire effect as the logo starts to fade in.
		titleRendererCamera.enabled = true;
		titleFireAnn.particleSystem.Play();
		titleImage_ann_tParam = 0.0f;

		MyTween tween1 = MyTween.Add(titleImage_Ann, 1.5f, 2.0f, MyTween.Loop.ONCE);
		// Animates titleImage_ann_tParam from its current value to 1, reset to 0 just above so the
		// fade starts from nothing.
		tween1.Tween(this, "titleImage_ann_tParam", 1.0f);
		tween1.OnUpdate += () => {
			// sharedMaterial is changed directly, so every renderer using this material fades
			// together.
			titleImage_Ann.renderer.sharedMaterial.SetColor("_AddColor", new Color(1.0f, 1.0f, 1.0f, titleImage_ann_tParam));
		};
		tween1.OnFinish += () => {
			titleImage_Ann.renderer.sharedMaterial.SetColor("_AddColor", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		};

		// The base image uses a shorter 0.75 second tween, while the logo and its glow share 1.5
		// seconds.
		MyTween tween2 = MyTween.Add(titleImage_AnnBase, 0.75f, 3.25f, MyTween.Loop.ONCE);
		tween2.Fade(0.0f, 1.0f);

		// Only the logo tween's finish moves the flow to STATE_WAIT, so its timing decides when
		// the title becomes interactive.
		MyTween tween3 = MyTween.Add(titleImage_Logo, 1.5f, 2.0f, MyTween.Loop.ONCE);
		tween3.Fade(0.0f, 1.0f);
		tween3.OnFinish += () => {
			setState(STATE_WAIT);
		};
	}
	else if(state == STATE_WAIT ) {
	}
	else if(state == STATE_NAME_INPUT ) {
		inputNameWindow.open();
	}
	else if(state == STATE_NAME_INPUT_CONFIM ) {
		selectWindow = SelectWindow.CreateObject(uiPanel.gameObject, "下記の名前で登録を行いますか？\n\n"+inputText, SelectWindow.getHeight(3), true);
	}
	else if(state == STATE_NAME_INPUT_ERROR ) {
	}
	else if(state == STATE_CONNECT_USER_ENTRY ) {
		// Resets local user data before sending the registration request carrying the chosen name.
		UserLegionData.Get().Init();
		// The name is passed to ConnectObject through a static field before the request object is
		// created.
		ConnectObject.exec_check_word_name = inputText;
		connectObject = ConnectObject.createObject(gameObject, 22, null, loadingObject);
		loadingObject.gameObject.SetActive(true);
	}
	else if(state == STATE_ERROR ) {
		// Every failing request ends here: the loading indicator is hidden and one generic error
		// message is shown.
		loadingObject.gameObject.SetActive(false);
		messageWindow = MessageWindow.CreateObject(uiPanel.gameObject, "通信エラーが発生しました\n\n問題が解決しない場合は\nお問い合わせから\nご連絡をお願い致します", MessageWindow.getHeight(5), true);
	}
	else if(state == STATE_RES_DOWNLOAD ) {
		// Without a bundle list nothing is downloaded and the flow skips straight to quest
		// routing.
		AssetBundleManager.instance.Init();
		Dictionary<string, object> bundleList = GlobalData.Get().dicAssetbundle;
		if(bundleList != null) {
			AssetBundleManager.instance.Download(bundleList);

			Vector3 pos = new Vector3(0.0f, -320.0f, 0.0f);

			// Keeps the screen awake during the download; Update restores the system setting when
			// the window finishes.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			assetbundleDlWindow = AssetBundleDownloadWindow.CreateObject();
			assetbundleDlWindow.transform.localPosition = pos;
			assetbundleDlWindow.Open();
		}else {
			// Re-entering setState here replaces the state before this call returns.
			setState(STATE_GOTO_SELECT_QUEST);
		}
	}
	else if(state == STATE_START_TITLE ) {
		// Starts the title music and stops the spark sound that PrologPrepare started.
		GlobalData.Get().soundManager.playTitleBgm();
		GlobalData.Get().soundManager.StopSparkSe();

		touchArea.SetActive(true);
		titleFireBoot.particleSystem.Play();

		MyTween tweenObj;
		// Each tween's OnStart callback starts the particle effect of its object, so effects begin
		// when their movement begins.
		tweenObj = MyTween.Add(titleShadeBoot, 1.0f, 2.0f, MyTween.Loop.ONCE);
		tweenObj.Move(Vector3.down * 200.0f);
		tweenObj.OnStart += () => {
			titleShadeBoot.particleSystem.Play();
		};

		tweenObj = MyTween.Add(titleBg, 1.2f, 1.5f, MyTween.Loop.ONCE);
		tweenObj.Color(new Color(0.1f, 0.1f, 0.1f), new Color(0.4f, 0.4f, 0.4f));

		tweenObj = MyTween.Add(titleShade, 6.0f, 4.0f, MyTween.Loop.ONCE);
		tweenObj.Move(Vector3.down * 300.0f);
		tweenObj.OnStart += () => {
			titleShade.particleSystem.Play();
		};

		// Update waits these 2 seconds before starting the logo fade-in; a touch in this window
		// skips ahead through onTouch.
		waitObject = WaitTimeObject.startTime(2);
	}
	else if(state == STATE_GOTO_SELECT_QUEST ) {

	}
	else if(state == STATE_GAME_START_CONNECT ) {

		// (クエストとチャプターを最初に初期化してそのチャプターのクエストを始める)
		// チャプター順
		List<QuestMainMasterData.ChapterData> chapterList = QuestMainMasterData.Get.GetChapterList(true, true);
		// Selects the first chapter and its first section, so both lists must hold at least one
		// entry.
		GlobalData.Get().selectQuestTypeId = 0;
		GlobalData.Get().selectChapterId = chapterList[0].id;

		// ステージid取得
		GlobalData.Get().selectStageId = chapterList[0].GetSectionList()[0].id;
		// The section's resource name picks the stage data file loaded into a new StageData that
		// is shared through GlobalData.
		QuestMainMasterData.SectionData section = chapterList[0].dicSection[GlobalData.Get().selectStageId];
		GlobalData.Get().selectStageDataId = section.resName;

		StageData stageData = new StageData();
		GlobalData.Get().stageData = stageData;
		stageData.Load(GlobalData.Get().selectStageDataId);

		//ゲームスタート時に通信入れる
  		connectObject = ConnectObject.createObject(gameObject, 4);
	}
	else if(state == STATE_GOTO_GAME ) {
		// A 0.5 second wait lets the fade play before Update loads the battle scene.
		fade.fadeIn();
		waitObject = WaitTimeObject.startTime(0.5f);	// 少し短くする。
	}
	else if(state == STATE_GOTO_QUEST_SELECT ) {
		// Resets the quest type and the stored chapter and section before fading to quest select.
		GlobalData.Get().selectQuestTypeId = 0;
		GlobalData.Get().SetChapterSectionId();
		fade.fadeIn();
		waitObject = WaitTimeObject.startTime(0.5f);
	}
	else if(state == STATE_INTERRUPT_DIALOG ) {
		loadingObject.gameObject.SetActive(false);
		// The prompt shows current and maximum action points read from UserLegionData.
		selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, 
            "中断データがあります\n中断したところから再開しますか？\n\nAPの回復状況　"+UserLegionData.Get().actionPowerNow.Value+"/"+UserLegionData.Get().actionPowerMax.Value , 
            SelectWindow.getHeight(4), true);

	}
	else if(state == STATE_INTERRUPT_DIALOG_2 ) {
		// changeButtonImage is called on the second confirmation, after the window is created.
		selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "中断データが削除されますが\nよろしいですか？", SelectWindow.getHeight(2), true);
		selectWindow.changeButtonImage();
	}
	else if (state == STATE_INHERIT_INPUT) {
		inheritInputWindow.Open();
	}
	else if(state == STATE_INIT_CONFIRM ) {
		// Restores the panel and the colliders and effects that the init and inherit button
		// handlers switched off, so the panel works again each time.
		initConfirmObj.SetActive(true);
		initButtonObj.collider.enabled = true;
		initButtonEffect.SetActive(false);
		inheritButtonObj.collider.enabled = true;
		inheritButtonEffect.SetActive(false);
	}
	else if(state == STATE_CONNECT_USER_CHECK ) {
		connectObject = ConnectObject.createObject(gameObject, STATE_PURCHASE_CONNECT);
		loadingObject.gameObject.SetActive(true);
	}
	else if (state == STATE_INHERIT_NEXT_APP)
	{
		// Closing the window clears the stored flag so this notice shows only once, then continues
		// to the resource list.
		InheritNextAppWindow window = InheritNextAppWindow.CreateObject(true);
		window.onFinish += () =>
		{
			// The flag is written to PlayerPrefs here without an explicit Save call.
			PlayerPrefs.SetInt("InheritNextAppFlag", 0);
			setState(STATE_GET_RESOURCE_LIST);
		};
		window.Open();
		loadingObject.gameObject.SetActive(false);
	}
    // ここから課金関連処理
    else if (state == STATE_PURCHASE_INIT)
    {
        // Started by name so the timeout coroutine can stop it with StopCoroutine by the same
        // name.
        StartCoroutine("InitInAppPurchase");
    }
    else if (state == STATE_PURCHASE_CHECK) // トランザクションを取得して未処理のデータがあるかチェック
    {
    }
    else if (state == STATE_PURCHASE_CONNECT) // 通信して完了したら削除して次へ
    {
        // メイン
        PurchaseMasterData.Data mst = PurchaseMasterData.Get.GetData(purchaseRecord.id);
        // パラメータ
        Dictionary<string, object> param = new Dictionary<string, object>();
        // The request carries the product's item id, the stored receipt and the transaction id of
        // the record picked in STATE_PURCHASE_CHECK.
        param.Add("item", mst.itemId);
        param.Add("receipt", purchaseRecord.receipt);
        param.Add("transaction_id", purchaseRecord.transactionId);

        // Leaves purchaseRecord set, since Update removes it by transaction id after success.
        connectObject = ConnectObject.createObject(gameObject, STATE_PURCHASE_INIT);
        connectObject.dicSendParam = param;
    }
    else if (state == STATE_PURCHASE_MESSAGE) // メッセージウィンドウ
    {
        // Reports the item count from the purchase master data for the record just sent.
        PurchaseMasterData.Data mst = PurchaseMasterData.Get.GetData(purchaseRecord.id);
        messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "金塊を" + mst.targetCount + "個 購入しました", 180, true);
    }
    else if (state == STATE_PURCHASE_END) // チェック終了後の処理
    {
        // Waits for any pending restore work before leaving the purchase phase.
        StartCoroutine(FinishInAppPurchase());
    }
    // ここまで課金関連処理

    else if (state == STATE_CONNECT_UNIT_SAVE) {
		// The unit save request shows the loading indicator until Update sees it finish.
		connectObject = ConnectObject.createObject(gameObject, 3);
		loadingObject.gameObject.SetActive(true);
    }
    else if (state == STATE_PROLOG)
    {
        // PrologPrepare runs first so the texts start at progress 0 before the animation coroutine
        // begins.
        PrologPrepare();
        StartCoroutine("PrologAnime");
    }
    else if (state == STATE_AGREEMENT_CONFIRM)
    {
        loadingObject.gameObject.SetActive(false);
        // A stored version other than -1 means terms were accepted before, so the window is
        // created with the update flag set.
        bool isUpdate = (GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.AGREE_RULE_CHECK_VER) != -1);
        agreeConfirm = AgreeUseConfirmWindow.CreateObject(isUpdate, true);
        agreeConfirm.Open();
    }
    else if (state == STATE_AGREEMENT_SELECT_NO)
    {
        // Shown when terms are declined; Update reopens the terms once it closes.
        messageWindow = MessageWindow.CreateObject(uiPanel.gameObject,
            "伝説のレギオンをご利用いただくには\n「利用規約」に同意していただく\n必要がございます。",
            220, true);

    }
	else if(state == STATE_RES_READ_ONLY ) {
		// Same bundle download as STATE_RES_DOWNLOAD but opened with true and without changing the
		// sleep timeout.
		AssetBundleManager.instance.Init();
		Dictionary<string, object> bundleList = GlobalData.Get().dicAssetbundle;
		if(bundleList != null) {
			AssetBundleManager.instance.Download(bundleList);
			Vector3 pos = new Vector3(0.0f, -320.0f, 0.0f);
			assetbundleDlWindow = AssetBundleDownloadWindow.CreateObject();
			assetbundleDlWindow.transform.localPosition = pos;
			assetbundleDlWindow.Open(true);
		}else {
			setState(STATE_GOTO_SELECT_QUEST);
		}
    }
    else if (state == STATE_OPTION_WINDOW)
    {
        // SetTitleButton is called on the freshly opened window.
        optionSettingWindow = OptionSettingWindow.CreateObject(null, false);
        optionSettingWindow.Open();
        optionSettingWindow.SetTitleButton();
	}
}

/// <summary>
/// Delays a state change; OnInitButton and OnInheritButton use the 0.5 second delay to let their
/// button effect play.
/// </summary>
IEnumerator setStateDelay(int _state, float delay) {
	yield return new WaitForSeconds(delay);
	setState(_state);
}

/// <summary>
/// Builds a mailto link and opens it with the platform's URL handler; newlines in the body become
/// %0A%0D while other text is appended unchanged.
/// </summary>
void MailTo(string address, string subject, string body) {
	System.Text.StringBuilder sb = new System.Text.StringBuilder();

	body = body.Replace("\n","%0A%0D");

    sb.Append("mailto:");
    sb.Append(address);
    sb.Append("?subject=");
    sb.Append(subject);
    sb.Append("&body=");
    sb.Append(body);

    Application.OpenURL(sb.ToString());
}

/// <summary>
/// One touch handler whose action depends on the current state; touches in any other state are
/// ignored.
/// </summary>
void onTouch(GameObject _go) {

	// Touching during the title intro finishes the logo, glow and background in short 0.3 to 0.4
	// second tweens and goes straight to the idle title.
	if(state == STATE_START_TITLE || state == STATE_TITLELOGO_FADEIN) {
		titleRendererCamera.enabled = true;
		titleFireAnn.particleSystem.Play();
		// waitObject was created on entry to STATE_START_TITLE, which always comes before these
		// two states.
		waitObject.reset();

		MyTween.Add(titleBg, 0.3f, 0.0f, MyTween.Loop.ONCE).Color(titleBg.GetComponent<SpriteRenderer>().color, new Color(0.4f, 0.4f, 0.4f));
		MyTween.Add(titleImage_Logo, 0.4f, 0.0f, MyTween.Loop.ONCE).FadeIn(null).OnFinish = null;
		MyTween.Add(titleImage_AnnBase, 0.4f, 0.0f, MyTween.Loop.ONCE).FadeIn(null);

		MyTween tweenObj = MyTween.Add(titleImage_Ann, 0.4f, 0.0f, MyTween.Loop.ONCE);
		tweenObj.Tween(this, "titleImage_ann_tParam", 1.0f);
		tweenObj.OnUpdate += () => {
			titleImage_Ann.renderer.sharedMaterial.SetColor("_AddColor", new Color(1.0f, 1.0f, 1.0f, titleImage_ann_tParam));
		};
		tweenObj.OnFinish += () => {
			titleImage_Ann.renderer.sharedMaterial.SetColor("_AddColor", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		};

		// Entering STATE_WAIT here slides the buttons in immediately without waiting for the intro
		// tweens.
		setState(STATE_WAIT);
	}
	else if(state == STATE_WAIT ) {
		
        // ★ ネンド広告バナーを消す。
        if(GlobalData.Get().nendAdBanner != null) {
			GlobalData.Get().nendAdBanner.Hide();
        }
		
        if(GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0f,0f,1f,0f, 0 );
        }

        // initializeState -1 asks the server about the user first; otherwise the user state is
        // fetched directly.
        if (UserLegionData.Get().initializeState == -1) {
			setState(STATE_CONNECT_USER_CHECK);
		}else {
			setState(STATE_GET_STATE);
		}
	}
	else if(state == STATE_PROLOG ) {
		// PROLOG_CNT becomes non-negative only after a prologue has played to its end, so the
		// first prologue cannot be skipped.
		if(TitleLocalSaveData.Get.GetParam(TitleLocalSaveData.ParamKey.PROLOG_CNT) != -1){	// 初めて以外はスキップ可能
			PrologAnimeStop();
		 }
    }
    else if (state == STATE_RES_DOWNLOAD_TOUCH_WAIT) {
        if (GlobalData.Get().soundManager != null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0f, 0f, 1f, 0f, 0);
		}
		// Hides the download-complete prompt before continuing the same way as a download that
		// needed no touch.
		touchArea.SetActive(false);
		touchTextSp.gameObject.SetActive(false);
		dlEndSp.gameObject.SetActive(false);
		if(UserLegionData.Get().boxGiftGetFlag) {
			setState(STATE_CONNECT_UNIT_SAVE);
		}else {
			setState(STATE_GOTO_SELECT_QUEST);
		}
    }
}

/// <summary>
/// Plays the decision sound, disables both panel buttons so a second tap is ignored, shows the
/// button effect, and schedules a user-state fetch.
/// </summary>
void OnInitButton(GameObject go) {

	if(GlobalData.Get().soundManager != null) {
		GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0f,0f,1f,0f, 0 );
	}

	initButtonObj.collider.enabled = false;
	inheritButtonObj.collider.enabled = false;
	// The user-state fetch is scheduled only when the inherit window reports finished.
	if(inheritInputWindow.isFinish()) {
		StartCoroutine(setStateDelay(STATE_GET_STATE, 0.5f));
	}
	initButtonEffect.SetActive(true);
	StartCoroutine(Util.DelaySetActive(initButtonEffect, false, 0.5f));
	// The panel hides 0.05 seconds after the effect ends, so the effect is seen first.
	StartCoroutine(Util.DelaySetActive(initConfirmObj, false, 0.55f));

}

/// <summary>
/// Same button handling as OnInitButton but leads to the inherit input window after 0.5 seconds.
/// </summary>
void OnInheritButton(GameObject go) {

	if(GlobalData.Get().soundManager != null) {
		GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0f,0f,1f,0f, 0 );
	}

	initButtonObj.collider.enabled = false;
	inheritButtonObj.collider.enabled = false;
	inheritButtonEffect.SetActive(true);
	StartCoroutine(setStateDelay(STATE_INHERIT_INPUT, 0.5f));
	StartCoroutine(Util.DelaySetActive(inheritButtonEffect, false, 0.5f));
	StartCoroutine(Util.DelaySetActive(initConfirmObj, false, 0.55f));
}

/// <summary>
/// Plays the sound, hides the ad banner if present, flashes the button effect for 0.5 seconds and
/// opens a support mail through Util.MailTo.
/// </summary>
void OnSupportButton(GameObject go) {

	if(GlobalData.Get().soundManager != null) {
		GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0f,0f,1f,0f, 0 );
	}

	// ★ ネンド広告バナーを消す。
	if(GlobalData.Get().nendAdBanner != null) {
		GlobalData.Get().nendAdBanner.Hide();
	}
	supportButtonEffect.SetActive(true);

	StartCoroutine(Util.DelaySetActive(supportButtonEffect, false, 0.5f));
	
	Util.MailTo("legion_support@studio.example", "【レギオン】お問い合わせ", DefineData.SUPPORT_MAIL_BODY);
}

/// <summary>
/// Opens the option window from the current state and stores that state in optionBackState so
/// Update can return to it when the window closes.
/// </summary>
void OnOptionButton(GameObject go)
{
    optionBackState = state;

    if (GlobalData.Get().soundManager != null) {
        GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0f, 0f, 1f, 0f, 0);
    }

    // ★ ネンド広告バナーを消す。
    if (GlobalData.Get().nendAdBanner != null) {
        GlobalData.Get().nendAdBanner.Hide();
    }
    supportButtonEffect.SetActive(false);

    // Leaving STATE_WAIT this way slides the buttons out; returning re-enters STATE_WAIT and
    // slides them back in.
    setState(STATE_OPTION_WINDOW);
}

/// <summary>
/// Resets each prologue text to progress 0, enables the touch catcher for skipping and starts the
/// spark sound that STATE_START_TITLE later stops.
/// </summary>
void PrologPrepare()
{
    touchArea.SetActive(true);

    foreach (PrologText p in prologTexts)
    {
        p.Progress(0.0f);
    }

    GlobalData.Get().soundManager.PlaySparkSe();
}

// プロローグのアニメーション
IEnumerator PrologAnime()
{
    // Keeps the screen awake for the prologue; the end of this coroutine and PrologAnimeStop both
    // restore the system setting.
    Screen.sleepTimeout = SleepTimeout.NeverSleep;

    // Requires at least nine entries in prologTexts; each In or Out is awaited unless started
    // without yield.
    yield return StartCoroutine(prologTexts[0].In());
    yield return new WaitForSeconds(1.0f);
    yield return StartCoroutine(prologTexts[0].Out());

    yield return new WaitForSeconds(0.25f);

    yield return StartCoroutine(prologTexts[1].In());
    yield return new WaitForSeconds(0.2f);
    yield return StartCoroutine(prologTexts[2].In());
    yield return new WaitForSeconds(0.2f);
    yield return StartCoroutine(prologTexts[3].In());
    yield return new WaitForSeconds(0.2f);

    yield return new WaitForSeconds(1.0f);

    // The first two texts of a group fade out without waiting, so the whole group fades together
    // and only the last fade is awaited.
    StartCoroutine(prologTexts[1].Out());
    StartCoroutine(prologTexts[2].Out());
    yield return StartCoroutine(prologTexts[3].Out());

    yield return new WaitForSeconds(0.25f);

    yield return StartCoroutine(prologTexts[4].In());
    yield return new WaitForSeconds(0.2f);
    yield return StartCoroutine(prologTexts[5].In());
    yield return new WaitForSeconds(0.2f);
    yield return StartCoroutine(prologTexts[6].In());
    yield return new WaitForSeconds(0.2f);

    yield return new WaitForSeconds(1.0f);

    StartCoroutine(prologTexts[4].Out());
    StartCoroutine(prologTexts[5].Out());
    yield return StartCoroutine(prologTexts[6].Out());

    yield return new WaitForSeconds(0.3f);

    yield return StartCoroutine(prologTexts[7].In());
    yield return new WaitForSeconds(1.0f);
    yield return StartCoroutine(prologTexts[7].Out());

    yield return new WaitForSeconds(0.5f);

    yield return StartCoroutine(prologTexts[8].In());
    yield return new WaitForSeconds(1.8f);

    // Counting the finished prologue makes later ones skippable; the count is capped at
    // int.MaxValue.
    TitleLocalSaveData.Get.AddValueParam(TitleLocalSaveData.ParamKey.PROLOG_CNT, 1, int.MaxValue);
    TitleLocalSaveData.Get.Save();
    // The title boot starts while the last text is still fading out.
    setState(STATE_START_TITLE);

    StartCoroutine(prologTexts[8].Out());

    Screen.sleepTimeout = SleepTimeout.SystemSetting;
}

/// <summary>
/// Stops every prologue text in one pass, then yields a single frame.
/// </summary>
IEnumerator PrologFadeOut()
{
    foreach (PrologText p in prologTexts)
    {
        p.Stop();
    }

    yield return null;
}

/// <summary>
/// Stops all coroutines on this object, including PrologAnime, restores the sleep timeout, stops
/// the texts and moves to the title if still in the prologue.
/// </summary>
void PrologAnimeStop()
{
    StopAllCoroutines();

    Screen.sleepTimeout = SleepTimeout.SystemSetting;

    // Started after StopAllCoroutines so this coroutine is not stopped with the rest.
    StartCoroutine("PrologFadeOut");

    if (state == STATE_PROLOG) {
        setState(STATE_START_TITLE);
    }
}

// マスターデータ読み込み
IEnumerator LoadMasterData()
{
	// In LOCAL mode no loader runs and masterDataLoadState keeps its previous value, which is 0
	// unless an earlier attempt failed.
	if(GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.LOCAL) {
		masterDataLoadFlag = false;
		yield break;
    }

	// Each loader runs in turn; the first that returns false marks failure, counts it, clears the
	// flag and ends the coroutine, so later loaders are not attempted.
	masterDataLoadState = 0;

	// Every failure block is identical, so adding a table means copying the same four lines after
	// its loader.
	if(!UnitMasterData.Instance.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!ClassMasterData.Instance.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!ClassChangeMasterData.Instance.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!EvolutionMasterData.Instance.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}	
	if(!ChangeItemListMasterData.Get.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!WeaponMasterData.Instance.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!WeaponCompMasterData.Get.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!WeaponCompRandomMasterData.Get.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if (!WeaponStrengthMasterData.Get.LoadStorageData())
	{
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if ( !ItemMasterData.Instance.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!SkillMasterData.Instance.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!SkillLearningMasterData.Instance.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!ExpTableMasterData.Instance.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!CharaData.Instance.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!QuestUnlockMasterData.Get.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	// メニュー解放マスターデータ
	if (!MenuUnlockMasterData.Get.LoadStorageData())
	{
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!HuntMasterData.Get.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!HuntUnlockMasterData.Get.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}	
	if(!ItemHuntMasterData.Get.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}	

    // 課金関連
    if (!PurchaseMasterData.Get.LoadStorageData())
    {
        masterDataLoadState = 1;
        masterDataLoadErrorCounter += 1;
        masterDataLoadFlag = false;
        yield break;
    }

	if(!UnitLinesLevelUpData.Get.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	if(!UnitLinesPersuasionData.Get.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	// Quest master data loads last and is what STATE_GAME_START_CONNECT reads for the first
	// chapter.
	if(!QuestMainMasterData.Get.LoadStorageData()) {
		masterDataLoadState = 1;
		masterDataLoadErrorCounter += 1;
		masterDataLoadFlag = false;
		yield break;
	}
	
	// Clearing the flag with masterDataLoadState still 0 reports success to Update.
	masterDataLoadFlag = false;
	yield return null;
}

// ここから課金関連処理
IEnumerator InitInAppPurchase() {

    // タイムアウト待ち
    StartCoroutine("CheckInitAppPurchase");

    // Registers OnPurchasedEmpty as the purchase callback and passes every product id from the
    // purchase master data.
    InAppPurchase iap = InAppPurchase.instance;
    // A 360 second watchdog started just above runs in parallel; if isResume is still set when it
    // fires, this coroutine is stopped.
    iap.Init(OnPurchasedEmpty, PurchaseMasterData.Get.GetProductIdArray());
    // 前回の途中処理が終わるまで待つ
    while (iap.isResume) {
        yield return null;
    }

    // Stopped by name, which works because it was started by name.
    StopCoroutine("CheckInitAppPurchase");


    // 初期化終わったら次に進めないとだめ（途中不可）
    setState(STATE_PURCHASE_CHECK);
}

// マジック値６分（開始してから６分たってもコールバックが呼ばれない場合とりあえず次へ進める）
IEnumerator CheckInitAppPurchase() {
    // Waits 360 seconds; reaching the code after this wait means the purchase setup did not finish
    // in time.
    float startTime = Time.time;// 開始時間
    // マジック値６分
    yield return new WaitForSeconds(360);

    // Stops the still-waiting setup coroutine by name before reporting the failure.
    StopCoroutine("InitInAppPurchase");

    // プラットフォーム依存の処理
    string msg = string.Empty; ;
    msg = "課金機能の初期化に失敗しました。\n課金を行う場合はGooglePlayをご確認のうえ\nアプリケーションの再起動を行なって下さい。";

    messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, msg, 180, true);
    // Closing the message removes the purchase callback and skips the pending-record check,
    // continuing to resume or master-data loading the same way FinishInAppPurchase does.
    messageWindow.onFinish += () =>
    {
        // コールバック削除
        InAppPurchase.instance.onPurchased -= OnPurchasedEmpty;

        if (UserSystemData.Get().checkInterruptStageData())
        {
            setState(STATE_INTERRUPT_DIALOG);
        }
        else
        {
            setState(STATE_CHECK_GET_MASTER);
        }
    };
}

/// <summary>
/// Waits until cntResume reaches 0, then removes the purchase callback and continues to a resume
/// prompt or master-data loading.
/// </summary>
IEnumerator FinishInAppPurchase() {

    InAppPurchase iap = InAppPurchase.instance;
    // resume処理終わるまで待つ
    while (iap.cntResume > 0) {
        yield return null;
    }

    // コールバック削除
    iap.onPurchased -= OnPurchasedEmpty;

    // Saved battle data leads to the resume dialog; otherwise master data is checked.
    if (UserSystemData.Get().checkInterruptStageData()) {
        setState(STATE_INTERRUPT_DIALOG);
    }else {
        setState(STATE_CHECK_GET_MASTER);
    }
}


/// <summary>
/// ここで課金領収書はファイルに書き込まれている
/// </summary>
/// <remarks>
/// ここではまだ消費していない
/// </remarks>
/// <param name="result">Result.</param>
/// <param name="id">Identifier.</param>
/// <param name="receipt">Receipt.</param>
public void OnPurchasedEmpty(InAppPurchase.Result result, string id, string receipt) {
    // 領収書を取得
    PurchaseData.Record purchaseRecord = PurchaseData.GetPurchaseRecordFromProductId(id);
    // Stores the receipt on the record for this product and saves the file, so
    // STATE_PURCHASE_CONNECT can send it.
    if (purchaseRecord != null) {
        purchaseRecord.receipt = receipt;
        // ファイルを更新
        PurchaseData.Save();
    }

    // コルーチンで Resume／Consume 処理を連続で実行しないよう排他をかける
    StartCoroutine(ConsumePurchase(result, id));
}

/// <summary>
/// consumeEndFlg works as a lock between callbacks: each call waits until the flag is clear, then
/// sets it; Unity runs coroutines on one thread, so the check and set cannot be split.
/// </summary>
IEnumerator ConsumePurchase(InAppPurchase.Result result, string id)
{
    while (consumeEndFlg) yield return null;
    // Set before any further wait, so a second callback arriving meanwhile waits its turn.
    consumeEndFlg = true;

    while (InAppPurchase.instance.isResume) yield return null;

    // Consume runs only after resume work ends and is awaited through isConsume before the next
    // step.
    InAppPurchase.instance.Consume(id);
    while (InAppPurchase.instance.isConsume) yield return null;

    // Purchases that arrived as resumes are marked complete after their consume.
    if (result == InAppPurchase.Result.Resume) InAppPurchase.instance.CompleteResume();

    // Clearing the flag lets the next waiting callback proceed.
    consumeEndFlg = false;
}
}
