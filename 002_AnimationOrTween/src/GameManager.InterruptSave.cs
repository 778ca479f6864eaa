using System.Collections.Generic;

using MiniJSON;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor ;
#endif

using SMVC.View ;
using SMVC.Context ;

////////////////////////////////////////
// ゲームステートマネージャ.
////////////////////////////////////////
public partial class GameManager : MonoBehaviour
{
	#region SAVE LOAD
	////////////////////////////////////////////////////////////////
	// ゲーム中断データセーブ
	//////////////////////////////////////////////////////////////// 
	private void saveInterruptData(int _type, bool _saveFlag = false)
	{
		if (GlobalData.Get().gameModeType == 1)
		{
			return;
		}

		PlayerPrefs.SetString("StageInterruptFlag", "TRUE");
		PlayerPrefs.SetString("StageInterruptDataId", GlobalData.Get().selectStageDataId);
		PlayerPrefs.SetInt("continueStageFlag", GlobalData.Get().continueStageFlag);

		JSONObject json = new JSONObject();
		json.AddField("dataVersionUpdateMasterData", DataVersionUpdateMasterData.Get.getInterruptData());
		json.AddField("gameModeType", GlobalData.Get().gameModeType); // ゲームモード.
		json.AddField("selectQuestTypeId", GlobalData.Get().selectQuestTypeId); // 選択しているクエストタイプ.
		json.AddField("selectChapterId", GlobalData.Get().selectChapterId); // 選択しているチャプター.
		json.AddField("selectStageId", GlobalData.Get().selectStageId); // 選択しているステージ.
		json.AddField("chapter_clear_flag", GlobalData.Get().chapter_clear_flag); // 全クリアフラグ 
		json.AddField("section_clear_flag", GlobalData.Get().section_clear_flag); // セクション全クリアフラグ
		json.AddField("quest_select_chapter_clear_flag", GlobalData.Get().quest_select_chapter_clear_flag); // クエストポップアップ内の全クリアフラグ
		json.AddField("quest_select_section_clear_flag", GlobalData.Get().quest_select_section_clear_flag); // クエストポップアップ内のセクション全クリアフラグ
		json.AddField("stageClearFlag", stageClearFlag);
		json.AddField("rankingStageType", GlobalData.Get().rankingStageType);
		json.AddField("vsLevelCap", vsLevelCap); // LvCap.
		json.AddField("mapMovePossible_x", GlobalData.Get().mapMovePossible_x);
		json.AddField("mapMovePossible_y", GlobalData.Get().mapMovePossible_y);
		json.AddField("mapMovePossible_w", GlobalData.Get().mapMovePossible_w);
		json.AddField("mapMovePossible_h", GlobalData.Get().mapMovePossible_h);
		if (mapFilterObject.getType() != MapFilterObject.TYPE_NON)
		{
			json.AddField("mapFilterObject", mapFilterObject.getType());
		}
		json.AddField("bgmFieldId", GlobalData.Get().soundManager.getBgmFieldId()); // BGM ステージごと.
		json.AddField("stageTokenId", UserLegionData.Get().stageTokenId);
		json.AddField("oneActionRecoveryTime", UserLegionData.Get().oneActionRecoveryTime.Value);
		json.AddField("oneActionAct", UserLegionData.Get().oneActionAct.Value);
		json.AddField("money", UserLegionData.Get().getMoneyHand());
		json.AddField("unitDataIdIndex", UserLegionData.Get().unitDataIdIndex);
		json.AddField("version_save_data", UserLegionData.Get().version_save_data);
		if (apRecoveryItemCounter != null && 0 < apRecoveryItemCounter.Value)
		{
			json.AddField("apRecoveryItemCounter", apRecoveryItemCounter.Value ); // アイテムＡＰ.
		}
		json.AddField("persuasionLotAmountHitPoint", uiPersuasionWindow.lotAmountHitPoint);
		json.AddField("persuasionLotAmount", uiPersuasionWindow.lotAmount);
		json.AddField("cameraX", panelMap.transform.localPosition.x);
		json.AddField("cameraY", panelMap.transform.localPosition.y);
		json.AddField("state", state);
		json.AddField("continueSC", continueStageCounter); // 何回クリアしたか.
		json.AddField("continueSFSId", continueStageFirstStageId); // 回数を数える為に覚えるステージID.
		json.AddField("battleBgmSF", battleBgmSkipFlag); // 戦闘BGMは一度再生して中断した場合にスキップするフラグ.
		json.AddField("battleBgmSO", battleBgmSkipOrder); // 二度再生しないように演出回数を記録.
		json.AddField("turn", turn);
		json.AddField("activeIndex", activeIndex);
		json.AddField("searchAiD", searchAiDamage);
		json.AddField("battleHealFlag", battleHealFlag);
		json.AddField("itemResultType", itemResultType);
		json.AddField("itemResultValue", itemResultValue);
		json.AddField("mapETI", mapEventTokenIndex); // 実行しているイベントトークンのインデックス.
		json.AddField("finishAdvIdListCounter", finishAdvIdList.Count);
		for (int i = 0; i < finishAdvIdList.Count; i++)
		{
			json.AddField("finishAdvId_" + i, finishAdvIdList[i]);
		}
		json.AddField("mapEWS", mapEventWaitState); // 実行しているイベントの待ち状態.
		json.AddField("mapEWTN", mapEventWaitTurnNumber); // 実行しているイベントの残りターンルール数.
		json.AddField("mapEWAId", mapEventWaitAdvId); // 実行しているADVのID.
		json.AddField("mapEWTEId", mapEventWaitTriggerEventId); // 実行しているイベントの割り込みイベントID実行後チャット用.
		json.AddField("mapEFS", mapEventFinishState); // 実行しているイベント完了済み記録.
		json.AddField("cameraSPX", cameraSavePositionX);
		json.AddField("cameraSPY", cameraSavePositionY);
		json.AddField("sortieNM", sortieNumberMax);
		json.AddField("payActTemp", payActTemp); // 行動予約フラグ
		json.AddField("payActPost", payActPost); // 行動予約の為にカーソル座標を保存 (戦闘待機).
		if (0 < usedCoinCounter)
		{
			json.AddField("usedCoinCounter", usedCoinCounter);
		}
		json.AddField("payActCC", payActConnectCounter); // 行動予約カウンター (場所移動).
		json.AddField("itemDropAHP", itemDropAmountHitPoint);
		json.AddField("itemDropA", itemDropAmount);
		json.AddField("tutorialListCounter", tutorialList.Count);
		for (int i = 0; i < tutorialList.Count; i++)
		{
			json.AddField("tutorialId_" + i, tutorialList[i].tutorialId);
			json.AddField("tutorialSt_" + i, tutorialList[i].tutorialState);
			json.AddField("tutorialOt_" + i, tutorialList[i].other);
		}
		json.AddField("tutorialButtonState", tutorialButtonState);
		json.AddField("tutorialButtonId", tutorialButtonId);
		if (unitGroupSetFlag != 0)
		{
			json.AddField("unitGroupSetFlag", unitGroupSetFlag);
		}
		json.AddField("unitDeadTriggerEventId", unitDeadTriggerEventId);
		json.AddField("battleTriggerEventId", battleTriggerEventId); // 戦闘トリガーイベントID.
		json.AddField("unitHpParcentTriggerEventId", unitHpParcentTriggerEventId);
		json.AddField("unitHpParcentTriggerEventUnitId", unitHpParcentTriggerEventUnitId);
		json.AddField("unitHpParcentTriggerEventHpParcent", unitHpParcentTriggerEventHpParcent);
		if (deadTriggerEventList != null && deadTriggerEventList.Count != 0) // unitDeadTriggerEvent.
		{
			json.AddField("deadTriggerEventList", deadTriggerEventList.Count);

			for (int i = 0; i < deadTriggerEventList.Count; i++)
			{
				json.AddField("deadTriggerEventListUId_" + i, deadTriggerEventList[i].unitId);
				json.AddField("deadTriggerEventListEId_" + i, deadTriggerEventList[i].eventId);
			}
		}
		if (battleTriggerEventList != null && battleTriggerEventList.Count != 0)
		{
			json.AddField("battleTriggerEventList", battleTriggerEventList.Count);

			for (int i = 0; i < battleTriggerEventList.Count; i++)
			{
				json.AddField("battleTriggerEventListUId_" + i, battleTriggerEventList[i].unitId);
				json.AddField("battleTriggerEventListEId_" + i, battleTriggerEventList[i].eventId);
				json.AddField("battleTriggerEventListMId_" + i, battleTriggerEventList[i].mapId); // マップに関連した戦闘トリガーイベント.
			}
		}
		if (openChestTriggerEventList != null && openChestTriggerEventList.Count != 0)
		{
			json.AddField("openChestTriggerEventList", openChestTriggerEventList.Count);

			for (int i = 0; i < openChestTriggerEventList.Count; i++)
			{
				json.AddField("openChestTriggerEventListUId_" + i, openChestTriggerEventList[i].unitId);
				json.AddField("openChestTriggerEventListEId_" + i, openChestTriggerEventList[i].eventId);
				json.AddField("openChestTriggerEventListMId_" + i, openChestTriggerEventList[i].mapId);
			}
		}
		int valueIndex = 0;
		foreach (int key in triggerEventList.Keys) // triggerEventList.
		{
			List<int> valueList = triggerEventList[key];

			for (int j = 0; j < stageData.mapEventData.Count; j++)
			{
				// List<int>は比較不可.
				if (valueList == stageData.mapEventData[j])
				{
					json.AddField("triggerEventListId_" + valueIndex, key);
					json.AddField("triggerEventListIndex_" + valueIndex, j);
					valueIndex++;
					break;
				}
			}
		}
		json.AddField("triggerEventListCounter", valueIndex);
		if (triggerEventDropItemList != null) // triggerEventDropItemList.
		{
			int inc = 0;
			foreach (int key in triggerEventDropItemList.Keys)
			{
				json.AddField("triggerEventDropItemListKey_" + inc, key);
				json.AddField("triggerEventDropItemListId_" + inc, triggerEventDropItemList[key]); // eventId.
				inc++;
			}
			json.AddField("triggerEventDropItemListCounter", inc);
		}
		if (advEventDataList != null) // advEventDataList.
		{
			json.AddField("advEventDataListCounter", advEventDataList.Count);
			for (int i = 0; i < advEventDataList.Count; i++) // AdvEventData.
			{
				json.AddField("advEventId_" + i, advEventDataList[i].advId);
				json.AddField("advEventTy_" + i, advEventDataList[i].eventType);
				json.AddField("advEventVa_" + i, advEventDataList[i].eventValue);
			}
		}
		json.AddField("rebornEnemyListCounter", rebornEnemyList.Count);
		for (int i = 0; i < rebornEnemyList.Count; i++) // rebornEnemyList.
		{
			json.AddField("rebornEnemyX_" + i, rebornEnemyList[i].x); // 復活ポイントX.
			json.AddField("rebornEnemyY_" + i, rebornEnemyList[i].y); // 復活ポイントY.
			json.AddField("rebornEnemyW_" + i, rebornEnemyList[i].w); // 復活ポイントW.
			json.AddField("rebornEnemyH_" + i, rebornEnemyList[i].h); // 復活ポイントH.
			json.AddField("rebornEnemyGr_" + i, rebornEnemyList[i].groupId); // 復活ユニットグループ.
			json.AddField("rebornEnemyFi_" + i, rebornEnemyList[i].firstTurn); // 開始と同時に復活.
			json.AddField("rebornEnemyReT_" + i, rebornEnemyList[i].rebornTurn); // 復活ターン.
			json.AddField("rebornEnemyLo_" + i, rebornEnemyList[i].loop); // ループ復活.
			json.AddField("rebornEnemyReC_" + i, rebornEnemyList[i].rebornCounter); // 復活カウンタ.
			json.AddField("rebornEnemyNe_" + i, rebornEnemyList[i].nextReborn); // 次の復活ターンまでの残りターン.
			json.AddField("rebornEnemyId_" + i, rebornEnemyList[i].id);
		}
		json.AddField("mapChipDamageDataListCounter", mapChipDamageDataList.Count);
		for (int i = 0; i < mapChipDamageDataList.Count; i++) // mapChipDamageDataList.
		{
			json.AddField("mCDDId_" + i, mapChipDamageDataList[i].mapChipId); // mapID.
			json.AddField("mCDDDT_" + i, mapChipDamageDataList[i].damageType); // ダメージタイプ.
			json.AddField("mCDDDV_" + i, mapChipDamageDataList[i].damageValue); // ダメージ量.
		}
		json.AddField("mapWarpAreaListCounter", mapWarpAreaList.Count);
		for (int i = 0; i < mapWarpAreaList.Count; i++) // mapWarpAreaList.
		{
			json.AddField("mapWarpAreaId_" + i, mapWarpAreaList[i].id);
			json.AddField("mapWarpAreaAX_" + i, mapWarpAreaList[i].a_posX);
			json.AddField("mapWarpAreaAY_" + i, mapWarpAreaList[i].a_posY);
			json.AddField("mapWarpAreaBX_" + i, mapWarpAreaList[i].b_posX);
			json.AddField("mapWarpAreaBY_" + i, mapWarpAreaList[i].b_posY);
			json.AddField("mapWarpAreaWT_" + i, mapWarpAreaList[i].warpType);
		}
		json.AddField("mapWarpCTDLCounter", mapWarpCounterTriggerDataList.Count);
		for (int i = 0; i < mapWarpCounterTriggerDataList.Count; i++) // mapWarpCounterTriggerDataList.
		{
			json.AddField("mapWarpCTDLId_" + i, mapWarpCounterTriggerDataList[i].id);
			json.AddField("mapWarpCTDLCo_" + i, mapWarpCounterTriggerDataList[i].counter);
			json.AddField("mapWarpCTDLTr_" + i, mapWarpCounterTriggerDataList[i].triggerId);
		}
		if (mapChipAddHistoryDataList != null && 0 < mapChipAddHistoryDataList.Count) // マップチップを動的に追加した情報.
		{
			json.AddField("mapChipAHDLCounter", mapChipAddHistoryDataList.Count);

			for (int i = 0; i < mapChipAddHistoryDataList.Count; i++)
			{
				json.AddField("mapChipAHDLX_" + i, mapChipAddHistoryDataList[i].x);
				json.AddField("mapChipAHDLY_" + i, mapChipAddHistoryDataList[i].y);
				json.AddField("mapChipAHDLId_" + i, mapChipAddHistoryDataList[i].mapChipId);
			}
		}
		if (aiWaitReleaseAreaData != null) // 待機状態を解除するエリア列.
		{
			json.AddField("aiWaitReleaseAreaDataCounter", aiWaitReleaseAreaData.Count);

			for (int i = 0; i < aiWaitReleaseAreaData.Count; i++)
			{
				json.AddField("aiWaitReleaseAreaId_" + i, aiWaitReleaseAreaData[i].id);
				json.AddField("aiWaitReleaseAreaX_" + i, aiWaitReleaseAreaData[i].x);
				json.AddField("aiWaitReleaseAreaY_" + i, aiWaitReleaseAreaData[i].y);
				json.AddField("aiWaitReleaseAreaW_" + i, aiWaitReleaseAreaData[i].w);
				json.AddField("aiWaitReleaseAreaH_" + i, aiWaitReleaseAreaData[i].h);
			}
		}
		json.AddField("backStateCounter", backState.Count);
		for (int i = 0; i < backState.Count; i++) // backState.
		{
			json.AddField("backState_" + i, backState[i]);
		}
		if (subRoutineExecBackIndexList != null) // subRoutineExecBackIndexList.
		{
			int inc = 0;
			foreach (int key in subRoutineExecBackIndexList.Keys)
			{
				json.AddField("subRoutineExecBackIndexListKey_" + inc, key);
				json.AddField("subRoutineExecBackIndexListId_" + inc, subRoutineExecBackIndexList[key]);
				inc++;
			}
			json.AddField("subRoutineExecBackIndexListCounter", inc);
		}
		json.AddField("subRoutineFinishState", subRoutineFinishState); // 現在のスクリプトの終了予測.
		if (winConditionsTarget != null) // winConditionsTarget.
		{
			json.AddField("winConTC", winConditionsTarget.Count);

			for (int i = 0; i < winConditionsTarget.Count; i++)
			{
				json.AddField("winConT_" + i, winConditionsTarget[i]);
			}
		}
		if (loseConditionsTarget != null) // loseConditionsTarget.
		{
			json.AddField("loseConTC", loseConditionsTarget.Count);

			for (int i = 0; i < loseConditionsTarget.Count; i++)
			{
				json.AddField("loseConT_" + i, loseConditionsTarget[i]);
			}
		}
		if (loseConditionsTarget_2 != null) // loseConditionsTarget_2.
		{
			json.AddField("loseConTC2", loseConditionsTarget_2.Count);

			for (int i = 0; i < loseConditionsTarget_2.Count; i++)
			{
				json.AddField("loseConT2_" + i, loseConditionsTarget_2[i]);
			}
		}
		if (winConditionsArrive != null) // winConditionsArrive.
		{
			json.AddField("winConArriveC", winConditionsArrive.Count);

			for (int i = 0; i < winConditionsArrive.Count; i++)
			{
				json.AddField("winConArriveId_" + i, winConditionsArrive[i].id);
				json.AddField("winConArriveX_" + i, winConditionsArrive[i].x);
				json.AddField("winConArriveY_" + i, winConditionsArrive[i].y);
				json.AddField("winConArriveW_" + i, winConditionsArrive[i].w);
				json.AddField("winConArriveH_" + i, winConditionsArrive[i].h);
			}
		}
		if (loseConditionsArrive != null) // loseConditionsArrive.
		{
			json.AddField("loseConArriveC", loseConditionsArrive.Count);

			for (int i = 0; i < loseConditionsArrive.Count; i++)
			{
				json.AddField("loseConArriveId_" + i,    loseConditionsArrive[i].id);
				json.AddField("loseConArriveX_" + i, loseConditionsArrive[i].x);
				json.AddField("loseConArriveY_" + i, loseConditionsArrive[i].y);
				json.AddField("loseConArriveW_" + i, loseConditionsArrive[i].w);
				json.AddField("loseConArriveH_" + i, loseConditionsArrive[i].h);
			}
		}
		json.AddField("winConditionStep", winConditionStep);
		json.AddField("winStepFlag", winStepFlag);
		json.AddField("winStepType", winStepType);
		json.AddField("winStepTUMId", winStepTargetUnitMapId);
		json.AddField("winConditionsTurn", winConditionsTurn);
		json.AddField("loseConditionsTurn", loseConditionsTurn);
		if (0 <= uniqueTitleMessageSetId)
		{
			json.AddField("uniqueTitleMessageSetId", uniqueTitleMessageSetId);
		}
		if (uniqueLoseMessageSetId != -1)
		{
			json.AddField("uniqueLoseMessageSetId", uniqueLoseMessageSetId);
		}
		if (winConditionText != null)
		{
			json.AddField("winConditionTextC", winConditionText.Count);

			for (int i = 0; i < winConditionText.Count; ++ i)
			{
				json.AddField("winConditionText_" + i, winConditionText[i]);
			}
		}
		if (loseConditionText != null)
		{
			json.AddField("loseConditionTextC", loseConditionText.Count);

			for (int i = 0; i < loseConditionText.Count; ++ i)
			{
				json.AddField("loseConditionText_" + i, loseConditionText[i]);
			}
		}
		if (winConditionItemId != null && 0 < winConditionItemId.Count) // winConditionItem.
		{
			json.AddField("winConditionItemCount", winConditionItemId.Count);

			for (int i = 0; i < winConditionItemId.Count; i++)
			{
				json.AddField("winConditionItemId_" + i, winConditionItemId[i]);
				json.AddField("winConditionItemCounter_" + i, winConditionItemCounter[i]);
				json.AddField("winConditionItemMax_" + i, winConditionItemMax[i]);
			}
		}
		json.AddField("winConditionTalkTargetMapUnitId", winConditionTalkTargetMapUnitId);
		json.AddField("winConditionTalkUnitId", winConditionTalkUnitId);
		json.AddField("winConditionTalkFlag", winConditionTalkFlag);
		json.AddField("winConditionEnemyAllDeadFlag", winConditionEnemyAllDeadFlag);
		json.AddField("loseConditionOneDeadFlag", loseConditionOneDeadFlag);
		json.AddField("systemResurrectionFlag", systemResurrectionFlag);
		json.AddField("testStateFlag", testStateFlag);
		json.AddField("createIndexCounter", UnitObject.createIndexCounter);

		///////////////////////////////////////////////////////
		// ユニットデータ.
		///////////////////////////////////////////////////////
		int actionUnitIndex = -1;
		int attackTargetUnitIndex = -1;
		int itemResultTargetUnitIndex = -1;
		int persuasionUnitIndex = -1;
		int deadUnitIndex = -1; // 現在使用していない.

		json.AddField("unitCounter", unitList.Count);
		for (int i = 0; i < unitList.Count; i++)
		{
			json.AddField("unit_" + i, unitList[i].getInterruptData()); // ユニット全体データ.
			if (unitList[i].getUiActiveBattleIcon() != null)
			{
				json.AddField("unitIcon_" + i, unitList[i].getUiActiveBattleIcon().getInterruptData()); // ユニットアイコンデータ.
			}
			if (unitList[i].reborn != null && rebornEnemyList != null)
			{
				for (int j = 0; j < rebornEnemyList.Count; j++)
				{
					if (unitList[i].reborn == rebornEnemyList[j]) // 復活枠がリストにあるなら記録する.
					{
						json.AddField("unitReborn_" + i, j);
					}
				}
			}
			if (actionUnit == unitList[i]) // アクションユニットを残す.
			{
				actionUnitIndex = i;
			}
			if (attackTargetUnit == unitList[i]) // 攻撃用のタゲを残す.
			{
				attackTargetUnitIndex = i;
			}
			if (itemResultTargetUnit == unitList[i])
			{
				itemResultTargetUnitIndex = i;
			}
			if (_type == 2 || _type == 1)
			{
				if (persuasionUnit == unitList[i])
				{
					persuasionUnitIndex = i;
				}
			}
		}
		
		int deadUnitCounter = 0;
		if (deadUnitList != null)
		{
			deadUnitCounter = deadUnitList.Count;
			json.AddField("deadUnitCounter", deadUnitCounter);
		}
		for (int i = 0; i < deadUnitCounter; i++)
		{
			json.AddField("dUnit_" + i, deadUnitList[i].getInterruptData());
		}

		json.AddField("actionUnitIndex", actionUnitIndex);
		if (0 <= attackTargetUnitIndex)
		{
			json.AddField("attackTargetUnitIndex", attackTargetUnitIndex);
		}
		if (0 <= itemResultTargetUnitIndex)
		{
			json.AddField("itemResultTargetUnitIndex", itemResultTargetUnitIndex);
		}
		if (0 <= persuasionUnitIndex)
		{
			json.AddField("persuasionUnitIndex", persuasionUnitIndex);
			json.AddField("persuasionSuccessFlag", persuasionSuccessFlag);
		}
		if (0 <= deadUnitIndex)
		{
			json.AddField("deadUnitIndex", deadUnitIndex);
		}

		///////////////////////////////////////////////////////
		// 戦闘待機窓ユニットリストのインデックスを記録.
		///////////////////////////////////////////////////////
		json.AddField("uiActiveBwILC", uiActiveBattleWindow.iconList.Count);
		for (int i = 0; i < uiActiveBattleWindow.iconList.Count; i++)
		{
			for (int j = 0; j < unitList.Count; j++)
			{
				if (unitList[j] != null && unitList[j].getUiActiveBattleIcon() == uiActiveBattleWindow.iconList[i])
				{
					json.AddField("uiActiveBwIL_" + i, j);
				}
			}
		}
		json.AddField("uiActiveBwILNC", uiActiveBattleWindow.iconListNext.Count);
		for (int i = 0; i < uiActiveBattleWindow.iconListNext.Count; i++)
		{
			for (int j = 0; j < unitList.Count; j++)
			{
				if (unitList[j] != null && unitList[j].getUiActiveBattleIcon() == uiActiveBattleWindow.iconListNext[i])
				{
					json.AddField("uiActiveBwILN_" + i, j);
				}
			}
		}

		///////////////////////////////////////////////////////
		// マップオブジェクトデータ.
		///////////////////////////////////////////////////////
		json.AddField("mapObjectListC", mapObjectList.Count);
		for (int i = 0; i < mapObjectList.Count ; i ++)
		{
			json.AddField("mapObjectTyId_" + i, mapObjectList[i].typeId); // タイプ.
			json.AddField("mapObjectlNu_" + i, mapObjectList[i].layerNumber); // 階層の番号.
			json.AddField("mapObjectMOId_" + i, mapObjectList[i].mapObjectId); // マップオブジェクトマスタID. 建物の種類.
			json.AddField("mapObjectLId_" + i, mapObjectList[i].layerId); // レイヤーID.
			json.AddField("mapObjectTrId_" + i, mapObjectList[i].treasureId); // 宝箱の場合データテーブルのID.
			json.AddField("mapObjectChestTy_" + i, mapObjectList[i].chestType);
			json.AddField("mapObjectDoFl_" + i, mapObjectList[i].openDoorFlag);
			json.AddField("mapObjectX_" + i, mapObjectList[i].getMapChipObject().posX);
			json.AddField("mapObjectY_" + i, mapObjectList[i].getMapChipObject().posY);
			if (mapObjectList[i].rankingNextStageData != null) // ランキング用次ステージ抽選データ.
			{
				json.AddField("mapObjectR_" + i + "_c", mapObjectList[i].rankingNextStageData.Count);
				for (int j = 0; j < mapObjectList[i].rankingNextStageData.Count; ++ j)
				{
					json.AddField("mapObjectR_" + i + "_si_" + j, mapObjectList[i].rankingNextStageData[j].stageId);
					json.AddField("mapObjectR_" + i + "_lv_" + j, mapObjectList[i].rankingNextStageData[j].lotValue);
					json.AddField("mapObjectR_" + i + "_av_" + j, mapObjectList[i].rankingNextStageData[j].addLevel);
				}
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// ユニットが配置タイプオブジェクトを持っていたら、オブジェクトと対象ユニット相互を記録しておく.
		//////////////////////////////////////////////////////////////////////////////////
		valueIndex = 0;
		for (int i = 0; i < unitList.Count; ++ i)
		{
			if (unitList[i].mapObject != null)
			{
				for (int j = 0; j < mapObjectList.Count; ++ j)
				{
					if (unitList[i].mapObject == mapObjectList[j])
					{
						json.AddField("mapObjectHome_1_" + valueIndex, i);
						json.AddField("mapObjectHome_2_" + valueIndex, j);
						valueIndex ++;
						break;
					}
				}
			}
		}
		if (0 < valueIndex)
		{
			json.AddField("mapObjectHomeCount", valueIndex);
		}

		////////////////////////////////////////////////////////
		// 雲データ.
		////////////////////////////////////////////////////////
		if (mapCloudManager.gameObject.activeSelf)
		{
			json.AddField("mapCloud", 1);
			json.AddField("cloudSpeed", cloudSpeed);
			json.AddField("cloudKakudo", cloudKakudo);
			json.AddField("cloudNumber", cloudNumber);
			json.AddField("cloudSize", cloudSize);
		}

		///////////////////////////////////////////////////////
		// 罠オブジェクト.
		///////////////////////////////////////////////////////
		if (trapObjectList != null && 0 < trapObjectList.Count)
		{
			json.AddField("trapObjectCount", trapObjectList.Count);

			for (int i = 0; i < trapObjectList.Count; i++)
			{
				json.AddField("trapObject_" + i, trapObjectList[i].getInterruptData());
			}
		}

		///////////////////////////////////////////////////////
		// ADVイベント用マップチップリスト.
		///////////////////////////////////////////////////////
		json.AddField("eventMapChipListC", eventMapChipList.Count);
		for (int i = 0; i < eventMapChipList.Count; i++)
		{
			json.AddField("eventMapChipListX_" + i, eventMapChipList[i].posX); // X.
			json.AddField("eventMapChipListY_" + i, eventMapChipList[i].posY); // Y
			json.AddField("eventMapChipListAEId_" + i, eventMapChipList[i].mapChipAdvEventId); // ADVイベントID.
			json.AddField("eventMapChipListAUId_" + i, eventMapChipList[i].mapChipAdvUnitId);
			json.AddField("eventMapChipListCAEId_" + i, eventMapChipList[i].mapChipCallAdvEventId); // マップチップ起動用ADVイベントID.
			json.AddField("eventMapChipListTEId1_" + i, eventMapChipList[i].mapChipTriggerEventId_1); // 発動するトリガーイベントID 1つ目.
			json.AddField("eventMapChipListTEUId1_" + i, eventMapChipList[i].mapChipTriggerEventUnitId_1); // 発動するトリガーユニットID 1つ目.
			json.AddField("eventMapChipListTEId2_" + i, eventMapChipList[i].mapChipTriggerEventId_2); // 発動するトリガーイベントID 2つ目.
			json.AddField("eventMapChipListTEUId2_" + i, eventMapChipList[i].mapChipTriggerEventUnitId_2); // 発動するトリガーユニットID 2つ目.
		}

		///////////////////////////////////////////////////////
		// トリガーイベントを保存.
		///////////////////////////////////////////////////////
		if (triggerEventWaitTurnList != null) // TriggerEventWaitTurnData.
		{
			json.AddField("triggerEWTDLCounter", triggerEventWaitTurnList.Count);
			for (int i = 0; i < triggerEventWaitTurnList.Count; i++)
			{
				json.AddField("triggerEWTDTurn_" + i, triggerEventWaitTurnList[i].waiTurn); // ターン.
				json.AddField("triggerEWTDId_" + i, triggerEventWaitTurnList[i].triggerEventId); // トリガーイベントID.
			}
		}
		if (triggerEventExamineDataList != null) // TriggerEventExamineData.
		{
			json.AddField("triggerEEDCounter", triggerEventExamineDataList.Count);
			for (int i = 0; i < triggerEventExamineDataList.Count; i++)
			{
				json.AddField("triggerEEDId_" + i, triggerEventExamineDataList[i].id);
				json.AddField("triggerEEDTEId_" + i, triggerEventExamineDataList[i].triggerEventId);
				json.AddField("triggerEEDEC_" + i, triggerEventExamineDataList[i].examineCounter);
				if (triggerEventExamineDataList[i].target != null)
				{
					json.AddField("triggerEEDFlag_" + i, 1); // targetを保存した.
					json.AddField("triggerEEDTAX_" + i, triggerEventExamineDataList[i].target.getMapChipObject().posX);
					json.AddField("triggerEEDTAY_" + i, triggerEventExamineDataList[i].target.getMapChipObject().posY);
				}
				else
				{
					json.AddField("triggerEEDX_" + i, triggerEventExamineDataList[i].x);
					json.AddField("triggerEEDY_" + i, triggerEventExamineDataList[i].y);
					json.AddField("triggerEEDW_" + i, triggerEventExamineDataList[i].w);
					json.AddField("triggerEEDH_" + i, triggerEventExamineDataList[i].h);
				}
			}
		}
		if (triggerEventCallDataList != null) // TriggerEventCallEventData.
		{
			json.AddField("triggerECDCounter", triggerEventCallDataList.Count);
			for (int i = 0; i < triggerEventCallDataList.Count; i++)
			{
				json.AddField("triggerECDId_" + i, triggerEventCallDataList[i].id);
				json.AddField("triggerECDTEId_" + i, triggerEventCallDataList[i].triggerEventId);
				json.AddField("triggerECDEC_" + i, triggerEventCallDataList[i].examineCounter);
				if (triggerEventCallDataList[i].target != null)
				{
					json.AddField("triggerECDFlag_" + i, 1); // targetを保存した.
					json.AddField("triggerECDTAX_" + i, triggerEventCallDataList[i].target.getMapChipObject().posX);
					json.AddField("triggerECDTAY_" + i, triggerEventCallDataList[i].target.getMapChipObject().posY);
				}
				else
				{
					json.AddField("triggerECDX_" + i, triggerEventCallDataList[i].x);
					json.AddField("triggerECDY_" + i, triggerEventCallDataList[i].y);
					json.AddField("triggerECDW_" + i, triggerEventCallDataList[i].w);
					json.AddField("triggerECDH_" + i, triggerEventCallDataList[i].h);
				}
			}
		}

		///////////////////////////////////////////////////////
		// 使用アイテムの数.
		///////////////////////////////////////////////////////
		List<ItemData> tempItemList = UserLegionData.Get().getTempItemList();
		json.AddField("tempItemListC", tempItemList.Count);
		for (int i = 0; i < tempItemList.Count; ++ i)
		{
			json.AddField("tempItemListType_" + i, tempItemList[i].type);
			json.AddField("tempItemListId_" + i, tempItemList[i].id);
			json.AddField("tempItemListNumber_" + i, tempItemList[i].number);
		}

		///////////////////////////////////////////////////////
		// 使用なので不要だが数え直しの確認の為に取得後と使用後を保存する.
		///////////////////////////////////////////////////////
		json.AddField("getItem", UserLegionData.Get().logSaveGetItemJson());
		json.AddField("delItem", UserLegionData.Get().logSaveDeleteItemJson());

		///////////////////////////////////////////////////////
		// ランキングデータ.
		///////////////////////////////////////////////////////
		if (rankingStageGroupUnitId != null && 0 < rankingStageGroupUnitId.Count)
		{
			json.AddField("rankingSGUIC", rankingStageGroupUnitId.Count);
			int inc = 0;
			foreach (int key in rankingStageGroupUnitId.Keys)
			{
				json.AddField("rankingSGUIK_" + inc, key);
				json.AddField("rankingSGUIV_" + inc, rankingStageGroupUnitId[key]);
				inc++;
			}
		}
		if (rankingStageUnitLevel != 0)
		{
			json.AddField("rankingStageUnitLevel", rankingStageUnitLevel);
		}
		if (rankingLotUp != -1)
		{
			json.AddField("rankingLotUp", rankingLotUp);
		}
		if (rankingClearStageCounter != 0)
		{
			json.AddField("rankingClearStageCounter", rankingClearStageCounter);
		}
		if (rankingAllTurn != 0)
		{
			json.AddField("rankingAllTurn", rankingAllTurn);
		}
		if (rankingEnemyKillCounter != 0)
		{
			json.AddField("rankingEnemyKillCounter", rankingEnemyKillCounter);
		}
		if (rankingDamageScore != 0)
		{
			json.AddField("rankingDamageScore", rankingDamageScore);
		}
		if (rankingPoint != 0)
		{
			json.AddField("rankingPoint", rankingPoint);
		}
		if (rankingPointItemId != -1)
		{
			json.AddField("rankingPointItemId", rankingPointItemId);
		}

		///////////////////////////////////////////////////////
		// タイプフラグ.
		///////////////////////////////////////////////////////
		json.AddField("interruptTypeFlag", _type);

		///////////////////////////////////////////////////////
		// 割り込み時保存データ.
		///////////////////////////////////////////////////////
		if (_type == 1)
		{
			json.AddField("damageAttackAll", damageAttackAll);
			json.AddField("damageDefenseAll", damageDefenseAll);
			json.AddField("drainA", drainAttack);
			json.AddField("drainD", drainDefense);
			json.AddField("battleData", battleManager.getInterruptData());
		}

		///////////////////////////////////////////////////////
		// セーブ.
		///////////////////////////////////////////////////////
		PlayerPrefs.SetString("StageInterruptData", json.print());

		///////////////////////////////////////////////////////
		// セーブするフラグが立っているならディスクにも書き込みを行う.
		///////////////////////////////////////////////////////
		if (_saveFlag) {
			PlayerPrefs.Save();
		}
	}
	#endregion
}
