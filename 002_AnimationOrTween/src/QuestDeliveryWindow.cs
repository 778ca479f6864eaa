/*
 * Drives a paged list of delivery requests through a state machine: Init wires the child objects,
 * labels and containers, Open starts the window, and Update polls whichever helper the current
 * state created (wait timer, select window, connection, item window) to pick the next state. Every
 * transition goes through SetState, so FinishState of the old state always runs before StartState
 * of the new one. SetPage sorts the master data into viewList and fills the containers for the
 * current page, and page buttons or a horizontal drag of the list change the page with
 * wrap-around. Picking a container opens execWindow; confirming removes the delivered items,
 * grants and saves the reward, sends the delivery id, then shows the reward window and, when
 * userDeliveryCount was zero, a clear animation before returning to WAIT. Init must run before
 * Open, because every state uses the objects it looks up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/**
 * 遠征（護衛）依頼画面.
 */
public class QuestDeliveryWindow : MonoBehaviour , QuestDeliveryContainer.EventListner , QuestDeliveryExecWindow2.EventListner {
//-------------------------------------------------
// define.
//-------------------------------------------------
    private const int OUT_POS_X = 700;                                  //!< コンテナがでて行くときのX座標

    /// <summary>
    /// Normal flow is LOAD_ASSET_BUNDLE (first open only) to OPEN to WAIT, then CONFIRM,
    /// DELIVERY_CONNECT, SUCCESS_MESSAGE and optionally CLEAR_ANIMETION back to WAIT, and CLOSE to
    /// NON; Update leaves WAIT only through callbacks.
    /// </summary>
    private enum State {
        /// <summary>
        /// Idle state; isFinished reports true only here, before the first Open and after CLOSE has
        /// finished.
        /// </summary>
        NON,
        OPEN,
        LOAD_ASSET_BUNDLE,
        /// <summary>
        /// No polling happens in WAIT; the back button, container taps and page dragging move the
        /// window out of it.
        /// </summary>
        WAIT,
        CONFIRM,
        /// <summary>
        /// Entered after the select window's first button; the inventory and reward changes are
        /// applied on entry, before the connection result is polled.
        /// </summary>
        DELIVERY_CONNECT,
        SUCCESS_MESSAGE,
        CLEAR_ANIMETION,
        CLOSE,
    }

//-------------------------------------------------
// variable.
//-------------------------------------------------
    public List<QuestDeliveryContainer> containers = new List<QuestDeliveryContainer>();   //!< コンテナ一覧

    /// <summary>
    /// Enabled by FadeIn and disabled after FadeOut or a finished delivery, so it is active while a
    /// confirmation or reward overlay is up.
    /// </summary>
    public GameObject touchArea;                                //!< タッチエリア

    public UI2DSprite nguiFade;                                 //!< フェード用

    public QuestDeliveryExecWindow2 execWindow;                 //!< 実行確認ウィンドウ

    public UserStatusWindow2 userStatusWindow2;                 //!< 所持金表示

    private GameObject listObj;                                 //!< 依頼一覧オブジェクト

    private GameObject pageObj;                                 //!< ページ表示オブジェクト
    private GameObject pageLeftObj;                             //!< 左ボタンオブジェクト
    private GameObject pageButtonLeftEffect;                    //!< ボタンをおしたときのエフェクト(左)
    private GameObject pageRightObj;                            //!< 右ボタンオブジェクト
    private GameObject pageButtonRightEffect;                   //!< ボタンをおしたときのエフェクト(右)

    private GameObject textLabelRoot;                           //!< テキストラベルルートオブジェクト

    private NGUILabel pageLabelTitle;                           //!< ページタイトル
    private NGUILabel pageLabelNum;                             //!< 現在いるページ番号

    private State state = State.NON;                            //!< 状態
    private SelectWindow selectWindow = null;                   //!< 選択ウィンドウ
    private ItemGetWindow itemGetWindow = null;                 //!< アイテム取得表示ウィンドウ

    /// <summary>
    /// Created on entering DELIVERY_CONNECT; Update polls it for completion and reads its result
    /// codes.
    /// </summary>
    private ConnectObject connectObject = null;

    /// <summary>
    /// Back buttons created on entering WAIT; FinishState(WAIT) cancels and clears them so each
    /// WAIT has its own button.
    /// </summary>
    private List<CommonButton> buttonList = new List<CommonButton>();

    /// <summary>
    /// Shared timer used by OPEN, CLEAR_ANIMETION and CLOSE; each of those states replaces it on
    /// entry and Update waits for it to expire.
    /// </summary>
    private WaitTimeObject waitTime = null;

    /// <summary>
    /// Zero-based page index, kept below pageMax by SetPage and wrapped by the page buttons.
    /// </summary>
    private int page = 0;

    /// <summary>
    /// Requests in display order as built by SetPage; the page shows the slice starting at page
    /// times containers.Count.
    /// </summary>
    private List<QuestDeliveryMasterData.Data> viewList  = new List<QuestDeliveryMasterData.Data>();  //!< 表示一覧
    /// <summary>
    /// Always at least 1 after SetPage so the modulo page arithmetic never divides by zero.
    /// </summary>
    private int pageMax = 1;                                    //!< 最大ページ数

    /// <summary>
    /// Set once when LOAD_ASSET_BUNDLE finishes, so later Open calls go straight to OPEN.
    /// </summary>
    private bool assetBundleLoadFlg = false;                    //!< アセットバンドルの読み込みが終わっているか
    private Loading loadingObj = null;                          //!< ローディング表示オブジェクト

    private QuestDeliveryMasterData.Data selectData = null;     //!< 選択した納品下アイテムデータ

    private GameObject bgCollider = null;                       //!< 背景の当たり判定オブジェクト
    private static readonly Vector2 COLLIDER_SIZE = new Vector2(700, 740);   //!< 当たり判定サイズ

    /// <summary>
    /// Set when a drag on a container or the background starts and cleared on release; it blocks a
    /// second drag start and gates hover-out handling.
    /// </summary>
    private bool dragFlg = false;                               //!< ドラッグ中かフラグ

//-------------------------------------------------
// method.
//-------------------------------------------------
    /**
     * 初期化
     */
    public void Init() {
        // The child names looked up here must exist in the prefab, otherwise gameObject on a null
        // result throws during Init.
        listObj = this.transform.FindChild("List").gameObject;
        pageObj = this.transform.FindChild("Page").gameObject;
        pageLeftObj = pageObj.transform.FindChild("LeftButton").gameObject;
        pageButtonLeftEffect = pageLeftObj.transform.FindChild("button effect E decision").gameObject;
        pageRightObj = pageObj.transform.FindChild("RightButton").gameObject;
        pageButtonRightEffect = pageRightObj.transform.FindChild("button effect E decision").gameObject;

        // タップイベント登録
        MyEventListener.Get(pageLeftObj).onUp = this.OnButtonPageLeft;
        MyEventListener.Get(pageRightObj).onUp = this.OnButtonPageRight;
        pageObj.gameObject.SetActive (false);

        // 背景の当たり判定
        bgCollider = listObj.transform.FindChild("BgCollider").gameObject;
        // The background collider forwards click, drag, hover and up so the whole list area can be
        // swiped, not only the containers.
        MyEventListener.Get(bgCollider).onClick = this.OnEventClickCollider;
        MyEventListener.Get(bgCollider).onDrag = this.OnEventDragCollider;
        MyEventListener.Get(bgCollider).onHover = this.OnEventHoverCollider;
        MyEventListener.Get(bgCollider).onUp = this.OnEventUpCollider;

        // ページタイトルラベルの生成
        Vector3 buttomUiPos = pageObj.transform.localPosition;
        // Both labels are parented to the shared UI panel and positioned relative to the page
        // object's local position, so they must be shown and hidden by hand alongside pageObj.
        pageLabelTitle = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "ページ切替" , buttomUiPos.x - 38, buttomUiPos.y - 4, 5);
        pageLabelTitle.setFontSize(22);
        pageLabelTitle.setWidth(200);
        pageLabelTitle.setHeight(26);
        pageLabelTitle.setFontColor(1);
        pageLabelTitle.setEffectOutline(Color.black);
        pageLabelTitle.gameObject.SetActive(false);

        // 現在のページ番号のラベル
        pageLabelNum = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "1/1", buttomUiPos.x + 78, buttomUiPos.y - 4, 5);
        pageLabelNum.setFontSize(22);
        pageLabelNum.setWidth(70);
        pageLabelNum.setHeight(26);
        pageLabelNum.setFontColor(1);
        pageLabelNum.setEffectOutline(Color.black);
        pageLabelNum.gameObject.SetActive(false);

        // テキストラベルのルート座標設定
        //   モデルのみ配置できるとこにラベルを置いているため変更
        textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;
        textLabelRoot.transform.localPosition = Vector3.zero;

        // This window registers itself as the listener for the exec window and for each container,
        // and each container receives its own index.
        execWindow.Init(this);

        for (int i = 0; i < containers.Count; i++) {
            containers[i].Init(this, i);
        }
    }

    /**
     * Update.
     */
    private void Update () {
        // OPEN only waits for the slide-in timer set by StartState before accepting input in WAIT.
        if (state == State.OPEN) {
            if(waitTime.checkWaitTime()){
                SetState(State.WAIT);
            }
        }else if(state == State.LOAD_ASSET_BUNDLE) {
            // Polls the shared asset bundle manager started by the coroutine in StartState; its
            // end flag moves the window to OPEN.
            if(AssetBundleManager.instance.loadEndFlg){
                SetState(State.OPEN);
            }
        }else if(state == State.WAIT) {

        }else if(state == State.CONFIRM ) {
            // Button 0 confirms the delivery; any other button drops the selection and removes the
            // dim overlay.
            if (selectWindow.checkFinish()){
                if (selectWindow.getSelectButton()==0) {
                    SetState(State.DELIVERY_CONNECT);
                }else {
                    selectData = null;

                    FadeOut();
                    SetState(State.WAIT);
                }
            }
        }else if(state == State.DELIVERY_CONNECT ) {
            if(connectObject.checkFinish()){
                // Only connection result 0 with result state 1 leads to the reward message; any
                // other combination just fades out and returns to WAIT.
                if(connectObject.getConnectResult() == 0 ){
                    if( connectObject.getResultState() == 1 ){
                        SetState(State.SUCCESS_MESSAGE);
                    }else{
                        FadeOut();
                        SetState(State.WAIT);
                    }
                }else{
                    FadeOut();
                    SetState(State.WAIT);
                }
            }
        }else if(state == State.SUCCESS_MESSAGE ) {
            if (itemGetWindow.checkFinish()){
                // A zero count here plays the clear animation first; the count is incremented in
                // CLEAR_ANIMETION afterwards, so both branches end with the count raised by one
                // and the page re-sorted.
                if (selectData.userDeliveryCount == 0) {
                    SetState(State.CLEAR_ANIMETION);
                }else {
                    selectData.userDeliveryCount += 1;
                    // Re-sorting moves the delivered request into a new group in viewList, because
                    // SetPage groups by userDeliveryCount.
                    SetPage();

                    // The fade itself was already started by the item window's onFinish handler,
                    // so only the touch blocker is removed here.
                    touchArea.SetActive(false);
                    SetState(State.WAIT);
                }
            }
        }else if(state == State.CLEAR_ANIMETION ) {
            if(waitTime.checkWaitTime()){
                selectData.userDeliveryCount += 1;
                SetPage();

                touchArea.SetActive(false);
                SetState(State.WAIT);
            }
        }else if(state == State.CLOSE) {
            // After the 0.1 second close timer the window reports finished through isFinished.
            if(waitTime.checkWaitTime()){
                SetState(State.NON);
            }
        }
    }

    /**
     * ステートの設定.
     */
    private void SetState(State nextState) {
        // FinishState sees the old state in the field and the next state as argument, then
        // StartState sees the new one.
        FinishState(nextState);
        state = nextState;
        StartState();
    }

    private void FinishState(State nextState) {
        // Leaving OPEN, which means the slide-in has ended, reveals the page buttons and labels.
        if(state == State.OPEN) {
            pageObj.SetActive(true);
            pageLabelTitle.gameObject.SetActive(true);
            pageLabelNum.gameObject.SetActive(true);
        }else if(state == State.LOAD_ASSET_BUNDLE) {
            // The flag is set on leaving this state whatever the next state is, and the loading
            // indicator is destroyed if one exists.
            assetBundleLoadFlg = true;

            if(loadingObj != null){
                GameObject.Destroy(loadingObj.gameObject);
                loadingObj = null;
            }
        }else if(state == State.WAIT) {
            for (int i = 0; i < buttonList.Count; i++) {
                buttonList[i].Cancel();
            }
            buttonList.Clear();

        }else if(state == State.CONFIRM) {

        }else if(state == State.DELIVERY_CONNECT ) {

        }else if(state == State.SUCCESS_MESSAGE) {

        }else if(state == State.CLEAR_ANIMETION) {

        }else if(state == State.CLOSE){
            // Running tweens on the list and text root are cleared before their x is reset, so a
            // tween cannot move them after the reset.
            MyTween tween_L = listObj.GetComponent<MyTween>();
            if (tween_L != null) {
                tween_L.Clear();
            }
            tween_L = textLabelRoot.GetComponent<MyTween>();
            if (tween_L != null) {
                tween_L.Clear();
            }

            Vector3 pos = listObj.transform.localPosition;
            pos.x = 0f;
            listObj.transform.localPosition = pos;
            pos = textLabelRoot.transform.localPosition;
            pos.x = 0f;
            textLabelRoot.transform.localPosition = pos;

            // Containers and the list are hidden here; StartState(OPEN) sets the list active again
            // on the next Open.
            foreach (QuestDeliveryContainer container in containers) {
                container.SetViewText(false);
                container.gameObject.SetActive(false);
            }
            listObj.SetActive(false);
        }
    }

    private void StartState() {
        if(state == State.OPEN) {
            // The page is rebuilt and re-sorted before the containers animate in, so they show
            // current data.
            SetPage();

            listObj.SetActive(true);

            // The wait is 0.3 seconds plus 0.15 for each container active after MoveInAnime; with
            // three active containers it is 0.3 + 3 × 0.15 = 0.75 seconds.
            float waitTime = 0.3f;
            foreach (QuestDeliveryContainer container in containers) {
                container.MoveInAnime();
                if (container.gameObject.activeSelf) {
                    waitTime += 0.15f;
                }
            }
            this.waitTime = WaitTimeObject.startTime(waitTime);

        }else if(state == State.LOAD_ASSET_BUNDLE) {
            loadingObj = Loading.CreateObject(GlobalData.Get().uiPanel.gameObject);

            //モデル用のアセットバンドル
            // アセットバンド読み込みリストに格納する
            List<QuestDeliveryMasterData.Data> dataList = QuestDeliveryMasterData.Get.GetSetIndexList();
            // Collects each bundle name once for the reward and the three delivered items of every
            // request; empty names are skipped and duplicates are filtered with Contains.
            List<string> resFileNameStringList = new List<string>();
            foreach (QuestDeliveryMasterData.Data deliveryData in dataList) {
                string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(deliveryData.rewardItemType, deliveryData.rewardItemId);
                if (!string.IsNullOrEmpty(fileName) && !resFileNameStringList.Contains(fileName)) {
                    resFileNameStringList.Add(fileName);
                }
                fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(deliveryData.deliveryItem1Type, deliveryData.deliveryItem1Id);
                if (!string.IsNullOrEmpty(fileName) && !resFileNameStringList.Contains(fileName)) {
                    resFileNameStringList.Add(fileName);
                }
                fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(deliveryData.deliveryItem2Type, deliveryData.deliveryItem2Id);
                if (!string.IsNullOrEmpty(fileName) && !resFileNameStringList.Contains(fileName)) {
                    resFileNameStringList.Add(fileName);
                }
                fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(deliveryData.deliveryItem3Type, deliveryData.deliveryItem3Id);
                if (!string.IsNullOrEmpty(fileName) && !resFileNameStringList.Contains(fileName)) {
                    resFileNameStringList.Add(fileName);
                }
            }
            // The load runs as a coroutine on this component while Update polls loadEndFlg.
            StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(resFileNameStringList, 1));

        }else if(state == State.WAIT) {
            CommonButton tmpButton;
            // Only the back button is created, so this delay stays 0 for it.
            float waitTime = 0f;

            tmpButton = CommonButton.CreateObject(this.gameObject, CommonButton.ButtonTextType.BACK,
                                                  DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y);
            MyEventListener.Get (tmpButton.buttonSp.gameObject).onUp = this.OnButtonBack;
            tmpButton.Open(waitTime);
            buttonList.Add(tmpButton);
            waitTime += 0.1f;

            // The background collider is re-enabled for swiping every time the window returns to
            // WAIT.
            bgCollider.collider2D.enabled = true;

        }else if(state == State.CONFIRM) {
            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "納品しますか？");

        }else if(state == State.DELIVERY_CONNECT) {
            // 報酬アイテムの取得をログに記録
            if (selectData.rewardItemType == DefineData.ITEM_TYPE_ITEM || selectData.rewardItemType == DefineData.ITEM_TYPE_WEAPON
                || selectData.rewardItemType == 6) {
                for (int i = 0; i < selectData.rewardItemNum; ++i) {
                    UserLegionData.Get().logAddGetItem(7, selectData.rewardItemType,
                        selectData.rewardItemId, selectData);
                }
            } else {
                UserLegionData.Get().logAddGetItem(7, selectData.rewardItemType,
                    selectData.rewardItemNum, selectData);
            }

            // Each of the three delivery slots is processed; an unmatched type in Delivery does
            // nothing.
            Delivery(selectData.deliveryItem1Type, selectData.deliveryItem1Id, selectData.deliveryItem1Num);
            Delivery(selectData.deliveryItem2Type, selectData.deliveryItem2Id, selectData.deliveryItem2Num);
            Delivery(selectData.deliveryItem3Type, selectData.deliveryItem3Id, selectData.deliveryItem3Num);

            // Items and weapons are added one unit at a time; coins go to money in hand; gold
            // changes nothing here.
            switch (selectData.rewardItemType) {
            case DefineData.ITEM_TYPE_ITEM:
            case DefineData.ITEM_TYPE_WEAPON:
                for (int i = 0; i < selectData.rewardItemNum; ++i) {
                    UserLegionData.Get().addStorageItem(selectData.rewardItemType, selectData.rewardItemId);
                }
                break;
            case DefineData.ITEM_TYPE_COIN:
                UserLegionData.Get().getMoneyHand(selectData.rewardItemNum);

                // ログは記録しない
                break;
            case DefineData.ITEM_TYPE_GOLD:
                // ログは記録しない
                break;
            }
            //  ログ保存
            UserLegionData.Get().Save(false);

            // 連打して最初のが納品成功してクリアしてるのに残りのも成功して再度クリアしちゃうので
            //   納品依頼ごとにIDが必要.
            Dictionary<string, object> dicSendParam = new Dictionary<string, object>();
            // The request id is sent with the connection so a repeated tap on a cleared request
            // can be told apart from the first delivery.
            dicSendParam.Add("delivery_id", selectData.id);

            connectObject = ConnectObject.createObject( this.gameObject, 45, null, null, false );
            connectObject.dicSendParam = dicSendParam;

        }else if(state == State.SUCCESS_MESSAGE) {
            userStatusWindow2.UpdateText();

            // Types not listed below leave the text empty, so only the trailing line is shown.
            string text = string.Empty;
            switch (selectData.rewardItemType) {
            case DefineData.ITEM_TYPE_WEAPON:
                WeaponMasterData.Data weaponData = WeaponMasterData.Get(selectData.rewardItemId);
                text = weaponData.name + "を" + selectData.rewardItemNum + "個";
                break;
            case DefineData.ITEM_TYPE_ITEM:
                ItemMasterData.Data itemData   = ItemMasterData.Get(selectData.rewardItemId);
                text = itemData.name + "を" + selectData.rewardItemNum + "個";
                break;
            case DefineData.ITEM_TYPE_COIN:
                text = "銀貨を" + selectData.rewardItemNum + "枚";
                break;
            case DefineData.ITEM_TYPE_GOLD:
                text = "金塊を" + selectData.rewardItemNum + "個";
                break;
            }
            // The jingle is played here and the item window is muted so the sound is not heard
            // twice.
            if (GlobalData.Get().soundManager!=null) {
                GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_ITEM_GET);
            }
            itemGetWindow = ItemGetWindow.CreateObject(selectData.rewardItemType, selectData.rewardItemId, text + "\n手に入れました。");
            itemGetWindow.setSoundMuteFlag(true);
            itemGetWindow.Open();
            // When the item window closes the dim overlay fades to 0; the touch blocker is turned
            // off later in Update.
            itemGetWindow.onFinish += () => {
                MyTween tween = MyTween.Add(nguiFade.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
                tween.FadeUIWidget(0, null);
            };

        }else if(state == State.CLEAR_ANIMETION) {
            // どの対象コンテナがあたるかどうかを探す
            bool animeContainerHitFlg = false;
            float waitTime = 0.1f;
            // Only the first container that matches the selected request animates; with a match
            // the wait is 1.0 second, otherwise 0.1.
            foreach (QuestDeliveryContainer container in containers){
                animeContainerHitFlg = container.CheckTargetDataContainer(selectData);
                if (animeContainerHitFlg){
                    waitTime = 1.0f;
                    StartCoroutine(container.StartClearAnimetion());
                    break;
                }
            }
            this.waitTime = WaitTimeObject.startTime( waitTime );

        }else if(state == State.CLOSE) {
            // On the last page only the filled containers slide out; with 7 requests, 3 containers
            // and page 2 that is 7 − 2 × 3 = 1, on other pages it is containers.Count.
            int animeContainerNum = containers.Count;
            if (page+1 == pageMax) {
                animeContainerNum = viewList.Count - page * containers.Count;
            }
            foreach (QuestDeliveryContainer container in containers) {
                container.MoveOutAnime(animeContainerNum);
            }
            pageLabelTitle.gameObject.SetActive(false);
            pageLabelNum.gameObject.SetActive(false);
            pageObj.SetActive(false);
            this.waitTime = WaitTimeObject.startTime( 0.1f );

        }
    }

    /**
     * 納品
     */
    private void Delivery( int itemType, int itemId, int itemNum ){
        // Removes what a request consumes: stored items or weapons by type and id, coins from
        // money in hand, and nothing for gold.
        switch (itemType) {
        case DefineData.ITEM_TYPE_ITEM:
        case DefineData.ITEM_TYPE_WEAPON:
            List<ItemData> items = UserLegionData.Get().getStorageItemList();
            // Matches are gathered first and deleted afterwards so the storage list is not altered
            // while it is being scanned.
            List<ItemData> deletes = new List<ItemData>();

            // Scans until itemNum matches are found or the list ends; owning fewer than itemNum
            // removes only those owned, and itemNum 0 removes none.
            for (int i = itemNum, j = 0; j < items.Count && i > 0; j++) {
                if (items[j].type == itemType && items[j].id == itemId) {
                    deletes.Add(items[j]);
                    i--;
                }
            }

            foreach (ItemData item in deletes) {
                // Each removed unit is logged against the selected request before it is deleted.
                UserLegionData.Get().logAddDeleteItem(4, item.type, item.id, selectData);
                UserLegionData.Get().deleteStorageItem(item);
            }
            break;
        case DefineData.ITEM_TYPE_COIN:
            UserLegionData.Get().payMoneyHand(itemNum);
            break;
        case DefineData.ITEM_TYPE_GOLD:

            break;
        }
    }

//------------------------------------------------------------
// フェードイン
//------------------------------------------------------------
    private void FadeIn(){
        // The touch blocker is enabled first so the list cannot be tapped while the overlay dims
        // to 0.7 over 0.3 seconds.
        touchArea.SetActive(true);
        MyTween tween = MyTween.Add(nguiFade.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
        tween.FadeUIWidget(0.7f, null);
    }

//------------------------------------------------------------
// フェードアウト
//------------------------------------------------------------
    private void FadeOut(){
        MyTween tween = MyTween.Add(nguiFade.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
        tween.FadeUIWidget(0f, null);
        // The blocker stays active until the 0.3 second fade to 0 ends, so input resumes only once
        // the overlay is clear.
        tween.OnFinish += () => {
            touchArea.SetActive(false);
        };
    }

    /**
     * ページ内容の設定.
     */
    private void SetPage(bool sortRefresh = true) {
        // Passing false keeps the current order of viewList; the page buttons do this so paging
        // does not reshuffle entries.
        if (sortRefresh) {
            List<QuestDeliveryMasterData.Data> dataList = QuestDeliveryMasterData.Get.GetSetIndexList();

            List<QuestDeliveryMasterData.Data> deliverCanNotReceiveList = new List<QuestDeliveryMasterData.Data>();
            List<QuestDeliveryMasterData.Data> clearList = new List<QuestDeliveryMasterData.Data>();
            List<QuestDeliveryMasterData.Data> normalList = new List<QuestDeliveryMasterData.Data>();
            // One map of owned counts is read once and passed to every CheckCanDelivery call.
            Dictionary<int, Dictionary<int, int>> hasMap = UserLegionData.Get().getStorageHasNumMap();
            foreach (QuestDeliveryMasterData.Data data in dataList) {
                bool canReceive = QuestDeliveryMasterData.Get.CheckCanDelivery(data, hasMap);
                if (canReceive) {
                    // Deliverable requests with a zero count come first, then deliverable ones
                    // with a nonzero count, then the rest, each in master data order.
                    if (data.userDeliveryCount == 0) {
                        deliverCanNotReceiveList.Add(data);
                    } else {
                        clearList.Add(data);
                    }

                } else {
                    normalList.Add(data);
                }
            }
            viewList.Clear();
            viewList.AddRange(deliverCanNotReceiveList);
            viewList.AddRange(clearList);
            viewList.AddRange(normalList);

        }

        // Ceiling of entries per page; 7 entries in 3 containers gives CeilToInt(2.33) = 3 pages,
        // and 0 entries gives 0, which is raised to 1.
        pageMax = Mathf.CeilToInt(viewList.Count / (float)containers.Count);
        if (pageMax < 1) {
            // 0をなしかするとmodulo計算のところで落ちるので下をわりあてる
            pageMax = 1;
        }
        // When the list shrinks, the page is pulled back to the last existing page.
        if (page >= pageMax) {
            page = pageMax-1;
        }

        pageLabelNum.setText((page+1) + "/" + pageMax);

        // Each container is reset to its start position and gets entry i + page ×
        // containers.Count, or null past the end of viewList.
        for (int i = 0; i < containers.Count; i++) {
            containers[i].SetInitPos();
            if (i + page * containers.Count < viewList.Count) {
                containers[i].SetData(viewList[i + page * containers.Count]);
            } else {
                containers[i].SetData(null);
            }
        }
    }

    /**
     * オブジェクトを遅延表示/非表示
     */
    private IEnumerator DelaySetActive(GameObject go, bool activeFlg, float delay) {
        // Sets the object's active state after the given delay in seconds; it runs as a coroutine.
        yield return new WaitForSeconds(delay);
        go.SetActive(activeFlg);
    }


    /**
     * 遠征一覧ウィンドウ表示.
     */
    public void Open() {
        // Only the first Open loads asset bundles; after that the window opens directly.
        if(assetBundleLoadFlg) {
            SetState(State.OPEN);
        }else{
            SetState(State.LOAD_ASSET_BUNDLE);
        }
    }

    /**
     * 遠征一覧ウィンドウ閉じる.
     */
    public void Close() {
        SetState(State.CLOSE);
    }

    /**
     * 終了したか.
     */
    public bool isFinished() {
        return state == State.NON;
    }

//-------------------------------------------------
// Event.
//-------------------------------------------------
    /**
     * 戻るボタン.
     */
    private void OnButtonBack(GameObject buttonObject) {
        if (GlobalData.Get().soundManager!=null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
        }

        // The back button acts only in WAIT, but the cancel sound plays in any state.
        switch(state){
        case State.WAIT:
            SetState(State.CLOSE);
            break;
        }
    }

    /**
     * 左移動ボタン.
     */
    private void OnButtonPageLeft(GameObject buttonObject) {
        if (GlobalData.Get().soundManager!=null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
        }

        // The press effect shows for 0.5 seconds even when there is only one page.
        pageButtonLeftEffect.SetActive(true);
        StartCoroutine(Util.DelaySetActive(pageButtonLeftEffect, false, 0.5f));

        if (pageMax == 1) {
            return;
        }
        pageLeftObj.SetActive(true);
        //ページを変更
        page = (page + pageMax - 1) % pageMax;

        // The existing order is kept so stepping between pages does not re-sort the list.
        SetPage(false);
    }

    /**
     * 右移動ボタン.
     */
    private void OnButtonPageRight(GameObject buttonObject) {
        if (GlobalData.Get().soundManager!=null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
        }

        pageButtonRightEffect.SetActive(true);
        StartCoroutine(Util.DelaySetActive(pageButtonRightEffect, false, 0.5f));

        if (pageMax == 1) {
            return;
        }
        pageRightObj.SetActive(true);

        //ページを変更
        page = (page + 1) % pageMax;

        SetPage(false);
    }

    /**
     * Colliderタップイベント.
     */
    private void OnEventClickCollider(GameObject go) {
        // A click on the background starts a drag only if none is active, and it disables every
        // container's collider until release.
        if (dragFlg) {
            return;
        }
        foreach (QuestDeliveryContainer container in containers) {
            container.SetColliderEnable(false);
        }

        Vector3 pos = bgCollider.transform.localPosition;
        pos.z -= 2f;
        dragFlg = true;
    }

    private void OnEventDragCollider(GameObject go, Vector2 delta) {
        OnEventContainerDrag(delta);
    }

    private void OnEventHoverCollider(GameObject go, bool hover) {
        // Leaving the collider while dragging is treated as a release, so the list always settles.
        if (dragFlg && hover == false) {
            OnEventUpCollider(go);
        }
    }

    private void OnEventUpCollider(GameObject go) {
        OnEventContainerRelease();
    }

//-------------------------------------------------
// interface implement.
//-------------------------------------------------
    // ---- QuestDeliveryContainer.EventListner ---
    /**
     * コンテナが押された.
     */
    public void SelectContainer(QuestDeliveryMasterData.Data deliveryData, int index) {
        // Picking a container dims the screen, remembers the request for the later steps and opens
        // the exec window with it.
        if (GlobalData.Get().soundManager!=null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
        }

        FadeIn();
        selectData = deliveryData;
        execWindow.SetData(deliveryData);
        execWindow.Open();
    }

    public void OnEventContainerDragStart(int index, BoxCollider2D collider) {
        // Only the first drag start counts; the other containers are disabled so one drag cannot
        // start another.
        if (dragFlg) {
            return;
        }

        for (int i = 0; i < containers.Count; i++) {
            if (i != index) {
                containers[i].SetColliderEnable(false);
            }
        }
        // The dragged container's collider is enlarged to COLLIDER_SIZE and its center offset is
        // −40 minus the container's world y, e.g. −40.5 at world y 0.5.
        collider.center = Vector2.up * (-40 - collider.transform.position.y);
        collider.size = COLLIDER_SIZE;

        dragFlg = true;
    }

    public void OnEventContainerDrag(Vector2 delta) {
        // With a single page the list does not follow the finger, so release always snaps back to
        // 0.
        if (pageMax == 1) {
            return;
        }

        // The list and the text root move by the same x delta so labels stay over their
        // containers.
        Vector3 pos         = listObj.transform.localPosition;
        pos.x += delta.x;
        listObj.transform.localPosition = pos;

        pos         = textLabelRoot.transform.localPosition;
        pos.x += delta.x;
        textLabelRoot.transform.localPosition = pos;

    }

    public void OnEventContainerRelease() {
        // Ignored unless a drag is active, so repeated up or hover-out events run the settle logic
        // once.
        if (dragFlg == false) {
            return;
        }
        dragFlg = false;
        // All container colliders and the background collider are disabled until the settle tween
        // ends, so no new drag or tap can start during it.
        for (int i = 0; i < containers.Count; i++) {
            containers[i].SetColliderEnable(false);
        }
        bgCollider.collider2D.enabled = false;

        MyTween tween = listObj.GetComponent<MyTween>();
        if (tween != null) {
            tween.Clear();
        }
        tween = textLabelRoot.GetComponent<MyTween>();
        if (tween != null) {
            tween.Clear();
        }

        Vector3 pos = listObj.transform.localPosition;
        Vector3 textPos = textLabelRoot.transform.localPosition;

        // A drag beyond ±100 changes the page: a drag to the right slides out to +700 and shows
        // the previous page, a drag to the left slides out to −700 and shows the next; anything
        // within ±100 slides back to 0.
        if (pos.x > 100) {
            pos.x = OUT_POS_X;
            tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
            tween.Move(pos, null);
            // At the halfway point the page changes, the list jumps to the opposite side and
            // slides back to 0; the lambdas share the captured pos and tween variables, so later
            // writes are seen by the nested handlers.
            tween.OnFinish += () => {
                // ボタン押した用のエフェクトを流す
                OnButtonPageLeft(null);
                pos.x = -OUT_POS_X;
                listObj.transform.localPosition = pos;
                pos.x = 0f;
                tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
                tween.Move(pos, null);
                tween.OnFinish += () => {
                    //  データの更新
                    listObj.transform.localPosition = pos;

                    // Input is restored only when the slide back to 0 has finished.
                    for (int i = 0; i < containers.Count; i++) {
                        containers[i].SetColliderEnable(true);
                    }
                    bgCollider.collider2D.enabled = true;
                };
            };

            // The text root runs the same out-and-back sequence at the same time, without changing
            // the page or the colliders.
            textPos.x = OUT_POS_X;
            tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
            tween.Move(textPos, null);
            tween.OnFinish += () => {
                textPos.x = -OUT_POS_X;
                textLabelRoot.transform.localPosition = textPos;
                textPos.x = 0f;
                tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
                tween.Move(textPos, null);
                tween.OnFinish += () => {
                    //  データの更新
                    textLabelRoot.transform.localPosition = textPos;
                };
            };

        } else if (pos.x < -100) {
            pos.x = -OUT_POS_X;
            tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
            tween.Move(pos, null);
            tween.OnFinish += () => {
                // ボタン押した用のエフェクトを流す
                OnButtonPageRight(null);
                pos.x = OUT_POS_X;
                listObj.transform.localPosition = pos;
                pos.x = 0f;
                tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
                tween.Move(pos, null);
                tween.OnFinish += () => {
                    //  データの更新
                    listObj.transform.localPosition = pos;
                    for (int i = 0; i < containers.Count; i++) {
                        containers[i].SetColliderEnable(true);
                    }
                    bgCollider.collider2D.enabled = true;
                };
            };

            // Mirrors the right-hand case with the directions swapped.
            textPos.x = -OUT_POS_X;
            tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
            tween.Move(textPos, null);
            tween.OnFinish += () => {
                textPos.x = OUT_POS_X;
                textLabelRoot.transform.localPosition = textPos;
                textPos.x = 0f;
                tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
                tween.Move(textPos, null);
                tween.OnFinish += () => {
                    textLabelRoot.transform.localPosition = textPos;
                };
            };

        } else {
            // A short drag does not change the page; the list slides back to 0 in 0.3 seconds and
            // then input is restored.
            pos.x = 0f;
            tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
            tween.Move(pos, null);
            tween.OnFinish += () => {
                listObj.transform.localPosition = pos;
                for (int i = 0; i < containers.Count; i++) {
                    containers[i].SetColliderEnable(true);
                }
                bgCollider.collider2D.enabled = true;
            };

            textPos.x = 0f;
            tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
            tween.Move(textPos, null);
            tween.OnFinish += () => {
                textLabelRoot.transform.localPosition = textPos;
            };
        }
    }

    // ---- QuestDeliveryExecWindow2.EventListner ---
    /**
     * 行くボタンが押された.
     */
    public void OnQuestDeliveryWindowExec() {
        // The exec window's go button moves to the confirmation dialog; selectData was already set
        // in SelectContainer.
        SetState(State.CONFIRM);
    }
    /**
     * 戻るボタンが押された.
     */
    public void OnQuestDeliveryWindowBack() {
        if (GlobalData.Get().soundManager!=null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
        }

        // Going back only removes the dim overlay; the window stays in its current state.
        FadeOut();
    }
}
