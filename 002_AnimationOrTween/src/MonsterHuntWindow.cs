/*
 * Runs a hunt menu as a per-frame state machine. SetStart enters START, Update polls timers,
 * dialogs, the connection and the map effect each frame, and CheckFinished reports true once the
 * machine is back in NONE. Every transition goes through SetState: FinishState tears down the
 * outgoing state's labels, tweens and buttons while the old state is still current, then
 * StartState builds the new one knowing the previous state. The hunt is resolved locally in
 * StartState(CONNECT), which draws a possible unit (normal lottery or HuntGetMonsterControl),
 * grants one storage item, consumes a ticket, updates counters and sends the results to the
 * server. Fields such as selectUnitData, getUnitData, getItemData and ticketNumber carry data from
 * the menu states through the connection into the map effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MonsterHuntWindow : MonoBehaviour
{
    /*
     * 定数
     */
    private const string TITLE_MAIN_MENU = "探索の選択";
    private const string TITLE_SEARCH_EFFECT = "探索";

    private const string MAIN_MENU_CHAR_NAME = "プート";
    /// <summary>
    /// These static messages are composed once, when the class is initialised, with
    /// DefineData.USENUM_HUNT embedded as the nugget cost, and are not rebuilt afterwards.
    /// </summary>
    private static string MAIN_MENU_CHAR_MESSAGE = "探索には金塊が" + DefineData.USENUM_HUNT + "個必要だよ。";
    private static string MAIN_MENU_CHAR_MESSAGE_NG = "探索には金塊が" + DefineData.USENUM_HUNT + "個必要だよ。\n金塊が足りないね。\n金塊を購入する？";
    private static string MAIN_MENU_CHAR_MESSAGE_CONFIRM = "金塊 " + DefineData.USENUM_HUNT + "個を渡して\n探索へ行かせますか？";
    /// <summary>
    /// This is an instance field, unlike the static texts around it, because it embeds the ticket
    /// item name from ItemMasterData. It stays null until Init fills it, together with the
    /// UNIT_OVER ticket variant below.
    /// </summary>
    private string MAIN_MENU_CHAR_MESSAGE_CONFIRM_TICKET;
    private static string MAIN_MENU_CHAR_MESSAGE_CONFIRM_UNIT_OVER = "ユニット枠がいっぱいなので\n探索へ行かせてもベスティアが\nついて来ることはありません。\n\n金塊 " + DefineData.USENUM_HUNT + "個を消費して\n探索へ行かせますか？";
    private string MAIN_MENU_CHAR_MESSAGE_CONFIRM_UNIT_OVER_TICKET;
    private const string MAIN_MENU_CHAR_MESSAGE_FIRST_EXEC_CONFIRM = "探索へ行かせますか？";
    private const string MAIN_MENU_CHAR_MESSAGE_FIRST_EXEC_CONFIRM_UNIT_OVER = "ユニット枠がいっぱいなので\n探索へ行かせてもベスティアが\nついて来ることはありません。\n\n探索へ行かせますか？";
    private const string MAIN_MENU_CHAR_MESSAGE_SEARCH_SELF = "じゃあ俺っち一人で探しに行くよ。";
    private const string MAIN_MENU_CHAR_MESSAGE_SEARCH_OTHER = "じゃあこいつに探しに行ってもらうよ。";
    /// <summary>
    /// Info texts are indexed by button row in CHOOSE_TYPE: index 0 sits beside the solo button and
    /// index 1 beside the own-unit button. Index 2 pairs with the third background, which
    /// StartState makes transparent instead.
    /// </summary>
    private static readonly string[] BUTTON_INFO_MSG = new string[]{
        "俺っち一人で探しに行くよ。",
        "あんたのベスティアと一緒に行くよ。\n見つかる物が変わるかも！",
        string.Empty
    };
    private static string MAIN_MENU_FIRST_HUNT_CHAR_MESSAGE = "本当は金塊" + DefineData.USENUM_HUNT + "個必要だけど\n最初の１回だけお礼でタダだよ";
    /// <summary>
    /// Uses the same row layout for CONFIRM: only row 0, the start button, gets an info text.
    /// </summary>
    private static readonly string[] BUTTON_INFO_MSG_SEARCH_START = new string[]{
        "探索を開始する",
        string.Empty,
        string.Empty
    };
    private const string ERROR_ITEM_OVER_MESSAGE = "倉庫にはこれ以上入りません";

    // 金塊集めの救済措置に関する定数
    private const int HUNT_GET_MONSTER_CONTROL_CNT = 3;         // 救済措置を行うまでの探索回数
    private const int HUNT_GET_MONSTER_CONTROL_RATE = 33;       // 救済するユニットが入手できる確率[%]
    /// <summary>
    /// This is the exclusive upper bound for UnityEngine.Random.Range(int, int), so rolls run from
    /// 0 to 98. The 33 values below HUNT_GET_MONSTER_CONTROL_RATE win, which is one chance in
    /// three.
    /// </summary>
    private const int HUNT_GET_MONSTER_CONTROL_RATE_MAX = 99;
    private const int HUNT_GET_MONSTER_CONTROL_UNIT_ID = 202000;// 救済するユニットのID

    /*
     * 型
     */
    private enum State
    {
        /// <summary>
        /// NONE is both the initial state and the state END returns to. CheckFinished treats it as
        /// done.
        /// </summary>
        NONE,
        START,
        CHOOSE_TYPE,
        /// <summary>
        /// Update polls this state every frame until the unit selector reports a chosen unit.
        /// </summary>
        SELECT_UNIT,
        CONFIRM,
        /// <summary>
        /// The modal yes/no dialog before a hunt. Button 0 proceeds to CONNECT.
        /// </summary>
        CONFIRM_2,
        /// <summary>
        /// Lottery results are decided and applied when this state starts. Update only waits here
        /// for the server reply.
        /// </summary>
        CONNECT,
        CONNECT_SUCCESS,
        CONNECT_ERROR,
        MAP_EFFECT_START,
        MAP_EFFECT,
        RESULT,
        /// <summary>
        /// Shown when nuggets are short. Accepting it leads to JEM_BUY.
        /// </summary>
        SHORT_CONFIRM,
        /// <summary>
        /// Update has no logic for this state. It is left only through the purchase window's
        /// onFinish callback.
        /// </summary>
        JEM_BUY,
        UNIT_OVER,
        ITEM_OVER,
        END
    }

    /*
     * 変数・定数
     */
    public GameObject root;
    public GameObject touchArea;
    public UserStatusWindow2 userStatusWindow2;
    public MonsterBase monsterBase;
    /// <summary>
    /// CHOOSE_TYPE and CONFIRM both write buttonsBg[2], so this list needs at least three entries.
    /// </summary>
    public List<SpriteRenderer> buttonsBg;

    /// <summary>
    /// FinishState reads this before SetState overwrites it, so teardown always sees the outgoing
    /// state.
    /// </summary>
    private State state = State.NONE;
    /// <summary>
    /// Set in FinishState when CHOOSE_TYPE or SELECT_UNIT is left. createSearchMessage and
    /// StartState(CONFIRM) use it to tell a solo hunt from one with a chosen unit.
    /// </summary>
    private State selectState = State.NONE;
    private WaitTimeObject waitTime;
    private MessageObject message;
    private NGUILabel charNameText;
    /// <summary>
    /// Holds the labels of the current menu. They are destroyed and the list cleared whenever
    /// CHOOSE_TYPE, SELECT_UNIT or the confirm pair is left.
    /// </summary>
    private List<NGUILabel> textList = new List<NGUILabel>();
    private UnitSelectManager unitSelectManager;
    private SelectWindow selectWindow;
    private MessageWindow messageWindow;
    private ConnectObject connectObject;
    private List<CommonButton> buttonList = new List<CommonButton>();
    private GameObject typeSelect;
    /// <summary>
    /// Holds the background fade tweens made by SetButtonOtherInfoAnimetion, which are stopped and
    /// cleared on menu teardown.
    /// </summary>
    private List<MyTween> myTweenList = new List<MyTween>();
    public FadeObject fade;
    public GameObject NGUIFade;
    public MonsterGachaMapEffect monsterGachaMapEffect;
    /// <summary>
    /// Holds the unit chosen in SELECT_UNIT, or null for a solo hunt. Its class and charm feed the
    /// unit lottery and the request, and MAP_EFFECT clears it after passing it to the effect.
    /// </summary>
    private UnitData selectUnitData;
    /// <summary>
    /// Holds the unit won by the current hunt, or null. StartState(CONNECT) or
    /// HuntGetMonsterControl sets it, and MAP_EFFECT shows it.
    /// </summary>
    private UnitData getUnitData;
    /// <summary>
    /// Holds the storage item granted by this hunt's item lottery, as returned by addStorageItem.
    /// </summary>
    private ItemData getItemData;
    public UnitNumberWindow unitNumberWindow;
    public StorageNumberWindow storageNumberWindow;
    public GoldNumberWindow goldNumberWindow;
    public TicketNumberWindow ticketNumberWindow;
    public GameObject selectCharaObject;
    private SpriteRenderer selectCharaSprite;
    public GameObject selectCharaNamePlateObject;
    private NGUILabel selectCharaNameText;
    public GameObject mainCharaNamePlateObject;
    /// <summary>
    /// Counts the matching ticket entries in storage, refreshed by checkTicketNumber. When it is
    /// above zero, any hunt after the first is paid with a ticket instead of nuggets.
    /// </summary>
    private int ticketNumber;

    /*
     * 初期化
     */
    public void Init()
    {

        typeSelect = transform.FindChild("TypeSelect").gameObject;
        typeSelect.SetActive(false);
        MAIN_MENU_CHAR_MESSAGE_CONFIRM_TICKET
            = ItemMasterData.Get(ItemMasterData.SampleItem.HUNT_TICKET).name + "　１個を渡して\n探索へ行かせますか？";
        MAIN_MENU_CHAR_MESSAGE_CONFIRM_UNIT_OVER_TICKET
            = "ユニット枠がいっぱいなので\n探索へ行かせてもベスティアが\nついて来ることはありません。\n\n"
            + ItemMasterData.Get(ItemMasterData.SampleItem.HUNT_TICKET).name + "　１個を消費して\n探索へ行かせますか？";

        // Counting the tickets here lets START choose between SHORT_CONFIRM and CONFIRM_2 on its
        // first check.
        checkTicketNumber();
        // Cached so that CONFIRM can swap in the chosen unit's portrait.
        selectCharaSprite = (SpriteRenderer)selectCharaObject.GetComponent("SpriteRenderer");
    }

    /*
     * 更新
     */
    private void Update()
    {
        // START waits out the 0.3 s timer set in StartState and then routes once: an over-full
        // storage goes to ITEM_OVER, otherwise the payment check decides.
        if (state == State.START)
        {
            if (waitTime != null && waitTime.checkWaitTime())
            {
                // The comparison is strict, so a storage exactly at its maximum still proceeds.
                // For example, with a maximum of 100, a count of 100 continues and 101 shows
                // ITEM_OVER.
                if(UserLegionData.Get().getStorageItemMax() < UserLegionData.Get().getStorageItemNumber())
                {
                    SetState(State.ITEM_OVER);
                    return;
                }
                
                // SHORT_CONFIRM needs all three conditions: nuggets below the cost, a counter
                // above zero (-1 marks the free first hunt) and no ticket. For example, counter 3
                // with no ticket and too few nuggets gives SHORT_CONFIRM, while the same with one
                // ticket goes to CONFIRM_2.
                if (UserLegionData.Get().getChargeMoneyHand() < DefineData.USENUM_HUNT
                    && GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) > 0
                    && ticketNumber == 0)
                {
                    SetState(State.SHORT_CONFIRM);
                }
                else
                {
                    SetState(State.CONFIRM_2);
                }
            }
        }
        else if (state == State.CHOOSE_TYPE)
        {
        }
        else if (state == State.SELECT_UNIT)
        {
            // On the first frame the selector reports a unit, its data is copied and CONFIRM
            // begins.
            if (unitSelectManager != null && unitSelectManager.getSelectUnit() != null)
            {
                selectUnitData = unitSelectManager.getSelectUnit().getUnitData();
                SetState(State.CONFIRM);
            }
        }
        else if (state == State.CONFIRM)
        {
        }
        else if (state == State.CONFIRM_2)
        {
            // selectWindow is the dialog created in StartState(CONFIRM_2). Button 0 is the
            // affirmative choice, and any other button ends the flow.
            if (selectWindow.checkFinish())
            {
                if (selectWindow.getSelectButton() == 0)
                {
                    SetState(State.CONNECT);
                }
                else
                {
                    SetState(State.END);
                }
            }
        }
        else if (state == State.CONNECT)
        {
            if (connectObject.checkFinish())
            {
                // 通信成功
                if (connectObject.getConnectResult() == 0)
                {
                    // A connect result of 0 means the request went through. getResultState then
                    // separates saved (1), re-authentication (2) and any other failure, and only
                    // the saved case keeps the local results by calling Save.
                    if (connectObject.getResultState() == 1)
                    {
                        // セーブ成功
                        UserLegionData.Get().Save();
                        SetState(State.CONNECT_SUCCESS);
                    }
                    else if (connectObject.getResultState() == 2)
                    {
                        // 認証切れ
                        UserLegionData.Get().Load();
                        // If the reloaded counter still reads -1, it is set to 1, so the next
                        // attempt is no longer treated as the free first hunt.
                        if (GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) == -1)
                        {
                            GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT, 1);
                        }        
                        SetState(State.END);
                    }
                    else
                    {
                        // セーブ失敗
                        UserLegionData.Get().Load();
                        SetState(State.END);
                    }
                }
                // 認証エラー
                else if (connectObject.getConnectResult() == 1)
                {
                    // Both non-zero connect results lead to the same error state, which returns to
                    // the title scene.
                    SetState(State.CONNECT_ERROR);
                }
                // 通信失敗（500で返ってきたものとかはここ
                else
                {
                    SetState(State.CONNECT_ERROR);
                }
            }
        }
        else if (state == State.CONNECT_SUCCESS)
        {
            // This state lasts a single frame: it refreshes the status text and starts the map
            // effect transition.
            userStatusWindow2.UpdateText();
            SetState(State.MAP_EFFECT_START);
        }
        else if (state == State.CONNECT_ERROR)
        {
            if (messageWindow.checkFinish())
            {
                // There is no retry: once the error message is dismissed, the title scene is
                // loaded.
                SceneTransition.LoadLevel("SceneTitle");
            }
        }
        else if (state == State.MAP_EFFECT_START)
        {
            // Waits the 0.5 s started with fade.fadeIn, then hides the chosen unit's portrait and
            // name plate before the effect opens.
            if (waitTime.checkWaitTime())
            {
                selectCharaObject.SetActive(false);
                selectCharaNamePlateObject.SetActive(false);
                SetState(State.MAP_EFFECT);
            }
        }
        else if (state == State.MAP_EFFECT)
        {
            // After the effect, the storage, gold and ticket counters are rebuilt to show the
            // hunt's results, and FinishState(MAP_EFFECT) makes them visible again.
            if (monsterGachaMapEffect.checkFinish())
            {
                storageNumberWindow.createText();
                goldNumberWindow.createText();
                ticketNumberWindow.createText();
                userStatusWindow2.UpdateText();
                SetState(State.RESULT);
            }
        }
        else if (state == State.RESULT)
        {
            // RESULT also lasts one frame: StartState enables touchArea and FinishState disables
            // it again.
            SetState(State.END);
        }
        else if (state == State.SHORT_CONFIRM)
        {
            // Uses the same dialog pattern as CONFIRM_2, with button 0 opening the nugget
            // purchase.
            if (selectWindow.checkFinish())
            {
                if (selectWindow.getSelectButton() == 0)
                {
                    SetState(State.JEM_BUY);
                }
                else
                {
                    SetState(State.END);
                }
            }
        }
        else if (state == State.JEM_BUY)
        {
        }
        else if (state == State.UNIT_OVER)
        {
            // Both message states end the flow once their window is dismissed.
            if (messageWindow.checkFinish())
            {
                SetState(State.END);
            }
        }
        else if (state == State.ITEM_OVER)
        {
            if(messageWindow.checkFinish())
            {
                SetState(State.END);
            }
        }
        else if (state == State.END)
        {
            // END waits out its 0.3 s timer and then settles in NONE, which CheckFinished reports.
            if (waitTime != null && waitTime.checkWaitTime())
            {
                SetState(State.NONE);
            }
        }
    }

    /*
     * ステート変更
     */
    private void SetState(State nextState)
    {
        // The order matters. FinishState runs while state still holds the outgoing value and can
        // see the target, which lets the confirm UI survive CONFIRM to CONFIRM_2. StartState runs
        // after the assignment with the previous state, so CONFIRM entered from CONFIRM_2 does not
        // build its UI twice.
        FinishState(nextState);
        State befState = state;
        state = nextState;
        StartState(befState);
    }

    /*
     * ステート終了
     */
    private void FinishState(State nextState)
    {
        if (state == State.START)
        {
        }
        else if (state == State.CHOOSE_TYPE)
        {
            // Records CHOOSE_TYPE as the menu left, so createSearchMessage picks the solo text.
            selectState = State.CHOOSE_TYPE;

            typeSelect.SetActive(false);

            if (message != null)
            {
                message.setActive(false);
                message = null;
            }
            if (charNameText != null)
            {
                Destroy(charNameText.gameObject);
                charNameText = null;
            }
            // This teardown (hide backgrounds, destroy labels, stop tweens, cancel buttons) is
            // repeated for every menu-like state.
            foreach (var bg in buttonsBg)
            {
                bg.gameObject.SetActive(false);
            }
            for (int i = 0; i < textList.Count; i++)
            {
                NGUILabel label = textList[i];
                Destroy(label.gameObject);
            }
            textList.Clear();
            for (int i = 0; i < myTweenList.Count; i++)
            {
                myTweenList[i].Stop();
            }
            myTweenList.Clear();
            for (int i = 0; i < buttonList.Count; i++)
            {
                buttonList[i].Cancel();
            }
            buttonList.Clear();
        }
        else if (state == State.SELECT_UNIT)
        {
            // Records SELECT_UNIT so that CONFIRM shows the chosen unit's portrait and the
            // matching text.
            selectState = State.SELECT_UNIT;

            // Leaves message, charNameText and buttonsBg untouched, since StartState(SELECT_UNIT)
            // creates none of them.
            unitSelectManager.close();
            for (int i = 0; i < textList.Count; i++)
            {
                NGUILabel label = textList[i];
                Destroy(label.gameObject);
            }
            textList.Clear();
            for (int i = 0; i < myTweenList.Count; i++)
            {
                myTweenList[i].Stop();
            }
            myTweenList.Clear();
            for (int i = 0; i < buttonList.Count; i++)
            {
                buttonList[i].Cancel();
            }
            buttonList.Clear();
        }
        else if (state == State.CONFIRM || state == State.CONFIRM_2)
        {
            // Moving between CONFIRM and CONFIRM_2 keeps the message, buttons and portrait behind
            // the dialog. Any other target tears them down and slides the portrait and name plate
            // back to x = -600, using the same time arguments CONFIRM used to slide them in.
            if (nextState != State.CONFIRM && nextState != State.CONFIRM_2)
            {
                if (message != null)
                {
                    message.setActive(false);
                    message = null;
                }
                if (charNameText != null)
                {
                    Destroy(charNameText.gameObject);
                    charNameText = null;
                }
                foreach (var bg in buttonsBg)
                {
                    bg.gameObject.SetActive(false);
                }
                for (int i = 0; i < textList.Count; i++)
                {
                    NGUILabel label = textList[i];
                    Destroy(label.gameObject);
                }
                textList.Clear();
                for (int i = 0; i < myTweenList.Count; i++)
                {
                    myTweenList[i].Stop();
                }
                myTweenList.Clear();
                for (int i = 0; i < buttonList.Count; i++)
                {
                    buttonList[i].Cancel();
                }
                buttonList.Clear();

                // キャラフェードアウト
                MyTween.Add(selectCharaObject, 0.3f, 0.1f).Move(new Vector3(-600.0f, selectCharaObject.transform.localPosition.y));
                MyTween.Add(selectCharaNamePlateObject, 0.3f, 0.0f).Move(new Vector3(-600.0f, selectCharaNamePlateObject.transform.localPosition.y));
            }
            // Leaving the dialog always reverses the FadeUIWidget call made in
            // StartState(CONFIRM_2) and disables touchArea, even when the next state is CONFIRM.
            if (state == State.CONFIRM_2)
            {
                MyTween.Add(NGUIFade, 0.3f, 0.0f).FadeUIWidget(0.7f, 0.0f);
                touchArea.SetActive(false);
            }
        }
        else if (state == State.CONNECT)
        {
        }
        else if (state == State.CONNECT_ERROR)
        {

        }
        else if (state == State.MAP_EFFECT)
        {
            // Restores the counters that MAP_EFFECT_START and MAP_EFFECT hid.
            storageNumberWindow.setActive(true);
            goldNumberWindow.setActive(true);
            ticketNumberWindow.setActive(true);
        }
        else if (state == State.RESULT)
        {
            // Disables the touchArea that StartState(RESULT) enabled.
            touchArea.SetActive(false);
        }
        else if (state == State.SHORT_CONFIRM)
        {
            // Undoes the dimming that StartState(SHORT_CONFIRM) applied.
            MyTween.Add(NGUIFade, 0.3f, 0.0f).FadeUIWidget(0.7f, 0.0f);
            touchArea.SetActive(false);
        }
        else if (state == State.JEM_BUY)
        {
        }
        else if (state == State.END)
        {
            // Leaves touchArea disabled before the machine returns to NONE.
            touchArea.SetActive(false);
        }
    }

    /*
     * ステート開始
     */
    private void StartState(State prevState)
    {
        if (state == State.START)
        {
            // Sets the delay Update waits before START routes to a dialog.
            waitTime = WaitTimeObject.startTime(0.3f);
        }
        else if (state == State.CHOOSE_TYPE)
        {
            // CHOOSE_TYPE builds a two-choice menu (solo, or with a chosen unit) plus Back.
            userStatusWindow2.SetTitle(TITLE_MAIN_MENU);
            touchArea.SetActive(false);
            // Creates the name label on first use and only resets its text afterwards.
            setCharNameText(MAIN_MENU_CHAR_NAME, 160f);

            // A counter above zero means the hunt is paid, so the cost message is shown. A counter
            // of -1 or 0 shows the free-first-hunt message instead.
            if (GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) > 0)
            {
                message = MessageObject.CreateObject(GlobalData.Get().uiPanel.gameObject, MAIN_MENU_CHAR_MESSAGE, -30, -110);
            }
            else
            {
                message = MessageObject.CreateObject(GlobalData.Get().uiPanel.gameObject, MAIN_MENU_FIRST_HUNT_CHAR_MESSAGE, -30, -110);
            }
            foreach (var bg in buttonsBg)
            {
                bg.gameObject.SetActive(true);
            }
            // Buttons stack from MENU_BUTTON_BASE_POS_2 in steps of MENU_BUTTON_ADD_POSY with open
            // delays 0, 0.1 and 0.2. The index i selects both the info text and the background.
            int i = 0;
            Vector3 position = DefineData.MENU_BUTTON_BASE_POS_2;
            CommonButton button;
            float delay = 0;
            button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.ITEM_HUNT_UP_TO_YOU, position.x, position.y);
            MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonUpToYou;
            button.Open(delay);
            buttonList.Add(button);
            SetButtonOtherInfoAnimetion(i, BUTTON_INFO_MSG[i], position);
            i++;
            position.y += DefineData.MENU_BUTTON_ADD_POSY;
            delay += 0.1f;
            button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.ITEM_HUNT_SELECT, position.x, position.y);
            MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonMyUnit;
            button.Open(delay);
            buttonList.Add(button);
            SetButtonOtherInfoAnimetion(i, BUTTON_INFO_MSG[i], position);
            i++;
            position.y += DefineData.MENU_BUTTON_ADD_POSY;
            delay += 0.1f;
            // Back sits at its own fixed position and gets no info text or background.
            button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
            MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonBack;
            button.Open(delay);
            buttonList.Add(button);
            delay += 0.1f;
            // i is 2 here, so the third background is made transparent instead of fading in.
            buttonsBg[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

            // Clearing this makes a solo hunt send -1 for class and charm.
            selectUnitData = null;
        }
        else if (state == State.SELECT_UNIT)
        {
            // 探索行けるユニットを作る
            List<UnitData> unitList = UserLegionData.Get().getUnitList();
            // Only units that pass CheckHuntingUnit are offered, and the list is passed on even if
            // it is empty.
            List<UnitData> huntUnitList = new List<UnitData>();
            foreach (UnitData unitData in unitList)
            {
                if (unitData.CheckHuntingUnit())
                {
                    huntUnitList.Add(unitData);
                }
            }
            unitSelectManager = UnitSelectManager.CreateObject(root, 0, 0, huntUnitList, false, false, 0, 0);
            CommonButton button;
            float delay = 0;
            button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
            MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonBack;
            button.Open(delay);
            buttonList.Add(button);
            delay += 0.1f;
        }
        else if (state == State.CONFIRM)
        {
            // When coming back from CONFIRM_2, the UI kept by FinishState is reused, so it is
            // built only on a fresh entry.
            if (prevState != State.CONFIRM_2)
            {
                setCharNameText(MAIN_MENU_CHAR_NAME, 160f);

                string msg = createSearchMessage();
                message = MessageObject.CreateObject(GlobalData.Get().uiPanel.gameObject, msg, -30, -110);
                // The portrait appears only after SELECT_UNIT. It is placed at x = -600 and
                // tweened to x = 0 along with the name plate.
                if (selectState == State.SELECT_UNIT)
                {
                    selectCharaSprite.sprite = CharaData.getCharaSprite(selectUnitData.charaId);

                    // キャラアニメーション
                    Util.set_x(selectCharaObject, -600);
                    Util.set_x(selectCharaNamePlateObject, -600);
                    MyTween.Add(selectCharaObject, 0.3f, 0.1f).Move(new Vector3(0.0f, selectCharaObject.transform.localPosition.y));
                    MyTween.Add(selectCharaNamePlateObject, 0.3f, 0.0f).Move(new Vector3(0.0f, selectCharaNamePlateObject.transform.localPosition.y));
                    selectCharaObject.SetActive(true);
                    selectCharaNamePlateObject.SetActive(true);
                    selectCharaNameText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, selectUnitData.name, -145, -12, 2);
                    selectCharaNameText.setFontSize(26);
                    selectCharaNameText.setFontColor(NGUILabel.FontColor.WHITE);
                    selectCharaNameText.setEffectOutline(Color.black);
                    selectCharaNameText.setDelay(0.3f);
                    // Added to textList so the unit name label is destroyed with the other menu
                    // labels.
                    textList.Add(selectCharaNameText);
                }

                foreach (var bg in buttonsBg)
                {
                    bg.gameObject.SetActive(true);
                }
                // CONFIRM layout: row 0 holds the start button with its info text. Rows 1 and 2
                // only advance position and delay and make their backgrounds transparent, and Back
                // comes last.
                int i = 0;
                Vector3 position = DefineData.MENU_BUTTON_BASE_POS_2;
                CommonButton button;
                float delay = 0;
                button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.ITEM_HUNT_EXEC, position.x, position.y);
                MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonSearchStart;
                button.Open(delay);
                buttonList.Add(button);
                SetButtonOtherInfoAnimetion(i, BUTTON_INFO_MSG_SEARCH_START[i], position);
                i++;
                position.y += DefineData.MENU_BUTTON_ADD_POSY;
                delay += 0.1f;
                buttonsBg[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                i++;
                position.y += DefineData.MENU_BUTTON_ADD_POSY;
                delay += 0.1f;
                buttonsBg[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
                MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonBack;
                button.Open(delay);
                buttonList.Add(button);
                delay += 0.1f;
            }
        }
        else if (state == State.CONFIRM_2)
        {
            // The dialog text is chosen first by payment (free first hunt at -1, then ticket, then
            // nuggets) and then by unit box space. The box test uses <=, so exactly full counts as
            // full, e.g. a maximum of 50 with 50 units gives the variant warning that no unit will
            // join.
            if (GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) == -1)
            {
                // 初回探索料金無料
                if (UserLegionData.Get().boxUnitMax.Value <= UserLegionData.Get().getUnitNumber())
                {
                    // ユニット枠オーバー
                    selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, MAIN_MENU_CHAR_MESSAGE_FIRST_EXEC_CONFIRM_UNIT_OVER, SelectWindow.getHeight(5));
                }
                else
                {
                    // ユニット枠に空きあり
                    selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, MAIN_MENU_CHAR_MESSAGE_FIRST_EXEC_CONFIRM, SelectWindow.getHeight(1));
                }
            }
            else if (0 < ticketNumber)
            {
                // チケット探索
                if (UserLegionData.Get().boxUnitMax.Value <= UserLegionData.Get().getUnitNumber())
                {
                    // ユニット枠オーバー
                    selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, MAIN_MENU_CHAR_MESSAGE_CONFIRM_UNIT_OVER_TICKET, SelectWindow.getHeight(6));
                }
                else
                {
                    // ユニット枠に空きあり
                    selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, MAIN_MENU_CHAR_MESSAGE_CONFIRM_TICKET, SelectWindow.getHeight(2));
                }
            }
            else
            {
                // 金塊探索
                if (UserLegionData.Get().boxUnitMax.Value <= UserLegionData.Get().getUnitNumber())
                {
                    // ユニット枠オーバー
                    selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, MAIN_MENU_CHAR_MESSAGE_CONFIRM_UNIT_OVER, SelectWindow.getHeight(6));
                }
                else
                {
                    // ユニット枠に空きあり
                    selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, MAIN_MENU_CHAR_MESSAGE_CONFIRM, SelectWindow.getHeight(2));
                }
            }
            // Dims the screen and enables touchArea behind the dialog. FinishState reverses both.
            MyTween.Add(NGUIFade, 0.3f, 0.0f).FadeUIWidget(0.0f, 0.7f);
            touchArea.SetActive(true);
        }
        else if (state == State.CONNECT)
        {
            // All results are decided here before the server is contacted, and Update then waits
            // on connectObject.
            touchArea.SetActive(true);
            // hunt_master_id を送る
            // 成功ならフェードアウト
            // 送った結果を表示

            HuntMasterData.Data huntSearchData = null;
            // A solo hunt keeps -1 for both class and charm. These values go to the unit lottery
            // and into the request.
            int classId = -1;
            int charm = -1;
            if (selectUnitData != null)
            {
                classId = selectUnitData.classId.Value;
                charm = selectUnitData.getParamCharm();
            }

            // 条件：はい or 初回探索料金無料で探索を実行する場合のみ探索を行う
            // はい、ユニット所持最大数オーバー時の選択肢については除外
            if (UserLegionData.Get().boxUnitMax.Value <= UserLegionData.Get().getUnitNumber())
            {
                // A unit count at or above the box maximum skips unit drawing entirely. A first
                // hunt (counter -1) skips it too in the branch below, so it can only yield an
                // item.
                getUnitData = null;
            }
            else
            {
                // 初回探索料金無料で繰り返し金塊で探索を選択した場合
                if (GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) != -1)
                {
                    // 救済措置に該当するかどうか判定する
                    if (GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_GET_MONSTER_CNT) <= 0
                        && GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) < HUNT_GET_MONSTER_CONTROL_CNT + 1)
                    {
                        // The rescue path applies while no monster has ever been won (counter at
                        // most 0, so -1 included). It also requires the hunt counter, read before
                        // this hunt's increment, to be below HUNT_GET_MONSTER_CONTROL_CNT + 1 = 4,
                        // so counters 1, 2 and 3 qualify.
                        HuntGetMonsterControl();    // 救済措置処理を行う
                    }
                    // ユニット抽選処理
                    else if (ItemHuntMasterData.Get.LotsGetMonster())
                    {
                        // Otherwise LotsGetMonster decides whether a unit is won and Hunt picks
                        // which one from the hunter's class and charm. The new unit is logged and
                        // added to the owned units before any server reply.
                        huntSearchData = HuntMasterData.Get.Hunt(classId, charm);
                        getUnitData = new UnitData();
                        getUnitData.createUnitData(huntSearchData.getUnitId);
                        UserLegionData.Get().logAddGetItem(LogLocal.GET_ITEM_PROV_ENTER_HUNT, (int)ItemMasterData.ItemType.UNIT, huntSearchData.getUnitId);
                        // A negative result means no weapon. Otherwise the weapon is put in the
                        // new unit's hand and logged.
                        int haveWeaponId = HuntMasterData.Get.LotHaveWeapon(huntSearchData);
                        if (0 <= haveWeaponId)
                        {
                            getUnitData.addHandItem(ItemMasterData.ItemType.ARM, haveWeaponId);
                            UserLegionData.Get().logAddGetItem(LogLocal.GET_ITEM_PROV_ENTER_HUNT, (int)ItemMasterData.ItemType.ARM, haveWeaponId);
                        }
                        // 所持ユニットに追加
                        UserLegionData.Get().addNewUnitData(getUnitData, true);
                    }
                    else
                    {
                        getUnitData = null;
                    }
                }
            }

            // Starts loading the won unit's asset bundles as a coroutine on this object while the
            // connection proceeds.
            if (getUnitData != null)
            {
                // 取得する可能性のあるアイテムのABを先にロードしておく
                List<string> getItemAb = new List<string>();
                // Ids are zero-padded to four digits, e.g. charaId 7 gives advChara_0007.png.
                // Equipment bundle names are added only when non-empty and not already listed.
                getItemAb.Add("Sprites/advChara/advChara_" + string.Format("{0:D4}", getUnitData.charaId) + ".png");
                getItemAb.Add("Sprites/MapUnit/MapUnit_" + string.Format("{0:D4}", getUnitData.classId.Value));
                getItemAb.Add("Prefabs/MapUnit/mapUnit_" + string.Format("{0:D4}", ClassChangeMasterData.Instance.GetClassPrefab(getUnitData.classId.Value)) + ".prefab");

                List<ItemData> itemDatas = getUnitData.equipItem; // 装備品
                foreach (ItemData itemData in itemDatas)
                {
                    string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(itemData.type, itemData.id);
                    if (false == string.IsNullOrEmpty(fileName) && false == getItemAb.Contains(fileName))
                    {
                        getItemAb.Add(fileName);
                    }
                }

                StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(getItemAb, 0) );
            }

            // アイテム抽選処理
            ItemHuntMasterData.HuntData itemHuntData = ItemHuntMasterData.Get.LotsItemHunt();
            // Every hunt grants one item, including one with a full unit box or a first hunt. The
            // value returned by addStorageItem is the one kept, shown and logged.
            getItemData = UserLegionData.Get().addStorageItem(itemHuntData.itemType, itemHuntData.itemId);
            // The granted item is also stored globally as the previous hunt item.
            GlobalData.Get().prevGetHuntItem = getItemData;
            UserLegionData.Get().logAddGetItem(LogLocal.GET_ITEM_PROV_ENTER_HUNT, getItemData.type, getItemData.id);

            // The request body carries the lottery row ids, the hunter's class and charm, the
            // granted item and the won unit id, plus two payment flags.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("id", itemHuntData.id);
            dic.Add("hunt_id", itemHuntData.huntId);
            dic.Add("class_id", classId);
            dic.Add("get_item_type", itemHuntData.itemType);
            dic.Add("get_item_id", itemHuntData.itemId);
            dic.Add("charm", charm);
            // Sends -1 when no unit was won this hunt.
            dic.Add("get_unit_id", getUnitData != null ? getUnitData.unitId.Value : -1);    // 当たりが無い場合は-1送る
            // Uses the same payment order as StartState(CONFIRM_2): free first hunt, then ticket,
            // then nuggets.
            if (GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) == -1)
            {
                // 初回探索料金無料
                dic.Add("first_exec_flg", 1);
                dic.Add("ticket_exec_flg", 0);
            }
            else if (0 < ticketNumber)
            {
                // チケット探索
                dic.Add("first_exec_flg", 0);
                dic.Add("ticket_exec_flg", 1);
                // Removes only the first matching storage entry and then recounts, so ticketNumber
                // stays in step with storage.
                int haveIndex = UserLegionData.Get().checkHaveItem(ItemMasterData.ItemType.HUNT_TICKET, ItemMasterData.SampleItem.HUNT_TICKET);
                if (0 <= haveIndex)
                {
                    UserLegionData.Get().deleteStorageItem(haveIndex);
                    checkTicketNumber();
                    UserLegionData.Get().logAddDeleteItem(LogLocal.USE_ITEM_BOX_PROV_ENTER_HUNT, ItemMasterData.ItemType.HUNT_TICKET, ItemMasterData.SampleItem.HUNT_TICKET, false);
                }
            }
            else
            {
                // 金塊探索
                dic.Add("first_exec_flg", 0);
                dic.Add("ticket_exec_flg", 0);
            }

            connectObject = ConnectObject.createObject(gameObject, 35, null);
            connectObject.dicSendParam = dic;
            // The counter is advanced before the reply: -1 becomes 0 and then 1, so the first hunt
            // stores 1 and later hunts add one, e.g. 2 becomes 3.
            int execCount = GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT);
            if (execCount == -1)
            {
                execCount = 0;
            }
            execCount++;
            GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT, execCount);
            // The monster counter is advanced the same way, but only when a unit was won.
            if (getUnitData != null)
            {
                int getMonsterCount = GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_GET_MONSTER_CNT);
                if (getMonsterCount == -1)
                {
                    getMonsterCount = 0;
                }
                getMonsterCount++;
                GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.HUNT_GET_MONSTER_CNT, getMonsterCount);
            }
        }
        else if (state == State.CONNECT_SUCCESS)
        {
        }
        else if (state == State.CONNECT_ERROR)
        {
            // Hides the portrait and shows the error message over a dimmed screen.
            selectCharaObject.SetActive(false);
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "通信エラーが発生したので\nタイトルへ戻ります", MessageWindow.getHeight(2));
            MyTween.Add(NGUIFade, 0.3f, 0.0f).FadeUIWidget(0.0f, 0.7f);
        }
        else if (state == State.MAP_EFFECT_START)
        {
            // The 0.5 s timer covers fade.fadeIn, and the counters are hidden before the map
            // effect.
            waitTime = WaitTimeObject.startTime(0.5f);
            fade.fadeIn();
            storageNumberWindow.setActive(false);
            goldNumberWindow.setActive(false);
            ticketNumberWindow.setActive(false);
        }
        else if (state == State.MAP_EFFECT)
        {
            storageNumberWindow.setActive(false);
            goldNumberWindow.setActive(false);
            ticketNumberWindow.setActive(false);
            userStatusWindow2.SetTitle(TITLE_SEARCH_EFFECT);
            // The chosen hunter is passed to the effect. A solo hunt passes a fixed unit id
            // instead.
            if (selectUnitData != null)
            {
                monsterGachaMapEffect.setSearchUnitData(selectUnitData);
            }
            else
            {
                monsterGachaMapEffect.setSearchUnitId(11); // プートを探索
            }
            // Cleared so the next menu pass starts without a hunter.
            selectUnitData = null;
            if (getUnitData != null)
            {
                monsterGachaMapEffect.setGetUnitData(getUnitData);
            }
            if (getItemData != null)
            {
                monsterGachaMapEffect.setGetItemData(getItemData);
            }
            // Opens the effect, and Update waits for its checkFinish.
            monsterGachaMapEffect.open();
        }
        else if (state == State.RESULT)
        {
            touchArea.SetActive(true);
        }
        else if (state == State.SHORT_CONFIRM)
        {
            // Shows the purchase prompt over a dimmed screen. FinishState(SHORT_CONFIRM) reverses
            // the dimming.
            touchArea.SetActive(true);
            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, MAIN_MENU_CHAR_MESSAGE_NG, SelectWindow.getHeight(3));
            MyTween.Add(NGUIFade, 0.3f, 0.0f).FadeUIWidget(0.0f, 0.7f);
            touchArea.SetActive(true);
        }
        else if (state == State.JEM_BUY)
        {
            // After the purchase window closes, its callback refreshes the gold counter and checks
            // the nuggets again. It goes to END if they are still below the cost, or to CONFIRM_2
            // so the hunt can be confirmed.
            JemBuyListWindow jemBuyListWindow = JemBuyListWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, userStatusWindow2);
            touchArea.SetActive(true);
            jemBuyListWindow.onFinish += () =>
            {
                touchArea.SetActive(false);
                goldNumberWindow.createText();
                if (UserLegionData.Get().getChargeMoneyHand() < DefineData.USENUM_HUNT)
                {
                    SetState(State.END);
                }
                else
                {
                    SetState(State.CONFIRM_2);
                }
                return;
            };
            jemBuyListWindow.SetStart();
        }
        else if (state == State.UNIT_OVER)
        {
            // Update ends the flow once this message is dismissed. ITEM_OVER below works the same
            // way.
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "所持しているユニット数が\nオーバーしています", MessageWindow.getHeight(2));
        }
        else if(state == State.ITEM_OVER)
        {
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, ERROR_ITEM_OVER_MESSAGE, MessageWindow.getHeight(2));
        }
        else if (state == State.END)
        {
            // Sets the timer END waits out before returning to NONE.
            waitTime = WaitTimeObject.startTime(0.3f);
        }
    }

    /*
     * ボタン設定
     */
    private void SetButtonOtherInfoAnimetion(int index, string msg, Vector3 pos)
    {
        // The background is aligned to the button's row at x = -32, starts transparent and fades
        // in after 0.2 + 0.1 × index, e.g. 0.3 for index 1.
        Vector3 buttonsBgPos = pos;
        buttonsBgPos.x = -32;
        buttonsBg[index].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        buttonsBg[index].transform.localPosition = buttonsBgPos;
        MyTween buttonsBgTween = MyTween.Add(buttonsBg[index].gameObject, 0.4f, 0.2f + 0.1f * index);
        buttonsBgTween.Fade(1.0f);
        myTweenList.Add(buttonsBgTween);
        // The label sits 20 above the background and stays hidden until the fade finishes. It is
        // added to textList so menu teardown destroys it.
        NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, msg, -4f, buttonsBgPos.y+20f);
        label.setFontSize(20);
        label.setFontColor(NGUILabel.FontColor.WHITE);
        label.gameObject.SetActive(false);
        textList.Add(label);
        buttonsBgTween.OnFinish += () =>
        {
            label.gameObject.SetActive(true);
        };
    }

    /*
     * キャラ名テキスト設定
     */
    private void setCharNameText(string _name, float _x)
    {
        // The label is created once and reused. _x only matters on creation, and FinishState
        // destroys and nulls the label so the next call creates it again.
        if (charNameText == null)
        {
            charNameText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, _x, -14f, 2);
            charNameText.setFontSize(26);
            charNameText.setFontColor(NGUILabel.FontColor.WHITE);
            charNameText.setEffectOutline(Color.black);
            charNameText.setDelay(0.3f);
        }
        charNameText.setText(_name);
    }

    /*
     * 救済措置
     */
    private void HuntGetMonsterControl()
    {
        bool bGetMonster = false;
        // The counter is read before this hunt's increment. When it equals
        // HUNT_GET_MONSTER_CONTROL_CNT - 1 = 2, which is the third hunt counting the free first
        // one, a unit is guaranteed. Otherwise the 33-in-99 roll decides.
        if (GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) == HUNT_GET_MONSTER_CONTROL_CNT - 1)
        {
            bGetMonster = true; // 救済措置対象回になった場合は確実にモンスターをゲットできるようにする
        }
        else
        {
            int ret = UnityEngine.Random.Range(0, HUNT_GET_MONSTER_CONTROL_RATE_MAX);
            bGetMonster = (ret < HUNT_GET_MONSTER_CONTROL_RATE);
        }

        if (bGetMonster)
        {
            // If no default data exists, the method returns without setting getUnitData.
            HuntMasterData.Data searchUnitData = HuntMasterData.Get.GetDefaultFirstData();  // プートが当たるデータ
            if (searchUnitData == null)
            {
                return;
            }

            getUnitData = new UnitData();
            getUnitData.createUnitData(searchUnitData.getUnitId);
            // Gives the unit the first entry of haveWeaponId, so that list must not be empty.
            getUnitData.addHandItem(ItemMasterData.ItemType.ARM, searchUnitData.haveWeaponId[0]);
            UserLegionData.Get().logAddGetItem(LogLocal.GET_ITEM_PROV_ENTER_HUNT, (int)ItemMasterData.ItemType.UNIT, getUnitData.unitId.Value);
            UserLegionData.Get().addNewUnitData(getUnitData, true);
        }
    }

    /*
     * StartInterface
     */
    public void SetStart()
    {
        // This is the entry point. Callers then poll CheckFinished until the machine returns to
        // NONE.
        SetState(State.START);
    }

    /*
     * EndInterface
     */
    public void SetEnd()
    {
        // SetEnd jumps to END from any state, still running that state's FinishState.
        SetState(State.END);
    }

    /*
     * 終了しましたかのチェック
     */
    public bool CheckFinished()
    {
        return state == State.NONE;
    }

    /*
     * ボタンBack
     */
    private void OnButtonBack(GameObject _go)
    {
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
        }
        // From SELECT_UNIT or CONFIRM, Back returns to CHOOSE_TYPE. From any other state it ends
        // the flow.
        switch (state)
        {
            case State.SELECT_UNIT: SetState(State.CHOOSE_TYPE); break;
            case State.CONFIRM: SetState(State.CHOOSE_TYPE); break;
            default: SetState(State.END); break;
        }

    }

    /// <summary>
    /// Handles the solo hunt choice.
    /// </summary>
    private void OnButtonUpToYou(GameObject _go)
    {
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
        }
        selectUnitData = null;
        // The test is strict, so UNIT_OVER appears only when the unit count exceeds the maximum.
        // An exactly full box continues, and the confirm dialog warns that no unit will join.
        if (UserLegionData.Get().boxUnitMax.Value < UserLegionData.Get().getUnitNumber())
        {
            // ユニット所持数オーバー
            SetState(State.UNIT_OVER);
        }
        else if (UserLegionData.Get().getChargeMoneyHand() < DefineData.USENUM_HUNT
            && GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) > 0)
        {
            // A nugget shortage only blocks hunts after the first. Tickets are not checked here,
            // and the first free hunt goes to CONFIRM.
            SetState(State.SHORT_CONFIRM);
        }
        else
        {
            SetState(State.CONFIRM);
        }
    }

    private void OnButtonMyUnit(GameObject _go)
    {
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
        }
        // Uses the same capacity test as the solo button. The nugget check that follows has no
        // first-hunt or ticket exemption.
        if (UserLegionData.Get().boxUnitMax.Value < UserLegionData.Get().getUnitNumber())
        {
            // ユニット所持数オーバー
            SetState(State.UNIT_OVER);
        }
        else if (UserLegionData.Get().getChargeMoneyHand() < DefineData.USENUM_HUNT)
        {
            SetState(State.SHORT_CONFIRM);
        }
        else
        {
            SetState(State.SELECT_UNIT);
        }
    }

    private void OnButtonSearchStart(GameObject _go)
    {
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
        }
        // FinishState keeps the confirm UI in place behind the dialog.
        SetState(State.CONFIRM_2);
    }

    /*
     * 探索文を作る
     */
    private string createSearchMessage()
    {
        string msg = null;

        // Coming from CHOOSE_TYPE gives the solo text. Any other value, including SELECT_UNIT,
        // gives the text for hunting with the chosen unit.
        if (selectState == State.CHOOSE_TYPE)
        {
            msg = MAIN_MENU_CHAR_MESSAGE_SEARCH_SELF;
        }
        else
        {
            msg = MAIN_MENU_CHAR_MESSAGE_SEARCH_OTHER;
        }
        return msg;

    }

    /*
     * チケットチェック
     */
    private void checkTicketNumber()
    {
        // Resets the count and then adds one per storage entry whose type and id both match the
        // hunt ticket.
        ticketNumber = 0;
        List<ItemData> items = UserLegionData.Get().getStorageItemList();
        foreach (ItemData item in items)
        {
            if (item.type == ItemMasterData.ItemType.HUNT_TICKET && item.id == (int)ItemMasterData.SampleItem.HUNT_TICKET)
            {
                ticketNumber += 1;
            }
        }
    }
}
