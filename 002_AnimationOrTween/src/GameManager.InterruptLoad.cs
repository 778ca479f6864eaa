/*
 * Rebuilds a suspended stage from one JSON string stored in PlayerPrefs, then hands control back
 * to the state machine. The restored values go into GameManager fields, GlobalData and
 * UserLegionData. Scalars are read by key. Each list is read as a count key followed by keys that
 * end in the element index. Order matters: stageDataInit runs before stageData or the map is read,
 * reborn data before units, and units before every unit-index lookup and before map objects. Map
 * objects come before home links and examine targets. A battle is restored only when
 * interruptTypeFlag is 1, and the last step picks the next state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public partial class GameManager : MonoBehaviour {

    /// <summary>
    /// None of these are created here, so they must already exist: the map layer panels, the UI
    /// windows, battleManager, and the lists appended to without a null check
    /// (mapChipAddHistoryDataList, the three winConditionItem lists, unitList, eventMapChipList,
    /// mapObjectList). Everything is read from one parsed object, so each key below must match the
    /// key used when the data was saved.
    /// </summary>
    private void loadInterruptData() {
        // The whole suspended stage is stored as a single JSON string under this key and parsed
        // once; every later read takes its keys from id_obj.
        string gm_data = PlayerPrefs.GetString("StageInterruptData");
        JSONObject id_obj = new JSONObject(gm_data);
        // Set to true on every restore rather than read from the save, before any other state is
        // restored.
        this.sortieOverFlag = true;

        // The nested object is passed on unparsed. Each unit, icon, trap, item log and the battle
        // data are handled the same way further down.
        DataVersionUpdateMasterData.Get.setInterruptData(id_obj.GetField("dataVersionUpdateMasterData"));

        // Quest selection and clear flags are written to the GlobalData singleton before
        // stageDataInit is called below, so they are already in place when it runs.
        GlobalData.Get().gameModeType = Util.getIntJsonData(id_obj, "gameModeType");
        GlobalData.Get().selectQuestTypeId = Util.getIntJsonData(id_obj, "selectQuestTypeId");
        GlobalData.Get().selectChapterId = Util.getIntJsonData(id_obj, "selectChapterId");
        GlobalData.Get().selectStageId = Util.getIntJsonData(id_obj, "selectStageId");
        GlobalData.Get().chapter_clear_flag = Util.getIntJsonData(id_obj, "chapter_clear_flag");
        GlobalData.Get().section_clear_flag = Util.getIntJsonData(id_obj, "section_clear_flag");
        GlobalData.Get().quest_select_chapter_clear_flag = Util.getIntJsonData(id_obj, "quest_select_chapter_clear_flag");
        GlobalData.Get().quest_select_section_clear_flag = Util.getIntJsonData(id_obj, "quest_select_section_clear_flag");
        // stageClearFlag and vsLevelCap belong to this GameManager, unlike the GlobalData values
        // around them.
        this.stageClearFlag = Util.getBoolJsonData(id_obj, "stageClearFlag");
        GlobalData.Get().rankingStageType = Util.getIntJsonData(id_obj, "rankingStageType");
        this.vsLevelCap = Util.getIntJsonData(id_obj, "vsLevelCap");

        // Called after the selection ids are set and before anything below reads this.stageData or
        // indexes this.map. Both the triggerEventList lookup and every map chip lookup further
        // down depend on coming after this call.
        this.stageDataInit();

        // The move rectangle is written to GlobalData before the filter is initialised and before
        // setMapChipAreaOutSprite is called, so those calls run with the restored bounds.
        GlobalData.Get().mapMovePossible_x = Util.getIntJsonData(id_obj, "mapMovePossible_x");
        GlobalData.Get().mapMovePossible_y = Util.getIntJsonData(id_obj, "mapMovePossible_y");
        GlobalData.Get().mapMovePossible_w = Util.getIntJsonData(id_obj, "mapMovePossible_w");
        GlobalData.Get().mapMovePossible_h = Util.getIntJsonData(id_obj, "mapMovePossible_h");
        this.mapFilterObject.Init(Util.getIntJsonData(id_obj, "mapFilterObject"));
        this.setMapChipAreaOutSprite();

        // Restarts the saved field BGM by its id, with false passed as the second argument.
        GlobalData.Get().soundManager.playBgmField(Util.getIntJsonData(id_obj, "bgmFieldId"), false);

        UserLegionData.Get().stageTokenId = Util.getStringJsonData(id_obj, "stageTokenId", String.Empty);

        // Both action values are written through their Value properties on the existing objects
        // instead of replacing them; money goes through setMoneyHand.
        UserLegionData.Get().oneActionRecoveryTime.Value = Util.getIntJsonData(id_obj, "oneActionRecoveryTime");
        UserLegionData.Get().oneActionAct.Value = Util.getIntJsonData(id_obj, "oneActionAct");
        UserLegionData.Get().setMoneyHand(Util.getIntJsonData(id_obj, "money"));

        // -1 is the fallback, so a save without this key calls checkUnitDataIdIndex instead of
        // assigning. For example, a stored 12 sets unitDataIdIndex to 12, while -1 or any other
        // negative value falls to the check.
        int unitDataIdIndex = Util.getIntJsonData(id_obj, "unitDataIdIndex", -1);
        if (unitDataIdIndex < 0) {
            UserLegionData.Get().checkUnitDataIdIndex();
        } else {
            UserLegionData.Get().unitDataIdIndex = unitDataIdIndex;
        }

        UserLegionData.Get().version_save_data = Util.getIntJsonData(id_obj, "version_save_data");

        // Created only when missing, because the next line writes through .Value and would throw a
        // NullReferenceException on a null counter.
        if (this.apRecoveryItemCounter == null) {
            this.apRecoveryItemCounter = new EntangledInt();
        }
        this.apRecoveryItemCounter.Value = Util.getIntJsonData(id_obj, "apRecoveryItemCounter");

        // The hit point uses -1 as its fallback, while lotAmount on the next line uses the
        // two-argument form.
        this.uiPersuasionWindow.lotAmountHitPoint = Util.getIntJsonData(id_obj, "persuasionLotAmountHitPoint", -1);
        this.uiPersuasionWindow.lotAmount = Util.getIntJsonData(id_obj, "persuasionLotAmount");
        
        // Vector3 is a struct, so localPosition is copied, x and y are replaced from cameraX and
        // cameraY, and the copy is assigned back. Assigning to a field of transform.localPosition
        // directly does not compile. z keeps its current value.
        Vector3 tmpObjectPos = this.panelMap.transform.localPosition;
        tmpObjectPos.x = Util.getFloatJsonData(id_obj, "cameraX");
        tmpObjectPos.y = Util.getFloatJsonData(id_obj, "cameraY");
        this.panelMap.transform.localPosition = tmpObjectPos;

        // The continue-stage counter, its first stage id and the two battle BGM skip flags are
        // plain scalars that depend on no other restored data.
        this.continueStageCounter = Util.getIntJsonData(id_obj, "continueSC");
        continueStageFirstStageId = Util.getStringJsonData(id_obj, "continueSFSId", String.Empty);
        this.battleBgmSkipFlag = Util.getBoolJsonData(id_obj, "battleBgmSF");
        this.battleBgmSkipOrder = Util.getBoolJsonData(id_obj, "battleBgmSO");

        // turn is only stored here; it is shown later by setTurnNumber, after the battle window
        // opens.
        this.turn = Util.getIntJsonData(id_obj, "turn");
        this.activeIndex = Util.getIntJsonData(id_obj, "activeIndex");
        this.searchAiDamage = Util.getIntJsonData(id_obj, "searchAiD");
        this.battleHealFlag = Util.getBoolJsonData(id_obj, "battleHealFlag");
        this.itemResultType = Util.getIntJsonData(id_obj, "itemResultType");
        this.itemResultValue = Util.getIntJsonData(id_obj, "itemResultValue");

        this.mapEventTokenIndex = Util.getIntJsonData(id_obj, "mapETI");

        // Most lists below follow this layout: a count key, then one key per element with the
        // index appended, so a count of 2 reads finishAdvId_0 and finishAdvId_1. With a count of 0
        // or less the block is skipped, so an existing list keeps its contents. Otherwise the list
        // is created if null or cleared, then refilled in saved order.
        int tmpAdvIdListCounter = Util.getIntJsonData(id_obj, "finishAdvIdListCounter");
        if (0 < tmpAdvIdListCounter) {
            if (this.finishAdvIdList == null) {
                this.finishAdvIdList = new List<int>();
            } else {
                this.finishAdvIdList.Clear();
            }
            for (int i = 0; i < tmpAdvIdListCounter; i++) {
                this.finishAdvIdList.Add(Util.getIntJsonData(id_obj, "finishAdvId_" + i));
            }
        }
        this.mapEventWaitState = Util.getIntJsonData(id_obj, "mapEWS");
        this.mapEventWaitTurnNumber = Util.getIntJsonData(id_obj, "mapEWTN");
        this.mapEventWaitAdvId = Util.getIntJsonData(id_obj, "mapEWAId");
        this.mapEventWaitTriggerEventId = Util.getIntJsonData(id_obj, "mapEWTEId");
        this.mapEventFinishState = Util.getIntJsonData(id_obj, "mapEFS");

        this.cameraSavePositionX = Util.getIntJsonData(id_obj, "cameraSPX");
        this.cameraSavePositionY = Util.getIntJsonData(id_obj, "cameraSPY");

        this.sortieNumberMax = Util.getIntJsonData(id_obj, "sortieNM");

        this.payActTemp = Util.getIntJsonData(id_obj, "payActTemp");
        this.payActPost = Util.getIntJsonData(id_obj, "payActPost");
        this.usedCoinCounter = Util.getIntJsonData(id_obj, "usedCoinCounter");
        this.payActConnectCounter = Util.getIntJsonData(id_obj, "payActCC");

        this.itemDropAmountHitPoint = Util.getIntJsonData(id_obj, "itemDropAHP");
        this.itemDropAmount = Util.getIntJsonData(id_obj, "itemDropA");

        // Each tutorial entry is three ints under tutorialId_i, tutorialSt_i and tutorialOt_i. A
        // fresh TutorialReservData is built per index, so no element is shared between entries.
        int tutorial_counter = Util.getIntJsonData(id_obj, "tutorialListCounter");
        if (0 < tutorial_counter) {
            if (this.tutorialList == null) {
                this.tutorialList = new List<GameManager.TutorialReservData>();
            } else {
                this.tutorialList.Clear();
            }
            GameManager.TutorialReservData tmpTutorialReservData;
            for (int i = 0; i < tutorial_counter; i++) {
                tmpTutorialReservData = new GameManager.TutorialReservData();
                tmpTutorialReservData.tutorialId = Util.getIntJsonData(id_obj, "tutorialId_" + i);
                tmpTutorialReservData.tutorialState = Util.getIntJsonData(id_obj, "tutorialSt_" + i);
                tmpTutorialReservData.other = Util.getIntJsonData(id_obj, "tutorialOt_" + i);
                this.tutorialList.Add(tmpTutorialReservData);
            }
        }

        // Written whether or not any tutorial entries were restored above.
        this.tutorialButtonState = Util.getIntJsonData(id_obj, "tutorialButtonState");
        this.tutorialButtonId = Util.getIntJsonData(id_obj, "tutorialButtonId");

        this.unitGroupSetFlag = Util.getIntJsonData(id_obj, "unitGroupSetFlag");
        this.unitDeadTriggerEventId = Util.getIntJsonData(id_obj, "unitDeadTriggerEventId");
        this.battleTriggerEventId = Util.getIntJsonData(id_obj, "battleTriggerEventId");
        this.unitHpParcentTriggerEventId = Util.getIntJsonData(id_obj, "unitHpParcentTriggerEventId");
        this.unitHpParcentTriggerEventUnitId = Util.getIntJsonData(id_obj, "unitHpParcentTriggerEventUnitId");
        this.unitHpParcentTriggerEventHpParcent = Util.getIntJsonData(id_obj, "unitHpParcentTriggerEventHpParcent");

        // Here the count key is the list's own name, and the list is replaced by a new one rather
        // than cleared. With a count of 0 the previous list is left untouched. The same local is
        // reused for the battle and open-chest lists below.
        int deadTriggerEventListCounter = Util.getIntJsonData(id_obj, "deadTriggerEventList");
        if (0 < deadTriggerEventListCounter) {
            this.deadTriggerEventList = new List<GameManager.triggerUnitEventData>();
            for (int i = 0; i < deadTriggerEventListCounter; i++) {
                GameManager.triggerUnitEventData tmpTriggerEventData;
                tmpTriggerEventData = new GameManager.triggerUnitEventData();
                tmpTriggerEventData.unitId = Util.getIntJsonData(id_obj, "deadTriggerEventListUId_" + i);
                tmpTriggerEventData.eventId = Util.getIntJsonData(id_obj, "deadTriggerEventListEId_" + i);
                this.deadTriggerEventList.Add(tmpTriggerEventData);
            }
        }

        // Battle trigger entries also carry a mapId under the MId_ key, which the dead-unit
        // entries above do not read.
        deadTriggerEventListCounter = Util.getIntJsonData(id_obj, "battleTriggerEventList");
        if (0 < deadTriggerEventListCounter) {
            this.battleTriggerEventList = new List<GameManager.triggerUnitEventData>();
            for (int i = 0; i < deadTriggerEventListCounter; i++) {
                GameManager.triggerUnitEventData tmpTriggerEventData;
                tmpTriggerEventData = new GameManager.triggerUnitEventData();
                tmpTriggerEventData.unitId = Util.getIntJsonData(id_obj, "battleTriggerEventListUId_" + i);
                tmpTriggerEventData.eventId = Util.getIntJsonData(id_obj, "battleTriggerEventListEId_" + i);
                tmpTriggerEventData.mapId = Util.getIntJsonData(id_obj, "battleTriggerEventListMId_" + i);
                this.battleTriggerEventList.Add(tmpTriggerEventData);
            }
        }

        // Same three-field layout as the battle list, under the openChestTriggerEventList prefix.
        deadTriggerEventListCounter = Util.getIntJsonData(id_obj, "openChestTriggerEventList");
        if (0 < deadTriggerEventListCounter) {
            this.openChestTriggerEventList = new List<GameManager.triggerUnitEventData>();
            for (int i = 0; i < deadTriggerEventListCounter; i++) {
                GameManager.triggerUnitEventData tmpTriggerEventData;
                tmpTriggerEventData = new GameManager.triggerUnitEventData();
                tmpTriggerEventData.unitId = Util.getIntJsonData(id_obj, "openChestTriggerEventListUId_" + i);
                tmpTriggerEventData.eventId = Util.getIntJsonData(id_obj, "openChestTriggerEventListEId_" + i);
                tmpTriggerEventData.mapId = Util.getIntJsonData(id_obj, "openChestTriggerEventListMId_" + i);
                this.openChestTriggerEventList.Add(tmpTriggerEventData);
            }
        }

        // Each entry maps a saved trigger id to stageData.mapEventData at the saved index, so
        // stageDataInit must already have run and the index must fall inside that collection.
        // Dictionary.Add throws ArgumentException if two entries share a key. For example,
        // triggerEventListId_0 = 40 with triggerEventListIndex_0 = 3 stores mapEventData[3] under
        // key 40.
        int triggerEventListCounter = Util.getIntJsonData(id_obj, "triggerEventListCounter");
        if (0 < triggerEventListCounter) {
            if (this.triggerEventList == null) {
                this.triggerEventList = new Dictionary<int, List<int>>();
            } else {
                this.triggerEventList.Clear();
            }
            for (int i = 0; i < triggerEventListCounter; i++) {
                int key = Util.getIntJsonData(id_obj, "triggerEventListId_" + i);
                int index = Util.getIntJsonData(id_obj, "triggerEventListIndex_" + i);
                this.triggerEventList.Add(key, this.stageData.mapEventData[index]);
            }
        }

        // A plain int-to-int dictionary read from Key_ and Id_ pairs; Add again rejects a repeated
        // key with ArgumentException.
        int triggerEventDropItemListCounter = Util.getIntJsonData(id_obj, "triggerEventDropItemListCounter");
        if (0 < triggerEventDropItemListCounter) {
            if (this.triggerEventDropItemList == null) {
                this.triggerEventDropItemList = new Dictionary<int, int>();
            } else {
                this.triggerEventDropItemList.Clear();
            }
            for (int i = 0; i < triggerEventDropItemListCounter; i++) {
                int key = Util.getIntJsonData(id_obj, "triggerEventDropItemListKey_" + i);
                int val = Util.getIntJsonData(id_obj, "triggerEventDropItemListId_" + i);
                this.triggerEventDropItemList.Add(key, val);
            }
        }

        // Each adv event is an id, type and value triple under advEventId_, advEventTy_ and
        // advEventVa_.
        int advEventDataListCounter = Util.getIntJsonData(id_obj, "advEventDataListCounter");
        if (0 < advEventDataListCounter) {
            if (this.advEventDataList == null) {
                this.advEventDataList = new List<GameManager.AdvEventData>();
            } else {
                this.advEventDataList.Clear();
            }
            for (int i = 0; i < advEventDataListCounter; i++) {
                GameManager.AdvEventData tmpAdvEventData = new GameManager.AdvEventData();
                tmpAdvEventData.advId = Util.getIntJsonData(id_obj, "advEventId_" + i);
                tmpAdvEventData.eventType = Util.getIntJsonData(id_obj, "advEventTy_" + i);
                tmpAdvEventData.eventValue = Util.getIntJsonData(id_obj, "advEventVa_" + i);
                this.advEventDataList.Add(tmpAdvEventData);
            }
        }

        // Restored before the units because the unit loop indexes rebornEnemyList directly through
        // unitReborn_i, so the list has to be filled first.
        int rebornEnemyListCounter = Util.getIntJsonData(id_obj, "rebornEnemyListCounter");
        if (0 < rebornEnemyListCounter) {
            if (this.rebornEnemyList == null) {
                this.rebornEnemyList = new List<GameManager.RebornEnemyData>();
            } else {
                this.rebornEnemyList.Clear();
            }
            for (int i = 0; i < rebornEnemyListCounter; i++) {
                GameManager.RebornEnemyData tmpRebornEnemyData = new GameManager.RebornEnemyData();
                tmpRebornEnemyData.x = Util.getIntJsonData(id_obj, "rebornEnemyX_" + i);
                tmpRebornEnemyData.y = Util.getIntJsonData(id_obj, "rebornEnemyY_" + i);
                tmpRebornEnemyData.w = Util.getIntJsonData(id_obj, "rebornEnemyW_" + i);
                tmpRebornEnemyData.h = Util.getIntJsonData(id_obj, "rebornEnemyH_" + i);
                tmpRebornEnemyData.groupId = Util.getIntJsonData(id_obj, "rebornEnemyGr_" + i);
                tmpRebornEnemyData.firstTurn = Util.getIntJsonData(id_obj, "rebornEnemyFi_" + i);
                tmpRebornEnemyData.rebornTurn = Util.getIntJsonData(id_obj, "rebornEnemyReT_" + i);
                tmpRebornEnemyData.loop = Util.getIntJsonData(id_obj, "rebornEnemyLo_" + i);
                tmpRebornEnemyData.rebornCounter = Util.getIntJsonData(id_obj, "rebornEnemyReC_" + i);
                tmpRebornEnemyData.nextReborn = Util.getIntJsonData(id_obj, "rebornEnemyNe_" + i);
                tmpRebornEnemyData.id = Util.getIntJsonData(id_obj, "rebornEnemyId_" + i);
                this.rebornEnemyList.Add(tmpRebornEnemyData);
            }
        }

        // Map chip damage entries hold a chip id, damage type and damage value under the short
        // mCDDId_, mCDDDT_ and mCDDDV_ keys.
        int mapChipDamageDataListCounter = Util.getIntJsonData(id_obj, "mapChipDamageDataListCounter");
        if (0 < mapChipDamageDataListCounter) {
            if (this.mapChipDamageDataList == null) {
                this.mapChipDamageDataList = new List<GameManager.mapChipDamageData>();
            } else {
                this.mapChipDamageDataList.Clear();
            }
            for (int i = 0; i < mapChipDamageDataListCounter; i++) {
                GameManager.mapChipDamageData tmpMCDD = new GameManager.mapChipDamageData();
                tmpMCDD.mapChipId = Util.getIntJsonData(id_obj, "mCDDId_" + i);
                tmpMCDD.damageType = Util.getIntJsonData(id_obj, "mCDDDT_" + i);
                tmpMCDD.damageValue = Util.getIntJsonData(id_obj, "mCDDDV_" + i);
                this.mapChipDamageDataList.Add(tmpMCDD);
            }
        }

        // Each warp area stores an id, two points A and B, and a warp type.
        int mapWarpAreaListCounter = Util.getIntJsonData(id_obj, "mapWarpAreaListCounter");
        if (0 < mapWarpAreaListCounter) {
            if (this.mapWarpAreaList == null) {
                this.mapWarpAreaList = new List<GameManager.mapWarpArea>();
            } else {
                this.mapWarpAreaList.Clear();
            }
            for (int i = 0; i < mapWarpAreaListCounter; i++) {
                GameManager.mapWarpArea tmpMWA = new GameManager.mapWarpArea();
                tmpMWA.id = Util.getIntJsonData(id_obj, "mapWarpAreaId_" + i);
                tmpMWA.a_posX = Util.getIntJsonData(id_obj, "mapWarpAreaAX_" + i);
                tmpMWA.a_posY = Util.getIntJsonData(id_obj, "mapWarpAreaAY_" + i);
                tmpMWA.b_posX = Util.getIntJsonData(id_obj, "mapWarpAreaBX_" + i);
                tmpMWA.b_posY = Util.getIntJsonData(id_obj, "mapWarpAreaBY_" + i);
                tmpMWA.warpType = Util.getIntJsonData(id_obj, "mapWarpAreaWT_" + i);
                this.mapWarpAreaList.Add(tmpMWA);
            }
        }

        // Replays recorded chip edits onto the live map in saved order instead of only restoring a
        // list. Each entry is also appended to mapChipAddHistoryDataList, which is neither created
        // nor cleared here. A mapChipId of 0 or more adds a sprite; a negative id removes one.
        int mapChipAddHistoryDataListCounter = Util.getIntJsonData(id_obj, "mapChipAHDLCounter");
        if (0 < mapChipAddHistoryDataListCounter) {
            for (int i = 0; i < mapChipAddHistoryDataListCounter; i++) {
                GameManager.MapChipAddHistoryData tmpHistory = new GameManager.MapChipAddHistoryData();
                tmpHistory.x = Util.getIntJsonData(id_obj, "mapChipAHDLX_" + i);
                tmpHistory.y = Util.getIntJsonData(id_obj, "mapChipAHDLY_" + i);
                tmpHistory.mapChipId = Util.getIntJsonData(id_obj, "mapChipAHDLId_" + i);
                this.mapChipAddHistoryDataList.Add(tmpHistory);
                // The new sprite goes on map layer panel 5 with an order one above the chip's
                // current last order, so a chip whose last order is 2 gets a sprite at order 3.
                if (0 <= tmpHistory.mapChipId) {
                    MapChipObject tmpMCO = this.map[tmpHistory.x][tmpHistory.y];
                    int tmpOrder = tmpMCO.getMapChipLastOrder() + 1;
                    MapChipSprite tmpMCS = MapChipSprite.CreateObject(this.mapLayerPanel[5].gameObject, tmpMCO.x, tmpMCO.y, tmpOrder, tmpHistory.mapChipId);
                    tmpMCO.setMapChipSprite_2(tmpMCS);
                } else {
                    MapChipObject tmpMCO = this.map[tmpHistory.x][tmpHistory.y];
                    MapChipSprite tmpMCS = tmpMCO.deleteMapChipSprite();
                    if (tmpMCS != null) {
                        UnityEngine.Object.Destroy(tmpMCS.gameObject);
                    }
                }
            }
        }
        // Each warp counter trigger pairs an id with a counter value and a trigger id.
        int mapWarpCounterTriggerDataListCounter = Util.getIntJsonData(id_obj, "mapWarpCTDLCounter");
        if (0 < mapWarpCounterTriggerDataListCounter) {
            if (this.mapWarpCounterTriggerDataList == null) {
                this.mapWarpCounterTriggerDataList = new List<GameManager.mapWarpCounterTriggerData>();
            } else {
                this.mapWarpCounterTriggerDataList.Clear();
            }
            for (int i = 0; i < mapWarpCounterTriggerDataListCounter; i++) {
                GameManager.mapWarpCounterTriggerData tmpMWCTD = new GameManager.mapWarpCounterTriggerData();
                tmpMWCTD.id = Util.getIntJsonData(id_obj, "mapWarpCTDLId_" + i);
                tmpMWCTD.counter = Util.getIntJsonData(id_obj, "mapWarpCTDLCo_" + i);
                tmpMWCTD.triggerId = Util.getIntJsonData(id_obj, "mapWarpCTDLTr_" + i);
                this.mapWarpCounterTriggerDataList.Add(tmpMWCTD);
            }
        }

        // AI wait release areas are rectangles with an id, read as x, y, w and h.
        int releaseAreaListCounter = Util.getIntJsonData(id_obj, "aiWaitReleaseAreaDataCounter");
        if (0 < releaseAreaListCounter) {
            if (this.aiWaitReleaseAreaData == null) {
                this.aiWaitReleaseAreaData = new List<GameManager.AiWaitReleaseAreaData>();
            } else {
                this.aiWaitReleaseAreaData.Clear();
            }
            GameManager.AiWaitReleaseAreaData tmpAWRAData;
            for (int i = 0; i < releaseAreaListCounter; i++) {
                tmpAWRAData = new GameManager.AiWaitReleaseAreaData();
                tmpAWRAData.id = Util.getIntJsonData(id_obj, "aiWaitReleaseAreaId_" + i);
                tmpAWRAData.x = Util.getIntJsonData(id_obj, "aiWaitReleaseAreaX_" + i);
                tmpAWRAData.y = Util.getIntJsonData(id_obj, "aiWaitReleaseAreaY_" + i);
                tmpAWRAData.w = Util.getIntJsonData(id_obj, "aiWaitReleaseAreaW_" + i);
                tmpAWRAData.h = Util.getIntJsonData(id_obj, "aiWaitReleaseAreaH_" + i);
                this.aiWaitReleaseAreaData.Add(tmpAWRAData);
            }
        }

        // backState is refilled in saved order; the current state itself is applied later through
        // setBackState, near the end of the method.
        int backStateCounter = Util.getIntJsonData(id_obj, "backStateCounter");
        if (0 < backStateCounter) {
            if (this.backState == null) {
                this.backState = new List<int>();
            } else {
                this.backState.Clear();
            }
            for (int i = 0; i < backStateCounter; i++) {
                this.backState.Add(Util.getIntJsonData(id_obj, "backState_" + i));
            }
        }
        // Another Key_/Id_ dictionary; a duplicate key makes Add throw.
        int subRoutineExecBackIndexListCounter = Util.getIntJsonData(id_obj, "subRoutineExecBackIndexListCounter");
        if (0 < subRoutineExecBackIndexListCounter) {
            if (this.subRoutineExecBackIndexList == null) {
                this.subRoutineExecBackIndexList = new Dictionary<int, int>();
            } else {
                this.subRoutineExecBackIndexList.Clear();
            }
            for (int i = 0; i < subRoutineExecBackIndexListCounter; i++) {
                int key = Util.getIntJsonData(id_obj, "subRoutineExecBackIndexListKey_" + i);
                int val = Util.getIntJsonData(id_obj, "subRoutineExecBackIndexListId_" + i);
                this.subRoutineExecBackIndexList.Add(key, val);
            }
        }
        // -1 is the fallback when the key is absent.
        this.subRoutineFinishState = Util.getIntJsonData(id_obj, "subRoutineFinishState", -1);
        // Win targets, lose targets and the second lose target list all use the count-then-index
        // layout. The loseConTC2 block reuses the same local counter.
        int winConditionsTargetCounter = Util.getIntJsonData(id_obj, "winConTC");
        if (0 < winConditionsTargetCounter) {
            if (this.winConditionsTarget == null) {
                this.winConditionsTarget = new List<int>();
            } else {
                this.winConditionsTarget.Clear();
            }
            for (int i = 0; i < winConditionsTargetCounter; i++) {
                this.winConditionsTarget.Add(Util.getIntJsonData(id_obj, "winConT_" + i));
            }
        }
        int loseConditionsTargetCounter = Util.getIntJsonData(id_obj, "loseConTC");
        if (0 < loseConditionsTargetCounter) {
            if (this.loseConditionsTarget == null) {
                this.loseConditionsTarget = new List<int>();
            } else {
                this.loseConditionsTarget.Clear();
            }
            for (int i = 0; i < loseConditionsTargetCounter; i++) {
                this.loseConditionsTarget.Add(Util.getIntJsonData(id_obj, "loseConT_" + i));
            }
        }
        loseConditionsTargetCounter = Util.getIntJsonData(id_obj, "loseConTC2");
        if (0 < loseConditionsTargetCounter) {
            if (this.loseConditionsTarget_2 == null) {
                this.loseConditionsTarget_2 = new List<int>();
            } else {
                this.loseConditionsTarget_2.Clear();
            }
            for (int i = 0; i < loseConditionsTargetCounter; i++) {
                this.loseConditionsTarget_2.Add(Util.getIntJsonData(id_obj, "loseConT2_" + i));
            }
        }
        // Arrival conditions are rectangles with an id. The win and lose lists use separate key
        // prefixes but the same ConditionsArriveData shape.
        int winConditionsArriveCounter = Util.getIntJsonData(id_obj, "winConArriveC");
        if (0 < winConditionsArriveCounter) {
            if (this.winConditionsArrive == null) {
                this.winConditionsArrive = new List<GameManager.ConditionsArriveData>();
            } else {
                this.winConditionsArrive.Clear();
            }
            GameManager.ConditionsArriveData tmpConditionsArriveData;
            for (int i = 0; i < winConditionsArriveCounter; i++) {
                tmpConditionsArriveData = new GameManager.ConditionsArriveData();
                tmpConditionsArriveData.id = Util.getIntJsonData(id_obj, "winConArriveId_" + i);
                tmpConditionsArriveData.x = Util.getIntJsonData(id_obj, "winConArriveX_" + i);
                tmpConditionsArriveData.y = Util.getIntJsonData(id_obj, "winConArriveY_" + i);
                tmpConditionsArriveData.w = Util.getIntJsonData(id_obj, "winConArriveW_" + i);
                tmpConditionsArriveData.h = Util.getIntJsonData(id_obj, "winConArriveH_" + i);
                this.winConditionsArrive.Add(tmpConditionsArriveData);
            }
        }
        int loseConditionsArriveCounter = Util.getIntJsonData(id_obj, "loseConArriveC");
        if (0 < loseConditionsArriveCounter) {
            if (this.loseConditionsArrive == null) {
                this.loseConditionsArrive = new List<GameManager.ConditionsArriveData>();
            } else {
                this.loseConditionsArrive.Clear();
            }
            GameManager.ConditionsArriveData tmpConditionsArriveData;
            for (int i = 0; i < loseConditionsArriveCounter; i++) {
                tmpConditionsArriveData = new GameManager.ConditionsArriveData();
                tmpConditionsArriveData.id = Util.getIntJsonData(id_obj, "loseConArriveId_" + i);
                tmpConditionsArriveData.x = Util.getIntJsonData(id_obj, "loseConArriveX_" + i);
                tmpConditionsArriveData.y = Util.getIntJsonData(id_obj, "loseConArriveY_" + i);
                tmpConditionsArriveData.w = Util.getIntJsonData(id_obj, "loseConArriveW_" + i);
                tmpConditionsArriveData.h = Util.getIntJsonData(id_obj, "loseConArriveH_" + i);
                this.loseConditionsArrive.Add(tmpConditionsArriveData);
            }
        }
        // The remaining win-step and turn-limit values are scalars.
        this.winConditionStep = Util.getBoolJsonData(id_obj, "winConditionStep");
        this.winStepFlag = Util.getBoolJsonData(id_obj, "winStepFlag");
        this.winStepType = Util.getIntJsonData(id_obj, "winStepType");
        this.winStepTargetUnitMapId = Util.getIntJsonData(id_obj, "winStepTUMId");
        this.winConditionsTurn = Util.getIntJsonData(id_obj, "winConditionsTurn");
        this.loseConditionsTurn = Util.getIntJsonData(id_obj, "loseConditionsTurn");

        // Both message set ids fall back to -1 instead of using the two-argument form.
        this.uniqueTitleMessageSetId = Util.getIntJsonData(id_obj, "uniqueTitleMessageSetId", -1);
        this.uniqueLoseMessageSetId = Util.getIntJsonData(id_obj, "uniqueLoseMessageSetId", -1);

        // Condition texts are stored as int ids, one list for win and one for lose.
        int winConditionTextCounter = Util.getIntJsonData(id_obj, "winConditionTextC");
        if (0 < winConditionTextCounter) {
            if (this.winConditionText == null) {
                this.winConditionText = new List<int>();
            } else {
                this.winConditionText.Clear();
            }
            for (int i = 0; i < winConditionTextCounter; i++) {
                this.winConditionText.Add(Util.getIntJsonData(id_obj, "winConditionText_" + i));
            }
        }
        int loseConditionTextCounter = Util.getIntJsonData(id_obj, "loseConditionTextC");
        if (0 < loseConditionTextCounter) {
            if (this.loseConditionText == null) {
                this.loseConditionText = new List<int>();
            } else {
                this.loseConditionText.Clear();
            }
            for (int i = 0; i < loseConditionTextCounter; i++) {
                this.loseConditionText.Add(Util.getIntJsonData(id_obj, "loseConditionText_" + i));
            }
        }

        // Three parallel lists are filled at the same index on each step, so
        // winConditionItemId[k], winConditionItemCounter[k] and winConditionItemMax[k] describe
        // one item. They are appended to without being created or cleared, and a count of 0 simply
        // skips the loop.
        int tmpICC = Util.getIntJsonData(id_obj, "winConditionItemCount");
        for (int tmpI = 0; tmpI < tmpICC; ++tmpI) {
            this.winConditionItemId.Add(Util.getIntJsonData(id_obj, "winConditionItemId_" + tmpI));
            this.winConditionItemCounter.Add(Util.getIntJsonData(id_obj, "winConditionItemCounter_" + tmpI));
            this.winConditionItemMax.Add(Util.getIntJsonData(id_obj, "winConditionItemMax_" + tmpI));
        }
        // The talk target, the all-enemies-dead flag and the one-dead flag complete the win and
        // lose condition data.
        this.winConditionTalkTargetMapUnitId = Util.getIntJsonData(id_obj, "winConditionTalkTargetMapUnitId");
        this.winConditionTalkUnitId = Util.getIntJsonData(id_obj, "winConditionTalkUnitId");
        this.winConditionTalkFlag = Util.getBoolJsonData(id_obj, "winConditionTalkFlag");
        this.winConditionEnemyAllDeadFlag = Util.getBoolJsonData(id_obj, "winConditionEnemyAllDeadFlag");
        this.loseConditionOneDeadFlag = Util.getBoolJsonData(id_obj, "loseConditionOneDeadFlag");

        this.systemResurrectionFlag = Util.getBoolJsonData(id_obj, "systemResurrectionFlag");

        this.testStateFlag = Util.getBoolJsonData(id_obj, "testStateFlag");

        // The static unit index counter is restored before any unit is rebuilt below.
        UnitObject.createIndexCounter = Util.getIntJsonData(id_obj, "createIndexCounter");

        // Every saved unit, living or dead, is rebuilt from its own unit_i object on map layer
        // panel 7 and appended to unitList in saved order. Later lookups use unitList positions:
        // icon groups, action unit, persuasion, dead unit and home links. Those positions line up
        // with the saved indexes only if unitList was empty when this method started.
        int unitCounter = Util.getIntJsonData(id_obj, "unitCounter");
        for (int tmpI = 0; tmpI < unitCounter; tmpI++) {
            UnitObject tmpUnit = UnitObject.CreateObjectInterrupt(
                    this.mapLayerPanel[7].gameObject,
                    this.map,
                    id_obj.GetField("unit_" + tmpI)
            );
            this.unitList.Add(tmpUnit);

            // A dead unit is put into STATE_RETREAT_END_2 and gets no attack range, icon or reborn
            // link; only living units go through the else branch.
            if (tmpUnit.checkDead()) {
                tmpUnit.setState(UnitObject.STATE_RETREAT_END_2);
            } else {
                tmpUnit.updateAttackRange();

                // Only units with a class id below 3000 get a battle icon: class 2999 gets one,
                // 3000 does not. The icon is created with 1 as its second argument, restored from
                // unitIcon_i, and attached to the unit.
                if (tmpUnit.getParamClassId() < 3000) {
                    UiActiveBattleIcon tmpIcon = this.uiActiveBattleWindow.createIcon(tmpUnit, 1);
                    tmpIcon.setInterruptData(id_obj.GetField("unitIcon_" + tmpI));
                    tmpUnit.setUiActiveBattleIcon(tmpIcon);
                }

                // -1 means the unit has no reborn entry. Otherwise the unit and
                // rebornEnemyList[rebornIndex] are linked both ways, which is why that list is
                // restored earlier.
                int rebornIndex = Util.getIntJsonData(id_obj, "unitReborn_" + tmpI, -1);
                if (0 <= rebornIndex) {
                    tmpUnit.reborn = this.rebornEnemyList[rebornIndex];
                    this.rebornEnemyList[rebornIndex].checkUnitObject = tmpUnit;
                }
            }
        }
        // deadUnitList is replaced with a new list even when the count is 0. Its units come from
        // dUnit_i objects on the same layer panel and are deactivated as soon as they are created.
        int deadUnitCounter = Util.getIntJsonData(id_obj, "deadUnitCounter");
        this.deadUnitList = new List<UnitObject>();
        for (int tmpI = 0; tmpI < deadUnitCounter; tmpI++) {
            UnitObject tmpUnit = UnitObject.CreateObjectInterrupt(
                    this.mapLayerPanel[7].gameObject,
                    this.map,
                    id_obj.GetField("dUnit_" + tmpI)
            );
            tmpUnit.gameObject.SetActive(false);
            this.deadUnitList.Add(tmpUnit);
        }

        // Each uiActiveBwIL_i value is a unitList index; that unit's icon is set into group 0. The
        // uiActiveBwILN_i entries below go into group 1, each in saved order.
        int activeCounter = Util.getIntJsonData(id_obj, "uiActiveBwILC");
        for (int tmpI = 0; tmpI < activeCounter; tmpI++) {
            this.uiActiveBattleWindow.setIcon(
                this.unitList[Util.getIntJsonData(id_obj, "uiActiveBwIL_" + tmpI)].getUiActiveBattleIcon(),
                0
            );
        }
        activeCounter = Util.getIntJsonData(id_obj, "uiActiveBwILNC");
        for (int tmpI = 0; tmpI < activeCounter; tmpI++) {
            this.uiActiveBattleWindow.setIcon(
                this.unitList[Util.getIntJsonData(id_obj, "uiActiveBwILN_" + tmpI)].getUiActiveBattleIcon(),
                1
            );
        }
        // Both windows open only after every icon has been placed; the icon state and turn number
        // are applied after opening.
        this.uiActiveBattleWindow.open();
        this.uiActWindow.open();
        this.uiActiveBattleWindow.setIconState();
        this.uiActiveBattleWindow.setTurnNumber(this.turn);

        // Unlike the indexes below, actionUnitIndex falls back to 0, so a save without it takes
        // unitList[0] as the acting unit. A stored -1 leaves actionUnit unchanged.
        int unitIndex = Util.getIntJsonData(id_obj, "actionUnitIndex", 0);
        if (0 <= unitIndex) {
            this.actionUnit = this.unitList[unitIndex];
        }
        // attackTargetUnit and itemResultTargetUnit are set only for a non-negative index; -1
        // leaves each field as it was.
        unitIndex = Util.getIntJsonData(id_obj, "attackTargetUnitIndex", -1);
        if (0 <= unitIndex) {
            this.attackTargetUnit = this.unitList[unitIndex];
        }
        unitIndex = Util.getIntJsonData(id_obj, "itemResultTargetUnitIndex", -1);
        if (0 <= unitIndex) {
            this.itemResultTargetUnit = this.unitList[unitIndex];
        }
        // setUnit receives actionUnit, so the action unit must be restored first, as it is above.
        // persuasionSuccessFlag is read only when a persuasion unit exists.
        unitIndex = Util.getIntJsonData(id_obj, "persuasionUnitIndex", -1);
        if (0 <= unitIndex) {
            this.persuasionUnit = this.unitList[unitIndex];
            this.uiPersuasionWindow.setUnit(this.actionUnit, this.persuasionUnit);
            this.persuasionSuccessFlag = Util.getBoolJsonData(id_obj, "persuasionSuccessFlag");
        }
        // deadUnit is looked up in unitList, not in deadUnitList.
        unitIndex = Util.getIntJsonData(id_obj, "deadUnitIndex", -1);
        if (0 <= unitIndex) {
            this.deadUnit = this.unitList[unitIndex];
        }

        // Rebuilds each map object from per-index keys. Ranking next-stage entries use
        // mapObjectR_<i>_c for the count and _si_<j>, _lv_<j> and _av_<j> for each entry. For
        // object 2, entry 0, the stage id key is mapObjectR_2_si_0.
        int mapObjectListCounter = Util.getIntJsonData(id_obj, "mapObjectListC");
        for (int tmpI = 0; tmpI < mapObjectListCounter; tmpI++) {
            int type = Util.getIntJsonData(id_obj, "mapObjectTyId_" + tmpI);
            int num = Util.getIntJsonData(id_obj, "mapObjectlNu_" + tmpI);
            int mapId = Util.getIntJsonData(id_obj, "mapObjectMOId_" + tmpI);
            int linkId = Util.getIntJsonData(id_obj, "mapObjectLId_" + tmpI);
            int treId = Util.getIntJsonData(id_obj, "mapObjectTrId_" + tmpI);
            int chestType = Util.getIntJsonData(id_obj, "mapObjectChestTy_" + tmpI);
            bool doFlag = Util.getBoolJsonData(id_obj, "mapObjectDoFl_" + tmpI);
            int mapX = Util.getIntJsonData(id_obj, "mapObjectX_" + tmpI);
            int mapY = Util.getIntJsonData(id_obj, "mapObjectY_" + tmpI);

            int tmpRSDataCounter = Util.getIntJsonData(id_obj, "mapObjectR_" + tmpI + "_c");
            // tmpRSD stays null when there are no ranking entries; only the type 7/8 branch and
            // the final else branch assign it to the object.
            List<MapObject.RankingNextStageData> tmpRSD = null;
            if (0 < tmpRSDataCounter) {
                tmpRSD = new List<MapObject.RankingNextStageData>();
                for (int tmpRSDI = 0; tmpRSDI < tmpRSDataCounter; ++tmpRSDI) {
                    MapObject.RankingNextStageData tmpData = new MapObject.RankingNextStageData();
                    tmpData.stageId = Util.getStringJsonData(id_obj, "mapObjectR_" + tmpI + "_si_" + tmpRSDI, string.Empty);
                    tmpData.lotValue = Util.getIntJsonData(id_obj, "mapObjectR_" + tmpI + "_lv_" + tmpRSDI, 0);
                    tmpData.addLevel = Util.getIntJsonData(id_obj, "mapObjectR_" + tmpI + "_av_" + tmpRSDI, 0);
                    tmpRSD.Add(tmpData);
                }
            }

            // The branch is picked by the saved type. Types 3 and 4 restore the treasure id and
            // chest type, and open the chest with false when doFlag is set.
            if (type == 3 || type == 4) {
                MapChipObject tmpMapChipObject = this.map[mapX][mapY];
                MapObject tmpMapObject = MapObject.CreateObject(this.mapLayerPanel[7].gameObject, type, tmpMapChipObject.x, tmpMapChipObject.y, this.map);
                tmpMapObject.setMapObjectId(mapId);
                tmpMapObject.treasureId = treId;
                tmpMapObject.chestType = chestType;
                tmpMapObject.setMapChipObject(tmpMapChipObject);
                tmpMapObject.setMapObject();
                if (doFlag) {
                    tmpMapObject.openChest(false);
                }

                this.mapObjectList.Add(tmpMapObject);
            } else if (type == 5) {
                MapChipObject tmpMapChipObject = this.map[mapX][mapY];
                tmpMapChipObject.setTreasureId(treId);
                MapObject tmpMapObject = MapObject.CreateObject(this.mapLayerPanel[7].gameObject, type, tmpMapChipObject.x, tmpMapChipObject.y, this.map);
                tmpMapObject.setMapObjectId(mapId);
                tmpMapObject.treasureId = treId;
                tmpMapObject.setMapChipObject(tmpMapChipObject);
                tmpMapObject.setMapObject();
                this.mapObjectList.Add(tmpMapObject);
            } else if (type == 7 || type == 8) {
                MapChipObject tmpMapChipObject = this.map[mapX][mapY];
                MapObject tmpMapObject = MapObject.CreateObject(this.mapLayerPanel[7].gameObject, type, tmpMapChipObject.x, tmpMapChipObject.y, "MAP_01", -1, 0, this.map);
                tmpMapObject.setMapObjectId(mapId);
                tmpMapObject.setMapChipObject(tmpMapChipObject);
                tmpMapObject.setMapObject();
                tmpMapObject.rankingNextStageData = tmpRSD;

                this.mapObjectList.Add(tmpMapObject);
            } else if (type == 9 || type == 10 || type == 11) {
                MapChipObject tmpMapChipObject = this.map[mapX][mapY];
                MapObject tmpMapObject = MapObject.CreateObject(this.mapLayerPanel[7].gameObject, type, tmpMapChipObject.x, tmpMapChipObject.y, "MAP_01", -1, 0, this.map);
                tmpMapObject.setMapObjectId(mapId);
                tmpMapObject.setMapChipObject(tmpMapChipObject);
                tmpMapObject.setMapObject();
                if (doFlag) {
                    tmpMapObject.openDoor(false);
                } else if (tmpMapChipObject.getUnitObject() != null) {
                    tmpMapObject.openDoor(false);
                    tmpMapObject.closeDoor(false);
                }

                this.mapObjectList.Add(tmpMapObject);
            } else if (type == 6) {
                MapChipObject tmpMapChipObject = this.map[mapX][mapY];
                MapObject tmpMapObject = MapObject.CreateObject(this.mapLayerPanel[7].gameObject, type, tmpMapChipObject.x, tmpMapChipObject.y, "MAP_01", -1, 0, this.map);
                tmpMapObject.setMapObjectId(mapId);
                tmpMapObject.setMapChipObject(tmpMapChipObject);
                tmpMapObject.setMapObject();
                if (doFlag) {
                    tmpMapObject.setSwitch(true, false);
                }

                this.mapObjectList.Add(tmpMapObject);
            } else {
                MapChipObject tmpMapChipObject = this.map[mapX][mapY];
                MapObject tmpMapObject = MapObject.CreateObject(this.mapLayerPanel[7].gameObject, type, tmpMapChipObject.x, tmpMapChipObject.y, this.map);
                tmpMapObject.setMapChipObject(tmpMapChipObject);
                tmpMapObject.setMapObject();
                tmpMapObject.setMapObjectId(mapId);
                tmpMapObject.rankingNextStageData = tmpRSD;

                this.mapObjectList.Add(tmpMapObject);
            }
        }

        // The cloud settings are read only when mapCloud is non-zero. With 0 the cloud manager is
        // left as it was and the four cloud fields keep their values.
        int mapCloudTmp = Util.getIntJsonData(id_obj, "mapCloud");
        if (mapCloudTmp != 0) {
            this.cloudSpeed = Util.getIntJsonData(id_obj, "cloudSpeed");
            this.cloudKakudo = Util.getIntJsonData(id_obj, "cloudKakudo");
            this.cloudNumber = Util.getIntJsonData(id_obj, "cloudNumber");
            this.cloudSize = Util.getIntJsonData(id_obj, "cloudSize");
            this.mapCloudManager.gameObject.SetActive(true);
            this.mapCloudManager.setCloudData(this.cloudSpeed, this.cloudKakudo, this.cloudNumber, this.cloudSize);
        }

        // Links a unit to its home map object through two indexes, one into unitList and one into
        // mapObjectList, so this has to follow both rebuild loops.
        int mapObjectHomeCount = Util.getIntJsonData(id_obj, "mapObjectHomeCount");
        for (int i = 0; i < mapObjectHomeCount; i++) {
            int unitIndex_2 = Util.getIntJsonData(id_obj, "mapObjectHome_1_" + i);
            int mapObjectIndex = Util.getIntJsonData(id_obj, "mapObjectHome_2_" + i);
            this.unitList[unitIndex_2].mapObject = this.mapObjectList[mapObjectIndex];
        }

        // Each trap first restores itself from trapObject_i, because its own mapPosX and mapPosY
        // then decide which map chip it is attached to.
        var trapObjectCount = Util.getIntJsonData(id_obj, "trapObjectCount");
        if (0 < trapObjectCount) {
            if (this.trapObjectList == null) {
                this.trapObjectList = new List<TrapObject>();
            } else {
                this.trapObjectList.Clear();
            }
            for (var tmpI = 0; tmpI < trapObjectCount; ++tmpI) {
                var tmpTrapObject = new TrapObject();
                tmpTrapObject.setInterruptData(id_obj.GetField("trapObject_" + tmpI));
                this.trapObjectList.Add(tmpTrapObject);
                map[tmpTrapObject.mapPosX][tmpTrapObject.mapPosY].setTrapObject(tmpTrapObject);
            }
        }

        // Event data is written onto existing map chips at the saved positions, and each chip is
        // appended to eventMapChipList, which is not cleared here. The count falls back to 0.
        int eventMapChipCounter = Util.getIntJsonData(id_obj, "eventMapChipListC", 0);
        for (int tmpI = 0; tmpI < eventMapChipCounter; tmpI++) {
            int posX = Util.getIntJsonData(id_obj, "eventMapChipListX_" + tmpI);
            int posY = Util.getIntJsonData(id_obj, "eventMapChipListY_" + tmpI);
            MapChipObject mapChipObj = this.map[posX][posY];
            mapChipObj.mapChipAdvEventId = Util.getIntJsonData(id_obj, "eventMapChipListAEId_" + tmpI);
            mapChipObj.mapChipAdvUnitId = Util.getIntJsonData(id_obj, "eventMapChipListAUId_" + tmpI);
            mapChipObj.mapChipCallAdvEventId = Util.getIntJsonData(id_obj, "eventMapChipListCAEId_" + tmpI);
            mapChipObj.mapChipTriggerEventId_1 = Util.getIntJsonData(id_obj, "eventMapChipListTEId1_" + tmpI);
            mapChipObj.mapChipTriggerEventUnitId_1 = Util.getIntJsonData(id_obj, "eventMapChipListTEUId1_" + tmpI);
            mapChipObj.mapChipTriggerEventId_2 = Util.getIntJsonData(id_obj, "eventMapChipListTEId2_" + tmpI);
            mapChipObj.mapChipTriggerEventUnitId_2 = Util.getIntJsonData(id_obj, "eventMapChipListTEUId2_" + tmpI);
            this.eventMapChipList.Add(mapChipObj);
        }

        // Each wait-turn trigger pairs a turn value with a trigger event id.
        int mapTriggerEventCounter = Util.getIntJsonData(id_obj, "triggerEWTDLCounter");
        if (0 < mapTriggerEventCounter) {
            if (this.triggerEventWaitTurnList == null) {
                this.triggerEventWaitTurnList = new List<GameManager.TriggerEventWaitTurn>();
            } else {
                this.triggerEventWaitTurnList.Clear();
            }
            GameManager.TriggerEventWaitTurn tmpTriggerEventWaitTurn;
            for (int i = 0; i < mapTriggerEventCounter; i++) {
                tmpTriggerEventWaitTurn = new GameManager.TriggerEventWaitTurn();
                tmpTriggerEventWaitTurn.waiTurn = Util.getIntJsonData(id_obj, "triggerEWTDTurn_" + i);
                tmpTriggerEventWaitTurn.triggerEventId = Util.getIntJsonData(id_obj, "triggerEWTDId_" + i);
                this.triggerEventWaitTurnList.Add(tmpTriggerEventWaitTurn);
            }
        }
        // Each examine entry targets either a map object or an area. When triggerEEDFlag_i is 1,
        // the map object on the chip at TAX/TAY is looked up, which relies on the map objects
        // restored above. Any other value reads an x, y, w, h rectangle instead.
        int mapTriggerEventEECounter = Util.getIntJsonData(id_obj, "triggerEEDCounter");
        if (0 < mapTriggerEventEECounter) {
            if (this.triggerEventExamineDataList == null) {
                this.triggerEventExamineDataList = new List<GameManager.TriggerEventExamineData>();
            } else {
                this.triggerEventExamineDataList.Clear();
            }
            GameManager.TriggerEventExamineData tmpTriggerEventExamineData;
            for (int i = 0; i < mapTriggerEventEECounter; i++) {
                tmpTriggerEventExamineData = new GameManager.TriggerEventExamineData();
                tmpTriggerEventExamineData.id = Util.getIntJsonData(id_obj, "triggerEEDId_" + i);
                tmpTriggerEventExamineData.triggerEventId = Util.getIntJsonData(id_obj, "triggerEEDTEId_" + i);
                tmpTriggerEventExamineData.examineCounter = Util.getIntJsonData(id_obj, "triggerEEDEC_" + i);

                int tmpTarget = Util.getIntJsonData(id_obj, "triggerEEDFlag_" + i);
                if (tmpTarget == 1) {
                    int tmpTargetX = Util.getIntJsonData(id_obj, "triggerEEDTAX_" + i);
                    int tmpTargetY = Util.getIntJsonData(id_obj, "triggerEEDTAY_" + i);
                    tmpTriggerEventExamineData.target = this.map[tmpTargetX][tmpTargetY].getMapObject();
                } else {
                    tmpTriggerEventExamineData.x = Util.getIntJsonData(id_obj, "triggerEEDX_" + i);
                    tmpTriggerEventExamineData.y = Util.getIntJsonData(id_obj, "triggerEEDY_" + i);
                    tmpTriggerEventExamineData.w = Util.getIntJsonData(id_obj, "triggerEEDW_" + i);
                    tmpTriggerEventExamineData.h = Util.getIntJsonData(id_obj, "triggerEEDH_" + i);
                }
                this.triggerEventExamineDataList.Add(tmpTriggerEventExamineData);
            }
        }
        // Call data uses the same TriggerEventExamineData type and the same object-or-rectangle
        // rule as the examine list, under the ECD key prefix.
        int mapTriggerEventECCounter = Util.getIntJsonData(id_obj, "triggerECDCounter");
        if (0 < mapTriggerEventECCounter) {
            if (this.triggerEventCallDataList == null) {
                this.triggerEventCallDataList = new List<GameManager.TriggerEventExamineData>();
            } else {
                this.triggerEventCallDataList.Clear();
            }
            GameManager.TriggerEventExamineData tmpTriggerEventExamineData;
            for (int i = 0; i < mapTriggerEventECCounter; i++) {
                tmpTriggerEventExamineData = new GameManager.TriggerEventExamineData();
                tmpTriggerEventExamineData.id = Util.getIntJsonData(id_obj, "triggerECDId_" + i);
                tmpTriggerEventExamineData.triggerEventId = Util.getIntJsonData(id_obj, "triggerECDTEId_" + i);
                tmpTriggerEventExamineData.examineCounter = Util.getIntJsonData(id_obj, "triggerECDEC_" + i);

                int tmpTarget = Util.getIntJsonData(id_obj, "triggerECDFlag_" + i);
                if (tmpTarget == 1) {
                    int tmpTargetX = Util.getIntJsonData(id_obj, "triggerECDTAX_" + i);
                    int tmpTargetY = Util.getIntJsonData(id_obj, "triggerECDTAY_" + i);
                    tmpTriggerEventExamineData.target = this.map[tmpTargetX][tmpTargetY].getMapObject();
                } else {
                    tmpTriggerEventExamineData.x = Util.getIntJsonData(id_obj, "triggerECDX_" + i);
                    tmpTriggerEventExamineData.y = Util.getIntJsonData(id_obj, "triggerECDY_" + i);
                    tmpTriggerEventExamineData.w = Util.getIntJsonData(id_obj, "triggerECDW_" + i);
                    tmpTriggerEventExamineData.h = Util.getIntJsonData(id_obj, "triggerECDH_" + i);
                }
                this.triggerEventCallDataList.Add(tmpTriggerEventExamineData);
            }
        }
        
        // Temporary items are added one at a time through UserLegionData; a count of 0 adds
        // nothing.
        int tempItemCounter = Util.getIntJsonData(id_obj, "tempItemListC", 0);
        for (int tmpI = 0; tmpI < tempItemCounter; tmpI++) {
            ItemData tmpItemData = new ItemData();
            tmpItemData.type = Util.getIntJsonData(id_obj, "tempItemListType_" + tmpI);
            tmpItemData.id = Util.getIntJsonData(id_obj, "tempItemListId_" + tmpI);
            tmpItemData.number = Util.getIntJsonData(id_obj, "tempItemListNumber_" + tmpI);
            UserLegionData.Get().addTempItemData(tmpItemData);
        }
        // The get and delete item logs are handed over as raw JSON objects.
        UserLegionData.Get().logLoadGetItemJson(id_obj.GetField("getItem"));
        UserLegionData.Get().logLoadDeleteItemJson(id_obj.GetField("delItem"));

        //ランキングステージ編成ユニット
        int rankingSGUIC = Util.getIntJsonData(id_obj, "rankingSGUIC", 0);
        // Unlike the other containers, this dictionary is created when null but not cleared, so
        // the restored keys must not already be in it; Add throws ArgumentException on a repeat.
        if (0 < rankingSGUIC) {
            if (this.rankingStageGroupUnitId == null) {
                this.rankingStageGroupUnitId = new Dictionary<int, int>();
            }
            for (int tmpI = 0; tmpI < rankingSGUIC; ++tmpI) {
                int tmpKey = Util.getIntJsonData(id_obj, "rankingSGUIK_" + tmpI, 0);
                int tmpValue = Util.getIntJsonData(id_obj, "rankingSGUIV_" + tmpI, 0);
                this.rankingStageGroupUnitId.Add(tmpKey, tmpValue);
            }
        }
        // Each ranking value has its own fallback: -1 for rankingLotUp and rankingPointItemId, 0
        // for the rest.
        this.rankingStageUnitLevel = Util.getIntJsonData(id_obj, "rankingStageUnitLevel", 0);
        this.rankingLotUp = Util.getIntJsonData(id_obj, "rankingLotUp", -1);
        this.rankingClearStageCounter = Util.getIntJsonData(id_obj, "rankingClearStageCounter", 0);
        this.rankingAllTurn = Util.getIntJsonData(id_obj, "rankingAllTurn", 0);
        this.rankingEnemyKillCounter = Util.getIntJsonData(id_obj, "rankingEnemyKillCounter", 0);
        this.rankingDamageScore = Util.getIntJsonData(id_obj, "rankingDamageScore", 0);
        this.rankingPoint = Util.getIntJsonData(id_obj, "rankingPoint", 0);
        this.rankingPointItemId = Util.getIntJsonData(id_obj, "rankingPointItemId", -1);

        // 0 restores nothing extra and 1 restores a battle in progress. 2 restores nothing here,
        // but it still changes the final state transition at the end of the method.
        int interruptFlag = Util.getIntJsonData(id_obj, "interruptTypeFlag", 0);
        if (interruptFlag == 0) {
            // なにもなし

        } else if (interruptFlag == 1) {
            // 戦闘シーン
            this.damageAttackAll = Util.getIntJsonData(id_obj, "damageAttackAll", 0);
            // The damage totals and drain values are read before the battle manager is activated.
            this.damageDefenseAll = Util.getIntJsonData(id_obj, "damageDefenseAll", 0);
            this.drainAttack = Util.getIntJsonData(id_obj, "drainA", 0);
            this.drainDefense = Util.getIntJsonData(id_obj, "drainD", 0);

            // The battle manager is activated, given its saved battleData object, then committed,
            // in that order.
            this.battleManager.setActive(true);
            this.battleManager.setInterruptData(id_obj.GetField("battleData"));
            this.battleManager.dataCommit();
            
        } else if (interruptFlag == 2) {
            // イベント（戦闘ではない）
        }
        // Weapon sprites are loaded only after every unit exists.
        this.loadSortieUnitWeaponSprite();

        // The saved state, 0 if absent, is pushed through setBackState before the state machine
        // moves on.
        this.setBackState(Util.getIntJsonData(id_obj, "state", 0));

        // Skill parameters are recalculated once units, map objects and conditions are all in
        // place.
        this.updataUnitSkillParam(false);

        // Both paths lead to STATE_WAIT_LOAD_ALLY_BATTLE_UNIT. A restored battle or event (flag 1
        // or 2) goes there after a 0.5 wait through setWaitTimeState. Flag 0, or any other value,
        // switches at once.
        if (interruptFlag == 1 || interruptFlag == 2) {
            this.setWaitTimeState(GameManager.STATE_WAIT_LOAD_ALLY_BATTLE_UNIT, 0.5f);
        } else {
            this.setState(GameManager.STATE_WAIT_LOAD_ALLY_BATTLE_UNIT);
        }
    }
}
