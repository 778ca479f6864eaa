/*
 * Runs the forest search scene as a state machine stepped from Update. Start wires up the
 * sub-windows and enters START_WAIT, which opens the number windows; START and then MAIN_MENU
 * follow on short timers. Entering MAIN_MENU builds the character name, message, menu buttons,
 * their info labels and the big news badge, and leaving it tears all of these down, so each return
 * rebuilds them. The gacha and the two info states hand control to their windows and return to
 * MAIN_MENU when those report finished. Big news pages open one after another over a dimmed
 * overlay, and the back button loads the quest select scene after a short wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneMonsterManager : MonoBehaviour {

    private enum State {
        NON = 0,
        START_WAIT, // 開始の待ち.

        START,              // 開始前.

        MAIN_MENU,          // メインメニュー.
        GACHA,              // 探索.
        HUNT_INFO_PICK_UP,  // ピックアップの図鑑.
        HUNT_INFO_LIST,     // 全ての図鑑.
        CHANGE_ITEM,        // 交換アイテム.
        HOME_BACK_SELECT,   // ホームに戻るかどうかの選択.
    }

    private const string TITLE_MAIN_MENU             = "森の探索";
    public  const string MAIN_MENU_CHAR_NAME         = "プート";
    private const string MAIN_MENU_CHAR_MESSAGE      = "おう！元気でやってっか？\n今日は俺っちになんのようだい？";
    private const string MAIN_MENU_FIRST_HUNT_CHAR_MESSAGE      = "あんたにゃ　この前の恩があるからよぉ、\n今回だけは、特別にタダでオレがとっておきの\nイイモノを森から探してきてやるぜ！";
    private const string MAIN_MENU_FIRST_HUNT_BACK_CHAR_MESSAGE = "待て待て「戻る」なんてタップしないでくれよ！\n「お宝探索」をタップしてくれねえと森に\nイイモノを探しに行けねえじゃねえかよ！";
    private const string MAIN_MENU_NEW_BIG_NEWS_CHAR_MESSAGE = "おいおい！大変だ！\n新しいビッグニュースがあるぜ！";
    /// <summary>
    /// Indexed by the same idx as buttonsBg in StartState: gacha, live info, big news, in the order
    /// they are created.
    /// </summary>
    private static readonly string[] BUTTON_INFO_MSG = new string[]{ "ピカピカをくれたら、あんたに\nお似合いのお宝を探してくるぜ！", "見つかりそうな\nお宝を教えてやろうか？", "おいおい、大変だ！\nビッグニュースだぜ！"};

    // 各マネージャー
    public GameObject root;
    public UIPanel    uiRoot;

    public MonsterBase monsterBase;
    public UserStatusWindow2 userStatusWindow2;

    public MonsterHuntWindow    monsterHuntWindow;

    public List< SpriteRenderer > buttonsBg;

    public UI2DSprite nguiFade;

    public GameObject touchArea;
    public MonsterHuntInfoWindow huntInfoWindow;
    public MonsterHuntInfoWindow2 huntInfoWindow2;

    /// <summary>
    /// numbersIcons[0] is the unread big news badge. The other entries are only initialised and
    /// hidden in this class.
    /// </summary>
    public List< NumbersIconsObject > numbersIcons;

    private State state;
    private WaitTimeObject waitTime;

    private MessageObject message;

    /// <summary>
    /// Rebuilt on each entry to MAIN_MENU. Index 2 is the big news button when it is created, and
    /// the back button otherwise.
    /// </summary>
    private List<CommonButton> buttonList = new List<CommonButton>();

    private List<NGUILabel> textList = new List<NGUILabel>();

    // 名前部
    private NGUILabel charNameText;

    /// <summary>
    /// Holds the background fade tweens from SetButtonOtherInfoAnimetion so that leaving MAIN_MENU
    /// can stop them.
    /// </summary>
    private List<MyTween> myTweenList = new List<MyTween>();

    public UnitNumberWindow    unitNumberWindow;
    public StorageNumberWindow storageNumberWindow;
    public GoldNumberWindow    goldNumberWindow;
    public TicketNumberWindow  ticketNumberWindow;

    /// <summary>
    /// Loaded once in Start and read by StartState and the web page chain. Later returns to
    /// MAIN_MENU do not reload it.
    /// </summary>
    private List<BigNewsMasterData.Data> bigNewsList;

    private void Start() {
        GlobalData.Get().uiPanel      = uiRoot;
        GlobalData.Get().soundManager = SoundManager.Get();
        GlobalData.Get().soundManager.playBgm( SoundManager.BGM_FOREST_SEARCH, false );

        monsterBase.Init();

        monsterHuntWindow.Init();

        // Each info window's callback switches to the state that runs the other window.
        // huntInfoWindow leads to HUNT_INFO_PICK_UP, which starts huntInfoWindow2, and
        // huntInfoWindow2 leads to HUNT_INFO_LIST, which starts huntInfoWindow.
        huntInfoWindow. Init( () => { SetState( State.HUNT_INFO_PICK_UP ); } );
        huntInfoWindow2.Init( () => { SetState( State.HUNT_INFO_LIST ); } );

        bigNewsList = BigNewsMasterData.Get.GetOpenBigNewsList();

        for( int i = 0; i < numbersIcons.Count; ++i ) {
            numbersIcons[i].Init();
        }

        // Sets the monster menu unlock parameter to 1 only while it is still 0. Any other value is
        // left as it is.
        if( GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_MONSTER) == 0 ) {
            GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.MENU_UNLOCK_MONSTER, 1 );
        }

        SetState(State.START_WAIT);
    }

    private void Update() {
        if(      state == State.START_WAIT       ) { if( waitTime.checkWaitTime() ) { SetState(State.START); } }else
         if(      state == State.START       ) { if( waitTime.checkWaitTime() ) { SetState(State.MAIN_MENU); } }else
        if(      state == State.MAIN_MENU       ) {
            // The badge is hidden when MAIN_MENU ends and is turned on here once the third created
            // button reports isWait, so it does not show before that button.
            if( !numbersIcons[0].gameObject.activeSelf && buttonList[2].isWait() ) {
                numbersIcons[0].gameObject.SetActive(true);
            }
        }else
        if(      state == State.GACHA       ) {
            if( monsterHuntWindow.CheckFinished() ) {
                SetState(State.MAIN_MENU);
            }
        }else
        if( state == State.HUNT_INFO_PICK_UP ) {
            // HUNT_INFO_PICK_UP runs huntInfoWindow2 and HUNT_INFO_LIST runs huntInfoWindow,
            // matching StartState.
            if( huntInfoWindow2.CheckFinished() ) {
                SetState(State.MAIN_MENU);
            }
        }else 
        if( state == State.HUNT_INFO_LIST ) {
            if( huntInfoWindow.CheckFinished() ) {
                SetState(State.MAIN_MENU);
            }
        }else
        if( state == State.CHANGE_ITEM              ) {
        }else
        if( state == State.HOME_BACK_SELECT             ) { 
            if( waitTime.checkWaitTime() ) {
                SceneTransition.LoadLevel( "SceneQuestSelect" ); 
            }
        }
    }

    // ステート管理.
    private void SetState( State nextState ) {
        // FinishState sees the outgoing state and the target, and StartState sees the new state
        // and the one before it. The gacha return logic depends on this on both sides.
        FinishState( nextState );
        State prevState = state;
        state = nextState;
        StartState( prevState );
    }

    // ステート終了時処理.
    private void FinishState( State nextState ) {
        if(      state == State.START       ) {
        }else
        if(      state == State.START_WAIT       ) {
        }else
        if(      state == State.MAIN_MENU       ) {
            // monsterBase is ended when heading home and left in place for the gacha; StartState
            // then skips open on return from GACHA. For any other next state it is moved.
            if( nextState == State.HOME_BACK_SELECT ) {
                monsterBase.end();
            }else
            if( nextState == State.GACHA ) {
            }else {
                monsterBase.move();
            }

            // From here on, everything StartState built for MAIN_MENU is removed or hidden, so
            // entering the menu again does not stack duplicate buttons, labels or tweens.
            if( message != null ) {
                message.setActive(false);
                message = null;
            }

            if( charNameText != null ) {
                Destroy( charNameText.gameObject );
                charNameText = null;
            }

            for( int i = 0; i < buttonList.Count; ++ i ) {
                buttonList[i].Cancel( 0, false );
            }
            buttonList.Clear();

            for( int i = 0; i < buttonsBg.Count; ++ i ) {
                buttonsBg[i].gameObject.SetActive( false );
            }

            for( int i = 0; i < textList.Count; ++ i ) {
                Destroy( textList[i].gameObject );
            }
            textList.Clear();

            for( int i = 0; i < numbersIcons.Count; ++i ) {
                numbersIcons[i].gameObject.SetActive(false);
            }

            for( int i = 0; i < myTweenList.Count; ++i ) {
                myTweenList[i].Stop();
            }

            myTweenList.Clear();
        }else
        if(      state == State.GACHA       ) {
        }else
        if( state == State.HUNT_INFO_PICK_UP) {
            // Shows the number windows again that were hidden when the info state started.
            storageNumberWindow.SetView( true );
            goldNumberWindow.SetView( true );
            ticketNumberWindow.SetView( true );
        }else 
        if( state == State.HUNT_INFO_LIST) {
            storageNumberWindow.SetView( true );
            goldNumberWindow.SetView( true );
            ticketNumberWindow.SetView( true );
        }else
        if(      state == State.CHANGE_ITEM              ) {
        }else
        if( state == State.HOME_BACK_SELECT             ) { 
        }
    }

    // ステート開始処理.
    private void StartState( State prevState ) {
        if(      state == State.START       ) {
            waitTime = WaitTimeObject.startTime( 0.3f );
        }else
        if(      state == State.START_WAIT       ) {
            // START_WAIT opens the three number windows and allows 0.2 seconds before START, which
            // waits a further 0.3 seconds before MAIN_MENU.
            storageNumberWindow.open();
            goldNumberWindow.open();
            ticketNumberWindow.open();

            waitTime = WaitTimeObject.startTime( 0.2f );
        }else
        if(      state == State.MAIN_MENU       ) {
            if( prevState != State.GACHA ) {
                monsterBase.open();
            }

            userStatusWindow2.SetTitle( TITLE_MAIN_MENU );

            // The first-visit text is kept while HUNT_EXEC_COUNT is 0 or less. After a hunt it
            // becomes the normal greeting, and further down, unread big news overrides both.
            string charMessage = MAIN_MENU_FIRST_HUNT_CHAR_MESSAGE;

            if( GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) > 0 ) {
                charMessage = MAIN_MENU_CHAR_MESSAGE;
            }

            // The name is created with alpha 0 and then faded to 1 by the tween, so it appears
            // gradually.
            charNameText = NGUILabel.CreateObject( uiRoot.gameObject, MAIN_MENU_CHAR_NAME, 160, -10, 2 );
            charNameText.setFontSize( 26 );
            charNameText.setFontColor( 1 );
            charNameText.setEffectOutline( Color.black);
            charNameText.setFontColor( new Color(1,1,1,0)) ;

            MyTween.Add( charNameText.gameObject, 0.2f - 0.1f, 0.3f, MyTween.Loop.ONCE ).FadeUIWidget( 1f, null );

            for( int i = 0; i < buttonsBg.Count; ++i ) {
                buttonsBg[i].gameObject.SetActive(true);
            }

            int      idx = 0;
            Vector3  pos = DefineData.MENU_BUTTON_BASE_POS_2;
            CommonButton button;
            // Each button's Open gets a delay 0.1 larger than the one before. With the big news
            // button present they open at 0, 0.1 and 0.2, and the back button at 0.3.
            float wait = 0;

            ItemHuntMasterData.HuntListData itemHuntListData = ItemHuntMasterData.Get.GetItemHuntListData( 1 );
            button = CommonButton.CreateObject( root, CommonButton.ButtonTextType.ITEM_HUNT, pos.x, pos.y, true );
            button.Open( wait );
            buttonList.Add( button );

            // A locked entry is still created, but it is greyed, gets no onUp handler, and shows
            // the lock message from the master data instead of BUTTON_INFO_MSG.
            if( MenuUnlockMasterData.Get.CheckUnlock( MenuUnlockMasterData.MenuType.MONSTER_GACHA ) ) {
                MyEventListener.Get( button.buttonSp.gameObject ).onUp = OnButtonGacha;
                SetButtonOtherInfoAnimetion( idx, BUTTON_INFO_MSG[idx], pos );
            }else {
                button.SetColor( Color.gray );
                SetButtonOtherInfoAnimetion( idx, MenuUnlockMasterData.Get.GetLockMessage( MenuUnlockMasterData.MenuType.MONSTER_GACHA ), pos );
            }
            ++idx;

            pos.y += DefineData.MENU_BUTTON_ADD_POSY;
            wait += 0.1f;
            
            button = CommonButton.CreateObject( root, CommonButton.ButtonTextType.ITEM_HUNT_INFO, pos.x, pos.y, true );
            button.Open( wait );
            buttonList.Add( button );
            if( MenuUnlockMasterData.Get.CheckUnlock( MenuUnlockMasterData.MenuType.MONSTER_LIVE_INFO ) ) {
                MyEventListener.Get( button.buttonSp.gameObject ).onUp = OnButtonLiveInfo;
                SetButtonOtherInfoAnimetion( idx, BUTTON_INFO_MSG[idx], pos );
            }else {
                button.SetColor( Color.gray );
                SetButtonOtherInfoAnimetion( idx, MenuUnlockMasterData.Get.GetLockMessage( MenuUnlockMasterData.MenuType.MONSTER_LIVE_INFO ), pos );
            }
            ++idx;

            pos.y += DefineData.MENU_BUTTON_ADD_POSY;
            wait += 0.1f;

            // The big news button exists only after the first hunt. Without it, its background
            // buttonsBg[2] is made transparent and the back button opens at 0.2.
            if( GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) > 0 ) {
                button = CommonButton.CreateObject( root, CommonButton.ButtonTextType.ITEM_HUNT_BIG_NEWS, pos.x, pos.y, true );

                // With no open news, the button shows a "no news" message instead of starting the
                // web page chain.
                if( bigNewsList.Count > 0 ) {
                    MyEventListener.Get( button.buttonSp.gameObject ).onUp = OnButtonWebview;
                }else {
                    MyEventListener.Get( button.buttonSp.gameObject ).onUp = OnButtonEmptyBigNews;
                }

                button.Open( wait );
                buttonList.Add( button );
                SetButtonOtherInfoAnimetion( idx, BUTTON_INFO_MSG[idx], pos );
            
                int newBigNewsCount = 0;

                // Counts the open news items whose read flag is not set. A non-zero count switches
                // the greeting and is shown on the badge.
                foreach( BigNewsMasterData.Data data in bigNewsList ) {
                    if( !BigNewsMasterData.Get.CheckReadFlg( data.id ) ) {
                        newBigNewsCount ++;
                    }
                }

                if( newBigNewsCount > 0 ) {
                    charMessage = MAIN_MENU_NEW_BIG_NEWS_CHAR_MESSAGE;
                }
                numbersIcons[0].SetButtonNumber( newBigNewsCount );

                ++idx;

                pos.y += DefineData.MENU_BUTTON_ADD_POSY;
                wait += 0.1f;
            }else {
                buttonsBg[idx].color = new Color(1,1,1,0);
            }

            // The back button uses its own fixed position instead of pos, and it gets no info
            // background or label.
            button = CommonButton.CreateObject( root, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false );
            MyEventListener.Get( button.buttonSp.gameObject ).onUp = OnButtonHomeBack;
            button.Open( wait );
            buttonList.Add( button );
            wait += 0.1f;

            message = MessageObject.CreateObject( uiRoot.gameObject, charMessage, -30, -110 );
        }else
        if(      state == State.GACHA       ) {
            monsterHuntWindow.SetStart();
        }else
        if( state == State.HUNT_INFO_PICK_UP) {
            storageNumberWindow.SetView( false );
            goldNumberWindow.SetView( false );
            ticketNumberWindow.SetView( false );
            huntInfoWindow2.SetStart();
        }else 
        if( state == State.HUNT_INFO_LIST) {
            storageNumberWindow.SetView( false );
            goldNumberWindow.SetView( false );
            ticketNumberWindow.SetView( false );
            huntInfoWindow.SetStart();
        }else
        if(      state == State.CHANGE_ITEM              ) {
        }else
        if( state == State.HOME_BACK_SELECT             ) { 
            waitTime = WaitTimeObject.startTime( 0.3f );
        }
    }

    /// <summary>
    /// Places the background strip for menu row index at x -32 and the button's y. It fades the
    /// strip from transparent to 0.7843 alpha, with a timing argument that grows by 0.1 per index
    /// (0.2, 0.3, 0.4). The row's label stays hidden until that fade finishes. Both the tween and
    /// the label are recorded so FinishState can stop and destroy them.
    /// </summary>
    private void SetButtonOtherInfoAnimetion( int index, string msg, Vector3 pos ) {
        Vector3 buttonBgPos = pos;
        buttonBgPos.x = -32f;

        buttonsBg[index].color = new Color(1,1,1,0);
        buttonsBg[index].transform.localPosition = buttonBgPos;
        MyTween buttonBg = MyTween.Add( buttonsBg[index].gameObject, 0.4f, 0.2f + 0.1f * index );
        buttonBg.Fade( 0.7843f, null );
        myTweenList.Add( buttonBg );
        // The label sits 20 above the strip, and it is created on the shared uiPanel rather than
        // on the strip.
        NGUILabel label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, msg, -4, buttonBgPos.y + 20 );
        label.setFontSize( 20 );
        label.setFontColor( 1 );
        label.gameObject.SetActive(false);
        textList.Add( label );
        buttonBg.OnFinish += () => {
            label.gameObject.SetActive(true);                
        };
    }

    private void OpenWebWindow() {
        FadeIn();
        SetWebWindow( 0 );
    }

    /// <summary>
    /// Shows big news pages one at a time. Closing page index saves its read flag and calls this
    /// again with index + 1. With two items, pages 0 and 1 open in turn, then index 2 ends the
    /// chain.
    /// </summary>
    private void SetWebWindow( int index ) {

        // After the last page the badge is cleared and the overlay faded out. The greeting is
        // swapped for the normal one only if a message currently exists.
        if( index >= bigNewsList.Count ) {
            if( message != null ) {
                message.Destroy();
                message = MessageObject.CreateObject( uiRoot.gameObject, MAIN_MENU_CHAR_MESSAGE, -30, -110 );
            }
            numbersIcons[0].SetButtonNumber( 0 );
            FadeOut();
        }else {
            // The page URL is the DefineData web base plus "WebView/" plus the item's viewUrl,
            // shown at 800 by 560.
            WebViewWindow webViewWindow = WebViewWindow.CreateObject( DefineData.GetPostUrlWeb() + "WebView/" + bigNewsList[index].viewUrl, 800, 560, true );
            webViewWindow.onFinish += () => {
                BigNewsMasterData.Get.SaveReadFlg( bigNewsList[index].id );

                // index is this call's captured parameter, so incrementing it only changes what
                // the recursive call receives.
                index ++;
                SetWebWindow( index );
            };
            webViewWindow.Open();
        }
    }

    /// <summary>
    /// Enables touchArea and fades nguiFade to 0.7 alpha over 0.3 seconds. FadeOut fades it back to
    /// 0 and disables touchArea only when that tween finishes.
    /// </summary>
    private void FadeIn() {
        touchArea.SetActive(true);
        MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f );
        tween.FadeUIWidget( 0.7f, null );
    }

    private void FadeOut() {
        MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f );
        tween.FadeUIWidget( 0, null );
        tween.OnFinish += () => {
            touchArea.SetActive(false);
        };
    }

    private void OnButtonGacha( GameObject _go ) {
        if( GlobalData.Get().soundManager != null ) {
            GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0, 0, 1, 0 );
        }
        SetState( State.GACHA );
    }

    private void OnButtonChangeItem( GameObject _go ) {
        if( GlobalData.Get().soundManager != null ) {
            GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0, 0, 1, 0 );
        }
        SetState( State.CHANGE_ITEM );
    }

    private void OnButtonLiveInfo( GameObject _go ) {
        if( GlobalData.Get().soundManager != null ) {
            GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0, 0, 1, 0 );
        }

        SetState(State.HUNT_INFO_PICK_UP);
    }

    private void OnButtonWebview( GameObject go ) {
        if( GlobalData.Get().soundManager != null ) {
            GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0, 0, 1, 0 );
        }

        OpenWebWindow();
    }

    private void OnButtonEmptyBigNews( GameObject go ) {
        if( GlobalData.Get().soundManager != null ) {
            GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0, 0, 1, 0 );
        }

        FadeIn();

        MessageWindow messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "現在ビッグニュースはありません。", 180, true );

        // The overlay fades out only when this message window reports it has finished.
        messageWindow.onFinish += () => {
            FadeOut();
        };
    }

    private void OnButtonHomeBack( GameObject _go ) {
        if( GlobalData.Get().soundManager != null ) {
            GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL, 0, 0, 1, 0 );
        }
        // Before the first hunt the state stays MAIN_MENU, and the character message is replaced
        // with MAIN_MENU_FIRST_HUNT_BACK_CHAR_MESSAGE instead.
        if( GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) > 0 ) {
            SetState( State.HOME_BACK_SELECT );
        }else {
            if( message != null ) {
                message.Destroy();
            }
            message = MessageObject.CreateObject( uiRoot.gameObject, MAIN_MENU_FIRST_HUNT_BACK_CHAR_MESSAGE, -30, -110 );
        }
    }

    private void OnButtonBack( GameObject _go ) {
        if( GlobalData.Get().soundManager != null ) {
            GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL, 0, 0, 1, 0 );
        }
    }
}
