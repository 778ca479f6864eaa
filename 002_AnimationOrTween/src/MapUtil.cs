/*
 * Static battle math for a grid tactics map, covering hit chance, critical chance, damage after
 * skill modifiers, healing, reflected damage and tile distance between units that may span several
 * chips. The hit-chance and damage calculations both call getMapChipDistance to decide whether
 * range-conditional skills apply. getAiAttackTargetSerchDamage scores a target by combining two
 * getAttackDamage calls with two getParcentBattleHit calls. getAttackDamage also changes state on
 * the units it is given: it clears and refills the attacker's SP skill list, and it records
 * triggered skills under the attack number. Every percentage is integer arithmetic, so fractions
 * are truncated.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds no fields; every member is static and changes only state reached through the UnitObject
/// arguments.
/// </summary>
public class MapUtil
{
	// 命中判定
	public static bool checkBattleHitSuccess( UnitObject _attackUnit, UnitObject _defencsUnit, int _terrain, bool _actionFlag )
	{
		// At 100 the hit is certain with no roll.
		int parcentHit = getParcentBattleHit(_attackUnit, _defencsUnit, _terrain, _actionFlag);
		if( 100 <= parcentHit )
		{
			return true;
		}
		// Below 100, the attacker's own roll against the clamped percentage decides the outcome.
		return _attackUnit.checkAttackHit(parcentHit);
	}

	// 命中パーセント取得
	public static int getParcentBattleHit( UnitObject _attackUnit, UnitObject _defenseUnit, int _terrain, bool _actionFlag )
	{
		// The defender's complete-avoid skills are checked before anything else, including the
		// attacker's certain-hit skill. An id other than 0 means the skill is present.
		if (_defenseUnit.getParamPerfectAvoidSkill().id != 0)
		{
			return 0;
		}
		// This avoidance applies only against attackers whose weapon effect type is power; the
		// next check does the same for magic.
		if (_defenseUnit.getParamPerfectAvoidAttackSkill().id != 0 && _attackUnit.getEquipWeaponEffectType() == DefineData.WEAPON_EFFECT_TYPE_POWER)
		{
			return 0;
		}
		if (_defenseUnit.getParamPerfectAvoidMagicSkill().id != 0 && _attackUnit.getEquipWeaponEffectType() == DefineData.WEAPON_EFFECT_TYPE_MAGIC)
		{
			return 0;
		}
		// A certain-hit skill returns 100 straight away, so terrain and every later modifier are
		// ignored.
		SkillMasterData.Data skillPower = _attackUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_ATTACK_CERTAINLY_HIT);
		if (skillPower.type == SkillTypeDefine.SKILL_TYPE_ATTACK_CERTAINLY_HIT)
		{
			return 100;
		}
		int attackHitDex = _attackUnit.getParamHitPower_2();
		int defenseHitDex = _defenseUnit.getParamAvoidPower();
		// The base is the gap between the two shares of their sum. For hit 30 against avoid 10:
		// 30*100/40 - 10*100/40 = 75 - 25 = 50. If the sum is 0 or below, the division is skipped
		// and the base stays 0.
		int dexHitMax = attackHitDex + defenseHitDex;
		int parcent = 0;
		if( 0 < dexHitMax )
		{
			parcent = attackHitDex * 100 / dexHitMax - defenseHitDex * 100 / dexHitMax;
		}
		// The weapon's hit bonus is added, then the terrain value supplied by the caller is
		// subtracted as percentage points.
		parcent += _attackUnit.getEquipWeapon().hitAttack;
		parcent -= _terrain;
		// The next four blocks pair up by _actionFlag. When it is false, the attacker's
		// COUNTER_SELF_UP_HIT_AVOID bonus and the defender's ATTACK_SELF_UP_HIT_AVOID penalty
		// apply. When it is true, the attacker's ATTACK_SELF_UP_HIT_AVOID bonus and the defender's
		// COUNTER_SELF_UP_HIT_AVOID penalty apply. Each skill's param[0] is the change in points.
		if (!_actionFlag)
		{
			skillPower = _attackUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_COUNTER_SELF_UP_HIT_AVOID);
			if (skillPower.type == SkillTypeDefine.SKILL_TYPE_COUNTER_SELF_UP_HIT_AVOID)
			{
				parcent += skillPower.param[0];
			}
		}
		if (_actionFlag)
		{
			skillPower = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_COUNTER_SELF_UP_HIT_AVOID);
			if (skillPower.type == SkillTypeDefine.SKILL_TYPE_COUNTER_SELF_UP_HIT_AVOID)
			{
				parcent -= skillPower.param[0];
			}
		}
		if (_actionFlag)
		{
			skillPower = _attackUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_ATTACK_SELF_UP_HIT_AVOID);
			if (skillPower.type == SkillTypeDefine.SKILL_TYPE_ATTACK_SELF_UP_HIT_AVOID)
			{
				parcent += skillPower.param[0];
			}
		}
		if (!_actionFlag)
		{
			skillPower = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_ATTACK_SELF_UP_HIT_AVOID);
			if (skillPower.type == SkillTypeDefine.SKILL_TYPE_ATTACK_SELF_UP_HIT_AVOID)
			{
				parcent -= skillPower.param[0];
			}
		}
		// param[0] is the opposing unit's weapon type that activates the skill, and param[1] is
		// the points gained or lost.
		skillPower = _attackUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_EQUIP_ENEMY_SELF_UP_HIT_AVOID);
		if (skillPower.type == SkillTypeDefine.SKILL_TYPE_EQUIP_ENEMY_SELF_UP_HIT_AVOID
		    && _defenseUnit.getEquipWeaponType() == skillPower.param[0])
		{
			parcent += skillPower.param[1];
		}
		skillPower = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_EQUIP_ENEMY_SELF_UP_HIT_AVOID);
		if (skillPower.type == SkillTypeDefine.SKILL_TYPE_EQUIP_ENEMY_SELF_UP_HIT_AVOID
		    && _attackUnit.getEquipWeaponType() == skillPower.param[0])
		{
			parcent -= skillPower.param[1];
		}
		// For range skills, param[0] to param[1] is an inclusive distance window and param[3] is
		// the amount. param[2] picks the effect: 1 raises the holder's hit as attacker, and 2
		// lowers the attacker's hit when held by the defender.
		int distance = MapUtil.getMapChipDistance(_attackUnit, _defenseUnit);
		skillPower = _attackUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_BATTLE_RANGE_PARAM_UP);
		if (skillPower.type == SkillTypeDefine.SKILL_TYPE_BATTLE_RANGE_PARAM_UP
		    && skillPower.param[0] <= distance
		    && distance <= skillPower.param[1]
		    && skillPower.param[2] == 1)
		{
			parcent += skillPower.param[3];
		}
		skillPower = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_BATTLE_RANGE_PARAM_UP);
		if (skillPower.type == SkillTypeDefine.SKILL_TYPE_BATTLE_RANGE_PARAM_UP
		    && skillPower.param[0] <= distance
		    && distance <= skillPower.param[1]
		    && skillPower.param[2] == 2)
		{
			parcent -= skillPower.param[3];
		}
		// The result is clamped to 0..100, so -15 becomes 0 and 130 becomes 100. A result of
		// exactly 0 is what the AI score treats as unable to hit.
		if (parcent < 0)
		{
			parcent = 0;
		}
		if (100 < parcent)
		{
			parcent = 100;
		}
		return parcent;
	}

	// 必殺判定
	public static bool checkBattleCriticalSuccess( UnitObject _attackUnit, UnitObject _defencsUnit, bool _actionFlag  )
	{
		// The outcome is the attacker's critical roll against the clamped percentage.
		int parcentCritical = getParcentBattleCritical(_attackUnit, _defencsUnit, _actionFlag);
		return _attackUnit.checkAttackCritical(parcentCritical);
	}

	// クリティカルパーセント取得
	public static int getParcentBattleCritical( UnitObject _attackUnit, UnitObject _defencsUnit, bool _actionFlag )
	{
		// Only the attacker's critical parameter feeds the percentage, which is clamped to 0..100.
		int parcent = 0;
		parcent = _attackUnit.getParamCriticalHit();
		if (parcent < 0)
		{
			parcent = 0;
		}
		if (100 < parcent)
		{
			parcent = 100;
		}
		return parcent;
	}
	
	/// <summary>
	/// Scores a target as damage dealt minus counter damage taken, where higher is better. For
	/// example, dealing 8 and receiving 5 scores 3.
	/// </summary>
	public static int getAiAttackTargetSerchDamage(UnitObject _attack, UnitObject _defence)
	{
		// The default arguments leave _attackNumber at 0, so every trigger-based random skill
		// lookup inside getAttackDamage is skipped.
		int damagePower = MapUtil.getAttackDamage(_attack, _defence);
		int counterPower = MapUtil.getAttackDamage(_defence, _attack);
		
		// A negative raw damage means the hit does nothing, so it is floored at 0 before the
		// subtraction.
		if (damagePower < 0)
		{
			damagePower = 0;
		}
		if (counterPower < 0)
		{
			counterPower = 0;
		}

		// A zero hit chance removes that side's damage. The counter is evaluated with _actionFlag
		// false and the initiating unit's terrain avoid.
		if (MapUtil.getParcentBattleHit(_attack, _defence, _defence.getTerrainAvoid(), true) == 0)
		{
			damagePower = 0;
		}
		if (MapUtil.getParcentBattleHit(_defence, _attack, _attack.getTerrainAvoid(), false) == 0)
		{
			counterPower = 0;
		}
		
		int attackRangeMin = _attack.getAttackRangeMin();
		int attackRangeMax = _attack.getAttackRangeMax();
		int defenceRangeMin = _defence.getAttackRangeMin();
		int defenceRangeMax = _defence.getAttackRangeMax();
		
		// 確定反撃なし
		if (attackRangeMin < defenceRangeMin || defenceRangeMax < attackRangeMax)
		{
			counterPower = 0;
		}

		// 確定119戦闘不能
		if (_defence.getParamHpNow() <= damagePower)
		{
			// A kill sets the counter to -1000, so the score becomes damage + 1000. For example,
			// 12 damage against 10 HP scores 1012, which ranks it above ordinary trades.
			counterPower = -1000;
		}

		return damagePower - counterPower;
	}
	
	// こいつは攻撃側の攻撃以外は呼ばないように！！！
	public static int getAttackDamage( UnitObject _attack, UnitObject _defense, int _attackNumber = 0, int _attackDamage = 0, bool _actionFlag = true)
	{
		// 全能カット 攻撃側
		SkillMasterData.Data skill;
		// A nonzero _attackNumber enables the per-attack trigger lookups. With a perfect-kill
		// trigger, the defender's protect skill is recorded as triggered; otherwise the full max
		// HP is returned. This early return happens before the SP list is touched.
		if (_attackNumber != 0)
		{
			skill = _attack.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_PERFECT_KILL);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_PERFECT_KILL)
			{
				skill = _defense.checkSkill(SkillTypeDefine.SKILL_TYPE_PROTECT_KILL);
				if (skill.type == SkillTypeDefine.SKILL_TYPE_PROTECT_KILL)
				{
					_defense.addSkillBattleTriggerDT(_attackNumber, skill);
				}
				else
				{
					return _defense.getParamHpMax();
				}
			}
		}
		
		// 特効攻撃
		int damage = 0;
		int i;
		// The attributes are copied so that zeroing slots below affects only this calculation's
		// working list.
		List<int> defenseAttribute = _defense.getParamUnitAttribute();
		List<int> defenseAttributeCheck = new List<int>();
		for (i = 0; i < defenseAttribute.Count; i++)
		{
			defenseAttributeCheck.Add(defenseAttribute[i]);
		}
		// The SP list is cleared here so that entries from an earlier call cannot leak in; it is
		// cleared again before the normal return.
		_attack.clearSkillSpList();
		// Each SP-type hand skill whose param[0] equals a defender attribute is added and recorded
		// for this attack. If the defender has the same attribute twice, the skill is added twice.
		for (i = 0; i < _attack.getHandSkillCount(); i++)
		{
			SkillMasterData.Data bestBlowSkill = _attack.getHandSkill(i);
			if (bestBlowSkill.type == SkillTypeDefine.SKILL_TYPE_SP)
			{
				for (int j = 0; j < defenseAttributeCheck.Count; j++)
				{
					if (bestBlowSkill.param[0] == defenseAttributeCheck[j])
					{
						_attack.addSkillSpList(bestBlowSkill);
						_attack.addSkillBattleTriggerAT(_attackNumber, bestBlowSkill);
					}
				}
			}
		}
		if (_attackNumber != 0)
		{
			skill = _attack.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_SP);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_SP)
			{
				_attack.addSkillSpList(skill);
			}
		}

		// When the attacker has this skill and its param[0] matches a defender attribute, that
		// slot is set to 0 so attack power no longer counts it. If an SP skill had been collected
		// for that attribute, the skill is recorded on the defender as triggered.
		skill = _attack.checkSkill(SkillTypeDefine.SKILL_TYPE_SELF_NOT_SP);
		if (skill.type == SkillTypeDefine.SKILL_TYPE_SELF_NOT_SP)
		{
			for (i = 0; i < defenseAttributeCheck.Count; i++)
			{
				if (skill.param[0] == defenseAttributeCheck[i])
				{
					if (_attack.checkSkillSpList(defenseAttributeCheck[i]))
					{
						_defense.addSkillBattleTriggerDT(_attackNumber, skill);
					}
					defenseAttributeCheck[i] = 0;
				}
			}
		}
		// Works like the previous block, but checks two attributes, param[0] and param[1].
		skill = _attack.checkSkill(SkillTypeDefine.SKILL_TYPE_SELF_NOT_SP_2);
		if (skill.type == SkillTypeDefine.SKILL_TYPE_SELF_NOT_SP_2)
		{
			for (int j = 0; j < 2; j++)
			{
				for (i = 0; i < defenseAttributeCheck.Count; i++)
				{
					if (skill.param[j] == defenseAttributeCheck[i])
					{
						if (_attack.checkSkillSpList(defenseAttributeCheck[i]))
						{
							_defense.addSkillBattleTriggerDT(_attackNumber, skill);
						}
						defenseAttributeCheck[i] = 0;
					}
				}
			}
		}
		
		// The defender's SP-unavailable skill zeroes every remaining attribute slot. It records a
		// trigger for each slot that had a collected SP skill.
		if (_defense.getParamSpUnAvailableSkill().id != 0)
		{
			for (i = 0; i < defenseAttributeCheck.Count; i++)
			{
				if (_attack.checkSkillSpList(defenseAttributeCheck[i]))
				{
					_defense.addSkillBattleTriggerDT(_attackNumber, _defense.getParamSpUnAvailableSkill());
				}
				defenseAttributeCheck[i] = 0;
			}
		}
		
		// Attack power sees only the attribute slots that survived the zeroing above.
		int attackPower = _attack.getParamAttackPowerBoth(defenseAttributeCheck);
		int defencePower = 0;

		int terrainDefence = _defense.getTerrainDefence();

		int distance = MapUtil.getMapChipDistance(_attack, _defense);
		SkillMasterData.Data skillMyself = _attack.checkSkill(SkillTypeDefine.SKILL_TYPE_BATTLE_RANGE_PARAM_UP);
		SkillMasterData.Data skillEnemy = _defense.checkSkill(SkillTypeDefine.SKILL_TYPE_BATTLE_RANGE_PARAM_UP);
		// Percentage boosts compound because each one works on the running value. For example, 20
		// boosted by 50% and then by 10% gives 30, then 33. A range skill with param[2] equal to 0
		// adds the attacker's own boost.
		if (_attackNumber != 0)
		{
			skill = _attack.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_ATTACK_UP);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_ATTACK_UP)
			{
				attackPower = attackPower + attackPower * skill.param[1] / 100;
			}
			skill = _attack.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_AT_ATTRIBUTE_SELF_PARAM_UP);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_AT_ATTRIBUTE_SELF_PARAM_UP)
			{
				attackPower = attackPower + attackPower * skill.param[2] / 100;
			}
		}
		if (skillMyself.type == SkillTypeDefine.SKILL_TYPE_BATTLE_RANGE_PARAM_UP
		    && skillMyself.param[0] <= distance
		    && distance <= skillMyself.param[1]
		    && skillMyself.param[2] == 0)
		{
			attackPower = attackPower + attackPower * skillMyself.param[3] / 100;
		}

		// Magic weapons meet magic defense, and every other effect type meets physical defense.
		// The technique trigger adds param[1] percent of power under magic and of magic otherwise.
		int weaponType = _attack.getEquipWeaponEffectType();
		if (weaponType == DefineData.WEAPON_EFFECT_TYPE_MAGIC)
		{
			defencePower = _defense.getParamMagicDefense();
			if (_attackNumber != 0)
			{
				skill = _attack.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_UP_DAMAGE);
				if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_UP_DAMAGE)
				{
					attackPower += _attack.getParamPower() * skill.param[1] / 100;
				}
			}
		}
		else
		{
			defencePower = _defense.getParamDefense();
			if (_attackNumber != 0)
			{
				skill = _attack.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_UP_DAMAGE);
				if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_UP_DAMAGE)
				{
					attackPower += _attack.getParamMagic() * skill.param[1] / 100;
				}
			}
		}
		// The self attack-up skill applies only when _actionFlag is true.
		if (_actionFlag)
		{
			skill = _attack.checkSkill(SkillTypeDefine.SKILL_TYPE_ATTACK_SELF_UP_ATTACK);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_ATTACK_SELF_UP_ATTACK)
			{
				attackPower = attackPower + attackPower * skill.param[0] / 100;
				_attack.addSkillBattleTriggerAT(_attackNumber, skill);
			}
		}
		if (_attackNumber != 0)
		{
			skill = _attack.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DEFENSE);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DEFENSE)
			{
				// Defense is cut by param[1] percent; for example, 20 with 25 becomes 15.
				defencePower = defencePower * (100 - skill.param[1]) / 100;
			}
		}

		// Terrain raises defense by a percentage. For attack 30, defense 10 and terrain 20: 30 -
		// 10*120/100 = 18. The result can be negative.
		damage = attackPower - defencePower * (terrainDefence + 100) / 100;

		if (_attackNumber != 0)
		{
			skill = _attack.checkSkillBattleTriggerAT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_HP_DECREASE_ADD_DAMAGE);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_HP_DECREASE_ADD_DAMAGE)
			{
				// Adds param[1] percent of the attacker's missing HP plus _attackDamage.
				int plusDamage = _attack.getParamHpMax() - _attack.getParamHpNow() + _attackDamage;
				damage += plusDamage * skill.param[1] / 100;
			}
		}

		// The total cut percentage builds multiplicatively, with each cut applying to the share
		// still left. For example, 50 followed by 20 gives 50 + 50*20/100 = 60.
		int calcDamageResult = 0;
		
		List<SkillMasterData.Data> damageCutSkillList = null;
		// Which param holds the percentage depends on the skill type: area cuts use param[1], self
		// cuts param[0], and area-class cuts param[2]. The range-skill selector is 5 for magic, 4
		// for power and 6 for the general cut below.
		if (weaponType == DefineData.WEAPON_EFFECT_TYPE_MAGIC)
		{
			damageCutSkillList = _defense.getParamDamageCutMagicSkill();
			for (i = 0; i < damageCutSkillList.Count; i++)
			{
				if (damageCutSkillList[i].id != 0)
				{
					if (damageCutSkillList[i].type == SkillTypeDefine.SKILL_TYPE_AREA_CUT_DAMAGE_MAGIC)
					{
						calcDamageResult += (100 - calcDamageResult) * damageCutSkillList[i].param[1] / 100;
						_defense.addSkillBattleTriggerDT(_attackNumber, damageCutSkillList[i]);
					}
					else if (damageCutSkillList[i].type == SkillTypeDefine.SKILL_TYPE_SELF_DAMAGE_MAGIC)
					{
						calcDamageResult += (100 - calcDamageResult) * damageCutSkillList[i].param[0] / 100;
						_defense.addSkillBattleTriggerDT(_attackNumber, damageCutSkillList[i]);
					}
					else if (damageCutSkillList[i].type == SkillTypeDefine.SKILL_TYPE_AREA_CLASS_CUT_DAMAGE_MAGIC)
					{
						calcDamageResult += (100 - calcDamageResult) * damageCutSkillList[i].param[2] / 100;
						_defense.addSkillBattleTriggerDT(_attackNumber, damageCutSkillList[i]);
					}
				}
			}
			if (_attackNumber != 0)
			{
				skill = _defense.checkSkillBattleTriggerDT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DAMAGE_MAGIC);
				if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DAMAGE_MAGIC)
				{
					calcDamageResult += (100 - calcDamageResult) * skill.param[1] / 100;
				}
			}
			if (skillEnemy.type == SkillTypeDefine.SKILL_TYPE_BATTLE_RANGE_PARAM_UP
			    && skillEnemy.param[0] <= distance
			    && distance <= skillEnemy.param[1]
			    && skillEnemy.param[2] == 5)
			{
				calcDamageResult += (100 - calcDamageResult) * skillEnemy.param[3] / 100;
			}
		}
		else
		{
			damageCutSkillList = _defense.getParamDamageCutPowerSkill();
			for (i = 0; i < damageCutSkillList.Count; i++)
			{
				if (damageCutSkillList[i].id != 0)
				{
					if (damageCutSkillList[i].type == SkillTypeDefine.SKILL_TYPE_AREA_CUT_DAMAGE_POWER)
					{
						calcDamageResult += (100 - calcDamageResult) * damageCutSkillList[i].param[1] / 100;
						_defense.addSkillBattleTriggerDT(_attackNumber, damageCutSkillList[i]);
					}
					else if (damageCutSkillList[i].type == SkillTypeDefine.SKILL_TYPE_SELF_DAMAGE_POWER)
					{
						calcDamageResult += (100 - calcDamageResult) * damageCutSkillList[i].param[0] / 100;
						_defense.addSkillBattleTriggerDT(_attackNumber, damageCutSkillList[i]);
					}
					else if (damageCutSkillList[i].type == SkillTypeDefine.SKILL_TYPE_AREA_CLASS_CUT_DAMAGE_POWER)
					{
						calcDamageResult += (100 - calcDamageResult) * damageCutSkillList[i].param[2] / 100;
						_defense.addSkillBattleTriggerDT(_attackNumber, damageCutSkillList[i]);
					}
				}
			}
			if (_attackNumber != 0)
			{
				skill = _defense.checkSkillBattleTriggerDT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DAMAGE_POWER);
				if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DAMAGE_POWER)
				{
					calcDamageResult += (100 - calcDamageResult) * skill.param[1] / 100;
				}
			}
			if (skillEnemy.type == SkillTypeDefine.SKILL_TYPE_BATTLE_RANGE_PARAM_UP
			    && skillEnemy.param[0] <= distance
			    && distance <= skillEnemy.param[1]
			    && skillEnemy.param[2] == 4)
			{
				calcDamageResult += (100 - calcDamageResult) * skillEnemy.param[3] / 100;
			}
		}

		// These weapon-attribute cuts are checked whatever the weapon effect type, and each one
		// found is recorded as triggered.
		skill = _defense.checkSkillWeaponAttributeDT(SkillTypeDefine.SKILL_TYPE_DF_ATTRIBUTE_SELF_DAMAGE_POWER, _attack);
		if (skill.type == SkillTypeDefine.SKILL_TYPE_DF_ATTRIBUTE_SELF_DAMAGE_POWER)
		{
			calcDamageResult += (100 - calcDamageResult) * skill.param[1] / 100;
			_defense.addSkillBattleTriggerDT(_attackNumber, skill);
		}
		skill = _defense.checkSkillWeaponAttributeDT(SkillTypeDefine.SKILL_TYPE_DF_ATTRIBUTE_SELF_DAMAGE_MAGIC, _attack);
		if (skill.type == SkillTypeDefine.SKILL_TYPE_DF_ATTRIBUTE_SELF_DAMAGE_MAGIC)
		{
			calcDamageResult += (100 - calcDamageResult) * skill.param[1] / 100;
			_defense.addSkillBattleTriggerDT(_attackNumber, skill);
		}
		skill = _defense.checkSkillWeaponAttributeDT(SkillTypeDefine.SKILL_TYPE_DF_ATTRIBUTE_SELF_DAMAGE, _attack);
		if (skill.type == SkillTypeDefine.SKILL_TYPE_DF_ATTRIBUTE_SELF_DAMAGE)
		{
			calcDamageResult += (100 - calcDamageResult) * skill.param[1] / 100;
			_defense.addSkillBattleTriggerDT(_attackNumber, skill);
		}

		if (_attackNumber != 0)
		{
			skill = _defense.checkSkillBattleTriggerDT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_DF_ATTRIBUTE_SELF_DAMAGE_POWER);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_DF_ATTRIBUTE_SELF_DAMAGE_POWER)
			{
				calcDamageResult += (100 - calcDamageResult) * skill.param[2] / 100;
			}
			skill = _defense.checkSkillBattleTriggerDT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_DF_ATTRIBUTE_SELF_DAMAGE_MAGIC);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_DF_ATTRIBUTE_SELF_DAMAGE_MAGIC)
			{
				calcDamageResult += (100 - calcDamageResult) * skill.param[2] / 100;
			}
			skill = _defense.checkSkillBattleTriggerDT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_DF_ATTRIBUTE_SELF_DAMAGE);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_DF_ATTRIBUTE_SELF_DAMAGE)
			{
				calcDamageResult += (100 - calcDamageResult) * skill.param[2] / 100;
			}
		}

		damageCutSkillList = _defense.getParamDamageCutSkill();
		for (i = 0; i < damageCutSkillList.Count; i++)
		{
			if (damageCutSkillList[i].id != 0)
			{
				if (damageCutSkillList[i].type == SkillTypeDefine.SKILL_TYPE_AREA_CUT_DAMAGE)
				{
					calcDamageResult += (100 - calcDamageResult) * damageCutSkillList[i].param[1] / 100;
					_defense.addSkillBattleTriggerDT(_attackNumber, damageCutSkillList[i]);
				}
				else if (damageCutSkillList[i].type == SkillTypeDefine.SKILL_TYPE_SELF_DAMAGE)
				{
					calcDamageResult += (100 - calcDamageResult) * damageCutSkillList[i].param[0] / 100;
					_defense.addSkillBattleTriggerDT(_attackNumber, damageCutSkillList[i]);
				}
				else if (damageCutSkillList[i].type == SkillTypeDefine.SKILL_TYPE_AREA_CLASS_CUT_DAMAGE)
				{
					calcDamageResult += (100 - calcDamageResult) * damageCutSkillList[i].param[2] / 100;
					_defense.addSkillBattleTriggerDT(_attackNumber, damageCutSkillList[i]);
				}
			}
		}
		if (_attackNumber != 0)
		{
			skill = _defense.checkSkillBattleTriggerDT(_attackNumber, SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DAMAGE);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DAMAGE)
			{
				calcDamageResult += (100 - calcDamageResult) * skill.param[1] / 100;
			}
		}
		if (skillEnemy.type == SkillTypeDefine.SKILL_TYPE_BATTLE_RANGE_PARAM_UP
		    && skillEnemy.param[0] <= distance
		    && distance <= skillEnemy.param[1]
		    && skillEnemy.param[2] == 6)
		{
			calcDamageResult += (100 - calcDamageResult) * skillEnemy.param[3] / 100;
		}

		// The cut is capped at 100 and then applied with truncation. For example, 18 damage with a
		// 60 cut gives 18*40/100 = 7.
		if (calcDamageResult != 0)
		{
			if (100 < calcDamageResult) // 安全装置
			{
				calcDamageResult = 100;
			}
			
			damage = damage * (100 - calcDamageResult) / 100;
		}
		
		// The SP list is cleared again so that it holds nothing between calls.
		_attack.clearSkillSpList();

		return damage;
	}
	
	#region 回復量
	/// <summary>
	/// 回復量
	/// </summary>
	/// <param name="_attack">回復する側</param>
	/// <param name="_defense">回復される側</param>
	public static int getHealValue( UnitObject _attack, UnitObject _defense)
	{
		// The base heal power is raised by the two sex-matched skills, compounding if both apply.
		// For example, 10 with +20 becomes 12.
		int healValue = _attack.getParamHealPower();

		SkillMasterData.Data skillMyself = _attack.checkSkill(SkillTypeDefine.SKILL_TYPE_ALLY_MAN_UP_HEAL);
		if (skillMyself.type == SkillTypeDefine.SKILL_TYPE_ALLY_MAN_UP_HEAL
		    && _defense.checkSex(DefineData.SEX_TYPE_MAN))
		{
			healValue = healValue * (100 + skillMyself.param[0]) / 100;
		}
		skillMyself = _attack.checkSkill(SkillTypeDefine.SKILL_TYPE_ALLY_WOMAN_UP_HEAL);
		if (skillMyself.type == SkillTypeDefine.SKILL_TYPE_ALLY_WOMAN_UP_HEAL
		    && _defense.checkSex(DefineData.SEX_TYPE_WOMAN))
		{
			healValue = healValue * (100 + skillMyself.param[0]) / 100;
		}

		return healValue;
	}
	#endregion
	
	#region スキル計算

	#region 反射
	/// <summary>
	/// 反射処理
	/// </summary>
	/// <param name="_attackUnit">攻撃側</param>
	/// <param name="_defenseUnit">防衛側</param>
	/// <param name="_damage">ダメージ（反射する量を降りた後の物）</param>
	public static int checkSkillReflection(UnitObject _attackUnit, UnitObject _defenseUnit, int _turnNumber, int _damage)
	{
		// Returns zero or a negative value that sums the reflected percentages of _damage. For
		// example, 20 damage with 25 percent gives -5. Random variants must pass
		// checkSkillTrigger(param[0]) and use param[1]; fixed variants use param[0].
		int reflectionDamage = 0;
		SkillMasterData.Data skill;
		// Effect types other than power or magic match neither branch, so only the range and
		// general reflections can apply to them.
		if (_attackUnit.getEquipWeaponEffectType() == DefineData.WEAPON_EFFECT_TYPE_POWER)
		{
			skill = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_REFLECTION_DAMAGE_ATTACK);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_REFLECTION_DAMAGE_ATTACK)
			{
				reflectionDamage -= _damage * skill.param[0] / 100;
				_defenseUnit.addSkillBattleTriggerDT(_turnNumber, skill);
			}
			
			skill = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_RANDOM_REFLECTION_DAMAGE_ATTACK);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_REFLECTION_DAMAGE_ATTACK
			         && _defenseUnit.checkSkillTrigger(skill.param[0]))
			{
				reflectionDamage -= _damage * skill.param[1] / 100;
				_defenseUnit.addSkillBattleTriggerDT(_turnNumber, skill);
			}
		}
		else if (_attackUnit.getEquipWeaponEffectType() == DefineData.WEAPON_EFFECT_TYPE_MAGIC)
		{
			skill = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_REFLECTION_DAMAGE_MAGIC);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_REFLECTION_DAMAGE_MAGIC)
			{
				reflectionDamage -= _damage * skill.param[0] / 100;
				_defenseUnit.addSkillBattleTriggerDT(_turnNumber, skill);
			}
			
			skill = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_RANDOM_REFLECTION_DAMAGE_MAGIC);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_REFLECTION_DAMAGE_MAGIC
			    && _defenseUnit.checkSkillTrigger(skill.param[0]))
			{
				reflectionDamage -= _damage * skill.param[1] / 100;
				_defenseUnit.addSkillBattleTriggerDT(_turnNumber, skill);
			}
		}
		
		// A weapon with rangeMax 1 counts as short range; any other maximum counts as long range.
		if (_attackUnit.getEquipWeapon().rangeMax == 1)
		{
			skill = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_REFLECTION_DAMAGE_SHORT_RANGE);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_REFLECTION_DAMAGE_SHORT_RANGE)
			{
				reflectionDamage -= _damage * skill.param[0] / 100;
				_defenseUnit.addSkillBattleTriggerDT(_turnNumber, skill);
			}

			skill = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_RANDOM_REFLECTION_DAMAGE_SHORT_RANGE);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_REFLECTION_DAMAGE_SHORT_RANGE
			    && _defenseUnit.checkSkillTrigger(skill.param[0]))
			{
				reflectionDamage -= _damage * skill.param[1] / 100;
				_defenseUnit.addSkillBattleTriggerDT(_turnNumber, skill);
			}
		}
		else
		{
			skill = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_REFLECTION_DAMAGE_LONG_RANGE);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_REFLECTION_DAMAGE_LONG_RANGE)
			{
				reflectionDamage -= _damage * skill.param[0] / 100;
				_defenseUnit.addSkillBattleTriggerDT(_turnNumber, skill);
			}
			
			skill = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_RANDOM_REFLECTION_DAMAGE_LONG_RANGE);
			if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_REFLECTION_DAMAGE_LONG_RANGE
			    && _defenseUnit.checkSkillTrigger(skill.param[0]))
			{
				reflectionDamage -= _damage * skill.param[1] / 100;
				_defenseUnit.addSkillBattleTriggerDT(_turnNumber, skill);
			}
		}
		
		// The general reflection stacks with whatever the type and range branches have already
		// added.
		skill = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_REFLECTION_DAMAGE);
		if (skill.type == SkillTypeDefine.SKILL_TYPE_REFLECTION_DAMAGE)
		{
			reflectionDamage -= _damage * skill.param[0] / 100;
			_defenseUnit.addSkillBattleTriggerDT(_turnNumber, skill);
		}
		
		skill = _defenseUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_RANDOM_REFLECTION_DAMAGE);
		if (skill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_REFLECTION_DAMAGE
		    && _defenseUnit.checkSkillTrigger(skill.param[0]))
		{
			reflectionDamage -= _damage * skill.param[1] / 100;
			_defenseUnit.addSkillBattleTriggerDT(_turnNumber, skill);
		}
		
		return reflectionDamage;
	}
	#endregion

	#endregion

	// 二つの距離を求める
	public static int getMapChipDistance(UnitObject _obj1, UnitObject _obj2)
	{
		// Compares each unit's current chip together with its width and height.
		return getMapChipDistance (_obj1.getNowMapChip (), _obj1.sizeWidth, _obj1.sizeHeight, _obj2.getNowMapChip (), _obj2.sizeWidth, _obj2.sizeHeight);
	}

	public static int getMapChipDistance(MapChipObject _obj1, int _width1, int _height1, MapChipObject _obj2, int _width2, int _height2)
	{
		int ax = _obj1.posX;
		int ay = _obj1.posY;
		int bx = _obj2.posX;
		int by = _obj2.posY;

		// On each axis, the unit with the lower coordinate is extended to its far edge, which
		// gives the gap between the nearest tiles. For example, A at x=2 with width 2 and B at x=6
		// gives ax = 3 and a gap of 3. Equal coordinates are left unextended.
		if (ax < bx) {
			ax += _width1 - 1;
		} else if (bx < ax) {
			bx += _width2 - 1;
		}
		if (ay < by) {
			ay += _height1 - 1;
		} else if (by < ay) {
			by += _height2 - 1;
		}
		// Returns the Manhattan sum of the two axis gaps.
		return Mathf.Abs (ax - bx) + Mathf.Abs (ay - by);
	}
}
