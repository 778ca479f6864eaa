/*
 * Runs the ranking scene: it requests ranking data from the server, splits the result into pages
 * of five rows and shows one page at a time with sliding rows, a page counter, the player's own
 * summary and a back button. Start finds the scene objects, creates the page labels and enters
 * START_WAIT, which sends the request; Update polls it and, on success, computes the page count
 * and enters MAIN_MENU. Page buttons and jumps from the summary rebuild the rows through
 * CreateContainer, which closes the old rows and opens new ones sliding in the given direction.
 * Leaving MAIN_MENU tears down the rows, summary text and buttons, and the back button waits 0.3 s
 * before the quest selection scene is loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneRankingManager : MonoBehaviour, RankingSelfInfo.EventListner{
    enum State{
        NON,
        START_WAIT,  //ランキングデータ取得
        START,
        MAIN_MENU,
        HOME_BACK_SELECT,
        ERROR,       //通信エラー中
    }

    const string TITLE_MAIN_MENU = "ランキング";
    /// <summary>
    /// Rows per page; both the page count and the range of rows on each page are derived from it.
    /// </summary>
    private const int PAGE_NUM_MAX = 5;

    public GameObject root;
    public UIPanel uiRoot;
    public UserStatusWindow2 userStatusWindow2;
    public AllRankingBase rankingBase;

    ConnectObject connectObject;
    GameObject rankingListWindow;
    GameObject pageObject;
    GameObject pageButtonLeft;
    GameObject pageButtonRight;
    GameObject pageButtonLeftEffect;
    GameObject pageButtonRightEffect;
    RankingSelfInfo selfInfo;

    State state;
    WaitTimeObject waitTime;
    /// <summary>
    /// Zero-based; shown to the player as page + 1.
    /// </summary>
    int page = 0; //表示ページ
    NGUILabel pageLabelTitle;
    NGUILabel pageLabelNum;


    List<CommonButton> buttonList = new List<CommonButton>();

    /// <summary>
    /// Stays 1 for an empty list, which also makes the page buttons ignore presses.
    /// </summary>
    private int pageMax = 1;

    /// <summary>
    /// Rows currently on screen; closed rows are dropped from it at once and destroy themselves
    /// later.
    /// </summary>
    List<RankingListContainer2> rankingContainerList = new List<RankingListContainer2>();
    //============================================================================================
    //処理
    void Start (){
        // Set first because every NGUILabel created here, in the rows and in the summary is
        // parented to this panel.
        GlobalData.Get().uiPanel = uiRoot;
        GlobalData.Get().soundManager = SoundManager.Get();
        GlobalData.Get().soundManager.playMapBgm();

        rankingListWindow = root.transform.FindChild("RankingListWindow").gameObject;
        selfInfo = rankingListWindow.transform.FindChild("SelfInfo").gameObject.GetComponent<RankingSelfInfo>();

        pageObject = rankingListWindow.transform.FindChild("Page").gameObject;
        pageButtonLeft = pageObject.transform.FindChild("LeftButton").gameObject;
        pageButtonLeftEffect = pageButtonLeft.transform.FindChild("button effect E decision").gameObject;
        pageButtonRight = pageObject.transform.FindChild("RightButton").gameObject;
        pageButtonRightEffect = pageButtonRight.transform.FindChild("button effect E decision").gameObject;
        MyEventListener.Get(pageButtonLeft).onUp = OnButtonPageLeft;
        MyEventListener.Get(pageButtonRight).onUp = OnButtonPageRight;

        Vector3 pos = pageObject.transform.localPosition;
        pageLabelTitle = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,
                                                "ページ切替",
                                                pos.x - 38f, pos.y - 4f,
                                                (int)NGUILabel.PosBase.CENTER_LEFT
                                                       );
        pageLabelTitle.setFontSize(22);
        pageLabelTitle.setWidth(200);
        pageLabelTitle.setHeight(26);
        pageLabelTitle.setFontColor(1);
        pageLabelTitle.setEffectOutline(Color.black);
        // Hidden until MAIN_MENU starts.
        pageLabelTitle.gameObject.SetActive(false);

        pageLabelNum = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,
                                        "1/1",
                                        pos.x + 78f, pos.y - 4f,
                                        (int)NGUILabel.PosBase.CENTER_LEFT
                                        );
        pageLabelNum.setFontSize(22);
        pageLabelNum.setWidth(70);
        pageLabelNum.setHeight(26);
        pageLabelNum.setFontColor(1);
        pageLabelNum.setEffectOutline(Color.black);
        pageLabelNum.gameObject.SetActive(false);

        SetState(State.START_WAIT);
    }


    void Update () {
        //毎フレーム毎の処理
        if( state == State.START ){
            if(waitTime.checkWaitTime()){
                // START only waits 0.3 s and then sends the request.
                SetState( State.START_WAIT );
            }
        }
        else if(state == State.START_WAIT){
            // Polled each frame until the request finishes; a finished result other than 0 or 1
            // leaves the scene in this state.
            if(connectObject.checkFinish()){
                if(connectObject.getConnectResult()== 0){
                    //初期化が終わったので状態を進める
                    {
                        pageMax = 1;
                        if (RankingData.rankingList.Count>0 ){
                            // e.g. 12 entries give ceil(12 / 5.0) = 3 pages.
                            pageMax = Mathf.CeilToInt(RankingData.rankingList.Count / (float)PAGE_NUM_MAX);
                        }
                    }
                    SetState(State.MAIN_MENU);
                }
                else if(connectObject.getConnectResult()== 1){
                    SetState( State.ERROR );
                    // The error state is set and the application quits.
                    Application.Quit();
                }
            }
        }
        else if(state == State.MAIN_MENU){
        }
        else if(state == State.HOME_BACK_SELECT){
            if(waitTime.checkWaitTime()){
                SceneTransition.LoadLevel("SceneQuestSelect");
            }
        }
    }

    //============================================================================================
    //ステート移行処理
    void SetState(State nextState){
        // FinishState receives nextState so that leaving MAIN_MENU can tell a return home from
        // other exits.
        FinishState(nextState);
        state = nextState;
        StartState();
    }

    void FinishState(State nextState){
        if(state == State.START){
        }
        else if(state == State.START_WAIT){
        }
        else if(state == State.MAIN_MENU){
            // Going home calls end on the ranking background; any other exit calls move.
            if (nextState == State.HOME_BACK_SELECT)
            {
                rankingBase.end();
            }
            else
            {
                rankingBase.move();
            }
            //ボタン破棄
            selfInfo.DestroyText();
            foreach (var container in rankingContainerList){
                // Rows slide out to the left and each destroys itself after its own timer, so the
                // list can be cleared right away.
                container.Close(-1);
            }
            rankingContainerList.Clear();
            for (int i = 0; i < buttonList.Count; i++)
            {
                // Buttons are cancelled and forgotten so a later MAIN_MENU entry starts with an
                // empty list.
                buttonList[i].Cancel(0f, false);
            }
            buttonList.Clear();
        }
        else if(state == State.HOME_BACK_SELECT){
        }
    }

    void StartState(){
        if(state == State.START){
            waitTime = WaitTimeObject.startTime(0.3f);
        }
        else if(state == State.START_WAIT){
            Dictionary<string, object> dicParam = new Dictionary<string, object>(); 
            int idStart = GlobalData.Get().getRankingId;
            // -1 means no ranking id was chosen, and it is sent as 0.
            dicParam.Add("ranking_id", idStart != -1 ? idStart : 0);

            // The request is created here and its parameters attached right after; Update then
            // polls it.
            connectObject = ConnectObject.createObject(gameObject, 33, null, null, false);
            connectObject.dicSendParam = dicParam;
        }
        else if(state == State.MAIN_MENU){
            
            rankingBase.open();
            //---------------------------------
            //タイトル
            userStatusWindow2.SetTitle(TITLE_MAIN_MENU);

            //ランキング
            pageObject.SetActive(true);
            pageLabelTitle.gameObject.SetActive(true);
            // e.g. on the first of three pages the counter reads 1/3.
            pageLabelNum.setText((page + 1) + "/" + pageMax);
            pageLabelNum.gameObject.SetActive(true);
            // The first rows slide in from the right.
            CreateContainer(-1);
            // Must follow the pageMax calculation, since pageMax decides whether the top-page
            // button is enabled.
            selfInfo.Init(this, pageMax);
            selfInfo.SetTextActive(true);

            //メインメニューボタン
            int menuCount = 0;
            Vector3 menuButtonPos = DefineData.MENU_BUTTON_BASE_POS_2;

            CommonButton button;
            // This local float only spaces out button opening delays; the WaitTimeObject field is
            // not touched here.
            float waitTime = 0;
            button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK,
                                                      DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y,
                                                      false
                                                      );
            MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonHomeBack;
            button.Open(waitTime);
            buttonList.Add(button);
            waitTime += 0.1f;
            
        }
        else if(state == State.HOME_BACK_SELECT){
            
            // Delay before the scene change, checked in Update.
            waitTime = WaitTimeObject.startTime(0.3f);
        }
    }

    void CreateContainer(int moveVec){
        // The old rows leave on one side as the new ones enter from the other, both moving the
        // same way.
        if (rankingContainerList.Count > 0){
            foreach (var container in rankingContainerList){
                container.Close(moveVec);
            }
            rankingContainerList.Clear();
        }

        List<RankingData> rankingList = RankingData.rankingList;
        // Stops after five rows or at the end of the list, e.g. page 2 of 12 entries gives i = 0
        // and 1, showing entries 10 and 11.
        for (int i = 0; i < PAGE_NUM_MAX && ( i + page * PAGE_NUM_MAX ) < rankingList.Count; i++){
            //ContenerCreate
            RankingListContainer2 container = RankingListContainer2.CreateObject(rankingListWindow, i);
            container.SetData(rankingList[i + page * PAGE_NUM_MAX]);
            container.Open(moveVec);
            rankingContainerList.Add(container);
        }
    }

    //============================================================================================
    //ボタンイベント
    void OnButtonHomeBack(GameObject _go){
        if(GlobalData.Get().soundManager!= null){GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);}
        SetState( State.HOME_BACK_SELECT );
    }

    void OnButtonPageLeft(GameObject _go){
        // With one page there is nothing to switch to.
        if (pageMax == 1){ return; }//ページが一個の時は反応しない

        if (GlobalData.Get().soundManager != null){ GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT); }
        // Wraps backwards: from page 0 with 3 pages, (0 + 3 - 1) % 3 = 2; adding pageMax keeps the
        // value non-negative before the modulo.
        page = ( page + pageMax - 1 ) % pageMax;
        pageLabelNum.setText((page + 1) + "/" + pageMax);
        // Direction 1 makes the new rows slide in from the left.
        CreateContainer(1);
    }

    void OnButtonPageRight(GameObject _go){
        if (pageMax == 1){ return; }

        if (GlobalData.Get().soundManager != null){ GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT); }
        // Wraps forwards: from page 2 of 3, (2 + 1) % 3 = 0.
        page = ( page + 1 ) % pageMax;
        pageLabelNum.setText((page + 1) + "/" + pageMax);
        CreateContainer(-1);
    }

    public void JumpPage(int index){
        // Integer division maps a list index to its page, e.g. index 12 gives page 2; a page
        // beyond the last is clamped to the last one.
        int pageJump = index / PAGE_NUM_MAX;
        if (pageJump >= pageMax){
            pageJump = pageMax - 1;
        }

        // Jumping to the current page does nothing and plays no sound.
        if (page == pageJump){ return; }

        if (GlobalData.Get().soundManager != null){ GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT); }
        // A jump backwards slides like the left button and a jump forwards like the right one.
        int moveDir = (page>pageJump)?1:-1;
        page = pageJump;
        pageLabelNum.setText((page + 1) + "/" + pageMax);
        CreateContainer(moveDir);
    }
}
