/*
 * Plays a scripted scene on a small tile map: search units walk out, pause while a searching
 * message shows and walk back, then each gained item is announced after a chest opens, and the
 * first gained unit walks in and is shown in a detail window. Callers fill the unit and item lists
 * with the set methods, call open(), and poll checkFinish() until the machine returns to
 * STATE_NON. Update advances an integer state machine each frame by polling one of three things: a
 * WaitTimeObject timer, the tracked targetUnit reaching UnitObject.STATE_WAIT, or a window's
 * finish check. setState runs each state's one-time entry work. Holding the touch area scales
 * effectSpeed, which shortens waits started afterward and speeds up unit walking.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterGachaMapEffect : MonoBehaviour {
    /// <summary>
    /// Map layout id handed to MapData.readData in createMap; MAP_IMAGE_ID is the chip image set
    /// loaded through MapChipData alongside it.
    /// </summary>
    public const string MAP_ID = "map_001-1";
    public const string MAP_IMAGE_ID = "map_1";

    /// <summary>
    /// States of the machine driven by Update and setState. Several of these values are also used
    /// as plain integers elsewhere, for example as map row indexes, so changing a value also moves
    /// those positions.
    /// </summary>
    const int STATE_NON = 0;
    const int STATE_OPEN = 1;
    const int STATE_OPEN_2 = 2;
    const int STATE_WAIT = 3;
    const int STATE_UNIT_INIT = 4;
    const int STATE_UNIT_IN = 5;
    const int STATE_UNIT_SEARCH_START = 6;
    const int STATE_UNIT_SEARCH_GO = 7;
    const int STATE_UNIT_SEARCH_WAIT = 8;
    const int STATE_UNIT_SEARCH_BACK = 9;
    const int STATE_UNIT_SEARCH_FINISH = 10;
    const int STATE_UNIT_SEARCH_BACK_SIDE = 11;
    const int STATE_UNIT_GET_IN = 12;
    const int STATE_UNIT_GET_MESSAGE = 13;
    const int STATE_UNIT_GET_INFO = 14;
    const int STATE_UNIT_GET_INFO_DETAIL = 15;
    const int STATE_UNIT_GET_ITEM_CHEST_ON = 16;
    const int STATE_UNIT_GET_ITEM_CHEST_OPEN_SE = 17;
    const int STATE_UNIT_GET_ITEM_CHEST_OPEN = 18;
    const int STATE_UNIT_GET_ITEM_CHECK = 19;
    const int STATE_UNIT_GET_ITEM_MESSAGE = 20;
    const int STATE_UNIT_GET_ITEM_DETAIL = 21;
    const int STATE_CLOSE = 22;
    const int STATE_DELAY = 23;
	const int STATE_BIG_NEWS = 24;

    /// <summary>
    /// Current state; starting at 0 (STATE_NON) makes checkFinish report true before open() is ever
    /// called.
    /// </summary>
    int state = 0;
    /// <summary>
    /// State that STATE_DELAY moves to once its timer runs out; written only by setDelayState.
    /// </summary>
    int delayNextState = STATE_NON;

    /// <summary>
    /// Chip grid indexed map[x][y], x-major, built by createMap and emptied by deleteMap on return
    /// to STATE_NON.
    /// </summary>
    List<List<MapChipObject>> map = null;

    public GameObject mapParent = null;
    public FadeObject fade;

    public SearchStart searchStart = null;
    WaitTimeObject waitTime = null;
    MessageWindow messageWindow = null;
    public GameObject touchArea = null;
    MapObject chestObject = null;

    ItemGetWindow itemGetWindow = null;

    /// <summary>
    /// Playback scale: 1 normally, 0.3 while the touch area is held. Waits are multiplied by it and
    /// walk speeds divided by it at the moment they are started.
    /// </summary>
    float effectSpeed = 1f;

    List<UnitObject> searchUnit = null;
    List<UnitObject> getUnit = null;
    List<ItemData> getItem = null;
    /// <summary>
    /// Position in getItem of the next item to announce; reset to 0 by open() and advanced when an
    /// item window finishes.
    /// </summary>
    int getItemIndex = 0;
    /// <summary>
    /// Rarity used for the chest wait, the rare particle and the item window; it stays 1 unless
    /// master data says otherwise, and values of 3 or more count as rare.
    /// </summary>
    int getItemRarity = 0;

    UnitObject targetChest = null;
    /// <summary>
    /// The unit whose arrival at UnitObject.STATE_WAIT gates the walking states; usually the last
    /// unit given a path, so one check stands for the whole group.
    /// </summary>
    UnitObject targetUnit = null;

    UiUnitInfoWindow uiUnitInfoWindow = null;
    public UiUnitDetailInfoWindow uiUnitDetailInfoWindow = null;

    CharaObject charaObject = null;

    public UserStatusWindow2 userStatusWindow2 = null;
    UiUnitCommandButton backButton = null;

    /// <summary>
    /// Base walk speed value; setEffectSpeed divides it by effectSpeed, so 75 becomes (int)(75 /
    /// 0.3) = 250 while the touch area is held.
    /// </summary>
    int unitDefaultWaklSpeed = 75;
	List<BigNewsMasterData.Data> bigNewsList = null;

    WeaponDetailWindow weaponDetailWindow = null;
    ItemDetailWindow itemDetailWindow = null;

    /// <summary>
    /// True while effectSpeed is 0.7 or less, that is, while the touch area is held; the
    /// search-start states use it to cut the searchStart animation short.
    /// </summary>
    bool skipFlag = false;

	[SerializeField]
	private ParticleSystem	itemRareParticle	= null;	//レアアイテムフラグのパーティクル


    void Start()
    {
        // Shifts the map root so chip (0, 0) lands at (-480, 840); createMap lays chips out from
        // there rightward and downward.
        Util.set_xy(mapParent, -480, 840);

        // The character shown when a unit joins; it is prepared here, then scaled from zero and
        // framed in by STATE_UNIT_GET_MESSAGE.
        charaObject = transform.FindChild("advChara").GetComponent<CharaObject>();
        charaObject.Init();

        // Pressing speeds the scene up and releasing restores it, both through setEffectSpeed.
        MyEventListener.Get(touchArea).onClick = onTouchAreaDown;
        MyEventListener.Get(touchArea).onUp = onTouchAreaUp;

		// Fetched once at start; SetWebWindow clears it after showing every entry, so the news
		// pages appear at most once per component.
		bigNewsList = BigNewsMasterData.Get.GetOpenBigNewsList();
    }

    /// <summary>
    /// Polls the exit condition of the current state each frame and calls setState or
    /// setDelayState; one-time entry work lives in setState, so each branch here only waits.
    /// </summary>
    void Update()
    {
        if (state == STATE_OPEN)
        {
            // STATE_OPEN lasts exactly one frame; the map is built on entering STATE_OPEN_2.
            setState(STATE_OPEN_2);
        }
        else if (state == STATE_OPEN_2)
        {
            if (waitTime.checkWaitTime() == true)
            {
                setState(STATE_UNIT_INIT);
            }
        }
        else if (state == STATE_WAIT)
        {
            if (waitTime.checkWaitTime() == true)
            {
                setState(STATE_CLOSE);
            }
        }
        else if (state == STATE_UNIT_INIT)
        {
            if (waitTime.checkWaitTime() == true)
            {
                setState(STATE_UNIT_IN);
            }
        }
        else if (state == STATE_UNIT_IN)
        {
            // Moves on only once the tracked unit has finished its path; the short hop through
            // STATE_DELAY lets the group stand still before the next walk.
            if(targetUnit != null && targetUnit.state == UnitObject.STATE_WAIT)
            {
                setDelayState(STATE_UNIT_SEARCH_GO, 0.5f);
            }
        }
        else if (state == STATE_UNIT_SEARCH_START)
        {
            // Advances when searchStart deactivates itself, or at once while the touch area is
            // held, after skipping its animation.
            if(searchStart.gameObject.activeSelf == false)
            {
                setState(STATE_UNIT_SEARCH_GO);
            }
            else if(skipFlag == true)
            {
                searchStart.skip();
                setState(STATE_UNIT_SEARCH_GO);
            }
        }
        else if (state == STATE_UNIT_SEARCH_GO)
        {
            if(targetUnit != null && targetUnit.state == UnitObject.STATE_WAIT)
            {
                // Each index with a case in moveSearchUnitGoAfter sets facing and reassigns
                // targetUnit, so with three units it ends on searchUnit[2].
                for(int i = 0; i < searchUnit.Count; i++)
                {
                    if(moveSearchUnitGoAfter(targetUnit, i) == true)
                    {
                        targetUnit = searchUnit[i];
                    }
                }
                setState(STATE_UNIT_SEARCH_WAIT);
            }
        }
        else if (state == STATE_UNIT_SEARCH_WAIT)
        {
            if (waitTime.checkWaitTime() == true)
            {
                // Closes the searching message that STATE_UNIT_SEARCH_WAIT opened on entry.
                messageWindow.close();
                setState(STATE_UNIT_SEARCH_BACK);
            }
        }
        else if (state == STATE_UNIT_SEARCH_BACK)
        {
            // targetUnit is the chest created on entering STATE_UNIT_SEARCH_BACK, so this waits
            // for the chest to finish its walk, not for the units.
            if(targetUnit != null && targetUnit.state == UnitObject.STATE_WAIT)
            {
                // Items take precedence: the unit join path is reached afterward from
                // STATE_UNIT_GET_ITEM_CHECK once every item is shown. With neither, the scene
                // closes.
                if(getItem != null && 0 < getItem.Count)
                {
                    setDelayState(STATE_UNIT_GET_ITEM_CHEST_ON, 0.3f);
                }
                else if(getUnit != null && 0 < getUnit.Count)
                {
                    setDelayState(STATE_UNIT_SEARCH_BACK_SIDE, 0.3f);
                }
                else 
                {
                    setState(STATE_CLOSE);
                }
            }
        }
        else if (state == STATE_UNIT_SEARCH_FINISH)
        {
            if(searchStart.gameObject.activeSelf == false)
            {
                setState(STATE_UNIT_SEARCH_BACK_SIDE);
            }
            else if(skipFlag == true)
            {
                searchStart.skip();
                setState(STATE_UNIT_SEARCH_BACK_SIDE);
            }
        }
        else if (state == STATE_UNIT_SEARCH_BACK_SIDE)
        {
            if(targetUnit != null && targetUnit.state == UnitObject.STATE_WAIT)
            {
                // Sets final facing for each search unit before the gained unit walks in.
                for(int i = 0; i < searchUnit.Count; i++)
                {
                    if(moveSearchUnitSideAfter(searchUnit[i], i) == true)
                    {
                        targetUnit = searchUnit[i];
                    }
                }
                setState(STATE_UNIT_GET_IN);
            }
        }
        else if (state == STATE_UNIT_GET_IN)
        {
            if(targetUnit != null && targetUnit.state == UnitObject.STATE_WAIT)
            {
                setDelayState(STATE_UNIT_GET_MESSAGE, 0.3f);
            }
        }
        else if (state == STATE_UNIT_GET_MESSAGE)
        {
            // The join message is a window the player dismisses; when it finishes, the detail
            // window opens directly, without passing through STATE_UNIT_GET_INFO.
            if (messageWindow.checkFinish() == true)
            {
                setState(STATE_UNIT_GET_INFO_DETAIL);
            }
        }
        else if (state == STATE_UNIT_GET_INFO)
        {
        }
        else if (state == STATE_UNIT_GET_INFO_DETAIL)
        {
            // Leaving STATE_UNIT_GET_INFO_DETAIL fades out in setState's exit step, before
            // STATE_CLOSE starts its own fade in.
            if (uiUnitDetailInfoWindow.checkFinish() == true)
            {
                setState(STATE_CLOSE);
            }
        }
        else if (state == STATE_UNIT_GET_ITEM_CHEST_ON)
        {
            // The three chest states are a fixed timed sequence (appear, sound, open) with waits
            // of 0.5 and 0.1 seconds, then 0.5 or 0.9, none scaled by effectSpeed.
            if (waitTime.checkWaitTime())
            {
                setState(STATE_UNIT_GET_ITEM_CHEST_OPEN_SE);
            }
        }
        else if (state == STATE_UNIT_GET_ITEM_CHEST_OPEN_SE)
        {
            if (waitTime.checkWaitTime())
            {
                setState(STATE_UNIT_GET_ITEM_CHEST_OPEN);
            }
        }
        else if (state == STATE_UNIT_GET_ITEM_CHEST_OPEN)
        {
            if (waitTime.checkWaitTime())
            {
                setState(STATE_UNIT_GET_ITEM_CHECK);
            }
        }
        else if (state == STATE_UNIT_GET_ITEM_CHECK)
        {
            // Loop head for items: each pass through STATE_UNIT_GET_ITEM_MESSAGE increments
            // getItemIndex and comes back here. Example: two items give MESSAGE, CHECK, MESSAGE,
            // CHECK, then the unit or close branch. The chest sequence runs only once, before the
            // first item.
            if(getItemIndex < getItem.Count)
            {
                setState(STATE_UNIT_GET_ITEM_MESSAGE);
            }
            else if(getUnit != null && 0 < getUnit.Count)
            {
                if(GlobalData.Get().soundManager != null)
                {
                    GlobalData.Get().soundManager.playSe(SoundManager.SE_EXCLAMATION_MARK);
                }
                // After the last item a gained unit is still pending: the sound and map effect
                // play, then the search units step aside one second later.
                MapEffectObject.CreateObject(gameObject, 2, 0, -80, -1, 2f);
                setDelayState(STATE_UNIT_SEARCH_BACK_SIDE, 1f);
            }
            else
            {
                setState(STATE_CLOSE);
            }
        }
        else if (state == STATE_UNIT_GET_ITEM_MESSAGE)
        {
			//レアアイテム取得フラグがtrueになったらパーティクルを切る
			if(itemGetWindow.checkDetail()
			&& itemRareParticle != null
			&& itemRareParticle.gameObject.activeSelf)
			{
				itemRareParticle.gameObject.SetActive(false);
			}
            if(itemGetWindow.checkFinish())
            {
                // The window is destroyed and the field nulled before moving on, so each item gets
                // a fresh ItemGetWindow on the next entry.
                itemGetWindow.DestroyObj();
                itemGetWindow = null;
                getItemIndex++;
                // News pages are inserted only when the hunt count parameter is 1 or less and
                // entries remain; the page chain then returns to STATE_UNIT_GET_ITEM_CHECK itself
                // once every page is closed.
                if(GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT) <= 1 && bigNewsList.Count > 0)
                {
                    OpenWebWindow();
                }
                else
                {
                    setState(STATE_UNIT_GET_ITEM_CHECK);
                }
            }
        }
        else if (state == STATE_UNIT_GET_ITEM_DETAIL)
        {
        }
        else if (state == STATE_CLOSE)
        {
            // Waits out the fade in begun on entering STATE_CLOSE (0.5-second fade, 0.6-second
            // timer) before restoring the BGM and tearing everything down.
            if (waitTime.checkWaitTime() == true)
            {
                
                GlobalData.Get().soundManager.playBgm(SoundManager.BGM_FOREST_SEARCH);
                setState(STATE_NON);
            }
        }
        else if (state == STATE_DELAY)
        {
            // Generic timed hop used by setDelayState; the caller already started waitTime, since
            // STATE_DELAY has no entry step of its own.
            if (waitTime.checkWaitTime() == true)
            {
                setState(delayNextState);
            }
        }
	}

    /// <summary>
    /// Runs exit work for the state being left, then stores the new state and runs its entry work.
    /// Callbacks from windows, buttons and web views also change state through here, so timers and
    /// objects exist before Update polls them.
    /// </summary>
    void setState(int _state)
    {

        // Exit step: leaving the info state closes its window, and leaving the detail state fades
        // the overlay out; no other state has exit work.
        if (state == STATE_UNIT_GET_INFO)
        {
            if (uiUnitInfoWindow != null)
            {
                uiUnitInfoWindow.close();
                uiUnitInfoWindow = null;
            }
        }
        else if (state == STATE_UNIT_GET_INFO_DETAIL)
        {
            fade.fadeOut();
        }

        state = _state;
        if (state == STATE_NON)
        {
            // Returning to idle frees everything created for the run (map chips, units, the item
            // list and both chest objects), so the component can be filled and opened again.
            deleteMap();
            if (searchUnit != null)
            {
                for (int i = 0; i < searchUnit.Count; i++)
                {
                    searchUnit[i].destroy();
                }
                searchUnit.Clear();
            }
            if (getUnit != null)
            {
                for (int i = 0; i < getUnit.Count; i++)
                {
                    getUnit[i].destroy();
                }
                getUnit.Clear();
            }
            if(getItem != null)
            {
                getItem.Clear();
            }
            if(chestObject != null)
            {
                chestObject.delete();
                chestObject = null;
            }
            if(targetChest != null)
            {
                targetChest.destroy();
                targetChest = null;
            }

            // Clears the overlay that STATE_CLOSE faded in.
            fade.fadeOut();
        }
        else if (state == STATE_OPEN)
        {
            GlobalData.Get().soundManager.playBgm(SoundManager.BGM_FOREST_SEARCH_2);
            // Resets per-run values so a speed-up or item position left from a previous run does
            // not carry over.
            effectSpeed = 1f;
            skipFlag = false;
            getItemIndex = 0;
            touchArea.SetActive(true);
        }
        else if (state == STATE_OPEN_2)
        {
            fade.fadeOut();
            createMap();

            // Waits started now use the current effectSpeed: 0.5 seconds normally, or 0.15 if the
            // touch area is already held.
            waitTime = WaitTimeObject.startTime(0.5f * effectSpeed);
        }
        else if (state == STATE_WAIT)
        {
            waitTime = WaitTimeObject.startTime(3 * effectSpeed);
        }
        else if (state == STATE_UNIT_INIT)
        {
            // Places search units at their start chips; only indexes 0 to 2 have positions, and
            // any further units are not placed.
            for(int i = 0; i < searchUnit.Count; i++)
            {
                moveSearchUnitInit(searchUnit[i], i);
            }

            // Gained units are placed at chip (6, 3) before walking in; only index 0 has a case.
            if (getUnit != null)
            {
                for (int i = 0; i < getUnit.Count; i++)
                {
                    moveGetUnitInit(getUnit[i], i);
                }
            }

            waitTime = WaitTimeObject.startTime(0.3f * effectSpeed);
        }
        else if (state == STATE_UNIT_IN)
        {
            // targetUnit ends as the last unit given a path, whose arrival Update waits for.
            targetUnit = null;
            for(int i = 0; i < searchUnit.Count; i++)
            {
                if(moveSearchUnitStart(searchUnit[i], i) == true)
                {
                    targetUnit = searchUnit[i];
                    targetUnit.setState(UnitObject.STATE_WALK);
                }
            }
        }
        else if (state == STATE_UNIT_SEARCH_START)
        {
            // searchStart is activated with 0 here and with 1 in STATE_UNIT_SEARCH_FINISH, and
            // Update waits for it to deactivate again.
            searchStart.setActive(0);
        }
        else if (state == STATE_UNIT_SEARCH_GO)
        {
            targetUnit = null;
            for(int i = 0; i < searchUnit.Count; i++)
            {
                if(moveSearchUnitGo(searchUnit[i], i) == true)
                {
                    targetUnit = searchUnit[i];
                    targetUnit.setState(UnitObject.STATE_WALK);
                }
            }
        }
        else if (state == STATE_UNIT_SEARCH_WAIT)
        {
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "探索中…", 100);
            // Search pause of 2 seconds normally, or 0.6 while the touch area is held.
            waitTime = WaitTimeObject.startTime(2 * effectSpeed);
        }
        else if (state == STATE_UNIT_SEARCH_BACK)
        {
            targetUnit = null;
            for(int i = 0; i < searchUnit.Count; i++)
            {
                if(moveSearchUnitBack(searchUnit[i], i) == true)
                {
                    targetUnit = searchUnit[i];
                    targetUnit.setState(UnitObject.STATE_WALK);
                }
            }

            // The chest is a temporary UnitObject that walks from chip (6, 3) to map[6][14], 14
            // being the value of STATE_UNIT_GET_INFO; it is destroyed when the item chest appears
            // or on return to idle.
            UnitData unitData = new UnitData();
            unitData.classId.Value = 3004; // 宝箱
            targetChest = UnitObject.CreateObject(mapParent, unitData, 0, 0);
            targetChest.setNowMapChip(map[6][3]);
            // Drawn 40 units above its chip.
            targetChest.setXY(map[6][3].x, map[6][3].y + 40);
            targetChest.addNextMapChip(map[6][STATE_UNIT_GET_INFO]);
            // Matches the units' current speed, so a held touch area speeds up the chest as well.
            targetChest.setMoveSpeed_2((int)((unitDefaultWaklSpeed) / effectSpeed));
            targetChest.setHpGaugeDraw(false);
            targetChest.setShadowDraw(false);
            targetChest.setState(UnitObject.STATE_WALK);

            // Update now waits for the chest, not the units, before choosing the item or unit
            // path.
            targetUnit = targetChest;
        }
        else if (state == STATE_UNIT_SEARCH_FINISH)
        {
            searchStart.setActive(1);
        }
        else if (state == STATE_UNIT_SEARCH_BACK_SIDE)
        {
            for(int i = 0; i < searchUnit.Count; i++)
            {
                if(moveSearchUnitSide(searchUnit[i], i) == true)
                {
                    targetUnit = searchUnit[i];
                    targetUnit.setState(UnitObject.STATE_WALK);
                }
            }
        }
        else if (state == STATE_UNIT_GET_IN)
        {
            // Only index 0 has an entry path, walking from (6, 3) to map[6][13]; it becomes the
            // unit the join message and detail window show.
            for (int i = 0; i < getUnit.Count; i++)
            {
                if(moveGetUnitEntry(getUnit[i], i) == true)
                {
                    targetUnit = getUnit[i];
                    targetUnit.setState(UnitObject.STATE_WALK);
                }
            }
        }
        else if (state == STATE_UNIT_GET_MESSAGE)
        {
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_PARTY, true);
            }
            
            // Names the unit in targetUnit, which STATE_UNIT_GET_IN set to the gained unit; the
            // close callback frames the character out.
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, targetUnit.getParamName() + "\nが仲間になった", 220, true);
            messageWindow.setY(-115);
            messageWindow.setSoundMuteFlag(true);
            messageWindow.onClose = onFinishCloseGetMonsterMessage;

            charaObject.setCharaSprite(targetUnit.getParamCharaId());
            charaObject.GetComponent<GachaAdvChara>().setCharaSprite(targetUnit.getParamCharaId());

            charaObject.gameObject.SetActive(true);
            // Scale starts at zero so frameIn can grow the character into view at this position.
            Util.set_scale(charaObject.gameObject, 0, 0);
            Util.set_xy(charaObject.gameObject, 0, -38);
            charaObject.GetComponent<GachaAdvChara>().frameIn();
        }
        else if (state == STATE_UNIT_GET_INFO)
        {
            if (backButton != null)
            {
                backButton.gameObject.SetActive(true);
            }
            else
            {
                // Created once and reused; later entries only reactivate it. Its release handler
                // acts only in STATE_UNIT_GET_INFO.
                backButton = UiUnitCommandButton.CreateObject(gameObject, STATE_UNIT_SEARCH_BACK_SIDE, 60, 300);
                MyEventListener.Get(backButton.gameObject).onUp = onBackButton;
                Util.set_z(backButton.gameObject, -95);
                backButton.open();
            }

            userStatusWindow2.SetViewActive(true);

            if (uiUnitInfoWindow == null)
            {
                // Created only if none is open; onUnitDetail moves on to the detail state, whose
                // entry closes it.
                uiUnitInfoWindow = UiUnitInfoWindow.CreateObject(gameObject, targetUnit, true, false, true);
                uiUnitInfoWindow.setY(-340);
                Util.set_z(uiUnitInfoWindow.gameObject, -95);
                uiUnitInfoWindow.onUnitDetail += onUnitDetail;
            }
        }
        else if (state == STATE_UNIT_GET_INFO_DETAIL)
        {
            if (backButton != null)
            {
                backButton.gameObject.SetActive(false);
            }

            userStatusWindow2.SetViewActive(false);

            if (uiUnitInfoWindow != null)
            {
                uiUnitInfoWindow.close();
                uiUnitInfoWindow = null;
            }
            // The detail window is a scene object referenced by the field rather than created
            // here; Update polls its checkFinish.
            uiUnitDetailInfoWindow.setUnitObject(targetUnit, true);
            uiUnitDetailInfoWindow.open();

            // Dims the screen to alpha 0.7 over 0.2 seconds behind the detail window; STATE_CLOSE
            // overwrites these values again.
            fade.time = 0.2f;
            fade.alpha_in = 0.7f;
            fade.fadeIn();
        }
        else if(state == STATE_UNIT_GET_ITEM_CHEST_ON)
        {
            // The walking chest is replaced by a map object chest at chip (0, 3), drawn 15 units
            // lower.
            if(targetChest != null)
            {
                targetChest.destroy();
                targetChest = null;
            }
            ItemData setItemData = getItem[getItemIndex];
            // Type 1 reads weapon master data and type 2 reads item master data; other types keep
            // rarity 1. It is read once per run, from the item at index 0, and reused for later
            // items.
            getItemRarity = 1;
            if(setItemData.type == 1)
            {
                getItemRarity = WeaponMasterData.Get(setItemData.id).rare;
            }
            else if(setItemData.type == 2)
            {
                getItemRarity = ItemMasterData.Get(setItemData.id).rare;
            }

            chestObject = MapObject.CreateObject(gameObject, STATE_UNIT_GET_ITEM_MESSAGE, map[0][3].x, map[0][3].y - 15, "MAP_UNIT", -1, 4000, map);

            waitTime = WaitTimeObject.startTime(0.5f);
        }
        else if(state == STATE_UNIT_GET_ITEM_CHEST_OPEN_SE)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_TREASURE_CHEST_OPEN);

            waitTime = WaitTimeObject.startTime(0.1f);
        }
        else if(state == STATE_UNIT_GET_ITEM_CHEST_OPEN)
        {
            chestObject.openChest(false);

			// Rare items (rarity 3 or more) hold the open chest for 0.9 seconds instead of 0.5
			// before the message.
			waitTime = WaitTimeObject.startTime(getItemRarity >= 3 ? 0.9f : 0.5f);
        }
        else if(state == STATE_UNIT_GET_ITEM_MESSAGE)
        {
			//レアなアイテムならパーティクルを開始する
			if(itemRareParticle != null && getItemRarity >= 3)
			{
				itemRareParticle.gameObject.SetActive(true);
			}

            if(GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_PARTY, true);
            }
            // The name lookup follows the same type rule as the rarity; a type other than 1 or 2
            // gets no master-data name.
            ItemData setItemData = getItem[getItemIndex];
            string getName = string.Empty;
            if(setItemData.type == 1)
            {
                getName = WeaponMasterData.Get(setItemData.id).name;
            }
            else if(setItemData.type == 2)
            {
                getName = ItemMasterData.Get(setItemData.id).name;
            }
            itemGetWindow = ItemGetWindow.CreateObject(setItemData.type, setItemData.id, getName + "を手に入れた\n※倉庫へ送ります");
            itemGetWindow.setSoundMuteFlag(true);
			// Tells the window whether the item counts as rare, by the same 3-or-more rule as the
			// particle.
			itemGetWindow.OpenChest(getItemRarity >= 3);
        }

        else if(state == STATE_UNIT_GET_ITEM_DETAIL)
        {
            // Advances getItemIndex itself, before the detail window's finish callback returns to
            // STATE_UNIT_GET_ITEM_CHECK.
            ItemData setItemData = getItem[getItemIndex];
            getItemIndex++;

            if (setItemData.type == 1)
            {
                weaponDetailWindow = WeaponDetailWindow.CreateObject(true);
                weaponDetailWindow.SetData(setItemData.id);
                weaponDetailWindow.ChangeIconView();
                weaponDetailWindow.SetStart();
                weaponDetailWindow.onFinish += () => {
                    setState(STATE_UNIT_GET_ITEM_CHECK);
                };
            }
            else if (setItemData.type == 2)
            {
                itemDetailWindow = ItemDetailWindow.CreateObject(true, false);
                itemDetailWindow.SetData(setItemData.id);
                itemDetailWindow.ChangeIconView();
                itemDetailWindow.SetStart();
                itemDetailWindow.onFinish += () =>
                {
                    setState(STATE_UNIT_GET_ITEM_CHECK);
                };
            }
        }
        else if(state == STATE_CLOSE)
        {
            // Re-shows the status window, which STATE_UNIT_GET_INFO_DETAIL hides, and disables the
            // touch area so speed cannot change during teardown.
            userStatusWindow2.SetViewActive(true);

            touchArea.SetActive(false);
            fade.time = 0.5f;
            fade.alpha_in = 1f;
            fade.fadeIn();
            // The timer is 0.1 seconds longer than the 0.5-second fade to alpha 1, so teardown
            // starts once the screen is covered.
            waitTime = WaitTimeObject.startTime(0.6f);
        }
    }

    /// <summary>
    /// Starts the timer before switching to STATE_DELAY; the delay is not scaled by effectSpeed.
    /// Example: setDelayState(STATE_UNIT_SEARCH_GO, 0.5f) waits 0.5 seconds, then Update calls
    /// setState(STATE_UNIT_SEARCH_GO).
    /// </summary>
    void setDelayState(int _nextState, float _waitTime)
    {
        delayNextState = _nextState;
        waitTime = WaitTimeObject.startTime(_waitTime);
        setState(STATE_DELAY);
    }

    /// <summary>
    /// Entry point: fill the unit and item lists first, since STATE_UNIT_INIT reads searchUnit
    /// without a null check.
    /// </summary>
    public void open()
    {
        setState(STATE_OPEN);
    }

    /// <summary>
    /// True while idle, both before open() and after teardown.
    /// </summary>
    public bool checkFinish()
    {
        if (state == STATE_NON)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void createMap()
    {
        map = new List<List<MapChipObject>>();

        MapData mapData = MapData.Get();
        mapData.readData(MAP_ID);
        MapChipData.Instance.readData(MAP_IMAGE_ID, 0);
        MapChipData mapChipData = MapChipData.Instance;

        map = new List<List<MapChipObject>>();
        // Builds one column list per x holding one chip per y, so chips are addressed map[x][y]
        // and placed at (x * size, -y * size).
        for (int x = 0; x < mapData.mapChipNumber_w; x++)
        {
            List<MapChipObject> insertMap = new List<MapChipObject>();
            for (int y = 0; y < mapData.mapChipNumber_h; y++)
            {
                float mapX = (float)x * (DefineData.MAP_CHIP_IMAGE_SIZE);
                float mapY = -(float)y * (DefineData.MAP_CHIP_IMAGE_SIZE);

                MapChipObject target = MapChipObject.CreateObject(mapParent, mapX, mapY, x, y);
                target.setActiveCollider(false);
                insertMap.Add(target);
            }
            map.Add(insertMap);
        }
        // Sprites are placed only inside a border, x from 2 to w-3 and y from 3 to h-7;
        // getMapChipPos takes (layer, y, x), and a negative result means no chip.
        for (int layer = 0; layer < mapData.layerNumber; layer++)
        {
            for (int x = 2; x < mapData.mapChipNumber_w - 2; x++)
            {
                for (int y = 3; y < mapData.mapChipNumber_h - 6; y++)
                {
                    if (0 <= mapData.getMapChipPos(layer, y, x))
                    {
                        float mapChipX = map[x][y].x;
                        float mapChipY = map[x][y].y;

                        // A chip takes a sprite only while checkDrawMapChip reports false; each
                        // sprite's z is -layer.
                        if (map[x][y].checkDrawMapChip() == false)
                        {
                            int mapChipId = mapData.getMapChipPos(layer, y, x);

                            MapChipSprite target = MapChipSprite.CreateObject(mapParent, mapChipX, mapChipY, -layer, mapChipId);

                            // Chips that the image data marks as not drawn are still created and
                            // attached, but deactivated.
                            if (mapChipData.checkDrawMapChip(mapChipId) == false)
                            {
                                target.gameObject.SetActive(false);
                            }

                            map[x][y].setMapChipSprite(target);
                        }
                    }
                }
            }
        }
    }

    void deleteMap()
    {
        // Deletes each chip object and clears the lists; createMap builds map on entering
        // STATE_OPEN_2, before any path reaches STATE_NON.
        for (int x = 0; x < map.Count; x++)
        {
            for (int y = 0; y < map[x].Count; y++)
            {
                map[x][y].delete();
            }
            map[x].Clear();
        }
        map.Clear();
    }


    /// <summary>
    /// Builds unit data from an id and adds it as a search unit; list order decides the start chip
    /// and path, and only the first three have any.
    /// </summary>
    public void setSearchUnitId(int _unitId)
    {
        UnitData inputData = new UnitData();
        inputData.createUnitData(_unitId);
        setSearchUnitData(inputData);
    }
    public void setSearchUnitData(UnitData _unitData)
    {
        if (searchUnit == null)
        {
            searchUnit = new List<UnitObject>();
        }

        // Units are created under mapParent with the HP gauge hidden and the base speed; their map
        // position is set later in STATE_UNIT_INIT.
        UnitObject target = UnitObject.CreateObjectSimple(mapParent, _unitData);
        target.setHpGaugeDraw(false);
        target.setMoveSpeed_2(unitDefaultWaklSpeed);
        searchUnit.Add(target);
    }

    public void setGetUnitId(int _unitId)
    {
        UnitData inputData = new UnitData();
        inputData.createUnitData(_unitId);
        setGetUnitData(inputData);
    }
    /// <summary>
    /// Gained units are created up front, but only index 0 is placed and walked.
    /// </summary>
    public void setGetUnitData(UnitData _unitData)
    {
        if (getUnit == null)
        {
            getUnit = new List<UnitObject>();
        }

        UnitObject target = UnitObject.CreateObjectSimple(mapParent, _unitData);
        target.setHpGaugeDraw(false);
        target.setMoveSpeed_2(unitDefaultWaklSpeed);
        getUnit.Add(target);
    }

    /// <summary>
    /// Items are shown in the order they are added.
    /// </summary>
    public void setGetItemData(ItemData _itemData)
    {
        if(getItem == null)
        {
            getItem = new List<ItemData>();
        }
        getItem.Add(_itemData);
    }

    /// <summary>
    /// Ignored outside STATE_UNIT_GET_INFO, so a release in any other state does not close the
    /// scene.
    /// </summary>
    void onBackButton(GameObject _go)
    {
        if (state == STATE_UNIT_GET_INFO)
        {
            if (backButton != null)
            {
                backButton.cancel();
            }
            setState(STATE_CLOSE);
        }
    }

    /// <summary>
    /// Holding speeds everything up; setEffectSpeed also turns skipFlag on.
    /// </summary>
    void onTouchAreaDown(GameObject _go)
    {
        setEffectSpeed(0.3f);
    }
    void onTouchAreaUp(GameObject _go)
    {
        setEffectSpeed(1f);

        // Releasing during a search-start state closes searchStart, which Update notices once it
        // deactivates.
        if(state == STATE_UNIT_SEARCH_START)
        {
            searchStart.close();
        }
        else if(state == STATE_UNIT_SEARCH_FINISH)
        {
            searchStart.close();
        }
    }

    /// <summary>
    /// Sets both the draw position and the unit's current chip, so later addNextMapChip paths start
    /// from this chip.
    /// </summary>
    void setUnitPosition(UnitObject _target, int _posX, int _posY)
    {
        _target.setXY(map[_posX][_posY].x, map[_posX][_posY].y);
        _target.setNowMapChip(map[_posX][_posY]);
    }

    void onUnitDetail()
    {
        setState(STATE_UNIT_GET_INFO_DETAIL);
    }

    /// <summary>
    /// Start chips by index: (6, 19), (7, 20), (5, 20).
    /// </summary>
    void moveSearchUnitInit(UnitObject _targetUnit, int _id)
    {
        if(_id == 0)
        {
            setUnitPosition(_targetUnit, 6, 19);
        }
        else if(_id == 1)
        {
            setUnitPosition(_targetUnit, 7, 20);
        }
        else if(_id == 2)
        {
            setUnitPosition(_targetUnit, 5, 20);
        }
    }

    /// <summary>
    /// First leg: index 0 goes to map[6][13], index 1 to map[7][14] and index 2 to map[5][14],
    /// using the values of STATE_UNIT_GET_MESSAGE and STATE_UNIT_GET_INFO as rows. Returns true
    /// when the index has a path.
    /// </summary>
    bool moveSearchUnitStart(UnitObject _targetUnit, int _id)
    {
        bool result = false;
        if(_id == 0)
        {
            _targetUnit.addNextMapChip(map[6][STATE_UNIT_GET_MESSAGE]);
            result = true;
        }
        else if(_id == 1)
        {
            _targetUnit.addNextMapChip(map[7][STATE_UNIT_GET_INFO]);
            result = true;
        }
        else if(_id == 2)
        {
            _targetUnit.addNextMapChip(map[5][STATE_UNIT_GET_INFO]);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Walk to the search spot near row 3; index 2 takes three chips, via (6, 13) and (6, 3) to (5,
    /// 3), and as the last index it is the one Update waits on.
    /// </summary>
    bool moveSearchUnitGo(UnitObject _targetUnit, int _id)
    {
        bool result = false;
        if(_id == 0)
        {
            _targetUnit.addNextMapChip(map[6][3]);
            result = true;
        }
        else if(_id == 1)
        {
            _targetUnit.addNextMapChip(map[7][2]);
            result = true;
        }
        else if(_id == 2)
        {
            _targetUnit.addNextMapChip(map[6][STATE_UNIT_GET_MESSAGE]);
            _targetUnit.addNextMapChip(map[6][3]);
            _targetUnit.addNextMapChip(map[5][3]);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Every index faces left; returns true for indexes 0 to 2.
    /// </summary>
    bool moveSearchUnitGoAfter(UnitObject _targetUnit, int _id)
    {
        bool result = false;
        if(_id == 0)
        {
            _targetUnit.setDirectionLeft();
            result = true;
        }
        else if(_id == 1)
        {
            _targetUnit.setDirectionLeft();
            result = true;
        }
        else if(_id == 2)
        {
            _targetUnit.setDirectionLeft();
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Return leg: indexes 0 and 1 each take one chip, map[6][13] and map[7][12]; index 2 goes via
    /// (5, 9), (6, 9) and (6, 12) to (5, 12).
    /// </summary>
    bool moveSearchUnitBack(UnitObject _targetUnit, int _id)
    {
        bool result = false;
        if(_id == 0)
        {
            _targetUnit.addNextMapChip(map[6][STATE_UNIT_GET_MESSAGE]);
            result = true;
        }
        else if(_id == 1)
        {
            _targetUnit.addNextMapChip(map[7][STATE_UNIT_GET_IN]);
            result = true;
        }
        else if(_id == 2)
        {
            _targetUnit.addNextMapChip(map[5][9]);
            _targetUnit.addNextMapChip(map[6][9]);
            _targetUnit.addNextMapChip(map[6][STATE_UNIT_GET_IN]);
            _targetUnit.addNextMapChip(map[5][STATE_UNIT_GET_IN]);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Step-aside chips are map[4][13], map[7][12] and map[5][12] for indexes 0 to 2, leaving (6,
    /// 13) free for the gained unit's walk.
    /// </summary>
    bool moveSearchUnitSide(UnitObject _targetUnit, int _id)
    {
        bool result = false;
        if(_id == 0)
        {
            _targetUnit.addNextMapChip(map[4][STATE_UNIT_GET_MESSAGE]);
            result = true;
        }
        else if(_id == 1)
        {
            _targetUnit.addNextMapChip(map[7][STATE_UNIT_GET_IN]);
            result = true;
        }
        else if(_id == 2)
        {
            _targetUnit.addNextMapChip(map[5][STATE_UNIT_GET_IN]);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Final facing: indexes 0 and 2 face right, and index 1 faces left.
    /// </summary>
    bool moveSearchUnitSideAfter(UnitObject _targetUnit, int _id)
    {
        bool result = false;
        if(_id == 0)
        {
            _targetUnit.setDirectionRight();
            result = true;
        }
        else if(_id == 1)
        {
            _targetUnit.setDirectionLeft();
            result = true;
        }
        else if(_id == 2)
        {
            _targetUnit.setDirectionRight();
            result = true;
        }
        return result;
    }

    void moveGetUnitInit(UnitObject _targetUnit, int _id)
    {
        if(_id == 0)
        {
            setUnitPosition(_targetUnit, 6, 3);
        }
    }

    bool moveGetUnitEntry(UnitObject _targetUnit, int _id)
    {
        bool result = false;
        if(_id == 0)
        {
            _targetUnit.addNextMapChip(map[6][STATE_UNIT_GET_MESSAGE]);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Applies a new playback scale to every live walker, including the chest while it exists;
    /// running timers keep the duration they started with.
    /// </summary>
    void setEffectSpeed(float _speed)
    {
        effectSpeed = _speed;
        for (int i = 0; i < searchUnit.Count; i++)
        {
            searchUnit[i].setMoveSpeed_2((int)((unitDefaultWaklSpeed) / effectSpeed));
        }

        if (getUnit != null)
        {
            for (int i = 0; i < getUnit.Count; i++)
            {
                getUnit[i].setMoveSpeed_2((int)((unitDefaultWaklSpeed) / effectSpeed));
            }
        }

        if (targetChest != null)
        {
            targetChest.setMoveSpeed_2((int)((unitDefaultWaklSpeed) / effectSpeed));
        }

        // The 0.7 threshold splits the two speeds in use: 1 clears skipFlag and 0.3 sets it.
        if (0.7f < effectSpeed)
        {
            skipFlag = false;
        }
        else
        {
            skipFlag = true;
        }
    }

	/// <summary>
	/// Close callback of the join message; frames out the character framed in by
	/// STATE_UNIT_GET_MESSAGE.
	/// </summary>
	void onFinishCloseGetMonsterMessage()
	{
		charaObject.GetComponent<GachaAdvChara>().frameOut();
	}

	/// <summary>
	/// Shows the news pages: sets the global web-view flag, plays a chime, parks the machine in
	/// STATE_BIG_NEWS, which Update does not poll, and starts the page chain at index 0.
	/// </summary>
	private void OpenWebWindow()
	{
		GlobalData.Get().monsterWevViewFlg = true;
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_CHIME, true);
		}
                
            setState(STATE_BIG_NEWS);
            SetWebWindow(0);    
    }

    /// <summary>
    /// Opens page index and, when it finishes, saves its read flag and recurses with index + 1.
    /// Example: two entries open pages 0 and 1, then index 2 clears the list and resumes at
    /// STATE_UNIT_GET_ITEM_CHECK.
    /// </summary>
    private void SetWebWindow(int index)
    {
        if (index >= bigNewsList.Count)
        {
            bigNewsList.Clear();
            setState(STATE_UNIT_GET_ITEM_CHECK);
        }
        else
        {
            // The page address is the web base from DefineData, followed by WebView/ and the
            // entry's viewUrl, shown in an 800 by 560 window.
            WebViewWindow webView = WebViewWindow.CreateObject($"{DefineData.GetPostUrlWeb()}WebView/" + bigNewsList[index].viewUrl, 800, 560, true);
            webView.onFinish += () =>
            {
                BigNewsMasterData.Get.SaveReadFlg(bigNewsList[index].id);
                index++;
                SetWebWindow(index);
            };
            webView.Open();
        }
    }
}
