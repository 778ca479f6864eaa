/*
 * Holds one unit's state (ids, level, experience, five hand slots, learned skills, class-change
 * history and battle logs) and derives its stats from unit and class master data. Stats are kept
 * at ten times their shown value so fractional growth builds up across level-ups. initParam
 * rebuilds them from zero by replaying levelUp, first under the last former class when a
 * class-change history exists. createUnitData or setSaveData must run first, because they cache
 * the master rows that levelUp, the skill checks and the weapon checks read. setSaveData and
 * getSaveData round-trip the state through JSON, storing raw stats only for units with a negative
 * unitId and otherwise recomputing them from the saved level.
 */
using System.Collections.Generic;

public class UnitData
{
	/// <summary>
	/// One class-change record: the class held before the change and the level at which it changed.
	/// initParam replays only the last record in classChangeHistory.
	/// </summary>
	public struct ClassChangeData
	{
		public int beforClassId;
		public int changeLevel;
	}

	// 出撃種別（sortieType）
	public const int SORTIE_TYPE_NULL = 0;
	public const int SORTIE_TYPE_ENABLE = 1;

	public int dataId;
	public int state;
	public int recoveryTime;
	public int leaderFlag;
	public int aiType;
	public EntangledInt unitId = new EntangledInt();
	public EntangledInt classId = new EntangledInt();
	public EntangledInt level = new EntangledInt(1);
	public EntangledInt levelCapSave = new EntangledInt(1);
	public EntangledInt exp = new EntangledInt();
	/// <summary>
	/// Stats at ten times their shown value: getParamX divides by 10, setParamX multiplies by 10,
	/// and getConnectParamX returns the raw scaled number.
	/// </summary>
	private int paramHpMax;
	private int paramPower;
	private int paramMagic;
	private int paramTechnique;
	private int paramSpeed;
	private int paramLuck;
	private int paramCharm;
	private int paramDefense;
	private int paramMagicDefense;
	public List<int> skillLearningList;
	public int equipItemIndex;
	public List<ItemData> equipItem;
	public string levelupMessage;
	public string deadMessage;
	public string name;
	public string shortName;
	public int charaId;
	public int nameStrIndex;
	public int shortNameStrIndex;
	public int dropItemParcent;
	public int dropItemTreasureId;
	public int enemyAiId = -1;
	/// <summary>
	/// Shown gains from the most recent levelUp call, already divided down to whole points; each
	/// call overwrites them.
	/// </summary>
	private int levelupHpMax;
	private int levelupPower;
	private int levelupMagic;
	private int levelupTechnique;
	private int levelupSpeed;
	private int levelupLuck;
	private int levelupCharm;
	private int levelupDefense;
	private int levelupMagicDefense;
	/// <summary>
	/// Cached master rows; levelUp, initParam, the skill checks and the weapon checks dereference
	/// them, so they must be loaded before those are called.
	/// </summary>
	private UnitMasterData.Data unitMstData;
	private ClassMasterData.Data classMstData;
	/// <summary>
	/// Stays null until a change is added or loaded; every reader checks for null or an empty list.
	/// </summary>
	public List<ClassChangeData> classChangeHistory;
	public bool sortieFlag;
	public int sortieType;
	public bool equipState;
	private int logSortieCount;
	/// <summary>
	/// The sortie wait count starts at 9999 here and in createUnitData, and the setter and
	/// incrementer cap it there.
	/// </summary>
	private int logSortieWaitCount;
	private int logBattleCounter;
	private int logWin;
	private int logLose;

	/// <summary>
	/// Creates DefineData.ITEM_MAX_HAVE blank item objects and six empty skill slots; the slot
	/// methods index 0 to 4 directly, so that constant must be at least 5.
	/// </summary>
	public UnitData()
	{
		equipItem = new List<ItemData>();
		for (int i = 0; i < DefineData.ITEM_MAX_HAVE; i++)
		{
			ItemData itemData = new ItemData();
			itemData.type = 0;
			itemData.id = 0;
			itemData.number = 0;
			equipItem.Add(itemData);
		}
		skillLearningList = new List<int>();
		for (int j = 0; j < 6; j++)
		{
			skillLearningList.Add(0);
		}
		logSortieCount = 0;
		logSortieWaitCount = 9999;
		logWin = 0;
		logLose = 0;
	}

	/// <summary>
	/// Reloads the master rows for unitId and classId already set on the object and refreshes names
	/// and messages; stats and level are left unchanged.
	/// </summary>
	public void createUnitData()
	{
		unitMstData = UnitMasterData.Get(unitId.Value);
		classMstData = ClassMasterData.Get(classId.Value);
		setUnitMasterData();
	}

	/// <summary>
	/// Builds a fresh unit from the unit master: its default class, level 1, zero experience, the
	/// master's five starting items, its starting skills and stats grown to initParamLevel.
	/// </summary>
	public void createUnitData(int _unitId)
	{
		unitId.Value = _unitId;
		unitMstData = UnitMasterData.Get(unitId.Value);
		classId.Value = unitMstData.classId;
		classMstData = ClassMasterData.Get(classId.Value);
		setUnitMasterData();
		level.Value = 1;
		exp.Value = 0;
		equipItemIndex = -2;
		// Type 2 entries take their use count from ItemMasterData and type 1 from
		// WeaponMasterData; any other type keeps whatever number the slot already held.
		for (int i = 0; i < 5; i++)
		{
			ItemData itemData = equipItem[i];
			itemData.type = unitMstData.equipItemType[i];
			itemData.id = unitMstData.equipItemId[i];
			if (itemData.type == 2)
			{
				itemData.number = ItemMasterData.Get(itemData.id).maxUseCounter;
			}
			else if (itemData.type == 1)
			{
				itemData.number = WeaponMasterData.Get(itemData.id).maxUseCounter;
			}
		}
		// Master skills are learned before initParam, so they take the first slots and skills
		// gained while levelling fill the slots after them.
		startSkillLeading();
		levelupMessage = UnitLinesLevelUpData.Get.getLines(unitMstData.levelupMessageId, 0);
		deadMessage = UnitLinesLevelUpData.Get.getLines(unitMstData.levelupMessageId, 1);
		initParam(unitMstData.initParamLevel, true);
		logSortieCount = 0;
		logSortieWaitCount = 9999;
		logWin = 0;
		logLose = 0;
	}

	/// <summary>
	/// Puts skillId_1 and then skillId_2 into the first free slots, skipping non-positive ids;
	/// unlike skillLearning() it does not check for duplicates or the class slot limit.
	/// </summary>
	public void startSkillLeading()
	{
		if (0 < unitMstData.skillId_1)
		{
			skillLearning(unitMstData.skillId_1);
		}
		if (0 < unitMstData.skillId_2)
		{
			skillLearning(unitMstData.skillId_2);
		}
	}

	/// <summary>
	/// Resets level to 1 and all stats to 0, then grows them again, so calling it twice with the
	/// same input gives the same result. _level is the target level: the loop runs _level - 1
	/// times.
	/// </summary>
	public void initParam(int _level, bool _skillLeading = false)
	{
		level.Value = 1;
		paramHpMax = 0;
		paramPower = 0;
		paramMagic = 0;
		paramTechnique = 0;
		paramSpeed = 0;
		paramLuck = 0;
		paramCharm = 0;
		paramDefense = 0;
		paramMagicDefense = 0;
		// With a history, the last entry's former class is swapped into classMstData so that
		// levelUp uses its base and growth values. classId itself stays unchanged, so skill
		// lookups still use the current class.
		if (classChangeHistory != null && 0 < classChangeHistory.Count)
		{
			// The current class row is kept here and restored once the former-class pass is done.
			ClassMasterData.Data data = classMstData;
			ClassChangeData classChangeData = classChangeHistory[classChangeHistory.Count - 1];
			classMstData = ClassMasterData.Get(classChangeData.beforClassId);
			paramHpMax += (unitMstData.initParamHpMax + classMstData.initParamHpMax) * 10;
			paramPower += (unitMstData.initParamPower + classMstData.initParamPower) * 10;
			paramMagic += (unitMstData.initParamMagic + classMstData.initParamMagic) * 10;
			paramTechnique += (unitMstData.initParamTechnique + classMstData.initParamTechnique) * 10;
			paramSpeed += (unitMstData.initParamSpeed + classMstData.initParamSpeed) * 10;
			paramLuck += (unitMstData.initParamLuck + classMstData.initParamLuck) * 10;
			paramCharm += (unitMstData.initParamCharm + classMstData.initParamCharm) * 10;
			paramDefense += (unitMstData.initParamDefense + classMstData.initParamDefense) * 10;
			paramMagicDefense += (unitMstData.initParamMagicDefense + classMstData.initParamMagicDefense) * 10;
			// If changeLevel is 10, this calls levelUp 9 times, from level 1 up to level 10.
			while (level.Value < classChangeData.changeLevel)
			{
				levelUp();
			}
			// Dividing by 10 and multiplying back drops the fractional remainder left from the
			// former class.
			paramHpMax = paramHpMax / 10 * 10;
			paramPower = paramPower / 10 * 10;
			paramMagic = paramMagic / 10 * 10;
			paramTechnique = paramTechnique / 10 * 10;
			paramSpeed = paramSpeed / 10 * 10;
			paramLuck = paramLuck / 10 * 10;
			paramCharm = paramCharm / 10 * 10;
			paramDefense = paramDefense / 10 * 10;
			paramMagicDefense = paramMagicDefense / 10 * 10;
			classMstData = data;
			level.Value = 1;
		}
		// The current class base is added on top of whatever the former-class pass left behind,
		// and growth restarts from level 1.
		paramHpMax += (unitMstData.initParamHpMax + classMstData.initParamHpMax) * 10;
		paramPower += (unitMstData.initParamPower + classMstData.initParamPower) * 10;
		paramMagic += (unitMstData.initParamMagic + classMstData.initParamMagic) * 10;
		paramTechnique += (unitMstData.initParamTechnique + classMstData.initParamTechnique) * 10;
		paramSpeed += (unitMstData.initParamSpeed + classMstData.initParamSpeed) * 10;
		paramLuck += (unitMstData.initParamLuck + classMstData.initParamLuck) * 10;
		paramCharm += (unitMstData.initParamCharm + classMstData.initParamCharm) * 10;
		paramDefense += (unitMstData.initParamDefense + classMstData.initParamDefense) * 10;
		paramMagicDefense += (unitMstData.initParamMagicDefense + classMstData.initParamMagicDefense) * 10;
		// initParam(5) calls levelUp four times and ends at level 5. With _skillLeading, the skill
		// lookup runs after each level-up, so it sees the new level.
		for (int i = 1; i < _level; i++)
		{
			levelUp();
			if (_skillLeading)
			{
				skillLearning();
			}
		}
	}

	/// <summary>
	/// charaId is copied only for non-negative unitId; for negative ids setSaveData reads it from
	/// the save instead.
	/// </summary>
	private void setUnitMasterData()
	{
		name = unitMstData.name;
		shortName = unitMstData.shortName;
		if (0 <= unitId.Value)
		{
			charaId = unitMstData.charaId;
		}
		levelupMessage = UnitLinesLevelUpData.Get.getLines(unitMstData.levelupMessageId, 0);
		deadMessage = UnitLinesLevelUpData.Get.getLines(unitMstData.levelupMessageId, 1);
	}

	/// <summary>
	/// Raises level first, then adds each stat's scaled growth, clipped so that the scaled value
	/// does not rise past the unit's limit times 10.
	/// </summary>
	public void levelUp()
	{
		level.Value++;
		// Each growth rate is the unit's rate plus the class rate, and levelUpParam scales it by
		// the new level.
		int num = levelUpParam(unitMstData.growParamHpMax + classMstData.growParamHpMax);
		int num2 = levelUpParam(unitMstData.growParamPower + classMstData.growParamPower);
		int num3 = levelUpParam(unitMstData.growParamMagic + classMstData.growParamMagic);
		int num4 = levelUpParam(unitMstData.growParamTechnique + classMstData.growParamTechnique);
		int num5 = levelUpParam(unitMstData.growParamSpeed + classMstData.growParamSpeed);
		int num6 = levelUpParam(unitMstData.growParamLuck + classMstData.growParamLuck);
		int num7 = levelUpParam(unitMstData.growParamCharm + classMstData.growParamCharm);
		int num8 = levelUpParam(unitMstData.growParamDefense + classMstData.growParamDefense);
		int num9 = levelUpParam(unitMstData.growParamMagicDefense + classMstData.growParamMagicDefense);
		// With limitParamHpMax 20 the cap is 200; at 195 with a gain of 7, the gain is cut to 5 so
		// the stat lands on exactly 200.
		if (unitMstData.limitParamHpMax * 10 < paramHpMax + num)
		{
			num = unitMstData.limitParamHpMax * 10 - paramHpMax;
		}
		if (unitMstData.limitParamPower * 10 < paramPower + num2)
		{
			num2 = unitMstData.limitParamPower * 10 - paramPower;
		}
		if (unitMstData.limitParamMagic * 10 < paramMagic + num3)
		{
			num3 = unitMstData.limitParamMagic * 10 - paramMagic;
		}
		if (unitMstData.limitParamTechnique * 10 < paramTechnique + num4)
		{
			num4 = unitMstData.limitParamTechnique * 10 - paramTechnique;
		}
		if (unitMstData.limitParamSpeed * 10 < paramSpeed + num5)
		{
			num5 = unitMstData.limitParamSpeed * 10 - paramSpeed;
		}
		if (unitMstData.limitParamLuck * 10 < paramLuck + num6)
		{
			num6 = unitMstData.limitParamLuck * 10 - paramLuck;
		}
		if (unitMstData.limitParamCharm * 10 < paramCharm + num7)
		{
			num7 = unitMstData.limitParamCharm * 10 - paramCharm;
		}
		if (unitMstData.limitParamDefense * 10 < paramDefense + num8)
		{
			num8 = unitMstData.limitParamDefense * 10 - paramDefense;
		}
		if (unitMstData.limitParamMagicDefense * 10 < paramMagicDefense + num9)
		{
			num9 = unitMstData.limitParamMagicDefense * 10 - paramMagicDefense;
		}
		// The pre-gain values are kept so the shown gain can be computed on whole points rather
		// than on scaled units.
		int num10 = paramHpMax;
		int num11 = paramPower;
		int num12 = paramMagic;
		int num13 = paramTechnique;
		int num14 = paramSpeed;
		int num15 = paramLuck;
		int num16 = paramCharm;
		int num17 = paramDefense;
		int num18 = paramMagicDefense;
		paramHpMax += num;
		paramPower += num2;
		paramMagic += num3;
		paramTechnique += num4;
		paramSpeed += num5;
		paramLuck += num6;
		paramCharm += num7;
		paramDefense += num8;
		paramMagicDefense += num9;
		// Going from 195 to 202 gives 20 - 19 = 1 shown point, even though only 7 scaled units
		// were added.
		levelupHpMax = paramHpMax / 10 - num10 / 10;
		levelupPower = paramPower / 10 - num11 / 10;
		levelupMagic = paramMagic / 10 - num12 / 10;
		levelupTechnique = paramTechnique / 10 - num13 / 10;
		levelupSpeed = paramSpeed / 10 - num14 / 10;
		levelupLuck = paramLuck / 10 - num15 / 10;
		levelupCharm = paramCharm / 10 - num16 / 10;
		levelupDefense = paramDefense / 10 - num17 / 10;
		levelupMagicDefense = paramMagicDefense / 10 - num18 / 10;
	}

	/// <summary>
	/// Called after level has been raised, so level.Value + 1 is one past the new level. A rate of
	/// 0.5 reaching level 2 gives (int)(0.5 * 3 * 5) = 7 scaled units; the fraction is truncated.
	/// </summary>
	private int levelUpParam(float _growParam)
	{
		int num = (int)(_growParam * (float)(level.Value + 1) * 5f);
		return num;
	}

	public void setParamLevel(int _level)
	{
		level.Value = _level;
	}

	public int getParamLevel()
	{
		return level.Value;
	}

	/// <summary>
	/// levelCapSave is saved only when above 1 and loads as 1 when absent, so level 1 needs no
	/// field.
	/// </summary>
	public void setSaveLevel()
	{
		int value = level.Value;
		levelCapSave.Value = value;
	}

	public int getSaveLevel()
	{
		return levelCapSave.Value;
	}

	/// <summary>
	/// Integer division truncates the scaled value: 237 is shown as 23.
	/// </summary>
	public int getParamHpMax()
	{
		return paramHpMax / 10;
	}

	public int getParamPower()
	{
		return paramPower / 10;
	}

	public int getParamMagic()
	{
		return paramMagic / 10;
	}

	public int getParamTechnique()
	{
		return paramTechnique / 10;
	}

	public int getParamSpeed()
	{
		return paramSpeed / 10;
	}

	public int getParamLuck()
	{
		return paramLuck / 10;
	}

	public int getParamCharm()
	{
		return paramCharm / 10;
	}

	public int getParamDefense()
	{
		return paramDefense / 10;
	}

	public int getParamMagicDefense()
	{
		return paramMagicDefense / 10;
	}

	/// <summary>
	/// Setting whole points drops any fraction that had built up: 23 is stored as 230.
	/// </summary>
	public void setParamHpMax(int _param)
	{
		paramHpMax = _param * 10;
	}

	public void setParamPower(int _param)
	{
		paramPower = _param * 10;
	}

	public void setParamMagic(int _param)
	{
		paramMagic = _param * 10;
	}

	public void setParamTechnique(int _param)
	{
		paramTechnique = _param * 10;
	}

	public void setParamSpeed(int _param)
	{
		paramSpeed = _param * 10;
	}

	public void setParamLuck(int _param)
	{
		paramLuck = _param * 10;
	}

	public void setParamCharm(int _param)
	{
		paramCharm = _param * 10;
	}

	public void setParamDefense(int _param)
	{
		paramDefense = _param * 10;
	}

	public void setParamMagicDefense(int _param)
	{
		paramMagicDefense = _param * 10;
	}

	public int getConnectParamHpMax()
	{
		return paramHpMax;
	}

	public int getConnectParamPower()
	{
		return paramPower;
	}

	public int getConnectParamMagic()
	{
		return paramMagic;
	}

	public int getConnectParamTechnique()
	{
		return paramTechnique;
	}

	public int getConnectParamSpeed()
	{
		return paramSpeed;
	}

	public int getConnectParamLuck()
	{
		return paramLuck;
	}

	public int getConnectParamCharm()
	{
		return paramCharm;
	}

	public int getConnectParamDefense()
	{
		return paramDefense;
	}

	public int getConnectParamMagicDefense()
	{
		return paramMagicDefense;
	}

	/// <summary>
	/// These return the gains from the last levelUp call. During initParam that is the final
	/// replayed level, not a single real level-up.
	/// </summary>
	public int getLevelupParamHpMax()
	{
		return levelupHpMax;
	}

	public int getLevelupParamPower()
	{
		return levelupPower;
	}

	public int getLevelupParamMagic()
	{
		return levelupMagic;
	}

	public int getLevelupParamTechnique()
	{
		return levelupTechnique;
	}

	public int getLevelupParamSpeed()
	{
		return levelupSpeed;
	}

	public int getLevelupParamLuck()
	{
		return levelupLuck;
	}

	public int getLevelupParamCharm()
	{
		return levelupCharm;
	}

	public int getLevelupParamDefense()
	{
		return levelupDefense;
	}

	public int getLevelupParamMagicDefense()
	{
		return levelupMagicDefense;
	}

	/// <summary>
	/// Writes into the existing ItemData object in place, so references other code holds to that
	/// slot see the change.
	/// </summary>
	public void setEquipItem(int _index, int _itemType, int _itemId, int _itemNumber)
	{
		ItemData itemData = equipItem[_index];
		itemData.type = _itemType;
		itemData.id = _itemId;
		itemData.number = _itemNumber;
	}

	/// <summary>
	/// Returns the first empty (type 0) slot among the five, or -1 when all are filled.
	/// </summary>
	public int getBlankHandItemIndex()
	{
		int result = -1;
		for (int i = 0; i < 5; i++)
		{
			if (equipItem[i].type == 0)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	public int getBlankHandItemNumber()
	{
		int num = 0;
		for (int i = 0; i < 5; i++)
		{
			if (equipItem[i].type == 0)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// True when any weapon slot holds a use count from 0 up to one below its master maximum;
	/// counts at or above the maximum and negative counts do not count.
	/// </summary>
	public bool checkWeaponRepair()
	{
		for (int i = 0; i < 5; i++)
		{
			if (equipItem[i].type == 1 && 0 <= equipItem[i].number && equipItem[i].number < WeaponMasterData.Get(equipItem[i].id).maxUseCounter)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Starts a new item or weapon at its full master use count; other types start at 0. It is
	/// placed at the first empty slot.
	/// </summary>
	public void addHandItem(int _type, int _itemId)
	{
		int num = 0;
		if (_type == 2)
		{
			num = ItemMasterData.Get(_itemId).maxUseCounter;
		}
		else if (_type == 1)
		{
			num = WeaponMasterData.Get(_itemId).maxUseCounter;
		}
		addHandItem(_type, _itemId, num, getBlankHandItemIndex());
	}

	/// <summary>
	/// Fields are copied down one slot from _index onward and the slot 4 entry is overwritten, so
	/// the objects stay in place. Inserting at 2 into [A,B,-,-,-] gives [A,B,N,-,-].
	/// </summary>
	public void addHandItem(int _type, int _itemId, int _number, int _index)
	{
		for (int num = 4; _index < num; num--)
		{
			equipItem[num].type = equipItem[num - 1].type;
			equipItem[num].id = equipItem[num - 1].id;
			equipItem[num].number = equipItem[num - 1].number;
		}
		ItemData itemData = equipItem[_index];
		itemData.type = _type;
		itemData.id = _itemId;
		itemData.number = _number;
	}

	/// <summary>
	/// Keeps equipItemIndex on the same item: deleting the equipped slot clears it to -1, and
	/// deleting slot 1 while slot 3 is equipped moves it to 2. The later slots then shift up and
	/// slot 4 is blanked.
	/// </summary>
	public void deleteHandItem(int _index)
	{
		if (_index == equipItemIndex)
		{
			equipItemIndex = -1;
		}
		else if (_index < equipItemIndex)
		{
			equipItemIndex--;
		}
		for (int i = _index; i < 4; i++)
		{
			equipItem[i].type = equipItem[i + 1].type;
			equipItem[i].id = equipItem[i + 1].id;
			equipItem[i].number = equipItem[i + 1].number;
		}
		ItemData itemData = equipItem[4];
		itemData.type = 0;
		itemData.id = 0;
		itemData.number = 0;
	}

	/// <summary>
	/// Unlike add and delete, this swaps the ItemData objects themselves rather than copying their
	/// fields.
	/// </summary>
	public void changeItemOrder(int _index_1, int _index_2)
	{
		ItemData value = equipItem[_index_1];
		equipItem[_index_1] = equipItem[_index_2];
		equipItem[_index_2] = value;
	}

	/// <summary>
	/// Scans the whole list, not just the first five slots, for a weapon with zero uses left.
	/// </summary>
	public bool checkHandItemNumber()
	{
		for (int i = 0; i < equipItem.Count; i++)
		{
			if (equipItem[i].type == 1 && equipItem[i].number == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fills the first zero slot; when no slot is free, the skill is dropped without notice.
	/// </summary>
	public void skillLearning(int _skillId)
	{
		for (int i = 0; i < skillLearningList.Count; i++)
		{
			if (skillLearningList[i] == 0)
			{
				skillLearningList[i] = _skillId;
				break;
			}
		}
	}

	public void skillAllForget()
	{
		for (int i = 0; i < skillLearningList.Count; i++)
		{
			skillLearningList[i] = 0;
		}
	}

	/// <summary>
	/// Learns the skill the learning table gives for this unit, class and current level, but only
	/// when the id is positive, not already known, and the class has a free slot.
	/// </summary>
	public void skillLearning()
	{
		int skillId = SkillLearningMasterData.Instance.getSkillId(unitId.Value, classId.Value, level.Value);
		if (0 < skillId && !checkSkillLearningSame(skillId) && !checkSkillLearningOver())
		{
			skillLearning(skillId);
		}
	}

	public bool checkSkillLearningSame(int _skillId)
	{
		for (int i = 0; i < skillLearningList.Count; i++)
		{
			if (0 < skillLearningList[i] && skillLearningList[i] == _skillId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts positive ids against the class's skillSlot: with skillSlot 4 and four learned skills,
	/// this returns true.
	/// </summary>
	public bool checkSkillLearningOver()
	{
		int num = 0;
		for (int i = 0; i < skillLearningList.Count; i++)
		{
			if (0 < skillLearningList[i])
			{
				num++;
			}
		}
		if (classMstData.skillSlot <= num)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Restores a unit from JSON, with missing fields defaulting to 0. Normal units get their stats
	/// rebuilt from master data; negative-unitId units get their saved raw stats back.
	/// </summary>
	public void setSaveData(JSONObject s)
	{
		dataId = Util.getIntJsonData(s, "dId", 0);
		unitId.Value = Util.getIntJsonData(s, "uId", 0);
		classId.Value = Util.getIntJsonData(s, "cId", 0);
		// The class row must be cached before initParam below, which reads it for base and growth
		// values.
		classMstData = ClassMasterData.Get(classId.Value);
		int intJsonData = Util.getIntJsonData(s, "level", 0);
		exp.Value = Util.getIntJsonData(s, "exp", 0);
		equipItemIndex = Util.getIntJsonData(s, "eIIndex", 0);
		for (int i = 0; i < 5; i++)
		{
			ItemData itemData = equipItem[i];
			itemData.type = Util.getIntJsonData(s, "eIT" + i, 0);
			itemData.id = Util.getIntJsonData(s, "eIId" + i, 0);
			itemData.number = Util.getIntJsonData(s, "eIN" + i, 0);
		}
		for (int j = 0; j < skillLearningList.Count; j++)
		{
			skillLearningList[j] = Util.getIntJsonData(s, "skill" + j, 0);
		}
		enemyAiId = Util.getIntJsonData(s, "enemyAiId", 0);
		dropItemParcent = Util.getIntJsonData(s, "dropIPa", 0);
		dropItemTreasureId = Util.getIntJsonData(s, "dropITId", 0);
		nameStrIndex = Util.getIntJsonData(s, "nameStrIndex", 0);
		shortNameStrIndex = Util.getIntJsonData(s, "shortNameStrIndex", 0);
		classMstData = ClassMasterData.Get(classId.Value);
		// Non-negative ids rebuild stats from the saved level and history, so stats are never
		// stored for them.
		if (0 <= unitId.Value)
		{
			unitMstData = UnitMasterData.Get(unitId.Value);
			int intJsonData2 = Util.getIntJsonData(s, "classChangeHC", 0);
			if (0 < intJsonData2)
			{
				classChangeHistory = new List<ClassChangeData>();
				for (int k = 0; k < intJsonData2; k++)
				{
					ClassChangeData item;
					item = new ClassChangeData
					{
						changeLevel = Util.getIntJsonData(s, "classChangeHLv_" + k, 0),
						beforClassId = Util.getIntJsonData(s, "classChangeHId_" + k, 0)
					};
					classChangeHistory.Add(item);
				}
			}
			level.Value = 1;
			// Skill learning is left off here so the skill list just loaded is not changed by the
			// replay.
			initParam(intJsonData);
		}
		else
		{
			// Negative-unitId units have no unit master row to rebuild from, so the scaled stats
			// are read back exactly as getSaveData wrote them.
			level.Value = intJsonData;
			charaId = Util.getIntJsonData(s, "charaId", 0);
			paramHpMax = Util.getIntJsonData(s, "pHM", 0);
			paramPower = Util.getIntJsonData(s, "pP", 0);
			paramMagic = Util.getIntJsonData(s, "pM", 0);
			paramTechnique = Util.getIntJsonData(s, "pT", 0);
			paramSpeed = Util.getIntJsonData(s, "pS", 0);
			paramLuck = Util.getIntJsonData(s, "pL", 0);
			paramCharm = Util.getIntJsonData(s, "pC", 0);
			paramDefense = Util.getIntJsonData(s, "pD", 0);
			paramMagicDefense = Util.getIntJsonData(s, "pMD", 0);
		}
		logBattleCounter = Util.getIntJsonData(s, "logBC", 0);
		logSortieCount = Util.getIntJsonData(s, "logSortieCount", 0);
		logSortieWaitCount = Util.getIntJsonData(s, "logSortieWaitCount", 0);
		logWin = Util.getIntJsonData(s, "logWin", 0);
		logLose = Util.getIntJsonData(s, "logLose", 0);
		levelCapSave.Value = Util.getIntJsonData(s, "lvCap", 1);
		// Runs last to refresh names and messages from the unit master row.
		setUnitMasterData();
	}

	/// <summary>
	/// Writes the same keys setSaveData reads. Raw stats are written only for negative unitId;
	/// otherwise only the class-change history is written, and only when it is non-empty.
	/// </summary>
	public JSONObject getSaveData()
	{
		JSONObject jSONObject = new JSONObject();
		jSONObject.AddField("dId", dataId);
		jSONObject.AddField("uId", unitId.Value);
		jSONObject.AddField("cId", classId.Value);
		jSONObject.AddField("level", level.Value);
		jSONObject.AddField("exp", exp.Value);
		jSONObject.AddField("eIIndex", equipItemIndex);
		for (int i = 0; i < 5; i++)
		{
			jSONObject.AddField("eIT" + i, equipItem[i].type);
			jSONObject.AddField("eIId" + i, equipItem[i].id);
			jSONObject.AddField("eIN" + i, equipItem[i].number);
		}
		for (int j = 0; j < skillLearningList.Count; j++)
		{
			jSONObject.AddField("skill" + j, skillLearningList[j]);
		}
		if (unitId.Value < 0)
		{
			jSONObject.AddField("charaId", charaId);
			jSONObject.AddField("pHM", paramHpMax);
			jSONObject.AddField("pP", paramPower);
			jSONObject.AddField("pM", paramMagic);
			jSONObject.AddField("pT", paramTechnique);
			jSONObject.AddField("pS", paramSpeed);
			jSONObject.AddField("pL", paramLuck);
			jSONObject.AddField("pC", paramCharm);
			jSONObject.AddField("pD", paramDefense);
			jSONObject.AddField("pMD", paramMagicDefense);
		}
		else if (classChangeHistory != null && 0 < classChangeHistory.Count)
		{
			jSONObject.AddField("classChangeHC", classChangeHistory.Count);
			for (int k = 0; k < classChangeHistory.Count; k++)
			{
				jSONObject.AddField("classChangeHLv_" + k, classChangeHistory[k].changeLevel);
				jSONObject.AddField("classChangeHId_" + k, classChangeHistory[k].beforClassId);
			}
		}
		jSONObject.AddField("enemyAiId", enemyAiId);
		jSONObject.AddField("dropIPa", dropItemParcent);
		jSONObject.AddField("dropITId", dropItemTreasureId);
		jSONObject.AddField("nameStrIndex", nameStrIndex);
		jSONObject.AddField("shortNameStrIndex", shortNameStrIndex);
		jSONObject.AddField("logBC", logBattleCounter);
		jSONObject.AddField("logSortieCount", logSortieCount);
		jSONObject.AddField("logSortieWaitCount", logSortieWaitCount);
		jSONObject.AddField("logWin", logWin);
		jSONObject.AddField("logLose", logLose);
		// lvCap is left out at 1 or below, matching the load default of 1.
		if (1 < levelCapSave.Value)
		{
			jSONObject.AddField("lvCap", levelCapSave.Value);
		}
		return jSONObject;
	}

	/// <summary>
	/// MemberwiseClone copies fields shallowly, so only equipItem is rebuilt with new objects. The
	/// skill list and the class-change history list are shared with the original.
	/// </summary>
	public UnitData Clone()
	{
		UnitData obj = (UnitData)MemberwiseClone();
		obj.equipItem = new List<ItemData>();
		for (int i = 0; i < equipItem.Count; i++)
		{
			ItemData item = new ItemData
			{
				type = equipItem[i].type,
				id = equipItem[i].id,
				number = equipItem[i].number,
				selectFlag = equipItem[i].selectFlag
			};
			obj.equipItem.Add(item);
		}
		return obj;
	}

	public UnitMasterData.Data GetUnitMasterData()
	{
		return unitMstData;
	}

	public ClassMasterData.Data GetClassMasterData()
	{
		return classMstData;
	}

	/// <summary>
	/// Changes only the class id and cached row; stats are not recomputed until initParam is
	/// called.
	/// </summary>
	public void SetClassData(int classId)
	{
		this.classId.Value = classId;
		classMstData = ClassMasterData.Get(classId);
	}

	/// <summary>
	/// Returns the smaller of the unit and class limits: with unit 40 and class 30 it returns 30.
	/// </summary>
	public int GetLevleMax()
	{
		if (unitMstData.maxLevel < classMstData.maxLevel)
		{
			return unitMstData.maxLevel;
		}
		return classMstData.maxLevel;
	}

	/// <summary>
	/// Also checks the legion-wide cap from UserLegionData: with unit 40, class 30 and cap 25,
	/// level 25 counts as maxed.
	/// </summary>
	public bool CheckLevelMax()
	{
		if (unitMstData.maxLevel <= level.Value)
		{
			return true;
		}
		if (classMstData.maxLevel <= level.Value)
		{
			return true;
		}
		if (UserLegionData.Get().getUnitLevelCap() <= level.Value)
		{
			return true;
		}
		return false;
	}

	public bool CheckChangeItemUnit()
	{
		return unitMstData.changeItemFlg;
	}

	public bool CheckHuntingUnit()
	{
		return unitMstData.huntingFlg;
	}

	public bool checkMonster()
	{
		if (2000 <= classId.Value && classId.Value < 3000)
		{
			return true;
		}
		return false;
	}

	public bool checkSex(int _type)
	{
		if (unitMstData.sex == DefineData.SEX_TYPE_BOTH || unitMstData.sex == _type)
		{
			return true;
		}
		return false;
	}

	public bool checkHealClass()
	{
		int value = classId.Value;
		if (value == 1050 || value == 1051 || value == 1052 || value == 2080 || value == 2081 || value == 2082)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when any slot holds a type 2 item whose master resultType is ITEM_RESULT_EXP_LEARNING.
	/// </summary>
	public bool checkExpLearning()
	{
		for (int i = 0; i < equipItem.Count; i++)
		{
			if (equipItem[i].type == 2 && ItemMasterData.Get(equipItem[i].id).resultType == DefineData.ITEM_RESULT_EXP_LEARNING)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An exact unitId match passes. For units whose class id lies in 2000-2999, so does any unit
	/// in the evolution list returned for this unit.
	/// </summary>
	public bool checkUnitId(int _unitId)
	{
		if (unitId.Value == _unitId)
		{
			return true;
		}
		if (checkMonster())
		{
			List<EvolutionMasterData.Data> evolutionUnitListLow = EvolutionMasterData.Instance.GetEvolutionUnitListLow(unitId.Value);
			for (int i = 0; i < evolutionUnitListLow.Count; i++)
			{
				if (evolutionUnitListLow[i].unitId == _unitId)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns "-" for negative unitId or a maxed level. Otherwise the experience is compared with
	/// the table value for the unit's expTable at its current level.
	/// </summary>
	public string getExpText(int _type = 0)
	{
		if (!checkExpText())
		{
			return "-";
		}
		int expTable = UnitMasterData.Get(unitId.Value).expTable;
		int num = 0;
		int num2 = ExpTableMasterData.Instance.getExpTable(expTable, level.Value);
		int value = exp.Value;
		// With exp 45 and a table value of 100, type 0 gives "45/100" and any other type gives
		// "45".
		if (_type == 0)
		{
			return string.Empty + (value - num) + "/" + (num2 - num);
		}
		return string.Empty + (value - num);
	}

	private bool checkExpText()
	{
		if (unitId.Value < 0)
		{
			return false;
		}
		if (CheckLevelMax())
		{
			return false;
		}
		return true;
	}

	public int checkClassWeaponLimit(int _index)
	{
		return checkClassWeaponLimit(WeaponMasterData.Get(equipItem[_index].id));
	}

	public int checkClassWeaponLimit(WeaponMasterData.Data wd)
	{
		return checkClassWeaponLimit(wd, classMstData);
	}

	/// <summary>
	/// Returns 0 when allowed, and otherwise a nonzero code. 1 means the weapon type is not among
	/// the class's three types, the unit is a monster-range class and the weapon has passFlag, or
	/// the first restriction requires another character. 2 means the first restriction requires
	/// another class. 3 means either attribute restriction fails. 4 and 5 are the second
	/// restriction's character and class failures.
	/// </summary>
	public int checkClassWeaponLimit(WeaponMasterData.Data wd, ClassMasterData.Data cd)
	{
		int num = 1;
		if (cd.equipWeaponType_1 == wd.weaponType)
		{
			num = 0;
		}
		if (cd.equipWeaponType_2 == wd.weaponType)
		{
			num = 0;
		}
		if (cd.equipWeaponType_3 == wd.weaponType)
		{
			num = 0;
		}
		if (checkMonster() && wd.passFlag)
		{
			num = 1;
		}
		// Restrictions are checked only when the weapon type already passed. The class restriction
		// compares against this unit's classId, while the attribute restriction reads cd.
		if (num == 0)
		{
			if (wd.weaponEquipLimitType_1 == DefineData.WEAPON_EQUIP_LIMIT_TYPE_CHARA)
			{
				if (wd.weaponEquipLimitId_1 != charaId)
				{
					num = 1;
				}
			}
			else if (wd.weaponEquipLimitType_1 == DefineData.WEAPON_EQUIP_LIMIT_TYPE_CLASS)
			{
				if (wd.weaponEquipLimitId_1 != classId.Value)
				{
					num = 2;
				}
			}
			else if (wd.weaponEquipLimitType_1 == DefineData.WEAPON_EQUIP_LIMIT_TYPE_ATTRIBUTE)
			{
				bool flag = false;
				for (int i = 0; i < cd.unitAttribute.Count; i++)
				{
					if (wd.weaponEquipLimitId_1 == cd.unitAttribute[i])
					{
						flag = true;
					}
				}
				if (!flag)
				{
					num = 3;
				}
			}
			// The second restriction is checked after the first and overwrites its code: a
			// first-class failure (2) followed by a second-character failure returns 4.
			if (wd.weaponEquipLimitType_2 == DefineData.WEAPON_EQUIP_LIMIT_TYPE_CHARA)
			{
				if (wd.weaponEquipLimitId_2 != charaId)
				{
					num = 4;
				}
			}
			else if (wd.weaponEquipLimitType_2 == DefineData.WEAPON_EQUIP_LIMIT_TYPE_CLASS)
			{
				if (wd.weaponEquipLimitId_2 != classId.Value)
				{
					num = 5;
				}
			}
			else if (wd.weaponEquipLimitType_2 == DefineData.WEAPON_EQUIP_LIMIT_TYPE_ATTRIBUTE)
			{
				bool flag2 = false;
				for (int j = 0; j < cd.unitAttribute.Count; j++)
				{
					if (wd.weaponEquipLimitId_2 == cd.unitAttribute[j])
					{
						flag2 = true;
					}
				}
				if (!flag2)
				{
					num = 3;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Appends in call order; initParam replays only the last entry, so the newest change must be
	/// added last.
	/// </summary>
	public void addClassChangeHistory(int _level, int _beforClassId)
	{
		if (classChangeHistory == null)
		{
			classChangeHistory = new List<ClassChangeData>();
		}
		ClassChangeData item;
		item = new ClassChangeData
		{
			changeLevel = _level,
			beforClassId = _beforClassId
		};
		classChangeHistory.Add(item);
	}

	/// <summary>
	/// Empties the list but keeps it non-null.
	/// </summary>
	public void clearClassChangeHistory()
	{
		if (classChangeHistory != null)
		{
			classChangeHistory.Clear();
		}
	}

	public void setLogBattleCounter(int _val)
	{
		logBattleCounter = _val;
	}

	public int getLogBattleCounter()
	{
		return logBattleCounter;
	}

	public void setLogSortieCount(int _val)
	{
		logSortieCount = _val;
	}

	public int getLogSortieCount()
	{
		return logSortieCount;
	}

	public void addLogSortieCount()
	{
		logSortieCount++;
	}

	/// <summary>
	/// Stored win and loss counts are clamped to 99999 here and in the incrementers.
	/// </summary>
	public void setLogWin(int _count)
	{
		logWin = _count;
		if (99999 < logWin)
		{
			logWin = 99999;
		}
	}

	public int getLogWin(int _count)
	{
		return logWin;
	}

	public void addLogWin()
	{
		logWin++;
		if (99999 < logWin)
		{
			logWin = 99999;
		}
	}

	public void setLogLose(int _count)
	{
		logLose = _count;
		if (99999 < logLose)
		{
			logLose = 99999;
		}
	}

	public int getLogLose(int _count)
	{
		return logLose;
	}

	public void addLogLose()
	{
		logLose++;
		if (99999 < logLose)
		{
			logLose = 99999;
		}
	}

	/// <summary>
	/// The no-argument getters clamp further to 9999 for display, while the stored count may run up
	/// to 99999.
	/// </summary>
	public int getLogWin()
	{
		if (9999 < logWin)
		{
			return 9999;
		}
		return logWin;
	}

	public int getLogLose()
	{
		if (9999 < logLose)
		{
			return 9999;
		}
		return logLose;
	}

	/// <summary>
	/// Undoes one loss, never going below zero.
	/// </summary>
	public void backLogLose()
	{
		logLose--;
		if (logLose < 0)
		{
			logLose = 0;
		}
	}

	/// <summary>
	/// Values of 9999 or more are stored as 9999.
	/// </summary>
	public void setLogSortieWaitCount(int _val)
	{
		logSortieWaitCount = _val;
		if (9999 <= logSortieWaitCount)
		{
			logSortieWaitCount = 9999;
		}
	}

	public int getLogSortieWaitCount()
	{
		return logSortieWaitCount;
	}

	public void addLogSortieWaitCount()
	{
		if (logSortieWaitCount < 9999)
		{
			logSortieWaitCount++;
		}
	}

	public void clearLogSortieWaitCount()
	{
		logSortieWaitCount = 0;
	}

	/// <summary>
	/// Reads the sortie counters and a comma-separated history string: "2,10,1001,20,1050" gives
	/// two entries, (level 10, class 1001) and (level 20, class 1050).
	/// </summary>
	public void setConnectClassChangeData(string _data)
	{
		JSONObject s = new JSONObject(_data);
		logSortieCount = Util.getIntJsonData(s, "logSortieC", 0);
		logSortieWaitCount = Util.getIntJsonData(s, "logSortieWC", 0);
		if (9999 <= logSortieWaitCount)
		{
			logSortieWaitCount = 9999;
		}
		string stringJsonData = Util.getStringJsonData(s, "ssHistory", string.Empty);
		// An empty or missing history string returns here, leaving any existing history unchanged.
		if (stringJsonData == null || 0 >= stringJsonData.Length)
		{
			return;
		}
		string[] array = stringJsonData.Split(',');
		int num = 0;
		// The first number is the entry count; each entry then takes two more fields, level
		// followed by class id.
		int num2 = int.Parse(array[num++]);
		if (classChangeHistory == null)
		{
			classChangeHistory = new List<ClassChangeData>();
		}
		else
		{
			classChangeHistory.Clear();
		}
		for (int i = 0; i < num2; i++)
		{
			ClassChangeData item;
			item = new ClassChangeData
			{
				changeLevel = int.Parse(array[num++]),
				beforClassId = int.Parse(array[num++])
			};
			classChangeHistory.Add(item);
		}
	}

	/// <summary>
	/// Builds the string setConnectClassChangeData parses: count first, then level and class id for
	/// each entry.
	/// </summary>
	public string getConnectClassChangeData()
	{
		JSONObject jSONObject = new JSONObject();
		jSONObject.AddField("logSortieC", logSortieCount);
		jSONObject.AddField("logSortieWC", logSortieWaitCount);
		string text = null;
		int num = 0;
		if (classChangeHistory != null)
		{
			num = classChangeHistory.Count;
		}
		// With no history the string is just "0", which the reader parses as zero entries.
		text = string.Empty + num;
		for (int i = 0; i < num; i++)
		{
			text = text + "," + classChangeHistory[i].changeLevel;
			text = text + "," + classChangeHistory[i].beforClassId;
		}
		jSONObject.AddField("ssHistory", text);
		return jSONObject.print();
	}
}
