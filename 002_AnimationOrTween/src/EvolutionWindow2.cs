/*
 * Runs a unit class-change (evolution) screen as a state machine that Update polls every frame.
 * Init must run first to find and initialise the child windows. SetSelectUnitData, and usually
 * SetWeapon, must come before Open, and Open does nothing while no unit is set. SetState always
 * runs the exit work for the old state, then stores the new state, then runs its entry work.
 * Tapping one of the two candidate windows opens the detail windows and shows either a confirm
 * dialog or a reason message. Confirming spends the item and money, returns equipment, resets the
 * unit, sends a server request and, on success, plays the animation before closing; isFinish is
 * true once the state is back at NON.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvolutionWindow2 : MonoBehaviour {
    /// <summary>
    /// Each value can have entry work in StartState, exit work in FinishState and per-frame polling
    /// in Update; NON is the idle state that isFinish reports as finished.
    /// </summary>
    private enum State
    {
        NON,
        OPEN,
        WAIT,
        EVOLUTION_CONFIRM,
        EVOLUTION_CONNECT,
        EVOLUTION_CONNECT_ERROR,
        EVOLUTION_ANIMETION,
        EVOLUTION_MESSAGE,
        EVOLUTION_DETAIL_INFO,
        EVOLUTION_DETAIL_INFO_BACK,
        CLOSE
    }

    /// <summary>
    /// Enabled at once by FadeIn and disabled by FadeOut only after its tween ends, so it stays
    /// active while the nguiFade overlay is dimmed.
    /// </summary>
    public GameObject touchArea;
    public UI2DSprite nguiFade;

    /// <summary>
    /// Its text is refreshed after a connection that returns a non-OK result and after the
    /// animation, the two points where money or items may have changed.
    /// </summary>
    public UserStatusWindow2 userStatusWindow2;

    //-------------------------------
    // 下層ウィンドウ
    //-------------------------------
    //下層キャラ
    private ClassChangeCharacterWindow charWindow = null;

    //現在の転職情報ウィンドウ
    private ClassChangeJobWindow nowJobWindow = null;

    //転職情報ウィンドウ１
    private ClassChangeJobWindow nextJob1Window = null;

    //転職情報ウィンドウ２
    private ClassChangeJobWindow nextJob2Window = null;

    //転職情報
    private ClassChangeInfo changeInfo = null;

    //-------------------------------
    // 上層ウィンドウ
    //-------------------------------
    //転職情報詳細
    private ClassChangeJobWindow detailWindow = null;

    //上層キャラ
    private ClassChangeCharacterWindow charWindow_2 = null;

    //転職後情報
    private ClassInfoWindow classInfoWindow = null;

    //-------------------------------

    private int evolutionIndex = -1;

    /// <summary>
    /// Starts at NON so isFinish is true until Open is called.
    /// </summary>
    private State state = State.NON;
    /// <summary>
    /// Shared by the OPEN, EVOLUTION_DETAIL_INFO_BACK and CLOSE states; each of their entries
    /// replaces it with a new timer that Update polls.
    /// </summary>
    private WaitTimeObject waitTime = null;

    List<UnitObject> unitObjects = new List<UnitObject>();

    /// <summary>
    /// Created on entering EVOLUTION_CONNECT and polled in Update until it reports a result.
    /// </summary>
    private ConnectObject connectObject = null;

    /// <summary>
    /// Assigned from outside this code rather than found in Init, but Init still initialises it; it
    /// plays the evolution animation in EVOLUTION_ANIMETION.
    /// </summary>
    public EvolutionAnimeWindow animeWindow = null;

    /// <summary>
    /// Must be set before Open. Entering EVOLUTION_CONNECT changes this object in place, and
    /// leaving CLOSE sets it back to null.
    /// </summary>
    private UnitData selectUnitData = null;

    /// <summary>
    /// Built by a tap handler just before entering EVOLUTION_CONFIRM; Update reads the chosen
    /// button from it.
    /// </summary>
    private SelectWindow selectWindow = null;
    /// <summary>
    /// Set on entering EVOLUTION_CONFIRM and cleared the first time the dialog reports closed, so
    /// the upper windows are closed once rather than every frame.
    /// </summary>
    private bool selectWindowCloseFlag = false;

    /// <summary>
    /// Reused for the reason messages, the connection-error message and the debug message; only
    /// leaving EVOLUTION_DETAIL_INFO closes it and sets it to null here.
    /// </summary>
    private MessageWindow messageWindow = null;

    /// <summary>
    /// Rebuilt by SetData for the unit's current unitId; entry 0 feeds nextJob1Window and entry 1
    /// feeds nextJob2Window, and evolutionIndex picks one of them.
    /// </summary>
    private List<EvolutionMasterData.Data> evolUnitList = null;

    /// <summary>
    /// Two slots parallel to evolUnitList; a slot with no matching entry stays false.
    /// </summary>
    private bool[] availables = null;

    /// <summary>
    /// Filled by SetWeapon and read only when entering EVOLUTION_ANIMETION; the _1 pair goes with
    /// evolutionIndex 0 and the _2 pair with index 1.
    /// </summary>
    int oldClassWeaponType = -1;
    string oldClassWeaponSpriteId = null;
    int newClassWeaponType_1 = -1;
    string newClassWeaponSpriteId_1 = null;
    int newClassWeaponType_2 = -1;
    string newClassWeaponSpriteId_2 = null;

    /// <summary>
    /// Holds the buttons made on entering WAIT or EVOLUTION_DETAIL_INFO; leaving either state
    /// cancels them and clears the list.
    /// </summary>
    private List<CommonButton> buttonList = new List<CommonButton>();

    /// <summary>
    /// Exists only in debug builds whose post URL flag is not the release value; it is created on
    /// entering WAIT and cancelled on leaving WAIT.
    /// </summary>
    private CommonButton debugButton = null;

    //====================================================================
    public void Init() {
        //下層ウィンドウ
        charWindow = gameObject.transform.FindChild("ClassChangeCharacterWindow").gameObject.GetComponent<ClassChangeCharacterWindow>();
        // Each named child must exist under this object, because calling .gameObject on a null
        // FindChild result throws.
        nowJobWindow = gameObject.transform.FindChild("ChangePrevWindow").gameObject.GetComponent<ClassChangeJobWindow>();
        nextJob1Window = gameObject.transform.FindChild("ChangeNext1Window").gameObject.GetComponent<ClassChangeJobWindow>();
        nextJob2Window = gameObject.transform.FindChild("ChangeNext2Window").gameObject.GetComponent<ClassChangeJobWindow>();
        changeInfo = gameObject.transform.FindChild("ClassChangeInfo").gameObject.GetComponent<ClassChangeInfo>();

        //上層ウィンドウ
        detailWindow = gameObject.transform.FindChild("ClassChangeJobDetailWindow").gameObject.GetComponent<ClassChangeJobWindow>();
        charWindow_2 = gameObject.transform.FindChild("ClassChangeCharacterWindow_2").gameObject.GetComponent<ClassChangeCharacterWindow>();
        classInfoWindow = gameObject.transform.FindChild("ClassInfoWindow").gameObject.GetComponent<ClassInfoWindow>();

        // Every child window is initialised here before SetData or any Open call uses it.
        charWindow.Init();

        nowJobWindow.Init();
     
        nextJob1Window.Init();
        nextJob2Window.Init();

        changeInfo.Init();

        animeWindow.Init();

        detailWindow.Init();
        charWindow_2.Init();
        classInfoWindow.Init();

        // Releasing a tap on either candidate window calls a handler, but both handlers act only
        // in the WAIT state.
        MyEventListener.Get(nextJob1Window.GetWindowObj()).onUp = this.OnWindowEvolutionA;
        MyEventListener.Get(nextJob2Window.GetWindowObj()).onUp = this.OnWindowEvolutionB;

        state = State.NON;
    }

    //====================================================================
    void Update() {
		// OPEN lasts until the 0.4 second fade timer ends, and only then does WAIT create the back
		// button.
		if( state == State.OPEN ){
			if( waitTime.checkWaitTime() == true ){
		        SetState(State.WAIT);
			}
		}
		else if( state == State.WAIT ){
		}
        else if (state == State.EVOLUTION_CONFIRM)
        {
            // Button 0 is taken as the confirm choice; any other choice restores the lower
            // windows, clears evolutionIndex, fades out and returns to WAIT.
            if (selectWindow.checkFinish() == true && evolutionIndex >= 0)
            {
                if (selectWindow.getSelectButton() == 0)
                {
                    SetState(State.EVOLUTION_CONNECT);
                }
                else
                {
                    setActiveWindows(true);

                    evolutionIndex = -1;

                    FadeOut();
                    SetState(State.WAIT);
                }
            }
            
            // This check is separate from the choice check above, so the upper detail windows
            // close once when the dialog closes, whichever button was pressed.
            if (selectWindow.checkClose() == true && selectWindowCloseFlag == true)
            {
                selectWindowCloseFlag = false;

                detailWindow.Close();
                charWindow_2.Close();
                classInfoWindow.Close();
            }
        }
        else if (state == State.EVOLUTION_CONNECT)
        {
            if (connectObject.checkFinish() == true)
            {
                // A successful connection is split by the server's result state: OK goes on to the
                // animation, and any other state returns to WAIT.
                if (connectObject.getConnectResult() == (int)ConnectObject.Result.SUCCESS)
                {
                    if (connectObject.getResultState() == (int)ConnectObject.ResultState.OK)
                    {
                        // Saves the local changes made when EVOLUTION_CONNECT was entered: the
                        // used item, the payment, the returned equipment and the rebuilt unit.
                        UserLegionData.Get().Save(false);

                        SetState(State.EVOLUTION_ANIMETION);
                    }
                    else
                    {
                        // Calls Load here instead of Save, then restores the lower windows and
                        // refreshes the status text before returning to WAIT.
                        UserLegionData.Get().Load(false);

                        setActiveWindows(true);

                        userStatusWindow2.UpdateText();
                        
                        FadeOut();
                        SetState(State.WAIT);
                    }
                }
                else if (connectObject.getConnectResult() == (int)ConnectObject.Result.ERROR)
                {
                    // Only ERROR leaves the state; any other connection result keeps polling on
                    // the next frame.
                    SetState(State.EVOLUTION_CONNECT_ERROR);
                }
            }
        }
        else if (state == State.EVOLUTION_CONNECT_ERROR)
        {
            if (messageWindow.checkFinish() == true)
            {
                // After the error message is dismissed the whole scene is replaced by the title
                // scene.
                SceneTransition.LoadLevel("SceneTitle");
            }
        }
        else if (state == State.EVOLUTION_ANIMETION)
        {
            if (animeWindow.isFinish() == true)
            {
                // Switches the music back from the animation BGM. Leaving this state through
                // SetState also calls SetData, which refreshes the lower windows for the unit's
                // new class before CLOSE closes them.
                GlobalData.Get().soundManager.playBgm(SoundManager.BGM_TEMPLE, false);

                userStatusWindow2.UpdateText();

                FadeOut();

                SetState(State.CLOSE);
            }
        }
        else if (state == State.EVOLUTION_MESSAGE)
        {
            // Only the debug button leads here, when there is no candidate to animate.
            if (messageWindow.checkFinish() == true)
            {
                FadeOut();

                SetState(State.WAIT);
            }
        }
        else if (state == State.EVOLUTION_DETAIL_INFO)
        {

        }
        else if (state == State.EVOLUTION_DETAIL_INFO_BACK)
        {
            // Waits 0.3 seconds before returning to WAIT; leaving this state shows the lower
            // windows again.
            if (waitTime.checkWaitTime() == true)
            {
                SetState(State.WAIT);
            }
        }
        else if( state == State.CLOSE ){
            // After the 0.4 second close wait the state becomes NON, which makes isFinish true for
            // the caller.
            if( waitTime.checkWaitTime() == true ){
                SetState(State.NON);
            }
        }
    }
    
    //====================================================================
    void SetState(State nextState)
    {
        // FinishState must run before the field changes, because its exit work branches on the
        // state that is being left.
        FinishState(nextState);

        state = nextState;
        StartState();
    }

    //====================================================================
    void FinishState(State nextState){
        if( state == State.OPEN ){
        }
        else if( state == State.WAIT ){
            // Cancelling the buttons on exit means a back tap can no longer reach OnButtonBack
            // once WAIT is over.
            for (int i = 0; i < buttonList.Count; i++)
            {
                buttonList[i].Cancel(0, false);
            }
            buttonList.Clear();

            // Uses the same build and URL-flag test as its creation in StartState, and the null
            // check covers the case where no debug button was made.
            if (Debug.isDebugBuild == true && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE && debugButton != null)
            {
                //Debug用
                debugButton.Cancel(0, false);
                debugButton = null;
            }
        }
        else if (state == State.EVOLUTION_CONFIRM)
        {

        }
        else if (state == State.EVOLUTION_CONNECT)
        {
        }
        else if (state == State.EVOLUTION_CONNECT_ERROR)
        {
        }
        else if (state == State.EVOLUTION_ANIMETION)
        {
            // Clears the choice, and SetData reads the evolution list again from the unit's new
            // unitId and reopens the lower windows.
            evolutionIndex = -1;
            SetData();
        }
        else if (state == State.EVOLUTION_DETAIL_INFO)
        {
            // Closes everything the detail view opened: the upper windows, its back button and the
            // reason message.
            detailWindow.Close();
            charWindow_2.Close();
            classInfoWindow.Close();

            for (int i = 0; i < buttonList.Count; i++)
            {
                buttonList[i].Cancel(0, false);
            }
            buttonList.Clear();

            if (messageWindow != null)
            {
                messageWindow.close();
                messageWindow = null;
            }
        }
        else if (state == State.EVOLUTION_DETAIL_INFO_BACK)
        {
            // Shows the lower windows again, after the 0.3 second back wait has ended.
            setActiveWindows(true);
        }

        //==========
        else if( state == State.CLOSE ){
            // Dropping the unit means a later Open does nothing until SetSelectUnitData is called
            // again.
            selectUnitData = null;
        }
    }

    //====================================================================
    void StartState(){
        if( state == State.OPEN ){
            // Fills and opens the lower windows for the selected unit while the 0.4 second fade
            // wait starts.
            SetData();
            //フェードウェイト
            waitTime = WaitTimeObject.startTime(0.4f);
        }
        else if( state == State.WAIT ){
            CommonButton button;
            // The delay would stagger further buttons by 0.1 seconds each; the back button opens
            // at delay 0.
            float delay = 0.0f;

            // 戻るボタン
            button = CommonButton.CreateObject(gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
            MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonBack;
            button.Open(delay);
            buttonList.Add(button);
            delay += 0.1f;
           
            //Debug用
            if (Debug.isDebugBuild == true && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE)
            {
                // Placed at x 170 on the same row as the back button; it skips the confirm dialog
                // and the connection and goes straight to the animation.
                debugButton = CommonButton.CreateObject(gameObject, "デバッグ", 170, DefineData.BACK_BUTTON_POS_2.y, true);
                MyEventListener.Get(debugButton.buttonSp.gameObject).onUp = OnButtonEventDebugAnimetion;
                debugButton.Open(0);
            }
        }
        else if (state == State.EVOLUTION_CONFIRM)
        {
            // Hides the lower windows while the confirm dialog and the upper detail windows are on
            // screen, and arms the one-time close of the upper windows.
            selectWindowCloseFlag = true;
            setActiveWindows(false);
        }
        else if (state == State.EVOLUTION_CONNECT)
        {
            //アイテムを消費
            if (evolUnitList[evolutionIndex].itemType != (int)ItemMasterData.KIND.NON)
            {
                // Uses up one of the required item by taking the first storage entry with the same
                // type and id: a count of 1 or less removes the entry, and otherwise the count
                // drops by one, so 3 becomes 2. Nothing is used when the item type is NON.
                List<ItemData> itemList = UserLegionData.Get().getStorageItemList();
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (itemList[i].type == evolUnitList[evolutionIndex].itemType && itemList[i].id == evolUnitList[evolutionIndex].itemId)
                    {
                        if (itemList[i].number <= 1)
                        {
                            UserLegionData.Get().deleteStorageItem(i);
                        }
                        else
                        {
                            itemList[i].number--;
                        }
                        break;
                    }
                }
            }

            //お金を支払う処理
            UserLegionData.Get().payMoneyHand(evolUnitList[evolutionIndex].price);

            //装備武器を倉庫に戻す
            List<ItemData> weaponItemList = selectUnitData.equipItem;
            // Puts the equipped items back into storage with their counts. Empty NON slots are
            // skipped, weapons whose passFlag is false are skipped, and every other kind is added.
            // The equipItem list itself is not changed here.
            for (int i = 0; i < weaponItemList.Count; i++)
            {
                if (weaponItemList[i].type == (int)ItemMasterData.KIND.NON)
                {
                    continue;
                }
                else if (weaponItemList[i].type == (int)ItemMasterData.KIND.WEAPON)
                {
                    //使用武器じゃ無かった場合は返却しない処理
                    if (WeaponMasterData.Get(weaponItemList[i].id).passFlag == false)
                    {
                        continue;
                    }
                }

                UserLegionData.Get().addStorageItem(weaponItemList[i].type, weaponItemList[i].id, weaponItemList[i].number);
            }

            //職変更判定処理
            selectUnitData.level.Value = 1;
            // With level set to 1 just above and exp set to 0 here, the unit restarts from the
            // start before createUnitData rebuilds it as the evolved unit id.
            selectUnitData.exp.Value = 0;
            selectUnitData.createUnitData(evolUnitList[evolutionIndex].evolUnitId);

            // Sends the server the unit's data id, the before and after unit ids, the used item,
            // the price and the needed level, all taken from the chosen entry.
            Dictionary<string, object> paramMap = new Dictionary<string, object>();
            paramMap.Add("data_id", selectUnitData.dataId);
            paramMap.Add("before_unit_id", evolUnitList[evolutionIndex].unitId);
            paramMap.Add("after_unit_id", evolUnitList[evolutionIndex].evolUnitId);
            paramMap.Add("used_item_type", evolUnitList[evolutionIndex].itemType);
            paramMap.Add("used_item_id", evolUnitList[evolutionIndex].itemId);
            paramMap.Add("price", evolUnitList[evolutionIndex].price);
            paramMap.Add("need_level", evolUnitList[evolutionIndex].needLevel);
            // The send parameters are attached right after creation; Update then polls this object
            // until it finishes.
            connectObject = ConnectObject.createObject(gameObject, (int)ConnectObject.Mode.EVOLUTION, null, null, false);
            connectObject.dicSendParam = paramMap;
        }
        else if (state == State.EVOLUTION_CONNECT_ERROR)
        {
            // The player sees a communication-error message and then returns to the title scene.
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "通信エラーが発生したので\nタイトルへ戻ります", MessageWindow.getHeight(2), true);
        }
        else if (state == State.EVOLUTION_ANIMETION)
        {
            // The master data for the current and evolved units supplies the class ids, character
            // ids and name for the animation.
            UnitMasterData.Data beforeUnitData = UnitMasterData.Get(evolUnitList[evolutionIndex].unitId);
            UnitMasterData.Data afterUnitData = UnitMasterData.Get(evolUnitList[evolutionIndex].evolUnitId);

            // This BGM plays during the animation, and Update switches back to the temple BGM when
            // it finishes.
            GlobalData.Get().soundManager.playBgm(SoundManager.BGM_CEDRIC_THEATER, false);

            // Index 0 pairs the old weapon with the first new-class weapon; any other index uses
            // the second.
            if (evolutionIndex == 0)
            {
                animeWindow.SetWeapon(oldClassWeaponType, oldClassWeaponSpriteId, newClassWeaponType_1, newClassWeaponSpriteId_1);
            }
            else
            {
                animeWindow.SetWeapon(oldClassWeaponType, oldClassWeaponSpriteId, newClassWeaponType_2, newClassWeaponSpriteId_2);
            }
            animeWindow.SetStart(beforeUnitData.classId, afterUnitData.classId, beforeUnitData.charaId, afterUnitData.charaId, beforeUnitData.name, evolUnitList[evolutionIndex].evolUnitId);
        }
        else if (state == State.EVOLUTION_DETAIL_INFO)
        {
            // The detail view gets its own back button, which OnButtonBack turns into
            // EVOLUTION_DETAIL_INFO_BACK.
            CommonButton button;
            float delay = 0.0f;

            // 戻るボタン
            button = CommonButton.CreateObject(gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
            MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonBack;
            button.Open(delay);
            buttonList.Add(button);
            
            // Hides the lower windows so only the upper detail windows and the reason message are
            // visible.
            setActiveWindows(false);
        }
        else if (state == State.EVOLUTION_DETAIL_INFO_BACK)
        {
            // A short 0.3 second wait before WAIT, polled in Update.
            waitTime = WaitTimeObject.startTime(0.3f);
        }
        else if( state == State.CLOSE ){
            // Closes only the lower windows; the upper ones are closed when the confirm dialog or
            // detail state ends.
            charWindow.Close();

            nowJobWindow.Close();
            nextJob1Window.Close();
            nextJob2Window.Close();
            changeInfo.Close();

            //フェードウェイト
            waitTime = WaitTimeObject.startTime(0.4f);
        }


    }
    //====================================================================
    void SetData(){
        // Candidate classes for the unit's current unitId; both candidate windows and both
        // availability flags come from this list.
        evolUnitList = EvolutionMasterData.Instance.GetEvolutionUnitList(selectUnitData.unitId.Value);

        // A new two-slot array on each call, so flags from a previous unit or class are not kept.
        availables = new bool[2];
        for (int i = 0; i < evolUnitList.Count; i++)
        {
            EvolutionMasterData.Data data = evolUnitList[i];

            // The rule for whether this unit can take each candidate is checked once here, and the
            // tap handlers reuse the result.
            availables[i] = EvolutionMasterData.IsAvailableClassChange(data, selectUnitData);
        }

        charWindow.SetData(selectUnitData);

        string itemName = string.Empty;
        bool okItemFlg = false;
        string needMoney = string.Empty;
        bool okMoneyFlg = false;

        // The current-class window shows no availability and "-" placeholders with every ok flag
        // true, so none of its requirements appear unmet.
        nowJobWindow.SetEvolutionData(selectUnitData, selectUnitData.unitId.Value, false, "-",        true, "-", true, "-", true);

        if (evolUnitList.Count > 0)
        {
            // The required item's name comes from the item master or the weapon master, depending
            // on its kind; any other kind leaves the name empty.
            if (evolUnitList[0].itemType == (int)ItemMasterData.KIND.ITEM)
            {
                itemName = ItemMasterData.Get(evolUnitList[0].itemId).name;
            }
            else if (evolUnitList[0].itemType == (int)ItemMasterData.KIND.WEAPON)
            {
                itemName = WeaponMasterData.Get(evolUnitList[0].itemId).name;
            }

            // Each requirement gets an ok flag: the item must be in storage, the price must be no
            // more than money in hand (price 500 with 300 in hand gives false), and the unit's
            // level must be at least needLevel.
            okItemFlg = EvolutionMasterData.CheckHasItemStorage(evolUnitList[0].itemType, evolUnitList[0].itemId);
            needMoney = "" + evolUnitList[0].price;
            okMoneyFlg = (evolUnitList[0].price <= UserLegionData.Get().getMoneyHand());

            nextJob1Window.SetEvolutionData(selectUnitData, evolUnitList[0].evolUnitId, availables[0],
                evolUnitList[0].needLevel.ToString(), (selectUnitData.level.Value >= evolUnitList[0].needLevel), itemName, okItemFlg, needMoney, okMoneyFlg);
        }
        else
        {
            // With no candidate the window gets empty data with a null unit and id -1.
            nextJob1Window.SetEvolutionData(null, -1, false, "", false, "", false, "", false);
        }

        if (evolUnitList.Count > 1)
        {
            // Reset so the second candidate does not show the first candidate's item name when its
            // item kind matches neither case.
            itemName = string.Empty;
            if (evolUnitList[1].itemType == (int)ItemMasterData.KIND.ITEM)
            {
                itemName = ItemMasterData.Get(evolUnitList[1].itemId).name;
            }
            else if (evolUnitList[1].itemType == (int)ItemMasterData.KIND.WEAPON)
            {
                itemName = WeaponMasterData.Get(evolUnitList[1].itemId).name;
            }

            okItemFlg = EvolutionMasterData.CheckHasItemStorage(evolUnitList[1].itemType, evolUnitList[1].itemId);
            needMoney = "" + evolUnitList[1].price;
            okMoneyFlg = (evolUnitList[1].price <= UserLegionData.Get().getMoneyHand());

            nextJob2Window.SetEvolutionData(selectUnitData, evolUnitList[1].evolUnitId, availables[1], 
                evolUnitList[1].needLevel.ToString(), (selectUnitData.level.Value >= evolUnitList[1].needLevel), itemName, okItemFlg, needMoney, okMoneyFlg);
        }
        else
        {
            nextJob2Window.SetEvolutionData(null, -1, false, "", false, "", false, "", false);
        }

        // The info panel gets both availability flags; a missing candidate's flag stays false.
        changeInfo.SetData(availables[0], availables[1]);

        //Open用----------
        charWindow.Open();

        // Opening happens only after every window has its data.
        nowJobWindow.Open();
        nextJob1Window.Open();
        nextJob2Window.Open();
        changeInfo.Open();
    }

    //====================================================================
    private Color GetDiffCol( int diff ){
        // 0 gives white, a positive difference gives green and a negative one gives the red font
        // colour, so -3 shows red.
        Color ret;
        if( diff == 0 ){
            ret = Color.white;
        }
        else if( diff > 0 ){
            ret = Color.green;
        }
        else{
            ret = DefineData.FONT_RED;
        }
        return ret;
    }

    //====================================================================
    private void FadeIn() {
        // Input is blocked at once, then the overlay fades to 0.7 over 0.3 seconds.
        touchArea.SetActive(true);

        MyTween fadeTween = MyTween.Add(nguiFade.gameObject, 0.3f, 0);
        fadeTween.FadeUIWidget(0.7f);
    }

    //====================================================================
    private void FadeOut() {
        // The overlay fades to 0 over 0.3 seconds, and the touch blocker is turned off only when
        // the tween finishes.
        MyTween fadeTween = MyTween.Add(nguiFade.gameObject, 0.3f, 0);
        fadeTween.FadeUIWidget(0);
        fadeTween.OnFinish += () => {
            touchArea.SetActive(false);
        };
    }

    //====================================================================
    public void SetSelectUnitData(UnitData selectUnitData) {
        // Must come before Open; entering EVOLUTION_CONNECT later changes this same object in
        // place.
        this.selectUnitData = selectUnitData;
    }

    //====================================================================
    public void SetWeapon(int _oldClassWeaponType, string _oldClassWeaponSpriteId, int _newClassWeaponType_1, string _newClassWeaponSpriteId_1, int _newClassWeaponType_2, string _newClassWeaponSpriteId_2) {
        // These are only stored here; entering EVOLUTION_ANIMETION passes them to the animation
        // window.
        this.oldClassWeaponType = _oldClassWeaponType;
        this.oldClassWeaponSpriteId = _oldClassWeaponSpriteId;
        this.newClassWeaponType_1 = _newClassWeaponType_1;
        this.newClassWeaponSpriteId_1 = _newClassWeaponSpriteId_1;
        this.newClassWeaponType_2 = _newClassWeaponType_2;
        this.newClassWeaponSpriteId_2 = _newClassWeaponSpriteId_2;
    }

    //====================================================================
    public bool isFinish(){
        // True before the first Open and again once the CLOSE wait has ended.
        return (state == State.NON);
    }

    //====================================================================
    public void Open(){
		// Without a selected unit the call is ignored and the state stays where it was.
		if( selectUnitData != null ){
			SetState(State.OPEN);
		}
    }
    
    //====================================================================
    public void Close(){
        // Can be called in any state; the current state's exit work runs first.
        SetState(State.CLOSE);
    }

    //----------------------------------------------
    private void setActiveWindows(bool _active)
    {
        // Text is toggled before each window object is activated or deactivated; changeInfo has
        // only its object toggled.
        nowJobWindow.SetTextActive(_active);
        nextJob1Window.SetTextActive(_active);
        nextJob2Window.SetTextActive(_active);
        charWindow.SetTextActive(_active);

        nowJobWindow.gameObject.SetActive(_active);
        nextJob1Window.gameObject.SetActive(_active);
        nextJob2Window.gameObject.SetActive(_active);
        charWindow.gameObject.SetActive(_active);

        changeInfo.gameObject.SetActive(_active);
    }

    //====================================================================
    private void OnButtonBack(GameObject go)
    {
        // The cancel sound is skipped when no sound manager exists, but the state change below
        // still happens.
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0, 0, 1, 0);
        }

        // In WAIT the back button closes the screen; in the detail view it starts the short return
        // to WAIT; in any other state only the sound plays.
        if (state == State.WAIT)
        {
            Close();
        }
        else if(state == State.EVOLUTION_DETAIL_INFO)
        {
            SetState(State.EVOLUTION_DETAIL_INFO_BACK);
        }
    }

    //====================================================================
    private void OnWindowEvolutionA(GameObject _go)
    {
        if (state == State.WAIT)
        {
            // The detail window copies the first candidate's data and flags back out of
            // nextJob1Window instead of reading the master data again.
            detailWindow.SetEvolutionData(nextJob1Window.getUnitData(), nextJob1Window.getUnitId(), availables[0],
                nextJob1Window.getNeedLevel(), nextJob1Window.getOkLevelFlg(), nextJob1Window.getItemName(), nextJob1Window.getOkItemFlg(), nextJob1Window.getNeedMoney(), nextJob1Window.getOkMoneyFlg());

            detailWindow.Open();

            UnitMasterData.Data unitData = UnitMasterData.Get(nextJob1Window.getUnitId());
            // The level label shows the drop to level 1; a level 25 unit shows "Lv 25 ⇒ Lv 1".
            charWindow_2.SetData(unitData.charaId, unitData.name, "Lv "+selectUnitData.level.Value+" ⇒ Lv 1", "");
            charWindow_2.Open();

            // The class description uses '@' as its line break, so each '@' becomes a newline.
            classInfoWindow.setData(unitData.info.Replace('@', '\n'));
            classInfoWindow.Open();

            //選択しているユニットだけ進化可能もしくは、よりレベルが高い
            if (availables[0] == true)
            {
                // Setting the index first lets the dialog text and the later connection and
                // animation all use the same entry; the dialog sits at y -310.
                evolutionIndex = 0;
                UnitMasterData.Data nextUnitData = UnitMasterData.Get(evolUnitList[evolutionIndex].evolUnitId);
                selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnitData.name + "に進化しますか？\n※レベルは１になります", SelectWindow.getHeight(2), true);
                selectWindow.setY(-310);

                SetState(State.EVOLUTION_CONFIRM);
            }
            else
            {
                // Only one reason is shown, checked in this order: level, then item, and otherwise
                // money. DisableOnTap keeps the message open until leaving EVOLUTION_DETAIL_INFO
                // closes it.
                if (nextJob1Window.getOkLevelFlg() == false)
                {
                    messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "進化するための\nレベルが足りません", MessageWindow.getHeight(1), false);
                    messageWindow.DisableOnTap();
                    messageWindow.setY(-280);
                }
                else if(nextJob1Window.getOkItemFlg() == false)
                {
                    messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "進化するための\nアイテムがありません", MessageWindow.getHeight(1), false);
                    messageWindow.DisableOnTap();
                    messageWindow.setY(-280);
                }
                else
                {
                    messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "転職するための\n銀貨が足りません", MessageWindow.getHeight(1), false);
                    messageWindow.DisableOnTap();
                    messageWindow.setY(-280);
                }

                SetState(State.EVOLUTION_DETAIL_INFO);

            }
        }
    }
    
    //====================================================================
    private void OnWindowEvolutionB(GameObject _go)
    {
        // Acts only in WAIT and only when a second candidate exists; otherwise it works like the
        // first handler with index 1 and nextJob2Window.
        if (state == State.WAIT && evolUnitList.Count > 1)
        {
            detailWindow.SetEvolutionData(nextJob2Window.getUnitData(), nextJob2Window.getUnitId(), availables[1],
                nextJob2Window.getNeedLevel(), nextJob2Window.getOkLevelFlg(), nextJob2Window.getItemName(), nextJob2Window.getOkItemFlg(), nextJob2Window.getNeedMoney(), nextJob2Window.getOkMoneyFlg());

            detailWindow.Open();

            UnitMasterData.Data unitData = UnitMasterData.Get(nextJob2Window.getUnitId());
            charWindow_2.SetData(unitData.charaId, unitData.name, "Lv " + selectUnitData.level.Value + " ⇒ Lv 1", "");
            charWindow_2.Open();

            classInfoWindow.setData(unitData.info.Replace('@', '\n'));
            classInfoWindow.Open();

            //選択しているユニットだけ進化可能もしくは、よりレベルが高い
            if (availables[1] == true)
            {
                // Index 1 selects the second entry for the dialog text, the connection and the
                // animation weapon pair.
                evolutionIndex = 1;
                UnitMasterData.Data nextUnitData = UnitMasterData.Get(evolUnitList[evolutionIndex].evolUnitId);
                selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnitData.name + "に進化しますか？\n※レベルは１になります", SelectWindow.getHeight(2), true);
                selectWindow.setY(-310);

                SetState(State.EVOLUTION_CONFIRM);
            }
            else
            {
                // Uses the same reason order as the first handler: level, then item, and otherwise
                // money.
                if (nextJob2Window.getOkLevelFlg() == false)
                {
                    messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "進化するための\nレベルが足りません", MessageWindow.getHeight(1), false);
                    messageWindow.DisableOnTap();
                    messageWindow.setY(-280);
                }
                else if (nextJob2Window.getOkItemFlg() == false)
                {
                    messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "進化するための\nアイテムがありません", MessageWindow.getHeight(1), false);
                    messageWindow.DisableOnTap();
                    messageWindow.setY(-280);
                }
                else
                {
                    messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "転職するための\n銀貨が足りません", MessageWindow.getHeight(1), false);
                    messageWindow.DisableOnTap();
                    messageWindow.setY(-280);
                }

                SetState(State.EVOLUTION_DETAIL_INFO);

            }
        }
    }

    //====================================================================
    private void OnButtonEvolutionA(GameObject _go)
    {
    }
    
    //====================================================================
    private void OnButtonEvolutionB(GameObject _go)
    {
    }

    //====================================================================
    private void OnButtonEventDebugAnimetion(GameObject go)
    {
        // The overlay fades in first so the animation or the message appears over a dimmed screen.
        FadeIn();

        if (evolUnitList.Count > 0)
        {
            // Goes straight to the animation of the first candidate with no connection and no
            // cost; leaving the animation state clears this index again.
            evolutionIndex = 0;
            SetState(State.EVOLUTION_ANIMETION);
        }
        else
        {
            // With no candidate a message is shown instead, and EVOLUTION_MESSAGE fades out and
            // returns to WAIT once it is dismissed.
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "進化できません", 180, true);
            SetState(State.EVOLUTION_MESSAGE);
        }
    }
}
