/*
 * Reads the unit's hand skills and the per-battle trigger lists to answer skill questions and to
 * prepare skill effects for a fight. Hand skills are read through getHandSkillCount and
 * getHandSkill, and are scanned in hand order on every call. The exe methods rebuild a trigger
 * list for one attack number (1 selects the _1 list, any other number the _2 list), and the check
 * and get methods read those lists back. The defender's exeSkillBattleTriggerDT_2 reaches into the
 * attacker's AT list and removes ailment entries, so the attacker's exeSkillBattleTriggerAT must
 * run first. Lookups that find nothing return a fresh placeholder Data or SkillMasterData.Get(0)
 * rather than null.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class UnitObject : MonoBehaviour {
	/// <summary>
	/// Maps result types 0 to 12 to one stat adder each, passing _addParam through unchanged; any
	/// other value changes nothing.
	/// </summary>
	private void addSkillResult(int _resultType, int _addParam) {
		if (_resultType == 0) addParamAddHpMax(_addParam);
		else if (_resultType == 1) addParamAddPower(_addParam);
		else if (_resultType == 2) addParamAddMagic(_addParam);
		else if (_resultType == 3) addParamAddTechnique(_addParam);
		else if (_resultType == 4) addParamAddSpeed(_addParam);
		else if (_resultType == 5) addParamAddLuck(_addParam);
		else if (_resultType == 6) addParamAddDefence(_addParam);
		else if (_resultType == 7) addParamAddMagicDefence(_addParam);
		else if (_resultType == 8) addParamAddHit(_addParam);
		else if (_resultType == 9) addParamAddAvoid(_addParam);
		else if (_resultType == 10) addParamAddCritical(_addParam);
		else if (_resultType == 11) addParamAddCriticalAvoid(_addParam);
		else if (_resultType == 12) addParamAddAttack(_addParam);
	}

	private bool checkSkillOpenKey() {
		for (int i = 0; i < getHandSkillCount(); i++) {
			if (getHandSkill(i).type == SkillTypeDefine.SKILL_TYPE_OPEN_KEY) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Starts at 100 and scales by each matching entry's percent, truncating with integer division
	/// at each step. For example, entries of 150 and 150 give 100*150/100 = 150, then 150*150/100 =
	/// 225. With a null or empty list, or no match, the result stays 100.
	/// </summary>
	private int checkSkillSp(int _spType) {
		int spRate = 100;
		if (battleSkillTriggerSPList != null) {
			for (int i = 0; i < battleSkillTriggerSPList.Count; i++) {
				SkillMasterData.Data d = battleSkillTriggerSPList[i];
				// The two skill types keep the SP type and the rate at different param slots: [0]
				// and [1] for the plain type, [1] and [2] for the random one.
				if (d.type == SkillTypeDefine.SKILL_TYPE_SP && d.param[0] == _spType) {
					spRate = spRate * d.param[1] / 100;
				} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_SP && d.param[1] == _spType) {
					spRate = spRate * d.param[2] / 100;
				}
			}
		}
		return spRate;
	}

	/// <summary>
	/// Creates the list on first use and empties it afterwards, so it must run before
	/// addSkillSpList, which adds without a null check.
	/// </summary>
	public void clearSkillSpList() {
		if (battleSkillTriggerSPList == null) {
			battleSkillTriggerSPList = new List<SkillMasterData.Data>();
		} else {
			battleSkillTriggerSPList.Clear();
		}
	}

	public void addSkillSpList(SkillMasterData.Data _d) {
		battleSkillTriggerSPList.Add(_d);
	}

	/// <summary>
	/// Uses the same type and param-slot matching as checkSkillSp, but only reports whether any
	/// entry matches.
	/// </summary>
	public bool checkSkillSpList(int _type) {
		if (battleSkillTriggerSPList != null) {
			for (int i = 0; i < battleSkillTriggerSPList.Count; i++) {
				if (battleSkillTriggerSPList[i].type == SkillTypeDefine.SKILL_TYPE_SP) {
					if (battleSkillTriggerSPList[i].param[0] == _type) {
						return true;
					}
				} else if (battleSkillTriggerSPList[i].type == SkillTypeDefine.SKILL_TYPE_RANDOM_SP) {
					if (battleSkillTriggerSPList[i].param[1] == _type) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Sums param[0] over every self-heal skill in hand, so duplicate skills stack; the result is 0
	/// when there is none.
	/// </summary>
	public int checkSkillSelfHeal() {
		int addHeal = 0;
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == SkillTypeDefine.SKILL_TYPE_SELF_HEAL) {
				addHeal += d.param[0];
			}
		}
		return addHeal;
	}

	/// <summary>
	/// For each such skill, searches the map around the unit's current chip with param[0] as the
	/// range. It adds param[1] only when that search returns no units, so each skill contributes 0
	/// or param[1] on its own.
	/// </summary>
	public int checkSkillSelfHeal_2() {
		int addHeal = 0;
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == SkillTypeDefine.SKILL_TYPE_AREA_NON_ALLY_SELF_HEAL) {
				// A new list per skill, so a search from one skill cannot leak into the next
				// skill's count check.
				List<UnitObject> setUnitList = new List<UnitObject>();
  				GlobalData.Get().gameManager.searchRangeUnitList_2(setUnitList, getNowMapChip(), d.param[0], attribute, 0, -1);
				if (setUnitList.Count == 0) {
					addHeal += d.param[1];
				}
			}
		}
		return addHeal;
	}

	public bool checkSkillAreaAllyHeal() {
		for (int i = 0; i < getHandSkillCount(); i++) {
			if (getHandSkill(i).type == SkillTypeDefine.SKILL_TYPE_AREA_ALLY_HEAL) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each matching skill runs its own range search and heals every unit it finds by param[1]. A
	/// unit in range of two such skills is healed twice. Returns true if any skill found at least
	/// one unit.
	/// </summary>
	public bool exeSkillAreaAllyHeal() {
		bool flag = false;
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == SkillTypeDefine.SKILL_TYPE_AREA_ALLY_HEAL) {
				List<UnitObject> setUnitList = new List<UnitObject>();
  				GlobalData.Get().gameManager.searchRangeUnitList_2(setUnitList, getNowMapChip(), d.param[0], attribute, 0, -1);
				if (setUnitList.Count > 0) {
					flag = true;
					for (int i2 = 0; i2 < setUnitList.Count; i2++) {
						setUnitList[i2].healing_2(d.param[1]);
						// Puts each healed unit into the heal text effect state so the amount is
						// shown.
						setUnitList[i2].setState(STATE_HEAL_TEXT_EFFECT);
					}
				}
			}
		}
		return flag;
	}

	/// <summary>
	/// Adds up param[0] from every turn-damage skill in hand; the result is 0 when none is held.
	/// </summary>
	public int checkSkillTurnDamage() {
		int damage = 0;
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == SkillTypeDefine.SKILL_TYPE_TURN_DAMAGE) {
				damage += d.param[0];
			}
		}
		return damage;
	}

	/// <summary>
	/// Returns the first qualifying skill in hand order. The HP-based variant qualifies only at or
	/// below its threshold: with param[0] = 30, a unit at 25% HP triggers it and one at 31% does
	/// not. With no match, returns SkillMasterData.Get(0).
	/// </summary>
	public SkillMasterData.Data checkSkillFirstAttack() {
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == SkillTypeDefine.SKILL_TYPE_COUNTER_FIRST_ATTACK) {
				return d;
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_HP_UNDER_SELF_FIRST_ATTACK && getParamHpNowPercent() <= d.param[0]) {
				return d;
			}
		}
		return (SkillMasterData.Get(0));
	}

	public bool checkSkillPreventDoubleAttack() {
		for (int i = 0; i < getHandSkillCount(); i++) {
			if (getHandSkill(i).type == SkillTypeDefine.SKILL_TYPE_PREVENT_DOUBLE_ATTACK) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The fixed double-attack skill always qualifies. The random one is tried only when
	/// _battleFlag is true, and since &amp;&amp; short-circuits, checkSkillTrigger is not called at
	/// all outside battle.
	/// </summary>
	public SkillMasterData.Data checkSkillDoubleAttack(bool _battleFlag = false) {
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == SkillTypeDefine.SKILL_TYPE_DOUBLE_ATTACK) {
				return d;
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_DOUBLE_ATTACK && _battleFlag && checkSkillTrigger(d.param[0])) {
				return d;
			}
		}
		return (SkillMasterData.Get(0));
	}

	/// <summary>
	/// Returns the first hand skill whose type equals _skillType; otherwise a new Data whose type
	/// is SKILL_TYPE_NON, which callers can compare against.
	/// </summary>
	public SkillMasterData.Data checkSkill(int _skillType) {
		SkillMasterData.Data retD = new SkillMasterData.Data();
		retD.type = SkillTypeDefine.SKILL_TYPE_NON;
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == _skillType) {
				retD = d;
				break;
			}
		}
		return retD;
	}

	/// <summary>
	/// Stops at the first skill whose trigger check passes, so later candidates are never tried
	/// once one succeeds. The two skill types keep their trigger value at different slots, param[2]
	/// and param[1].
	/// </summary>
	public SkillMasterData.Data checkSkillItemDropTrigger(int _skillType) {
		SkillMasterData.Data retD = new SkillMasterData.Data();
		retD.type = SkillTypeDefine.SKILL_TYPE_NON;
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == SkillTypeDefine.SKILL_TYPE_ATTACK_GET_ITME) {
				if (checkSkillTrigger(d.param[2])) {
					retD = d;
					break;
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_ATTACK_UP_ITEM_DROP) {
				if (checkSkillTrigger(d.param[1])) {
					retD = d;
					break;
				}
			}
		}
		return retD;
	}

	/// <summary>
	/// Checks the attacker's equipped weapon against this unit's damage-attribute skills. The power
	/// variant needs a power weapon, the magic variant a magic weapon, and the plain variant only
	/// the attribute match. There is no break, so when several match, the last one in hand order is
	/// returned.
	/// </summary>
	public SkillMasterData.Data checkSkillWeaponAttributeDT(int _skillType, UnitObject _attackUnit) {
		SkillMasterData.Data retD = new SkillMasterData.Data();
		int weaponType = _attackUnit.getEquipWeaponEffectType();
		int weaponAttr = _attackUnit.getEquipWeaponAttribute();
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == SkillTypeDefine.SKILL_TYPE_DF_ATTRIBUTE_SELF_DAMAGE_POWER) {
				if (weaponType == DefineData.WEAPON_EFFECT_TYPE_POWER && weaponAttr == d.param[0]) {
					retD = d;
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_DF_ATTRIBUTE_SELF_DAMAGE_MAGIC) {
				if (weaponType == DefineData.WEAPON_EFFECT_TYPE_MAGIC && weaponAttr == d.param[0]) {
					retD = d;
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_DF_ATTRIBUTE_SELF_DAMAGE) {
				if (weaponAttr == d.param[0]) {
					retD = d;
				}
			}
		}
		return retD;
	}

	/// <summary>
	/// Returns the first entry of the given type in the chosen AT list. When nothing is found, or
	/// the list is null, the placeholder has its id set to SKILL_TYPE_NON.
	/// </summary>
	public SkillMasterData.Data checkSkillBattleTriggerAT(int _attackNumber, int _skillType) {
		SkillMasterData.Data retD = new SkillMasterData.Data();
		retD.id = SkillTypeDefine.SKILL_TYPE_NON;
		if (_attackNumber == 1) {
			if (battleSkillTriggerATList_1 != null) {
				for (int i = 0; i < battleSkillTriggerATList_1.Count; i++) {
					if (battleSkillTriggerATList_1[i].type == _skillType) {
						retD = battleSkillTriggerATList_1[i];
						break;
					}
				}
			}
		} else {
			if (battleSkillTriggerATList_2 != null) {
				for (int i = 0; i < battleSkillTriggerATList_2.Count; i++) {
					if (battleSkillTriggerATList_2[i].type == _skillType) {
						retD = battleSkillTriggerATList_2[i];
						break;
					}
				}
			}
		}
		return retD;
	}

	public void deleteSkillBattleTrigger(int _attackNumber, int _skillType) {
		List<SkillMasterData.Data> trigerList = null;
		if (_attackNumber == 1) {
			trigerList = battleSkillTriggerATList_1;
		} else {
			trigerList = battleSkillTriggerATList_2;
		}
		if (trigerList != null) {
			// Walks backwards so that removing an entry does not shift the indices still to be
			// visited; every entry of the type is removed.
			for (int i = trigerList.Count-1; 0 <= i; i--) {
				if (trigerList[i].type == _skillType) {
					trigerList.Remove(trigerList[i]);
				}
			}
		}
	}

	/// <summary>
	/// Reads AT list 1 only, because exeSkillBattleTriggerHeal appends heal triggers into that same
	/// list.
	/// </summary>
	public SkillMasterData.Data checkSkillBattleTriggerHeal(int _skillType) {
		SkillMasterData.Data retD = new SkillMasterData.Data();
		retD.id = SkillTypeDefine.SKILL_TYPE_NON;
		if (battleSkillTriggerATList_1 != null) {
			for (int i = 0; i < battleSkillTriggerATList_1.Count; i++) {
				if (battleSkillTriggerATList_1[i].type == _skillType) {
					retD = battleSkillTriggerATList_1[i];
					break;
				}
			}
		}
		return retD;
	}

	/// <summary>
	/// Same lookup as the AT version, but over the defender-side lists filled by the DT exe
	/// methods.
	/// </summary>
	public SkillMasterData.Data checkSkillBattleTriggerDT(int _attackNumber, int _skillType) {
		SkillMasterData.Data retD = new SkillMasterData.Data();
		retD.id = SkillTypeDefine.SKILL_TYPE_NON;
		if (_attackNumber == 1) {
			if (battleSkillTriggerDTList_1 != null) {
				for (int i = 0; i < battleSkillTriggerDTList_1.Count; i++) {
					if (battleSkillTriggerDTList_1[i].type == _skillType) {
						retD = battleSkillTriggerDTList_1[i];
						break;
					}
				}
			}
		} else {
			if (battleSkillTriggerDTList_2 != null) {
				for (int i = 0; i < battleSkillTriggerDTList_2.Count; i++) {
					if (battleSkillTriggerDTList_2[i].type == _skillType) {
						retD = battleSkillTriggerDTList_2[i];
						break;
					}
				}
			}
		}
		return retD;
	}

	/// <summary>
	/// Returns the list object itself, which may be null, so callers see later changes to it.
	/// </summary>
	public List<SkillMasterData.Data> getSkillBattleTriggerATList(int _attackNumber) {
		if (_attackNumber == 1) {
			return battleSkillTriggerATList_1;
		}
		return battleSkillTriggerATList_2;
	}

	public List<SkillMasterData.Data> getSkillBattleTriggerDTList(int _attackNumber) {
		if (_attackNumber == 1) {
			return battleSkillTriggerDTList_1;
		}
		return battleSkillTriggerDTList_2;
	}

	public List<SkillMasterData.Data> getSkillBattleTriggerHealList() {
		return battleSkillTriggerATList_1;
	}

	/// <summary>
	/// Empties the chosen AT list, then rolls each attack-side hand skill and appends those that
	/// pass. Adds go straight to the list, so it must already exist before this call.
	/// </summary>
	public void exeSkillBattleTriggerAT(int _attackNumber, UnitObject _defenseUnit) {
		List<SkillMasterData.Data> trigerList = null;
		if (_attackNumber == 1) {
			if (battleSkillTriggerATList_1 != null) {
				battleSkillTriggerATList_1.Clear();
			}
			trigerList = battleSkillTriggerATList_1;
		} else {
			if (battleSkillTriggerATList_2 != null) {
				battleSkillTriggerATList_2.Clear();
			}
			trigerList = battleSkillTriggerATList_2;
		}
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_LUCK_NON_COST_ATTACK) {
				if (checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_UP_DAMAGE) {
				if (checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DEFENSE) {
				if (checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_DAMAGE_HEAL) {
				if (checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_PERFECT_KILL) {
				if (checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_HP_DECREASE_ADD_DAMAGE) {
				if (checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON) {
				// The three ailment skills are skipped when the defender's checkObject() is true.
				// Otherwise they roll with param[0].
				if (!_defenseUnit.checkObject() && checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN) {
				if (!_defenseUnit.checkObject() && checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK) {
				if (!_defenseUnit.checkObject() && checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_ATTACK_UP) {
				if (checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_AT_ATTRIBUTE_SELF_PARAM_UP) {
				// The unit's own weapon attribute must equal param[1]. Because it is tested first,
				// the roll only happens when it matches.
				if (getEquipWeaponAttribute() == d.param[1] && checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_SP) {
				// Rolls first, then appends only if the defender has attribute param[1]. The break
				// keeps the skill from being added twice when the attribute appears more than
				// once.
				if (checkSkillTrigger(d.param[0])) {
					List<int> attrList = _defenseUnit.getParamUnitAttribute();
					for (int i2 = 0; i2 < attrList.Count; i2++) {
						if (attrList[i2] == d.param[1]) {
							trigerList.Add(d);
							break;
						}
					}
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_BATTLE_RANGE_PARAM_UP) {
				// Not rolled: the skill triggers when the map-chip distance lies in the inclusive
				// range param[0] to param[1]. Here param[2] must be 0, 1 or 3; the defender side
				// takes 2 or 4 and above. For example, param 1 and 2 at distance 2 qualifies.
				int distance = MapUtil.getMapChipDistance(this, _defenseUnit);
				if (d.param[0] <= distance && distance <= d.param[1]) {
					if (d.param[2] == 0 || d.param[2] == 1 || d.param[2] == 3) {
						trigerList.Add(d);
					}	
				}
			}
		}
	}

	/// <summary>
	/// Empties the chosen DT list and fills it with range-based skills plus the unit's
	/// perfect-avoid skills. exeSkillBattleTriggerDT_2 clears the same list, so whichever of the
	/// two runs later decides what the list holds.
	/// </summary>
	public void exeSkillBattleTriggerDT(int _attackNumber, UnitObject _attackUnit) {
		List<SkillMasterData.Data> trigerList = null;
		if (_attackNumber == 1) {
			if (battleSkillTriggerDTList_1 != null) {
				battleSkillTriggerDTList_1.Clear();
			}
			trigerList = battleSkillTriggerDTList_1;
		} else {
			if (battleSkillTriggerDTList_2 != null) {
				battleSkillTriggerDTList_2.Clear();
			}
			trigerList = battleSkillTriggerDTList_2;
		}
		int weaponType = _attackUnit.getEquipWeaponEffectType();
		int weaponAttr = _attackUnit.getEquipWeaponAttribute();
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == SkillTypeDefine.SKILL_TYPE_BATTLE_RANGE_PARAM_UP) {
				int distance = MapUtil.getMapChipDistance(this, _attackUnit);
				if (d.param[0] <= distance && distance <= d.param[1]) {
					if (d.param[2] == 2 || 4 <= d.param[2]) {
						trigerList.Add(d);
					}	
				}
			}
		}
		// An id of 0 means the unit has no such skill. The attack-only and magic-only variants
		// also need the attacker's weapon to be of that effect type.
		if (getParamPerfectAvoidSkill().id != 0) {
			trigerList.Add(getParamPerfectAvoidSkill());
		}
		if (getParamPerfectAvoidAttackSkill().id != 0 && weaponType == DefineData.WEAPON_EFFECT_TYPE_POWER) {
			trigerList.Add(getParamPerfectAvoidAttackSkill());
		}
		if (getParamPerfectAvoidMagicSkill().id != 0 && weaponType == DefineData.WEAPON_EFFECT_TYPE_MAGIC) {
			trigerList.Add(getParamPerfectAvoidMagicSkill());
		}
	}

	/// <summary>
	/// Builds the defender's list from rolled damage-cut and attribute skills and from ailment
	/// resistances. The resistances also delete the matching ailment from the attacker's AT list
	/// for the same attack number, so this must run after the attacker's exeSkillBattleTriggerAT.
	/// </summary>
	public void exeSkillBattleTriggerDT_2(int _attackNumber, UnitObject _attackUnit) {
		List<SkillMasterData.Data> trigerList = null;
		if (_attackNumber == 1) {
			if (battleSkillTriggerDTList_1 != null) {
				battleSkillTriggerDTList_1.Clear();
			}
			trigerList = battleSkillTriggerDTList_1;
		} else {
			if (battleSkillTriggerDTList_2 != null) {
				battleSkillTriggerDTList_2.Clear();
			}
			trigerList = battleSkillTriggerDTList_2;
		}
		int weaponType = _attackUnit.getEquipWeaponEffectType();
		int weaponAttr = _attackUnit.getEquipWeaponAttribute();
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DAMAGE_POWER) {
				if (weaponType == DefineData.WEAPON_EFFECT_TYPE_POWER) {
					if (checkSkillTrigger(d.param[0])) {
						trigerList.Add(d);
					}
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DAMAGE_MAGIC) {
				if (weaponType == DefineData.WEAPON_EFFECT_TYPE_MAGIC) {
					if (checkSkillTrigger(d.param[0])) {
						trigerList.Add(d);	
					}
				} 
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DAMAGE) {
				if (checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_DF_ATTRIBUTE_SELF_DAMAGE_POWER) {
				// The attribute to match is at param[1] and the roll value at param[0], and the
				// roll happens only after the weapon checks pass.
				if (weaponType == DefineData.WEAPON_EFFECT_TYPE_POWER && weaponAttr == d.param[1] && checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_DF_ATTRIBUTE_SELF_DAMAGE_MAGIC) {
				if (weaponAttr == d.param[1] && weaponType == DefineData.WEAPON_EFFECT_TYPE_MAGIC && checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);	
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_DF_ATTRIBUTE_SELF_DAMAGE) {
				if (weaponAttr == d.param[1] && checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_REGISTANCE) {
				if (d.param[1] == 0) {
					if (_attackUnit.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON).type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON && checkSkillTrigger(d.param[0])) {
						trigerList.Add(d);
						_attackUnit.deleteSkillBattleTrigger(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON);
					}
					if (_attackUnit.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN).type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN && checkSkillTrigger(d.param[0])) {
						trigerList.Add(d);
						_attackUnit.deleteSkillBattleTrigger(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN);
					}
					if (_attackUnit.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK).type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK && checkSkillTrigger(d.param[0])) {
						trigerList.Add(d);
						_attackUnit.deleteSkillBattleTrigger(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK);
					}
				} else if (d.param[1] == 1) {
					if (_attackUnit.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON).type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON && checkSkillTrigger(d.param[0])) {
						trigerList.Add(d);
						_attackUnit.deleteSkillBattleTrigger(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON);
					}
				} else if (d.param[1] == 2) {
					if (_attackUnit.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN).type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN && checkSkillTrigger(d.param[0])) {
						trigerList.Add(d);
						_attackUnit.deleteSkillBattleTrigger(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN);
					}
				} else if (d.param[1] == 3) {
					if (_attackUnit.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK).type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK && checkSkillTrigger(d.param[0])) {
						trigerList.Add(d);
						_attackUnit.deleteSkillBattleTrigger(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK);
					}
				}
			} else if (d.type == SkillTypeDefine.SKILL_TYPE_PROTECT_ABNORMAL) {
				if (d.param[1] == 0) {
					if (_attackUnit.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON).type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON) {
						trigerList.Add(d);
						_attackUnit.deleteSkillBattleTrigger(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON);
					}
					if (_attackUnit.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN).type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN) {
						trigerList.Add(d);
						_attackUnit.deleteSkillBattleTrigger(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN);
					}
					if (_attackUnit.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK).type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK) {
						trigerList.Add(d);
						_attackUnit.deleteSkillBattleTrigger(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK);
					}
				} else if (d.param[1] == 1) {
					if (_attackUnit.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON).type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON) {
						trigerList.Add(d);
						_attackUnit.deleteSkillBattleTrigger(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON);
					}
				} else if (d.param[1] == 2) {
					if (_attackUnit.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN).type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN) {
						trigerList.Add(d);
						_attackUnit.deleteSkillBattleTrigger(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN);
					}
				} else if (d.param[1] == 3) {
					if (_attackUnit.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK).type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK) {
						trigerList.Add(d);
						_attackUnit.deleteSkillBattleTrigger(_attackNumber, SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Appends rolled ally heal-up skills to AT list 1 without clearing it first. Entries already
	/// there stay, and the list must exist.
	/// </summary>
	public void exeSkillBattleTriggerHeal(UnitObject _defenseUnit) {
		List<SkillMasterData.Data> trigerList = battleSkillTriggerATList_1;
		for (int i = 0; i < getHandSkillCount(); i++) {
			SkillMasterData.Data d = getHandSkill(i);
			if (d.type == SkillTypeDefine.SKILL_TYPE_RANDOM_ALLY_UP_HEAL) {
				if (checkSkillTrigger(d.param[0])) {
					trigerList.Add(d);
				}
			}
		}
	}

	/// <summary>
	/// Appends directly with no duplicate check, so the same skill can be queued more than once.
	/// </summary>
	public void addSkillBattleTriggerAT(int _attackNumber, SkillMasterData.Data _skillData) {
		List<SkillMasterData.Data> trigerList = null;
		if (_attackNumber == 1) {
			trigerList = battleSkillTriggerATList_1;
		} else {
			trigerList = battleSkillTriggerATList_2;
		}
		trigerList.Add(_skillData);
	}

	public void addSkillBattleTriggerDT(int _attackNumber, SkillMasterData.Data _skillData) {
		List<SkillMasterData.Data> trigerList = null;
		if (_attackNumber == 1) {
			trigerList = battleSkillTriggerDTList_1;
		} else {
			trigerList = battleSkillTriggerDTList_2;
		}
		trigerList.Add(_skillData);
	}

	/// <summary>
	/// Removes by id rather than by type, walking backwards for the same index reason as
	/// deleteSkillBattleTrigger. The chosen list must not be null.
	/// </summary>
	public void deleteSkillBattleTriggerDT(int _attackNumber, int _skillId) {
		List<SkillMasterData.Data> trigerList = null;
		if (_attackNumber == 1) {
			trigerList = battleSkillTriggerDTList_1;
		} else {
			trigerList = battleSkillTriggerDTList_2;
		}
		for (int i = trigerList.Count-1; 0 <= i; i--) {
			if (trigerList[i].id == _skillId) {
				trigerList.Remove(trigerList[i]);
			}
		}
	}
}
