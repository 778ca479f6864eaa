/*
 * Saves a unit's battle state into a JSONObject and rebuilds a unit from it. getInterruptData
 * always writes the required values and writes optional ones only when they differ from their
 * default. setInterruptData reads each key with a default equal to what a missing key stands for,
 * so the two methods must change together. CreateObjectInterrupt builds the unit from the saved
 * UnitData and sets its map before setInterruptData resolves map chips. Lists are flattened into a
 * counter key plus one indexed key per element.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class UnitObject : MonoBehaviour
{
	/// <summary>
	/// One patrol route point, saved under the keys patrolRLX_n and patrolRLY_n.
	/// </summary>
	public struct PatrolRouteData
	{
		public int x;

		public int y;
	}

	/// <summary>
	/// One talk event entry, saved as three indexed keys per element.
	/// </summary>
	public struct TalkEventData
	{
		public int advId;

		public int allyUnitId;

		public int targetUnitId;
	}

	public JSONObject getInterruptData()
	{
		JSONObject jsonObject = new JSONObject();
		// CreateObjectInterrupt reads this nested UnitData block first and rebuilds the unit from
		// it before reading any other key.
		jsonObject.AddField("unitData", unitData.getSaveData());
		jsonObject.AddField("state", state);
		jsonObject.AddField("attr", attribute);
		jsonObject.AddField("attrC", attributeColorId);
		jsonObject.AddField("attackHitAHP", attackHitAmountHitPoint);
		jsonObject.AddField("attackCriAHP", attackCriticalAmountHitPoint);
		jsonObject.AddField("attackHitA", attackHitAmount);
		jsonObject.AddField("attackCriA", attackCriticalAmount);
		if (autoFlag)
		{
			jsonObject.AddField("autoF", autoFlag);
		}
		if (doFlag)
		{
			jsonObject.AddField("doF", doFlag);
		}
		if (appearWaitFlag)
		{
			jsonObject.AddField("appearWF", appearWaitFlag);
		}
		if (winConditionStepFlag)
		{
			jsonObject.AddField("winConditionStepFlag", winConditionStepFlag);
		}
		if (growFlag)
		{
			jsonObject.AddField("growF", growFlag);
		}
		if (fellowFlag)
		{
			jsonObject.AddField("fellowF", fellowFlag);
		}
		if (nowStageFellowFlag)
		{
			jsonObject.AddField("nowStfellowF", nowStageFellowFlag);
		}
		// -1 means no battle BGM: the writer skips negative values and the reader restores a
		// missing key as -1.
		if (0 <= battleBgm)
		{
			jsonObject.AddField("battleBgm", battleBgm);
		}
		if (useHealFlag)
		{
			jsonObject.AddField("useHealF", useHealFlag);
		}
		jsonObject.AddField("mapUId", mapUnitId);
		jsonObject.AddField("actOrder", actionOrder);
		jsonObject.AddField("actF", actionFlag);
		jsonObject.AddField("areaDrawF", areaDrawFlag);
		jsonObject.AddField("turnOEF", turnOnceEffectFlag);
		jsonObject.AddField("cIndex", createIndex);
		jsonObject.AddField("dataT", dataType);
		if (rightFlag)
		{
			jsonObject.AddField("rightF", rightFlag);
		}
		if (checkMoveFlag)
		{
			jsonObject.AddField("checkMoveF", checkMoveFlag);
		}
		// Saved as useItemIdListCounter plus keys useItemIdList_0 through useItemIdList_{n-1}. An
		// empty list writes nothing and reads back as an empty list.
		if (0 < useItemIdList.Count)
		{
			jsonObject.AddField("useItemIdListCounter", useItemIdList.Count);
			for (int i = 0; i < useItemIdList.Count; i++)
			{
				jsonObject.AddField("useItemIdList_" + i, useItemIdList[i]);
			}
		}
		// Only the string table index is saved. On load the name is looked up again in the stage
		// data when that index is above 0.
		if (setName != null)
		{
			jsonObject.AddField("setNameIndex", setNameStageDataIndex);
		}
		if (0 < stageUnitSkillId_1)
		{
			jsonObject.AddField("stageUSId_1", stageUnitSkillId_1);
		}
		if (0 < stageUnitSkillId_2)
		{
			jsonObject.AddField("stageUSId_2", stageUnitSkillId_2);
		}
		if (0 < stageUnitSkillId_3)
		{
			jsonObject.AddField("stageUSId_3", stageUnitSkillId_3);
		}
		if (0 < stageUnitSkillId_4)
		{
			jsonObject.AddField("stageUSId_4", stageUnitSkillId_4);
		}
		if (payExp != 0)
		{
			jsonObject.AddField("payExp", payExp);
		}
		jsonObject.AddField("eWIndex", unitData.equipItemIndex);
		if (attackFlag)
		{
			jsonObject.AddField("attackF", attackFlag);
		}
		jsonObject.AddField("hpNow", hpNow);
		jsonObject.AddField("orderIndex", orderIndex);
		if (0 <= chestGetItemIndex)
		{
			jsonObject.AddField("chestGetII", chestGetItemIndex);
		}
		if (0 <= chestGetItemDropPercent)
		{
			jsonObject.AddField("chestGetIDP", chestGetItemDropPercent);
		}
		jsonObject.AddField("aiState", aiState);
		// Map chips are saved only as posX/posY and resolved on load through map[x][y]. The reader
		// treats a pair of zeros as no chip.
		if (moveTargetMapChip != null)
		{
			jsonObject.AddField("moveTargetMapChipX", moveTargetMapChip.posX);
			jsonObject.AddField("moveTargetMapChipY", moveTargetMapChip.posY);
		}
		if (targetChestMapChip != null)
		{
			jsonObject.AddField("targetChestMapChipX", targetChestMapChip.posX);
			jsonObject.AddField("targetChestMapChipY", targetChestMapChip.posY);
		}
		if (0 <= moveTargetMapChipAdvEventId)
		{
			jsonObject.AddField("mTMCAEId", moveTargetMapChipAdvEventId);
		}
		if (0 <= moveTargetUnitMapId)
		{
			jsonObject.AddField("mTUMId", moveTargetUnitMapId);
		}
		if (0 <= moveTargetUnitId)
		{
			jsonObject.AddField("mTUId", moveTargetUnitId);
		}
		jsonObject.AddField("aiNA", aiNearAttack);
		jsonObject.AddField("aiCA", aiCounterAttack);
		if (aiMoveAreaId != 0)
		{
			jsonObject.AddField("aiMAId", aiMoveAreaId);
		}
		if (aiMoveTurn != 0)
		{
			jsonObject.AddField("aiMT", aiMoveTurn);
		}
		jsonObject.AddField("aiMS", aiMoveState);
		jsonObject.AddField("aiAP", aiAttackPriority);
		if (aiLinkId != 0)
		{
			jsonObject.AddField("aiLId", aiLinkId);
		}
		if (0 < aiHealParcent)
		{
			jsonObject.AddField("aiHealParcent", aiHealParcent);
		}
		// Written whenever the list exists, even an empty one, together with the current route
		// index.
		if (patrolRouteList != null)
		{
			jsonObject.AddField("patrolRLCounter", patrolRouteList.Count);
			for (int j = 0; j < patrolRouteList.Count; j++)
			{
				jsonObject.AddField("patrolRLX_" + j, patrolRouteList[j].x);
				jsonObject.AddField("patrolRLY_" + j, patrolRouteList[j].y);
			}
			jsonObject.AddField("patrolRouteIndex", patrolRouteIndex);
		}
		if (0 <= healSearchRange)
		{
			jsonObject.AddField("healSearchRange", healSearchRange);
		}
		if (talkEventDataList != null)
		{
			jsonObject.AddField("talkEDLCounter", talkEventDataList.Count);
			for (int k = 0; k < talkEventDataList.Count; k++)
			{
				jsonObject.AddField("tEDLAId_" + k, talkEventDataList[k].advId);
				jsonObject.AddField("tEDLAUId_" + k, talkEventDataList[k].allyUnitId);
				jsonObject.AddField("tEDLTUId_" + k, talkEventDataList[k].targetUnitId);
			}
		}
		// The four persuasion values are saved only while the state is nonzero; otherwise each one
		// reads back as 0.
		if (persuasionEventState != 0)
		{
			jsonObject.AddField("persuasionES", persuasionEventState);
			jsonObject.AddField("persuasionEP", persuasionEventParcent);
			jsonObject.AddField("persuasionCMax", persuasionCounterMax);
			jsonObject.AddField("persuasionC", persuasionCounter);
		}
		if (0 <= deadAdvId)
		{
			jsonObject.AddField("deadAId", deadAdvId);
		}
		// A dead unit's current chip is not saved, so on load the unit is not placed back on any
		// chip.
		if (nowMapChip != null && !checkDead())
		{
			jsonObject.AddField("nowMapChipX", nowMapChip.posX);
			jsonObject.AddField("nowMapChipY", nowMapChip.posY);
		}
		if (startMapChip != null)
		{
			jsonObject.AddField("startMapChipX", startMapChip.posX);
			jsonObject.AddField("startMapChipY", startMapChip.posY);
		}
		jsonObject.AddField("unitX", x);
		jsonObject.AddField("unitY", y);
		// A status effect's turn counter and values are saved only with its flag, so an inactive
		// effect saves none of them.
		if (poisonFlag)
		{
			jsonObject.AddField("poisonFlag", poisonFlag);
			jsonObject.AddField("poisonTurn", poisonTurn);
			jsonObject.AddField("poisonDamage", poisonDamage);
		}
		if (stanFlag)
		{
			jsonObject.AddField("stanFlag", stanFlag);
			jsonObject.AddField("stanTurn", stanTurn);
		}
		if (darkFlag)
		{
			jsonObject.AddField("darkFlag", darkFlag);
			jsonObject.AddField("darkTurn", darkTurn);
			jsonObject.AddField("darkDownHit", darkDownHit);
		}
		if (sleepFlag)
		{
			jsonObject.AddField("sleepFlag", sleepFlag);
		}
		if (deadAfterFlag)
		{
			jsonObject.AddField("deadAfterFlag", deadAfterFlag);
		}
		// The leader mark is stored as its type id, and the reader recreates it through
		// setMarkIcon when that id is above 0.
		if (leaderMark != null)
		{
			jsonObject.AddField("markTypeId", leaderMark.getTypeId());
		}
		return jsonObject;
	}

	/// <summary>
	/// Rebuilds the unit in this order: UnitData, its names from the stage string table, the object
	/// from the saved colour id and data type, the map reference, then every other field. Each
	/// legion entry with the same dataId is then replaced by the restored UnitData, so the unit and
	/// the legion share one instance. A unit flagged as a fellow for the current stage is also
	/// passed to addNewUnitData.
	/// </summary>
	public static UnitObject CreateObjectInterrupt(GameObject _parent, List<List<MapChipObject>> _map, JSONObject _s)
	{
		UnitData savedUnitData = new UnitData();
		savedUnitData.setSaveData(_s.GetField("unitData"));
		if (0 < savedUnitData.nameStrIndex)
		{
			savedUnitData.name = GlobalData.Get().stageData.strList[savedUnitData.nameStrIndex];
		}
		if (0 < savedUnitData.shortNameStrIndex)
		{
			savedUnitData.shortName = GlobalData.Get().stageData.strList[savedUnitData.shortNameStrIndex];
		}
		int savedAttributeColorId = Util.getIntJsonData(_s, "attrC", 0);
		int savedDataType = Util.getIntJsonData(_s, "dataT", 0);
		UnitObject unitObject = CreateObject(_parent, savedUnitData, savedAttributeColorId, savedDataType);
		// This must be set before setInterruptData, which indexes map for every saved chip.
		unitObject.map = _map;
		unitObject.setInterruptData(_s);
		List<UnitData> unitList = UserLegionData.Get().getUnitList();
		for (int i = 0; i < unitList.Count; i++)
		{
			if (unitList[i].dataId == savedUnitData.dataId)
			{
				unitList[i] = savedUnitData;
			}
		}
		if (unitObject.nowStageFellowFlag)
		{
			UserLegionData.Get().addNewUnitData(savedUnitData, false);
		}
		return unitObject;
	}

	/// <summary>
	/// Reads keys in a fixed order. Defaults mirror the writer's skip conditions: -1 for ids and
	/// indices that are written only when non-negative, and 0 or false otherwise.
	/// </summary>
	public void setInterruptData(JSONObject _s)
	{
		attackHitAmountHitPoint = Util.getIntJsonData(_s, "attackHitAHP", 0);
		attackCriticalAmountHitPoint = Util.getIntJsonData(_s, "attackCriAHP", 0);
		attackHitAmount = Util.getIntJsonData(_s, "attackHitA", 0);
		attackCriticalAmount = Util.getIntJsonData(_s, "attackCriA", 0);
		autoFlag = Util.getBoolJsonData(_s, "autoF", false);
		doFlag = Util.getBoolJsonData(_s, "doF", false);
		winConditionStepFlag = Util.getBoolJsonData(_s, "winConditionStepFlag", false);
		appearWaitFlag = Util.getBoolJsonData(_s, "appearWF", false);
		growFlag = Util.getBoolJsonData(_s, "growF", false);
		fellowFlag = Util.getBoolJsonData(_s, "fellowF", false);
		nowStageFellowFlag = Util.getBoolJsonData(_s, "nowStfellowF", false);
		battleBgm = Util.getIntJsonData(_s, "battleBgm", -1);
		useHealFlag = Util.getBoolJsonData(_s, "useHealF", false);
		mapUnitId = Util.getIntJsonData(_s, "mapUId", 0);
		actionOrder = Util.getIntJsonData(_s, "actOrder", 0);
		actionFlag = Util.getBoolJsonData(_s, "actF", false);
		areaDrawFlag = Util.getBoolJsonData(_s, "areaDrawF", false);
		turnOnceEffectFlag = Util.getBoolJsonData(_s, "turnOEF", false);
		createIndex = Util.getIntJsonData(_s, "cIndex", 0);
		rightFlag = Util.getBoolJsonData(_s, "rightF", false);
		checkMoveFlag = Util.getBoolJsonData(_s, "checkMoveF", false);
		int itemCount = Util.getIntJsonData(_s, "useItemIdListCounter", 0);
		// A new list replaces any existing one. The patrol and talk lists below are appended to
		// instead.
		useItemIdList = new List<int>();
		for (int i = 0; i < itemCount; i++)
		{
			useItemIdList.Add(Util.getIntJsonData(_s, "useItemIdList_" + i, 0));
		}
		setNameStageDataIndex = Util.getIntJsonData(_s, "setNameIndex", 0);
		if (0 < setNameStageDataIndex)
		{
			setName = GlobalData.Get().stageData.strList[setNameStageDataIndex];
		}
		stageUnitSkillId_1 = Util.getIntJsonData(_s, "stageUSId_1", 0);
		stageUnitSkillId_2 = Util.getIntJsonData(_s, "stageUSId_2", 0);
		stageUnitSkillId_3 = Util.getIntJsonData(_s, "stageUSId_3", 0);
		stageUnitSkillId_4 = Util.getIntJsonData(_s, "stageUSId_4", 0);
		payExp = Util.getIntJsonData(_s, "payExp", 0);
		unitData.equipItemIndex = Util.getIntJsonData(_s, "eWIndex", 0);
		// A negative equip index means no weapon; any other index equips the weapon at that index
		// again.
		if (unitData.equipItemIndex < 0)
		{
			removeEquipWeapon();
		}
		else
		{
			setEquipWeaponIndex(unitData.equipItemIndex);
		}
		attackFlag = Util.getBoolJsonData(_s, "attackF", false);
		hpNow = Util.getIntJsonData(_s, "hpNow", 0);
		// The gauge takes a ratio: 30 of 40 HP shows as 0.75.
		hpGauge.setHpNow((float)hpNow / (float)getParamHpMax());
		orderIndex = Util.getIntJsonData(_s, "orderIndex", 0);
		chestGetItemIndex = Util.getIntJsonData(_s, "chestGetII", -1);
		chestGetItemDropPercent = Util.getIntJsonData(_s, "chestGetIDP", -1);
		aiState = Util.getIntJsonData(_s, "aiState", 0);
		int chipX = Util.getIntJsonData(_s, "moveTargetMapChipX", 0);
		int chipY = Util.getIntJsonData(_s, "moveTargetMapChipY", 0);
		// Zeros are the defaults for a missing key, so only a nonzero pair resolves a chip; map is
		// indexed [x][y].
		if (chipX != 0 || chipY != 0)
		{
			moveTargetMapChip = map[chipX][chipY];
		}
		chipX = Util.getIntJsonData(_s, "targetChestMapChipX", 0);
		chipY = Util.getIntJsonData(_s, "targetChestMapChipY", 0);
		if (chipX != 0 || chipY != 0)
		{
			targetChestMapChip = map[chipX][chipY];
		}
		moveTargetMapChipAdvEventId = Util.getIntJsonData(_s, "mTMCAEId", -1);
		moveTargetUnitMapId = Util.getIntJsonData(_s, "mTUMId", -1);
		moveTargetUnitId = Util.getIntJsonData(_s, "mTUId", -1);
		aiNearAttack = Util.getIntJsonData(_s, "aiNA", 0);
		aiCounterAttack = Util.getIntJsonData(_s, "aiCA", 0);
		aiMoveAreaId = Util.getIntJsonData(_s, "aiMAId", 0);
		aiMoveTurn = Util.getIntJsonData(_s, "aiMT", 0);
		aiMoveState = Util.getIntJsonData(_s, "aiMS", 0);
		aiAttackPriority = Util.getIntJsonData(_s, "aiAP", 0);
		aiLinkId = Util.getIntJsonData(_s, "aiLId", 0);
		aiHealParcent = Util.getIntJsonData(_s, "aiHealParcent", 0);
		int patrolCount = Util.getIntJsonData(_s, "patrolRLCounter", 0);
		if (0 < patrolCount)
		{
			// Restored entries are appended to any list already present rather than replacing it.
			if (patrolRouteList == null)
			{
				patrolRouteList = new List<PatrolRouteData>();
			}
			for (int j = 0; j < patrolCount; j++)
			{
				PatrolRouteData patrolRouteData = new PatrolRouteData();
				patrolRouteData.x = Util.getIntJsonData(_s, "patrolRLX_" + j, 0);
				patrolRouteData.y = Util.getIntJsonData(_s, "patrolRLY_" + j, 0);
				patrolRouteList.Add(patrolRouteData);
			}
		}
		patrolRouteIndex = Util.getIntJsonData(_s, "patrolRouteIndex", 0);
		healSearchRange = Util.getIntJsonData(_s, "healSearchRange", -1);
		int talkCount = Util.getIntJsonData(_s, "talkEDLCounter", 0);
		if (0 < talkCount)
		{
			if (talkEventDataList == null)
			{
				talkEventDataList = new List<TalkEventData>();
			}
			for (int k = 0; k < talkCount; k++)
			{
				TalkEventData talkEventData = new TalkEventData();
				talkEventData.advId = Util.getIntJsonData(_s, "tEDLAId_" + k, 0);
				talkEventData.allyUnitId = Util.getIntJsonData(_s, "tEDLAUId_" + k, 0);
				talkEventData.targetUnitId = Util.getIntJsonData(_s, "tEDLTUId_" + k, 0);
				talkEventDataList.Add(talkEventData);
			}
		}
		persuasionEventState = Util.getIntJsonData(_s, "persuasionES", 0);
		persuasionEventParcent = Util.getIntJsonData(_s, "persuasionEP", 0);
		persuasionCounterMax = Util.getIntJsonData(_s, "persuasionCMax", 0);
		persuasionCounter = Util.getIntJsonData(_s, "persuasionC", 0);
		deadAdvId = Util.getIntJsonData(_s, "deadAId", -1);
		chipX = Util.getIntJsonData(_s, "nowMapChipX", 0);
		chipY = Util.getIntJsonData(_s, "nowMapChipY", 0);
		// Besides setting the field, setUnitObject is called on both the chip and the unit to link
		// them to each other.
		if (chipX != 0 || chipY != 0)
		{
			nowMapChip = map[chipX][chipY];
			nowMapChip.setUnitObject(this);
			setUnitObject();
		}
		chipX = Util.getIntJsonData(_s, "startMapChipX", 0);
		chipY = Util.getIntJsonData(_s, "startMapChipY", 0);
		if (chipX != 0 || chipY != 0)
		{
			startMapChip = map[chipX][chipY];
		}
		// The drawn position is restored separately from the unit's chip.
		setXY(Util.getFloatJsonData(_s, "unitX", 0f), Util.getFloatJsonData(_s, "unitY", 0f));
		poisonFlag = Util.getBoolJsonData(_s, "poisonFlag", false);
		poisonTurn = Util.getIntJsonData(_s, "poisonTurn", 0);
		poisonDamage = Util.getIntJsonData(_s, "poisonDamage", 0);
		// Each status is reapplied through its setter only when its flag is set, and only after
		// its turn values have been loaded.
		if (poisonFlag)
		{
			setPoison(poisonFlag);
		}
		stanFlag = Util.getBoolJsonData(_s, "stanFlag", false);
		stanTurn = Util.getIntJsonData(_s, "stanTurn", 0);
		if (stanFlag)
		{
			setStan(stanFlag);
		}
		darkFlag = Util.getBoolJsonData(_s, "darkFlag", false);
		darkTurn = Util.getIntJsonData(_s, "darkTurn", 0);
		darkDownHit = Util.getIntJsonData(_s, "darkDownHit", 0);
		if (darkFlag)
		{
			setDark(darkFlag);
		}
		bool sleep = Util.getBoolJsonData(_s, "sleepFlag", false);
		// Unlike the other statuses, sleep is always passed to setSleep, including false when the
		// key is missing.
		setSleep(sleep);
		deadAfterFlag = Util.getBoolJsonData(_s, "deadAfterFlag", false);
		int markTypeId = Util.getIntJsonData(_s, "markTypeId", 0);
		if (0 < markTypeId)
		{
			setMarkIcon(markTypeId);
		}
		// State is applied last, after position, equipment and statuses. A unit in
		// STATE_RESURRECTION_END gets setAlpha_2(0.5f).
		setState(Util.getIntJsonData(_s, "state", 0));
		if (state == STATE_RESURRECTION_END)
		{
			setAlpha_2(0.5f);
		}
	}

	/// <summary>
	/// Logs each chip of move_route with its index and coordinates, or one line when the route is
	/// null.
	/// </summary>
	public void debug_nextMapChip()
	{
		if (move_route == null)
		{
			Debug.Log("move_route null");
		}
		else
		{
			for (int i = 0; i < move_route.Count; i++)
			{
				Debug.Log(string.Concat(new object[] { "move_route[", i, "]=", move_route[i].posX, " , ", move_route[i].posY }));
			}
		}
	}
}
