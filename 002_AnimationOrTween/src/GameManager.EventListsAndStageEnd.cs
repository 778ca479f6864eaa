/*
 * Keeps the per-stage trigger-event lists, applies the effects of skipped map events, ends or
 * restarts a stage, and preloads unit objects and asset bundles for the battlefield. The add
 * methods create their lists on first use. The get methods find an entry by turn, map position or
 * adv id, and the delete methods count entries down or drop them. nextStageInit clears or nulls
 * almost all per-stage state, these lists included, so the next stage rebuilds it. Skipped events
 * and dead-unit events run chains through the shared triggerEventId field, looping until
 * exeTriggerEvent leaves it negative. LoadAssetBundleBattleField loads one file batch at a time,
 * waiting on AssetBundleManager.loadEndFlg between batches, and sets assetbundleLoadFlg at the
 * end.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public partial class GameManager : MonoBehaviour
{


	// 実行待ちイベントの追加
	private void addTriggerEventWaitTurn(int _waitTurn, int _triggerEventId)
	{
		// The list is created on first use because nextStageInit sets it back to null, so each
		// stage starts empty.
		if (triggerEventWaitTurnList == null) {
			triggerEventWaitTurnList = new List<TriggerEventWaitTurn>();
		}
		
		TriggerEventWaitTurn data = new TriggerEventWaitTurn();
		data.waiTurn = _waitTurn;
		data.triggerEventId = _triggerEventId;
		triggerEventWaitTurnList.Add(data);
	}
	
	// 実行待ち中のイベント取得
	private TriggerEventWaitTurn getTriggerEventWaitTurn(int _turn)
	{
		// Returns the first entry in insertion order whose waiTurn is at or before _turn, and
		// removes it so it is handed out once. Example: entries with waiTurn 3 and 5 at turn 4
		// return the 3 entry, and a second call at turn 4 returns null.
		TriggerEventWaitTurn ret = null;
		if (triggerEventWaitTurnList != null) {
			for (int i = 0; i < triggerEventWaitTurnList.Count; i++) {
				if (triggerEventWaitTurnList[i].waiTurn <= _turn) {
					ret = triggerEventWaitTurnList[i];
					// Removing while looping is only sound because the loop breaks right after.
					triggerEventWaitTurnList.Remove(ret);
					break;
				}
			}
		}
		
		return ret;
	}
	
	// 侦查トリガーイベント追加
	private void addTriggerEventExamine(int _x, int _y, int _w, int _h, int _counter, int _mapId, int _triggerEventId)
	{
		if (triggerEventExamineDataList == null) {
			triggerEventExamineDataList = new List<TriggerEventExamineData>();
		}
		
		// Area form: with x=2 and w=3 the area covers columns 2 to 4. A null target selects the
		// rectangle test in getTriggerEventExamine.
		TriggerEventExamineData data = new TriggerEventExamineData();
		data.id = _mapId;
		data.triggerEventId = _triggerEventId;
		data.x = _x;
		data.y = _y;
		data.w = _w;
		data.h = _h;
		data.examineCounter = _counter;
		data.target = null;
		triggerEventExamineDataList.Add(data);
	}
	
	// 侦查トリガーイベント追加
	private void addTriggerEventExamine(MapObject _target, int _counter, int _mapId, int _triggerEventId)
	{
		if (triggerEventExamineDataList == null) {
			triggerEventExamineDataList = new List<TriggerEventExamineData>();
		}
		
		// Target form: x, y, w and h keep their defaults. The lookup reads the target's current
		// map chip, so the trigger follows the object.
		TriggerEventExamineData data = new TriggerEventExamineData();
		data.id = _mapId;
		data.triggerEventId = _triggerEventId;
		data.target = _target;
		data.examineCounter = _counter;
		triggerEventExamineDataList.Add(data);
	}

	private int getTriggerEventExamine(int _posX, int _posY)
	{
		// Returns -1 when the list is null or no entry matches, otherwise the id of the first
		// matching entry in insertion order.
		int triggerEventId = -1;
		
		if (triggerEventExamineDataList != null) {
			for (int i = 0; i < triggerEventExamineDataList.Count; i++) {
				if (triggerEventExamineDataList[i].target != null) {
					MapChipObject chip = triggerEventExamineDataList[i].target.getMapChipObject();
					// A target entry matches only the four orthogonal neighbours of its chip,
					// never the chip itself or diagonals. Example: chip (5,5) matches (5,4),
					// (5,6), (4,5) and (6,5), but not (5,5) or (6,6).
					if (chip.posX == _posX) {
						if (chip.posY - 1 == _posY || chip.posY + 1 == _posY) {
							triggerEventId = triggerEventExamineDataList[i].triggerEventId;
							break;
						}
					}
					else if (chip.posY == _posY) {
						if (chip.posX - 1 == _posX || chip.posX + 1 == _posX) {
							triggerEventId = triggerEventExamineDataList[i].triggerEventId;
							break;
						}
					}
				}
				else {
					// Half-open bounds: an area with x=2 and w=3 matches posX 2, 3 and 4 but not
					// 5. An entry with w or h of 0 never matches.
					if (triggerEventExamineDataList[i].x <= _posX && _posX < triggerEventExamineDataList[i].x + triggerEventExamineDataList[i].w
					 && triggerEventExamineDataList[i].y <= _posY && _posY < triggerEventExamineDataList[i].y + triggerEventExamineDataList[i].h) {
						triggerEventId = triggerEventExamineDataList[i].triggerEventId;
						break;
					}
				}
			}
		}
		
		return triggerEventId;
	}
	
	// 侦查イベントのカウンタを減らし０になったら対象外に
	private void deleteTriggerEventWaitTurn(int _triggerEventId)
	{
		if (triggerEventExamineDataList != null) {
			// Loops backwards so removing index i does not shift the entries still to visit. Every
			// entry with this id is counted down, not just the first. An entry added with a
			// counter of 0 or below is never decremented or removed, so it keeps matching.
			for (int i = triggerEventExamineDataList.Count - 1; 0 <= i; i--) {
				if (triggerEventExamineDataList[i].triggerEventId == _triggerEventId
				 && 0 < triggerEventExamineDataList[i].examineCounter) {
					triggerEventExamineDataList[i].examineCounter--;
					// Example: a counter of 2 becomes 1 on the first call and stays listed; the
					// second call takes it to 0 and removes it.
					if (triggerEventExamineDataList[i].examineCounter == 0) {
						triggerEventExamineDataList.Remove(triggerEventExamineDataList[i]);
					}
				}
			}
		}
	}
	
	// 指定の地図のトリガーイベントデータを削除
	private void deleteTriggerEventWaitTurn_2(int _mapId)
	{
		if (triggerEventExamineDataList != null) {
			// Drops every entry registered under _mapId, whatever its counter. Loops backwards for
			// the same reason as the counter method.
			for (int i = triggerEventExamineDataList.Count - 1; 0 <= i; i--) {
				if (triggerEventExamineDataList[i].id == _mapId) {
					triggerEventExamineDataList.Remove(triggerEventExamineDataList[i]);
				}
			}
		}
	}
	
	// 调查トリガーイベント追加
	private void addTriggerEventCall(int _x, int _y, int _w, int _h, int _counter, int _mapId, int _triggerEventId)
	{
		// Uses the same data type and matching rules as the examine list, but is kept apart, so
		// examine lookups and call lookups never see each other's entries.
		if (triggerEventCallDataList == null) {
			triggerEventCallDataList = new List<TriggerEventExamineData>();
		}
		
		TriggerEventExamineData data = new TriggerEventExamineData();
		data.id = _mapId;
		data.triggerEventId = _triggerEventId;
		data.x = _x;
		data.y = _y;
		data.w = _w;
		data.h = _h;
		data.examineCounter = _counter;
		data.target = null;
		triggerEventCallDataList.Add(data);
	}
	
	// 调查トリガーイベント追加
	private void addTriggerEventCall(MapObject _target, int _counter, int _mapId, int _triggerEventId)
	{
		if (triggerEventCallDataList == null) {
			triggerEventCallDataList = new List<TriggerEventExamineData>();
		}
		
		TriggerEventExamineData data = new TriggerEventExamineData();
		data.id = _mapId;
		data.triggerEventId = _triggerEventId;
		data.target = _target;
		data.examineCounter = _counter;
		triggerEventCallDataList.Add(data);
	}
	
	// 调查トリガーイベント取得
	private int getTriggerEventCall(int _posX, int _posY)
	{
		// Same matching as getTriggerEventExamine: neighbours of a target chip, or a half-open
		// rectangle, with -1 when nothing matches.
		int triggerEventId = -1;
		
		if (triggerEventCallDataList != null) {
			for (int i = 0; i < triggerEventCallDataList.Count; i++) {
				if (triggerEventCallDataList[i].target != null) {
					MapChipObject chip = triggerEventCallDataList[i].target.getMapChipObject();
					if (chip.posX == _posX) {
						if (chip.posY - 1 == _posY || chip.posY + 1 == _posY) {
							triggerEventId = triggerEventCallDataList[i].triggerEventId;
							break;
						}
					}
					else if (chip.posY == _posY) {
						if (chip.posX - 1 == _posX || chip.posX + 1 == _posX) {
							triggerEventId = triggerEventCallDataList[i].triggerEventId;
							break;
						}
					}
				}
				else {
					if (triggerEventCallDataList[i].x <= _posX && _posX < triggerEventCallDataList[i].x + triggerEventCallDataList[i].w
					 && triggerEventCallDataList[i].y <= _posY && _posY < triggerEventCallDataList[i].y + triggerEventCallDataList[i].h) {
						triggerEventId = triggerEventCallDataList[i].triggerEventId;
						break;
					}
				}
			}
		}
		
		return triggerEventId;
	}
	
	// 调查イベントのカウンタを減らし０になったら対象外に
	private void deleteTriggerEventWaitTurnCall(int _triggerEventId)
	{
		if (triggerEventCallDataList != null) {
			// Same counter rule as the examine list: every entry with this id and a positive
			// counter loses one, and it is removed at 0.
			for (int i = triggerEventCallDataList.Count - 1; 0 <= i; i--) {
				if (triggerEventCallDataList[i].triggerEventId == _triggerEventId
				 && 0 < triggerEventCallDataList[i].examineCounter) {
					triggerEventCallDataList[i].examineCounter--;
					if (triggerEventCallDataList[i].examineCounter == 0) {
						triggerEventCallDataList.Remove(triggerEventCallDataList[i]);
					}
				}
			}
		}
	}
	
	// 指定の地図のトリガーイベントデータを削除
	private void deleteTriggerEventWaitTurnCall_2(int _mapId)
	{
		if (triggerEventCallDataList != null) {
			// Drops every call entry for _mapId, looping backwards.
			for (int i = triggerEventCallDataList.Count - 1; 0 <= i; i--) {
				if (triggerEventCallDataList[i].id == _mapId) {
					triggerEventCallDataList.Remove(triggerEventCallDataList[i]);
				}
			}
		}
	}
	
	// パーティ参加イベントデータ追加
	private void addAdvEventData(int _advId, int _eventType, int _eventValue)
	{
		// Created on first use; nextStageInit sets it to null.
		if (advEventDataList == null) {
			advEventDataList = new List<AdvEventData>();
		}
		
		// mapEventSkipAdvAfter reads eventType: 0 to 3 select fixed actions, and any other value
		// makes eventValue a trigger event id.
		AdvEventData data = new AdvEventData();
		data.advId = _advId;
		data.eventType = _eventType;
		data.eventValue = _eventValue;
		advEventDataList.Add(data);
	}
	
	// 実行するイベントのコマンド取得
	private AdvEventData getAdvEventData(int _advId)
	{
		// Returns and removes the first entry for _advId. Several entries for one adv come back
		// one per call in insertion order.
		AdvEventData ret = null;
		if (advEventDataList != null) {
			for (int i = 0; i < advEventDataList.Count; i++) {
				if (advEventDataList[i].advId == _advId) {
					ret = advEventDataList[i];
					advEventDataList.Remove(ret);
					break;
				}
			}
		}
		
		return ret;
	}
	
	private void mapEventSkipAdvAfter(int _advId)
	{
		// Uses only the first AdvEventData registered for this adv. Any further entries stay in
		// the list for later calls.
		advManager.startAdvSkip(_advId, true);
		
		// 实际变化
		AdvEventData data = getAdvEventData(_advId);
		if (data != null) {
			if (data.eventType == 0) {
				// 脱退
				UnitObject unit = getUnitObjectTargetMapUnitId(data.eventValue);
				if (unit != null) {
					unit.getFellow();
					UserLegionData.Get().logAddGetItem(STATE_NEXT_UNIT, 6, unit.getParamUnitId(), (UnitObject)null);
					// 離脱者は出撃状態に戻す
					unit.getUnitData().sortieType = 1;
				}
			}
			else if (data.eventType == 1) {
				// 死亡
				UnitObject unit = getUnitObjectTargetMapUnitId(data.eventValue);
				// The dead check keeps a unit that has already died from being destroyed again.
				if (unit != null && !unit.checkDead()) {
					unit.destroyAll();
				}
			}
			else if (data.eventType == 2) {
				// パーティ参加済み
			}
			else if (data.eventType == 3) {
				// 離脱済み
			}
			else {
				// eventValue is the first trigger event id. The loop ends only when
				// exeTriggerEvent sets triggerEventId negative, so a negative eventValue runs
				// nothing.
				triggerEventId = data.eventValue;
				while (0 <= triggerEventId) {
					exeTriggerEvent(triggerEventId);
				}
			}
		}
	}

	private void mapEventSkipDeadUnit(UnitObject _unit)
	{
		// 死亡時トリガーイベントを実行する
		int deadEventId = -1;
		if (deadTriggerEventList != null) {
			for (int i = 0; i < deadTriggerEventList.Count; i++) {
				// Only the first entry for this unit's map unit id is used, and it is removed so
				// the dead event fires once. If the list is null or empty, _unit is never read.
				if (deadTriggerEventList[i].unitId == _unit.getMapUnitId()) {
					deadEventId = deadTriggerEventList[i].eventId;
					deadTriggerEventList.RemoveAt(i);
					break;
				}
			}
		}
		// With no entry deadEventId stays -1 and the loop does not run.
		triggerEventId = deadEventId;
		while (0 <= triggerEventId) {
			exeTriggerEvent(triggerEventId);
		}
	}
	
	// クリア、ゲームオーバー等の終了処理
	private void stageFinish(int _clearFlag)
	{
		// 変更前の所持数をストアしておく
		unitFrameNumber = UserLegionData.Get().boxUnitMax.Value;
		apMaxNumber = UserLegionData.Get().actionPowerMax.Value;
		
		// In normal mode _clearFlag 1 clears the stage, 2 reverts a game over, 3 moves to the next
		// stage and 4 ends the scene; any other value only stores the two maxima. In any other
		// mode _clearFlag is ignored and the win path runs.
		if (gameModeType == 0) {
			// 通常
			if (_clearFlag == 1) {
				// クリア
				releaseLevelCap();
				
				// 出撃状態をクリア
				UserLegionData.Get().deleteStageSortie(GlobalData.Get().selectQuestTypeId + 1, GlobalData.Get().selectStageId);
				// Runs after the sortie state for the selected quest type and stage has been
				// deleted.
				UserLegionData.Get().addTempItemSave();
				
				// In test mode the STATE_CONNECT_STAGE_CLEAR state is skipped and the scene ends
				// at once with selectStageClearFlag set to 2.
				if (testStateFlag) {
					// テスト
					GlobalData.Get().selectStageClearFlag = 2;
					endScene();
				}
				else {
					setState(STATE_CONNECT_STAGE_CLEAR);
				}
			}
			else if (_clearFlag == 2) {
				// ゲームオーバー戻す
				
				// マップ関連のデータを生成前に戻す
				UserLegionData.Get().Load(false);
				// 戦闘獲得アイテム系のログデータをクリアする
				UserLegionData.Get().logClearGetItem_2();
				// Runs after Load(false) has restored the data, so only this stage's gain and loss
				// logs are cleared.
				UserLegionData.Get().logClearDeleteItem_2();
				
				if (testStateFlag) {
					// テスト
					GlobalData.Get().selectStageClearFlag = 2;
					endScene();
				}
				else {
					setState(STATE_CONNECT_STAGE_CLEAR);
				}
			}
			else if (_clearFlag == 3) {
				// 次のステージへ
				UserLegionData.Get().deleteStageSortie(GlobalData.Get().selectQuestTypeId + 1, GlobalData.Get().selectStageId);
				
				// continueStageNextStageId comes from the first matching event found by
				// LoadMapUnitObject. The stage id is switched before setState(1) runs.
				GlobalData.Get().selectStageDataId = continueStageNextStageId;
				continueStageCounter++;
				
				setState(1);
			}
			else if (_clearFlag == 4) {
				// 突撃中断
				// シーンを終了して戻る
				releaseLevelCap();
				// Flag 4 releases the level cap and ends the scene without deleting the stage
				// sortie state.
				endScene();
			}
		}
		else {
			// VS
			// 今のところ敗北することはないので勝利のみ考える
			releaseLevelCap();
			
			// 出撃状態をクリア
			UserLegionData.Get().deleteStageSortie(GlobalData.Get().selectQuestTypeId + 1, GlobalData.Get().selectStageId);
			UserLegionData.Get().addTempItemSave();
			
			// Every VS finish reports selectStageClearFlag 2, whatever _clearFlag was.
			GlobalData.Get().selectStageClearFlag = 2;
			endScene();
		}
	}
	
	// VSｽﾃｰｼﾞでレベルキャップをかける処理
	private void setLevelCap(int _levelCap)
	{
		// The stored value tells releaseLevelCap whether a cap is active.
		vsLevelCap = _levelCap;
		UserLegionData.Get().setVsUnitLevelCap(vsLevelCap);
	}
	
	// レベルキャップを解除する
	private void releaseLevelCap()
	{
		// Only a positive cap is released. A second call, or a cap set to 0 or below, skips
		// releaseVsUnitLevelCap.
		if (0 < vsLevelCap) {
			vsLevelCap = 0;
			UserLegionData.Get().releaseVsUnitLevelCap();
		}
	}
	
	// ゲームオーバー
	private void gameOver()
	{
		// stageFinish(2) reloads the saved data in normal mode, but in VS mode it takes the win
		// path.
		GlobalData.Get().selectStageClearFlag = 2;
		stageFinish(2);
	}
	
	// 終了処理
	private void endScene()
	{
		// 一応セーブしておく
		UserLegionData.Get().Save(false);
		
		// 中断データを削除
		UserSystemData.Get().deleteInterruptStageData();
		
		// A positive payActConnectCounter hands the exit to STATE_CONNECT_ACT_PAY_SCENE_END, and
		// nextSceneName is not set here.
		if (0 < payActConnectCounter) {
			setState(STATE_CONNECT_ACT_PAY_SCENE_END);
		}
		else {
			// 遷移先のシーンを決める
			if (GlobalData.Get().selectQuestTypeId != 1) {
				nextSceneName = "SceneQuestSelect";
			}
			else {
				nextSceneName = "SceneBar";
			}
			setState(STATE_WAIT_SCENE_OUT);
		}
	}
	
	// 地図の配置情報の初期化
	private void nextStageInit()
	{
		// 配置ユニット
		for (int i = unitList.Count - 1; 0 <= i; i--) {
			// Loops backwards because entries are removed. Living units with growFlag set are kept
			// in unitList but hidden and detached, with map unit id -1, so they carry into the
			// next stage. Every other non-null unit is removed and destroyed, and null entries are
			// left in place.
			if (unitList[i] != null) {
				if (unitList[i].growFlag && !unitList[i].checkDead()) {
					// ユニットの位置を初期化　絶対に配置されないところに持ってく
					unitList[i].setMapUnitId(-1);
					unitList[i].turnInit();
					unitList[i].deleteUnitObject();
					unitList[i].setNowMapChip(null);
					unitList[i].gameObject.SetActive(false);
					unitList[i].deleteParamIcon();
				}
				else {
					// 今回の配置のみなので今回死んでいるユニットはリストから削除
					UnitObject unit = unitList[i];
					unitList.Remove(unit);
					
					unit.destroy();
				}
			}
		}
		
		// UIを削除
		activeIndex = 0;
		// activeIndex is reset before the battle window content is deleted.
		uiActiveBattleWindow.delete();
		
		// 地図オブジェクトを削除
		if (mapObjectList != null) {
			for (int i = 0; i < mapObjectList.Count; i++) {
				mapObjectList[i].delete();
			}
			// Each object is deleted before the list is cleared, so no deleted object stays
			// referenced.
			mapObjectList.Clear();
		}
		// 罠リストを削除
		if (trapObjectList != null) {
			trapObjectList.Clear();
		}
		
		// 地図配置
		for (int i = 0; i < map.Count; i++) {
			for (int j = 0; j < map[i].Count; j++) {
				// map is a list of rows. Each chip is deleted, then each row and the outer list
				// are cleared. Unlike mapObjectList, map must be non-null here.
				map[i][j].delete();
			}
			map[i].Clear();
		}
		map.Clear();

		// 水辺マップ
		if (mapWater != null) {
			for (int i = 0; i < mapWater.Count; i++) {
				mapWater[i].delete();
			}
			mapWater.Clear();
		}
		
		// サブルーチン
		backState.Clear();
		subRoutineExecBackIndexList.Clear();
		// -1 means no subroutine finish state is pending.
		subRoutineFinishState = -1;
		
		// 増援
		rebornEnemyList.Clear();
		
		// ダメージ継続処理
		mapChipDamageDataList.Clear();
		
		// ワープエリア
		mapWarpAreaList.Clear();
		mapWarpCounterTriggerDataList.Clear();
		
		// 地形効果を一時的に追加された履歴
		mapChipAddHistoryDataList.Clear();
		
		// マスイベント
		eventMapChipList.Clear();
		
		// ランキング敵グループ固定ユニット決定リスト
		if (rankingStageGroupUnitId != null) {
			rankingStageGroupUnitId.Clear();
		}
		
		// ターンをクリア
		turn = 0;
		loseConditionsTurn = -1;
		
		// ランキング敵グループ固定ユニット決定リスト対象ステージ
		unitGroupSetFlag = 0;
		
		// AP回復ｱｲﾃﾑカウンタの初期化
		apRecoveryItemCounter.Value = 0;
		
		// 続くステージ
		continueStageNextStageId = null;
		
		// トリガーイベント
		mapEventSkipFlag = false;
		// Resetting every trigger id to -1 means no chain loop in this file starts on stale ids.
		triggerEventId = -1;
		unitDeadTriggerEventId = -1;
		battleTriggerEventId = -1;
		callTriggerEventId = -1;
		examineTriggerEventId = -1;
		triggerEventList.Clear();
		if (triggerEventDropItemList != null) {
			triggerEventDropItemList.Clear();
		}
		
		winConditionStep = false;	// 勝利条件ステップの実行
		winStepFlag = false;	// ステップ勝利
		
		// 地図移動フラグ
		mapMoveFlag = false;
		
		// The static counter is reset, so unit indexes for the next stage start again from 0.
		UnitObject.createIndexCounter = 0;
		
		// 出撃ユニット情報設定
		UserLegionData.Get().sortieBefor();
		
		// 出撃フラグリセット
		GlobalData.Get().selectStageClearFlag = 2;
		
		// 出撃ユニット初期位置リスト
		allyUnitInitPosList.Clear();
		
		// 地形効果
		actionBeforEffectList.Clear();
		
		// 終了済みイベントIDリスト
		finishAdvIdList.Clear();
		
		// イベント以外から呼び出したマップイベント終了後の状態
		mapEventTokenIndex = 0;
		// LoadMapUnitObject starts scanning at mapEventTokenIndex, so resetting it to 0 makes the
		// next load read every map event.
		mapEventFinishState = -1;
		
		// チュートリアル削除
		tutorialList.Clear();
		tutorialButtonState = 0;
		
		// ユニークタイトルメッセージセットID
		uniqueTitleMessageSetId = -1;
		
		// ユニークゲームオーバーメッセージセットID
		uniqueLoseMessageSetId = -1;
		
		// トリガーイベントに登録してるAdv
		advEventDataList = null;
		
		// 勝利条件対象ターゲット
		winConditionsTarget = null;
		
		// 敗北条件対象ターゲット
		loseConditionsTarget = null;
		loseConditionsTarget_2 = null;
		
		// 勝利条件到達地点
		winConditionsArrive = null;
		
		// 敗北条件到達地点
		loseConditionsArrive = null;
		
		// 敗北条件ターン経過数
		loseConditionsTurn = -1;
		
		// 死亡時トリガーイベント
		deadTriggerEventList = null;
		
		// 戦闘開始時トリガーイベント
		battleTriggerEventList = null;
		
		// 宝箱オープン時トリガーイベント
		openChestTriggerEventList = null;
		
		// UIの戦闘ﾌｪｰｽﾞ更新
		uiActiveBattleWindow.setTurnNumber(-1);
		
		// 出撃条件リスト
		unitSortieConditionList.Clear();
		
		// ADVクリア
		advManager.clear();
		
		// These three are rebuilt by the add methods. The get and delete methods all check for
		// null, so until the next add they return null or -1, or do nothing.
		triggerEventWaitTurnList = null;
		triggerEventExamineDataList = null;
		triggerEventCallDataList = null;
	}

	// 地図ユニットオブジェクトを生成しておく
	private void LoadMapUnitObject()
	{
		// Clearing is needed because Dictionary.Add throws on a key left over from an earlier
		// load.
		if (loadUnitList == null) {
			loadUnitList = new Dictionary<string, UnitObject>();
		}
		else {
			loadUnitList.Clear();
		}

		// Map events before mapEventTokenIndex are not scanned.
		for (int i = mapEventTokenIndex; i < stageData.mapEventData.Count; i++) {
			List<int> mapEventData = stageData.mapEventData[i];
			if (mapEventData[0] == STATE_ITEM_LIST) {
				// 戦闘イベント
				int c = 0;	// データのオフセット
				// From dataVersion STATE_ENEMY_AI_MOVE_2 on, the index for STATE_UNIT_CANE_SELECT
				// is shifted by 2. unitListData[0], [3] and [4] are read without the shift.
				if (STATE_ENEMY_AI_MOVE_2 <= stageData.dataVersion) {
					c = 2;
				}
				List<int> unitListData = GlobalData.Get().stageData.unitListData[mapEventData[3]];
				int caneIndex = unitListData[c + STATE_UNIT_CANE_SELECT];
				UnitData unit = null;
				int attribute = 0;
				// 0, 1 and 2 select ally, enemy and friend; any other value gives ATTRIBUTE_OTHER.
				if (unitListData[0] == 0) {
					// 味方
					attribute = UnitObject.ATTRIBUTE_ALLY;
				}
				else if (unitListData[0] == 1) {
					// 敵
					attribute = UnitObject.ATTRIBUTE_ENEMY;
				}
				else if (unitListData[0] == 2) {
					// 友軍
					attribute = UnitObject.ATTRIBUTE_FRIEND;
				}
				else {
					// その他
					attribute = UnitObject.ATTRIBUTE_OTHER;
				}
				
				// A non-negative index reads the unit from legion data. A negative one builds a
				// UnitData from the chara id in unitListData[3] and the class in unitListData[4].
				if (0 <= caneIndex) {
					// ケーン単位
					unit = UserLegionData.Get().getUnitData(caneIndex);
					// A dummy is built when legion data has no unit at that index or
					// CheckChangeItemUnit is true.
					if (unit == null || unit.CheckChangeItemUnit()) {
						// ケーンとしてのデータがない場合はダミーデータを生成
						unit = new UnitData();
						unit.createUnitData(caneIndex);
					}
				}
				else {
					// ユニット単位
					unit = new UnitData();
					unit.charaId = unitListData[3];
					unit.SetClassData(unitListData[4]);
				}
				if (unit != null) {
					UnitObject obj = UnitObject.CreateObjectSprite(mapLayerPanel[7].gameObject, unit.charaId, unit.classId.Value, attribute);
					obj.gameObject.SetActive(false);
					// Keys are "S" plus the event index, so each event adds one key and a single
					// pass cannot repeat one.
					loadUnitList.Add("S" + i, obj);
				}
			}
			else if (mapEventData[0] == STATE_ITEM_USE_CONFIRM) {
				// mapEventData[3] is looked up first in legion data and then in master data.
				// mapEventData[6] is passed as the attribute either way.
				UnitData unit = UserLegionData.Get().getUnitData(mapEventData[3]);
				UnitObject obj = null;
				if (unit != null) {
					obj = UnitObject.CreateObject(mapLayerPanel[7].gameObject, unit, mapEventData[6], 0);
				}
				else {
					UnitMasterData.Data mstUnitData = UnitMasterData.Get(mapEventData[3]);
					obj = UnitObject.CreateObjectSprite(mapLayerPanel[7].gameObject, mstUnitData.charaId, mstUnitData.classId, mapEventData[6]);
				}
				obj.gameObject.SetActive(false);
				loadUnitList.Add("M" + i, obj);
			}
			else if (mapEventData[0] == STATE_EVENT_PERSUASION_LEAVE) {
				// 該当トリガーイベントの抽選を行う
				int itemId = treasureManager.lotItem(mapEventData[1]);
				if (triggerEventDropItemList == null) {
					triggerEventDropItemList = new Dictionary<int, int>();
				}
				if (triggerEventDropItemList.ContainsKey(mapEventData[2])) {
					triggerEventDropItemList[mapEventData[2]] = itemId;
				}
				else {
					triggerEventDropItemList.Add(mapEventData[2], itemId);
				}
			}
			else if (mapEventData[0] == STATE_EVENT_ADV_START) {
				// 最初に見つかった続くステージのみセットする
				if (continueStageNextStageId == null) {
					continueStageNextStageId = GlobalData.Get().stageData.strList[mapEventData[1]];
				}
			}
		}

	}

	// ステージの状態を保存するか
	public void saveResurrectionFlag(bool _flag)
	{
		// The flag is stored as the text TRUE or FALSE under one PlayerPrefs key.
		string text = string.Empty;
		if (_flag) {
			text = "TRUE";
		}
		else {
			text = "FALSE";
		}
		PlayerPrefs.SetString("StageInterruptDataResurrectionFlag", text);
	}

	// ステージの状態を保存するか
	public bool loadResurrectionFlag()
	{
		// A missing key yields the empty default, and any text other than TRUE returns false.
		string text = PlayerPrefs.GetString("StageInterruptDataResurrectionFlag", string.Empty);
		if (text.CompareTo("TRUE") == 0) {
			return true;
		}
		return false;
	}

	private int getStageGroupUnitId(int _groupId)
	{
		int ret = 0;

		// With unitGroupSetFlag 0 each call picks again. Otherwise the first pick per group is
		// cached: if group 7 first yields 120, later calls return 120 until nextStageInit clears
		// the cache.
		if (unitGroupSetFlag == 0) {
			ret = GlobalData.Get().stageData.getGroupEnemy(_groupId);
		}
		else {
			if (rankingStageGroupUnitId == null) {
				rankingStageGroupUnitId = new Dictionary<int, int>();
			}
			if (rankingStageGroupUnitId.ContainsKey(_groupId)) {
				ret = rankingStageGroupUnitId[_groupId];
			}
			else {
				ret = GlobalData.Get().stageData.getGroupEnemy(_groupId);
				rankingStageGroupUnitId.Add(_groupId, ret);
			}
		}

		return ret;
	}

	private void loadSortieUnitWeaponSprite()
	{
		// Collects distinct file names for equipped items of type 1 whose imageId is not "0",
		// where the file name helper returns non-null.
		List<string> list = new List<string>();

		for (int i = 0; i < unitList.Count; i++) {
			UnitData unitData = unitList[i].getUnitData();
			if (unitData != null) {
				List<ItemData> equipItem = unitData.equipItem;
				foreach (ItemData itemData in equipItem) {
					if (itemData.type == 1) {
						WeaponMasterData.Data mstWeaponData = WeaponMasterData.Get(itemData.id);
						if (mstWeaponData.imageId.CompareTo("0") != 0) {
							string loadAssetBundleFileName = WeaponData.getLoadAssetBundleFileName(mstWeaponData.weaponType, mstWeaponData.imageId);
							if (loadAssetBundleFileName != null && !list.Contains(loadAssetBundleFileName)) {
								list.Add(loadAssetBundleFileName);
							}
						}
					}
				}
			}
		}

		// The load is started but not waited for here.
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(list, 1));
	}

	private IEnumerator LoadAssetBundleBattleField()
	{
		List<UnitData> unitList = UserLegionData.Get().getUnitList();
		StageData stageData = GlobalData.Get().stageData;
		// With no stage data in GlobalData, it is loaded from selectStageDataId and stored back
		// for later users.
		if (stageData == null) {
			stageData = new StageData();
			stageData.Load(GlobalData.Get().selectStageDataId);
			GlobalData.Get().stageData = stageData;
		}
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Sprites/MapChip/" + stageData.mapChipImageId + ".png", 1));
		// Each batch is started, given one frame, then polled until loadEndFlg is set. Only one
		// batch runs at a time because they share that flag.
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}

		List<string> battleBgList = new List<string>();
		int advBattleBgIdCnt = stageData.getAdvBgIdCount();
		for (int index = 0; index < advBattleBgIdCnt; index++) {
			string fileName = "Sprites/BattleBg/" + string.Format("{0:D4}", stageData.getAdvBgId(index)) + ".png";
			if (!battleBgList.Contains(fileName)) {
				battleBgList.Add(fileName);
			}
		}

		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(battleBgList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}

		// The BGM_BATTLE_HEAL track is always loaded, even if the stage does not list it.
		List<string> soundBgmList = new List<string>{ "Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_BATTLE_HEAL] + ".wav" };
		List<int> useBgmIdList = stageData.getUseBgmList();
		foreach (int bgmId in useBgmIdList) {
			string fileName = "Sounds/" + SoundManager.BGM_FILE_NAMES[bgmId] + ".wav";
			if (!soundBgmList.Contains(fileName)) {
				soundBgmList.Add(fileName);
			}
		}

		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(soundBgmList, 3));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}

		List<string> soundSeList = new List<string>();
		List<int> useSeIdList = stageData.getUseSeList();
		foreach (int seId in useSeIdList) {
			string fileName = "Sounds/" + SoundManager.SE_FILE_NAMES[seId].fileName + ".wav";
			if (!soundSeList.Contains(fileName)) {
				soundSeList.Add(fileName);
			}
		}

		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(soundSeList, 0));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}

		int stageUnitCount = stageData.getUnitCount();
		List<string> mapUnitFileNameList = new List<string>();
		List<string> battleUnitFileNameList = new List<string>();
		List<string> advFileNameList = new List<string>();
		List<string> activeIconList = new List<string>();
		List<string> mapUnitPrefabFileNameList = new List<string>();
		List<string> battleUnitPrefabFileNameList = new List<string>();
		List<string> weaponIconList = new List<string>();
		List<string> battleWeaponList = new List<string>();

		foreach (UnitData unit in unitList) {
			// D4 zero-pads the id, so class 12 becomes 0012.
			string classIdFormat = string.Format("{0:D4}", unit.classId.Value);
			string mapUnitFileName = "Sprites/MapUnit/MapUnit_" + classIdFormat;
			string battleUnitFileName = "Sprites/BattleUnit/BattleUnit_" + classIdFormat;
			string advCharaFileName = "Sprites/advChara/advChara_" + string.Format("{0:D4}", unit.charaId) + ".png";
			if (!mapUnitFileNameList.Contains(mapUnitFileName)) {
				mapUnitFileNameList.Add(mapUnitFileName);
			}
			if (!battleUnitFileNameList.Contains(battleUnitFileName)) {
				battleUnitFileNameList.Add(battleUnitFileName);
			}
			if (!advFileNameList.Contains(advCharaFileName)) {
				advFileNameList.Add(advCharaFileName);
			}
		}

		for (int i = 0; i < stageUnitCount; i++) {
			int classId = stageData.getUnitClassId(i);
			string advCharaFileName = "Sprites/advChara/advChara_" + string.Format("{0:D4}", stageData.getUnitCharaId(i)) + ".png";
			string classIdFormat = string.Format("{0:D4}", classId);
			// Prefab names use the base class from GetClassPrefab, while sprite names use the
			// stage unit's own class.
			int baseClassId = ClassChangeMasterData.Instance.GetClassPrefab(classId);
			string baseClassIdFormat = string.Format("{0:D4}", baseClassId);
			string mapUnitFileName = "Sprites/MapUnit/MapUnit_" + classIdFormat;
			string battleUnitFileName = "Sprites/BattleUnit/BattleUnit_" + classIdFormat;
			string mapUnitPrefabFileName = "Prefabs/MapUnit/mapUnit_" + baseClassIdFormat + ".prefab";
			string battleUnitPrefabFileName = "Prefabs/BattleUnit/battleUnit_" + baseClassIdFormat + ".prefab";
			string activeIconFileName = UnitMasterData.GetCharaIconAssetBundleFileName(stageData.getUnitCharaId(i));

			if (!battleUnitFileNameList.Contains(battleUnitFileName)) {
				battleUnitFileNameList.Add(battleUnitFileName);
			}

			if (!advFileNameList.Contains(advCharaFileName)) {
				advFileNameList.Add(advCharaFileName);
			}

			if (!mapUnitPrefabFileNameList.Contains(mapUnitPrefabFileName)) {
				mapUnitPrefabFileNameList.Add(mapUnitPrefabFileName);
			}

			if (!battleUnitPrefabFileNameList.Contains(battleUnitPrefabFileName)) {
				battleUnitPrefabFileNameList.Add(battleUnitPrefabFileName);
			}

			// A base class of 3000 or more, such as 3005, still gets its battle sprite, adv image
			// and both prefabs, but not its map unit sprite or active icon.
			if (3000 <= baseClassId) {
				continue;
			}

			if (!mapUnitFileNameList.Contains(mapUnitFileName)) {
				mapUnitFileNameList.Add(mapUnitFileName);
			}

			if (!activeIconList.Contains(activeIconFileName)) {
				activeIconList.Add(activeIconFileName);
			}
		}

		int stageWeaponCount = stageData.getWeaponIdCount();
		for (int i = 0; i < stageWeaponCount; i++) {
			int weaponId = stageData.getWeaponId(i);
			WeaponMasterData.Data mstWeaponData = WeaponMasterData.Get(weaponId);
			// Icons are listed for every stage weapon. Battle weapon files are listed only when
			// imageId is not "0".
			string weaponIconFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(1, mstWeaponData.id);

			if (!weaponIconList.Contains(weaponIconFileName)) {
				weaponIconList.Add(weaponIconFileName);
			}

			if (mstWeaponData.imageId.CompareTo("0") != 0) {
				string battleWeaponFileName = WeaponData.getLoadAssetBundleFileName(mstWeaponData.weaponType, mstWeaponData.imageId);
				if (battleWeaponList != null && !battleWeaponList.Contains(battleWeaponFileName)) {
					battleWeaponList.Add(battleWeaponFileName);
				}
			}
		}

		int advCharaCount = stageData.getAdvCharaIdCount();
		for (int i = 0; i < advCharaCount; i++) {
			string advCharaFileName = "Sprites/advChara/advChara_" + string.Format("{0:D4}", stageData.getAdvCharaId(i)) + ".png";
			if (!advFileNameList.Contains(advCharaFileName)) {
				advFileNameList.Add(advCharaFileName);
			}
		}
		// Batches load in this order: map unit sprites, battle unit sprites, adv images, active
		// icons, battle weapons and weapon icons, then item icons and both prefab lists.
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(mapUnitFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(battleUnitFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(advFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(activeIconList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(battleWeaponList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(weaponIconList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}

		int itemCnt = stageData.getItemIdCount();
		List<string> itemIconFileNameList = new List<string>();
		for (int i = 0; i < itemCnt; i++) {
			// Item icons use item type 2, while the weapon icons above use type 1.
			string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(2, stageData.getItemId(i));
			if (!itemIconFileNameList.Contains(fileName)) {
				itemIconFileNameList.Add(fileName);
			}
		}

		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(itemIconFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(mapUnitPrefabFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			// Like the item icon list above, this list is waited for before the next one starts.
			yield return null;
		}
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(battleUnitPrefabFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}

		// Set only after the last batch reports done, so a true value means every list has been
		// loaded.
		assetbundleLoadFlg = true;
	}
}
