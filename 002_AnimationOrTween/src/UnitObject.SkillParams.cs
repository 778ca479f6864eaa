/*
 * Applies every skill in the unit's hand to its stat modifiers by walking the skills in order and
 * matching each skill's type against one long else-if chain. Flat self bonuses always apply.
 * Range, HP-percent, turn and terrain effects run only while a game manager exists; those branches
 * ask it for units within range and change their stats. Units that gain from an area skill are
 * added to skillParamUnitListUp, and units that lose from one are added to skillParamUnitListDown.
 * Any exception inside the loop is rethrown with the unit id and the type of the skill being
 * processed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UnitObject : MonoBehaviour
{
	/// <summary>
	/// ▒u▒n▒b▒g▒X▒L▒▓パ▒▓[▒^ セット
	/// </summary>
	public void
	setSkillParam(bool _firstFlag=false)
	{
		// MAP画面使用判定
		bool gameFlag = false;
		// gameFlag is true only while GlobalData holds a game manager. Every branch that searches
		// a range or reads HP percent, the turn or the map chip checks it, so without a manager
		// those skills add nothing while flat self bonuses still apply.
		if (null != GlobalData.Get().gameManager) {
			gameFlag = true;
    	}

		// Holds the skill being processed and is overwritten on each pass; param[] is read by
		// index, and each branch decides what index 0, 1 and 2 mean.
		SkillMasterData.Data _skillData = default(SkillMasterData.Data);
		// Without a hand skill list the method returns at once, so no stat, target or
		// affected-unit list is touched.
		if (null == handSkillList) {
			return ;
		}

  // Set from each skill just before its branch runs so the catch below can name the type that
  // failed; it stays 0 if the failure comes before the first skill is read.
  int errorSkillType = 0;
  try{
		// Skills are handled in hand order, and each one matches at most one branch of the chain;
		// a type that no branch tests is skipped without error.
		for (int lp1 = 0; lp1 < getHandSkillCount(); lp1++) {
			_skillData = getHandSkill(lp1);
			errorSkillType = _skillData.type;
			// param[0] is the amount added to max HP.
			if (SkillTypeDefine.SKILL_TYPE_SELF_UP_HP == _skillData.type) {	// 自身HP増加
				addParamAddHpMax(_skillData.param[0]);

				// Only when the caller passes _firstFlag is current HP reset with setUnitHp(100),
				// after the max has been raised; later calls leave current HP as it is.
				if (_firstFlag) {
    				setUnitHp(100);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_POWER == _skillData.type) {	// 自身力増加
				addParamAddPower(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_MAGIC == _skillData.type) {	// 自身魔力増加
				addParamAddMagic(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_TECHNIQUE == _skillData.type) {	// 自身技アップ
				addParamAddTechnique(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_SPEED == _skillData.type) {	// 自身速さアップ
				addParamAddSpeed(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_LUCK == _skillData.type) {	// 自身幸運アップ
				addParamAddLuck(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_DEFENSE == _skillData.type) {	// 自身守備アップ
				addParamAddDefence(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_MAGIC_DEFENSE == _skillData.type) {	// 自身魔防アップ
				addParamAddMagicDefence(_skillData.param[0]);
			}

			else if (SkillTypeDefine.SKILL_TYPE_EQUIP_SELF_UP_POWER == _skillData.type) {	// 装備中自身物理アップ
				// A negative equipItemIndex skips the bonus. Otherwise the equipped weapon's type
				// must equal param[0], and param[1] is the amount; for example, param {type T, 3}
				// adds 3 power only while a weapon of type T is equipped.
				if (0 <= unitData.equipItemIndex) {					// 装備中
					if (WeaponMasterData.Get(equipWeaponId).weaponType == _skillData.param[0]) {
						addParamAddPower(_skillData.param[1]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_EQUIP_SELF_UP_MAGIC == _skillData.type) {	// 装備中自身魔法アップ
				// Same check as the power variant: the weapon type must equal param[0], and
				// param[1] goes to magic.
				if (0 <= unitData.equipItemIndex) {					// 装備中
					if (WeaponMasterData.Get(equipWeaponId).weaponType == _skillData.param[0]) {
						addParamAddMagic(_skillData.param[1]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_EQUIP_SELF_UP_ALL == _skillData.type) {	// 装備中自身全ステータスアップ
					// Adds param[0] to each of the seven core stats: power, magic, technique,
					// speed, luck, defence and magic defence.
					addParamAddPower(_skillData.param[0]);
					addParamAddMagic(_skillData.param[0]);
					addParamAddTechnique(_skillData.param[0]);
					addParamAddSpeed(_skillData.param[0]);
					addParamAddLuck(_skillData.param[0]);
					addParamAddDefence(_skillData.param[0]);
					addParamAddMagicDefence(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_UP_POWER == _skillData.type) {	// 範囲内味方力▲
				// Ally area branch: param[0] is the range passed to searchRangeUnitList, the third
				// argument 0 selects the side used for ally effects here (enemy branches pass 1),
				// and param[1] is the bonus.
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddPower(_skillData.param[1]);
							// List.Add keeps duplicates, so a unit inside the range of several
							// skills is recorded once per skill that reaches it.
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_UP_MAGIC == _skillData.type) {	// 範囲内味方魔力▲
				// Same pattern as the power area buff, applied to magic.
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddMagic(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_UP_TECHNIQUE == _skillData.type) {	// 範囲内味方技▲
				// Same pattern, applied to technique.
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddTechnique(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_UP_SPEED == _skillData.type) {	// 範囲内味方速さ▲
				// Same pattern, applied to speed.
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddSpeed(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_UP_LUCK == _skillData.type) {	// 範囲内味方幸運▲
				// Same pattern, applied to luck.
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddLuck(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_UP_DEFENSE == _skillData.type) {	// 範囲内味方守備▲
				// Same pattern, applied to defence.
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddDefence(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_UP_MAGIC_DEFENSE == _skillData.type) {	// 範囲内味方魔防▲
				// Same pattern, applied to magic defence.
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddMagicDefence(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_UP_ALL == _skillData.type) {	// 範囲内味方全ステータス▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					// Each unit in range gets param[1] on all seven stats but is recorded once in
					// the up list per unit.
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddPower(_skillData.param[1]);
						_list[lp].addParamAddMagic(_skillData.param[1]);
						_list[lp].addParamAddTechnique(_skillData.param[1]);
						_list[lp].addParamAddSpeed(_skillData.param[1]);
						_list[lp].addParamAddLuck(_skillData.param[1]);
						_list[lp].addParamAddDefence(_skillData.param[1]);
						_list[lp].addParamAddMagicDefence(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_NON_ALLY_UP_ALL == _skillData.type) {	// 味方範囲内に居なければ自分の全ステータス▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					// 0人だったら
					if (0 == _list.Count) {
						addParamAddPower(_skillData.param[1]);
						addParamAddMagic(_skillData.param[1]);
						addParamAddTechnique(_skillData.param[1]);
						addParamAddSpeed(_skillData.param[1]);
						addParamAddLuck(_skillData.param[1]);
						addParamAddDefence(_skillData.param[1]);
						addParamAddMagicDefence(_skillData.param[1]);

							// Records this unit itself in the up list, and only if that list
							// exists.
							if(null != skillParamUnitListUp){
								skillParamUnitListUp.Add(this);
							}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_MAN_UP_POWER == _skillData.type) {	// 範囲内味方男物理力▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						// checkSex filters the units in range; units of the other sex are neither
						// buffed nor recorded.
						if (_list[lp].checkSex(DefineData.SEX_TYPE_MAN)) {
							_list[lp].addParamAddPower(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
						}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_WOMAN_UP_POWER == _skillData.type) {	// 範囲内味方女物理力▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						if (_list[lp].checkSex(DefineData.SEX_TYPE_WOMAN)) {
							_list[lp].addParamAddPower(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
						}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_MAN_UP_MAGIC == _skillData.type) {	// 範囲内味方男魔力▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						if (_list[lp].checkSex(DefineData.SEX_TYPE_MAN)) {
							_list[lp].addParamAddMagic(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
						}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_WOMAN_UP_MAGIC == _skillData.type) {	// 範囲内味方女魔力▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						if (_list[lp].checkSex(DefineData.SEX_TYPE_WOMAN)) {
							_list[lp].addParamAddMagic(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
						}
					}
				}
			}

			// 体力以上ならば？
			else if (SkillTypeDefine.SKILL_TYPE_HP_OVER_SELF_UP_POWER == _skillData.type) {	// HP以上自身物理力▲
				// The threshold is inclusive. With param {50, 4}, the unit gains 4 power at
				// exactly 50% HP or above and nothing at 49%.
				if (gameFlag && _skillData.param[0] <= getParamHpNowPercent()) {
					addParamAddPower(_skillData.param[1]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_HP_OVER_SELF_UP_MAGIC == _skillData.type) {	// HP以上自身魔力力▲
				if (gameFlag && _skillData.param[0] <= getParamHpNowPercent()) {
					addParamAddMagic(_skillData.param[1]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_HP_OVER_SELF_UP_POWER_MAGIC == _skillData.type) {	// HP以上自身魔力力▲
				// param[1] is added to both power and magic.
				if (gameFlag && _skillData.param[0] <= getParamHpNowPercent()) {
					addParamAddPower(_skillData.param[1]);
    				addParamAddMagic(_skillData.param[1]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_HP_OVER_SELF_UP_DEFENSE == _skillData.type) {	// HP以上自身守備力▲
				if (gameFlag && _skillData.param[0] <= getParamHpNowPercent()) {
					addParamAddDefence(_skillData.param[1]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_HP_OVER_SELF_UP_MAGIC_DEFENSE == _skillData.type) {	// HP以上自身魔防▲
				if (gameFlag && _skillData.param[0] <= getParamHpNowPercent()) {
					addParamAddMagicDefence(_skillData.param[1]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_HP_OVER_SELF_UP_DEFENCE_2 == _skillData.type) {	// HP以上自身守魔力力▲
				// param[1] is added to both defence and magic defence.
				if (gameFlag && _skillData.param[0] <= getParamHpNowPercent()) {
					addParamAddDefence(_skillData.param[1]);
					addParamAddMagicDefence(_skillData.param[1]);
				}
			}

			// 体力以下ならば？
			else if (SkillTypeDefine.SKILL_TYPE_HP_UNDER_SELE_UP_POWER == _skillData.type) {	// HP以下自身物理力▲
				// The under-threshold test is inclusive on the other side. At exactly param[0]
				// percent, an over skill and an under skill with the same threshold both fire.
				if (gameFlag && getParamHpNowPercent() <= _skillData.param[0]) {
					addParamAddPower(_skillData.param[1]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_HP_UNDER_SELE_UP_MAGIC == _skillData.type) {	// HP以下自身魔力力▲
				if (gameFlag && getParamHpNowPercent() <= _skillData.param[0]) {
					addParamAddMagic(_skillData.param[1]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_HP_UNDER_SELE_UP_POWER_MAGIC == _skillData.type) {	// HP以下自身魔力力▲
				if (gameFlag && getParamHpNowPercent() <= _skillData.param[0]) {
					addParamAddPower(_skillData.param[1]);
    				addParamAddMagic(_skillData.param[1]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_HP_UNDER_SELE_UP_DEFENSE == _skillData.type) {	// HP以下自身守備力▲
				if (gameFlag && getParamHpNowPercent() <= _skillData.param[0]) {
					addParamAddDefence(_skillData.param[1]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_HP_UNDER_SELE_UP_MAGIC_DEFENSE == _skillData.type) {	// HP以下自身魔防▲
					// Same inclusive under-threshold test, applied to magic defence.
					if (gameFlag && getParamHpNowPercent() <= _skillData.param[0]) {
					addParamAddMagicDefence(_skillData.param[1]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_HP_UNDER_SELE_UP_DEFENSE_2 == _skillData.type) {	// HP以下自身守魔力力▲
				if (gameFlag && getParamHpNowPercent() <= _skillData.param[0]) {
					addParamAddDefence(_skillData.param[1]);
					addParamAddMagicDefence(_skillData.param[1]);
				}
			}

			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_POWER == _skillData.type) {	// 範囲内敵物理力▲
				// Enemy branches pass 1 as the side argument and negate param[1]. For example,
				// param {3, 2} takes 2 power from every unit the search returns within range 3 and
				// records each in skillParamUnitListDown.
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddPower(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_MAGIC == _skillData.type) {	// 範囲内敵魔力▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddMagic(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_TECHNIQUE == _skillData.type) {	// 範囲内敵技▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddTechnique(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_SPEED == _skillData.type) {	// 範囲内敵速さ▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddSpeed(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_LCUK == _skillData.type) {	// 範囲内敵幸運▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddLuck(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_DEFENSE == _skillData.type) {	// 範囲内敵守備▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddDefence(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_MAGIC_DEFENSE == _skillData.type) {	// 範囲内敵魔防▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddMagicDefence(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_ATTACK == _skillData.type) {	// 範囲内敵攻撃力▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					for (int lp = 0; lp < _list.Count; lp++) {
						// Lowers the separate attack value through addParamAddAttack, not power.
						_list[lp].addParamAddAttack(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_HIT == _skillData.type) {	// 範囲内敵命中▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					for (int lp = 0; lp < _list.Count; lp++) {
						// Lowers hit by param[1] for each enemy in range.
						_list[lp].addParamAddHit(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_AVOID == _skillData.type) {	// 範囲内敵回避▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					for (int lp = 0; lp < _list.Count; lp++) {
						// Lowers avoid by param[1] for each enemy in range.
						_list[lp].addParamAddAvoid(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_ALL == _skillData.type) {	// 範囲内敵全ステータス▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					// Each enemy in range loses param[1] on all seven stats and is recorded once.
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddPower(-_skillData.param[1]);
						_list[lp].addParamAddMagic(-_skillData.param[1]);
						_list[lp].addParamAddTechnique(-_skillData.param[1]);
						_list[lp].addParamAddSpeed(-_skillData.param[1]);
						_list[lp].addParamAddLuck(-_skillData.param[1]);
						_list[lp].addParamAddDefence(-_skillData.param[1]);
						_list[lp].addParamAddMagicDefence(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_HIT == _skillData.type) {	// 自身命中アップ
				// Flat self bonuses like this use param[0] and are not checked against gameFlag,
				// so they apply outside map play too.
				addParamAddHit(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_AVOID == _skillData.type) {	// 自身回避アップ
				addParamAddAvoid(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_CRITICAL == _skillData.type) {	// 自身必殺アップ
				addParamAddCritical(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_CRITICAL_AVOID == _skillData.type) {	// 自身必殺、必殺回避アップ
				// The same param[0] is added to both critical and critical avoid.
				addParamAddCritical(_skillData.param[0]);
				addParamAddCriticalAvoid(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_DOWN_HIT_UP_CRITICAL == _skillData.type) {	// 自身命中ダウン必殺アップ
				// param[0] is subtracted from hit and param[1] is added to critical. For example,
				// {10, 15} gives hit -10 and critical +15.
				addParamAddHit(-_skillData.param[0]);
				addParamAddCritical(_skillData.param[1]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_HIT_AVOID == _skillData.type) {	// 自身命中＆回避アップ
				// The same param[0] is added to both hit and avoid.
				addParamAddHit(_skillData.param[0]);
				addParamAddAvoid(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_INDOOR_SELF_UP_HIT_AVOID == _skillData.type) {	// 屋内戦闘時自身命中＆回避アップ
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_NON_ALLY_SELF_UP_CRITICAL == _skillData.type) {	// 味方範囲内に居なければ自分の必殺アップ
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					// 0人だったら
					if (0 == _list.Count) {
						addParamAddCritical(_skillData.param[1]);
							if(null != skillParamUnitListUp){
								skillParamUnitListUp.Add(this);
							}
					}
				}
			}

			// 自身回復力アップ
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_HEAL == _skillData.type) {	// 自身回復アップ
				// param[0] is added to heal power.
				addParamAddHealPower(_skillData.param[0]);
			}

			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_MAN_UP_AVOID_2 == _skillData.type) {	// 範囲内味方男回避、必殺回避アップ
				// Affects only male units in range; param[1] is added to both avoid and critical
				// avoid.
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						if (_list[lp].checkSex(DefineData.SEX_TYPE_MAN)) {
							_list[lp].addParamAddAvoid(_skillData.param[1]);
							_list[lp].addParamAddCriticalAvoid(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
						}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_WOMAN_UP_AVOID_2 == _skillData.type) {	// 範囲内味方女回避、必殺回避アップ
				// Affects only female units in range, with the same two stats as the male variant.
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						if (_list[lp].checkSex(DefineData.SEX_TYPE_WOMAN)) {
							_list[lp].addParamAddAvoid(_skillData.param[1]);
							_list[lp].addParamAddCriticalAvoid(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
						}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_UP_AVOID_2 == _skillData.type) {	// 範囲内味方回避、必殺回避アップ
				// No sex filter; every unit in range gains param[1] avoid and critical avoid.
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
							_list[lp].addParamAddAvoid(_skillData.param[1]);
							_list[lp].addParamAddCriticalAvoid(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_NON_ALLY_SELF_UP_HIT_AVOID == _skillData.type) {	// 範囲内味方が居なければ命中、回避アップ
				// With nobody in range, param[1] is added to both hit and avoid, and this unit is
				// recorded in the up list if the list exists.
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					// 0人だったら
					if (0 == _list.Count) {
						addParamAddHit(_skillData.param[1]);
						addParamAddAvoid(_skillData.param[1]);
							if(null != skillParamUnitListUp){
								skillParamUnitListUp.Add(this);
							}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_TURN_ODD_SELF_UP_HIT_AVOID == _skillData.type) {	// 奇数ターンにおいて、自身命中＆回避アップ
				// The even-turn branch below negates the same checkTurnOdd call, so with a game
				// manager exactly one of the two can fire on any turn.
				if (gameFlag && GlobalData.Get().gameManager.checkTurnOdd()) {
					addParamAddHit(_skillData.param[0]);
					addParamAddAvoid(_skillData.param[0]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_TURN_EVEN_SELF_UP_HIT_AVOID == _skillData.type) {	// 偶数ターンにおいて、自身命中＆回避アップ
				if (gameFlag && !GlobalData.Get().gameManager.checkTurnOdd()) {
					addParamAddHit(_skillData.param[0]);
					addParamAddAvoid(_skillData.param[0]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_HP_UNDER_SELE_UP_CRITICAL == _skillData.type) {	// HP以下なら自身必殺アップ
				if (gameFlag && getParamHpNowPercent() <= _skillData.param[0]) {
					addParamAddCritical(_skillData.param[1]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_EVERY_TURN_SELF_UP_HIT_AVOID == _skillData.type) {	// 【ターン数】ずつ、自身命中＆回避アップ
				// Scales with the turn while the turn is at most param[1]; both stats gain
				// param[0] times the turn. With param {2, 3}: turn 1 gives +2, turn 3 gives +6,
				// and turn 4 gives nothing.
				if (gameFlag && GlobalData.Get().gameManager.getTurn() <= _skillData.param[1]) {
					int _addValue = GlobalData.Get().gameManager.getTurn();
					addParamAddHit(_skillData.param[0]*_addValue);
					addParamAddAvoid(_skillData.param[0]*_addValue);
				}
			}

			else if (SkillTypeDefine.SKILL_TYPE_BATTLE_START_SELF_UP_HIT_AVOID == _skillData.type) {	// 戦闘開始時に自身命中＆回避アップ
				if (gameFlag) {
					int _addValue = _skillData.param[0];
					// The bonus shrinks by one each turn after the first: param[0] - (turn - 1).
					// With param[0] = 3: turn 1 gives 3, turn 2 gives 2, turn 3 gives 1, and from
					// turn 4 the result is 0 or less and is skipped.
					_addValue -= GlobalData.Get().gameManager.getTurn() - 1;
					if (0 < _addValue) {
						addParamAddHit(_addValue);
						addParamAddAvoid(_addValue);
					}
				}
			}

			else if (SkillTypeDefine.SKILL_TYPE_TURN_SELF_UP_HIT_AVOID == _skillData.type) {	// 自ターン時に自身命中＆回避アップ
				// A fixed param[1] on hit and avoid while the turn is at most param[0]; for
				// example, {2, 10} gives +10 on turns 1 and 2 only.
				if (gameFlag && GlobalData.Get().gameManager.getTurn() <= _skillData.param[0]) {
					addParamAddHit(_skillData.param[1]);
					addParamAddAvoid(_skillData.param[1]);
				}
			}

			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_AVOID_2 == _skillData.type) {	// 範囲内敵回避、必殺回避ダウン
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					// Every enemy in range loses param[1] avoid and param[1] critical avoid.
					for (int lp = 0; lp < _list.Count; lp++) {
							_list[lp].addParamAddAvoid(-_skillData.param[1]);
							_list[lp].addParamAddCriticalAvoid(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_MAN_DOWN_AVOID == _skillData.type) {	// 範囲内敵男回避、必殺回避ダウン
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					for (int lp = 0; lp < _list.Count; lp++) {
						// Only male enemies in range are lowered and recorded.
						if (_list[lp].checkSex(DefineData.SEX_TYPE_MAN)) {
							_list[lp].addParamAddAvoid(-_skillData.param[1]);
							_list[lp].addParamAddCriticalAvoid(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
						}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_WOMAN_DOWN_AVOID == _skillData.type) {	// 範囲内敵女回避、必殺回避ダウン
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					for (int lp = 0; lp < _list.Count; lp++) {
						// Only female enemies in range are lowered and recorded.
						if (_list[lp].checkSex(DefineData.SEX_TYPE_WOMAN)) {
							_list[lp].addParamAddAvoid(-_skillData.param[1]);
							_list[lp].addParamAddCriticalAvoid(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
						}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_UP_MOVE == _skillData.type) {	// 自身移動力アップ
				// param[0] is added to move.
				addParamAddMove(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_UP_MOVE == _skillData.type) {	// 範囲内味方移動力▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					// Each unit in range gains param[1] move.
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddMove(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_DOWN_MOVE == _skillData.type) {	// 範囲内敵移動力▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					// Each enemy in range loses param[1] move.
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamAddMove(-_skillData.param[1]);
							skillParamUnitListDown.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_FREE_MOVE_1 == _skillData.type) {	// 移動地形を空に追加
				// Takes no parameter; it adds DefineData.MOVE_TYPE_LIGHT to this unit's move
				// types.
				addParamMoveType(DefineData.MOVE_TYPE_LIGHT);
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_UP_EXP == _skillData.type) {	// 範囲内味方経験値取得▲
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					// Each unit in range gets param[1] through addParamGetExpValue.
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamGetExpValue(_skillData.param[1]);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_DOWN_MOVE_UP_DEFENSE == _skillData.type) {	// 移動力ダウン守備力▲
				// A trade-off: param[0] is subtracted from move and param[1] is added to defence.
				// For example, {1, 4} gives move -1 and defence +4.
				addParamAddMove(-_skillData.param[0]);
				addParamAddDefence(_skillData.param[1]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_DOWN_MOVE_UP_MAGIC_DEFENSE == _skillData.type) {	// 移動力ダウン魔防▲
				addParamAddMove(-_skillData.param[0]);
				addParamAddMagicDefence(_skillData.param[1]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_DOWN_MOVE_UP_POWER == _skillData.type) {	// 移動力ダウン物理力▲
				addParamAddMove(-_skillData.param[0]);
				addParamAddPower(_skillData.param[1]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_DOWN_MOVE_UP_MAGIC == _skillData.type) {	// 移動力ダウン魔力▲
				addParamAddMove(-_skillData.param[0]);
				addParamAddMagic(_skillData.param[1]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_DOWN_MOVE == _skillData.type) {	// 移動力▲
				// Only subtracts param[0] from move.
				addParamAddMove(-_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_ATTACK_TARGET_SELF == _skillData.type) {	// 攻撃対象は自分だけ
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 1);
					// Sets skillAttackTargetUnitObject on every enemy in range to this unit and
					// records them in neither list. If several units hold this skill, the one
					// processed last overwrites the target for an enemy they share.
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].skillAttackTargetUnitObject = this;
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_NOT_SP == _skillData.type) {	// 範囲内の味方はＳＰスキルを使えなくなる
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					// The whole skill record is passed, not a number; addParamSpUnAvailableSkill
					// reads what it needs from it.
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamSpUnAvailableSkill(_skillData);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_PERFECT_AVOID == _skillData.type) {	// 範囲内の味方が敵の必殺攻撃回避
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					// The whole skill record is passed to addParamPerfectAvoidSkill for each unit
					// in range.
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamPerfectAvoidSkill(_skillData);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_CUT_DAMAGE_POWER == _skillData.type) {	// 範囲内の味方の物理ダメージ【数値】％カット
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					// Damage-cut skills hand over the skill record, so the cut amount is read by
					// the receiver and not here.
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamDamageCutPowerSkill(_skillData);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_CUT_DAMAGE_MAGIC == _skillData.type) {	// 範囲内の味方の魔法ダメージ【数値】％カット
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamDamageCutMagicSkill(_skillData);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_CUT_DAMAGE == _skillData.type) {	// 範囲内の味方の全ダメージ【数値】％カット
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						_list[lp].addParamDamageCutSkill(_skillData);
							skillParamUnitListUp.Add(_list[lp]);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_DAMAGE_POWER == _skillData.type) {	// 範囲内の自分の物理ダメージ【数値】％カット
				// These self damage-cut variants do no range search and are not checked against
				// gameFlag.
				addParamDamageCutPowerSkill(_skillData);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_DAMAGE_MAGIC == _skillData.type) {	// 範囲内の自分の魔法ダメージ【数値】％カット
				addParamDamageCutMagicSkill(_skillData);
			}
			else if (SkillTypeDefine.SKILL_TYPE_SELF_DAMAGE == _skillData.type) {	// 範囲内の自分の全ダメージ【数値】％カット
				addParamDamageCutSkill(_skillData);
			}
			else if (SkillTypeDefine.SKILL_TYPE_PERFECT_AVOID_ATTACK == _skillData.type) {	// 物理攻撃＆/＜＞知行目達攻撃【数値を】回避できる
				// The skill record is handed over for the physical perfect-avoid effect.
				addParamPerfectAvoidAttackSkill(_skillData);
			}
			else if (SkillTypeDefine.SKILL_TYPE_PERFECT_AVOID_MAGIC == _skillData.type) {	// 物理攻撃＆/＜＞指向目盛攻撃【数値を】回避できる
				addParamPerfectAvoidMagicSkill(_skillData);
			}
			else if (SkillTypeDefine.SKILL_TYPE_ATTACK_UP == _skillData.type) {	// 攻撃力アップ
				// param[0] is added to attack.
				addParamAddAttack(_skillData.param[0]);
			}
			else if (SkillTypeDefine.SKILL_TYPE_CHANGE_TYPE_PHYSICS == _skillData.type) {	// 武器タイプを物理に変化
				// addWeaponAttackType is assigned, not added to. If both change-type skills are
				// held, the one later in hand order decides the type.
				addWeaponAttackType = DefineData.WEAPON_EFFECT_TYPE_POWER;
			}
			else if (SkillTypeDefine.SKILL_TYPE_CHANGE_TYPE_MAGIC == _skillData.type) {	// 武器タイプを魔法に変化
				addWeaponAttackType = DefineData.WEAPON_EFFECT_TYPE_MAGIC;
			}

			// 自身周囲にある男女の命中を下げる
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_MAN_DOWN_HIT == _skillData.type) {	// 範囲内の自分以外の男の命中を▼
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					// These male/female hit and attack cuts search with side 0, as the ally buffs
					// do, but subtract param[1] and record the units in the down list.
					for (int lp = 0; lp < _list.Count; lp++) {
						if (_list[lp].checkSex(DefineData.SEX_TYPE_MAN)) {
							_list[lp].addParamAddHit(-_skillData.param[1]);
								skillParamUnitListDown.Add(_list[lp]);
						}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_WOMAN_DOWN_HIT == _skillData.type) {	// 範囲内の自分以外の女の命中を▼
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					for (int lp = 0; lp < _list.Count; lp++) {
						if (_list[lp].checkSex(DefineData.SEX_TYPE_WOMAN)) {
							_list[lp].addParamAddHit(-_skillData.param[1]);
								skillParamUnitListDown.Add(_list[lp]);
						}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_MAN_DOWN_ATTACK == _skillData.type) {	// 範囲内の自分以外の男の攻撃力▼
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					// Same side-0 search and male filter as above, but lowers attack.
					for (int lp = 0; lp < _list.Count; lp++) {
						if (_list[lp].checkSex(DefineData.SEX_TYPE_MAN)) {
							_list[lp].addParamAddAttack(-_skillData.param[1]);
								skillParamUnitListDown.Add(_list[lp]);
						}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_ALLY_WOMAN_DOWN_ATTACK == _skillData.type) {	// 範囲内の自分以外の女の攻撃力▼
				if (gameFlag) {
					// １マップ
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
					// Same side-0 search and female filter, lowering attack.
					for (int lp = 0; lp < _list.Count; lp++) {
						if (_list[lp].checkSex(DefineData.SEX_TYPE_WOMAN)) {
							_list[lp].addParamAddAttack(-_skillData.param[1]);
								skillParamUnitListDown.Add(_list[lp]);
						}
					}
				}
			}

			// 地形条件発動
			else if (SkillTypeDefine.SKILL_TYPE_TERRAIN_SELF_UP == _skillData.type) {	// 指定地形効果＋は＜数値Ａ＞を＜数値Ａ＞値にする
				if (gameFlag) {
					// getNowMapChip_2 may give null, in which case nothing is applied. Otherwise
					// the skill fires only when the chip's terrain effect equals param[0], and
					// then passes param[1] and param[2] to addSkillResult.
					MapChipObject _mapChip = getNowMapChip_2();
					if (null != _mapChip) {
						if (_mapChip.getTerrainEffect() == _skillData.param[0]) {
							addSkillResult(_skillData.param[1], _skillData.param[2]);
						}
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AT_ATTRIBUTE_SELF_PARAM_UP == _skillData.type) {	// 装備武器特殊属性によって自己能力補正
				// Not checked against gameFlag: when the equipped weapon's attribute equals
				// param[0], addSkillResult receives param[1] and param[2].
				if (getEquipWeaponAttribute() == _skillData.param[0]) {
					addSkillResult(_skillData.param[1], _skillData.param[2]);
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_CLASS_UP_AVOID == _skillData.type && gameFlag) {	// 範囲内の特定職業が回避＋
				// １マップ
				List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
				// Here gameFlag is part of the branch condition, so without a manager the test
				// fails and the chain moves on with no effect. param[0] is the range, param[1] the
				// class id that must match, and param[2] the avoid bonus.
				for (int lp = 0; lp < _list.Count; lp++) {
					if (_list[lp].getParamClassId() == _skillData.param[1]) {
						_list[lp].addParamAddAvoid(_skillData.param[2]);
						skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_CLASS_UP_ATTACK == _skillData.type && gameFlag) {	// 範囲内の特定職業が攻撃力＋
				// １マップ
				List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
				// The same class filter on param[1], adding param[2] to attack.
				for (int lp = 0; lp < _list.Count; lp++) {
					if (_list[lp].getParamClassId() == _skillData.param[1]) {
						_list[lp].addParamAddAttack(_skillData.param[2]);
						skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_CLASS_CUT_DAMAGE_POWER == _skillData.type && gameFlag) {	// 範囲内の特定職業が物理ダメージ【数値】％カット
				// １マップ
				List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
				// Only units in range whose class id equals param[1] receive the skill record for
				// a physical damage cut.
				for (int lp = 0; lp < _list.Count; lp++) {
					if (_list[lp].getParamClassId() == _skillData.param[1]) {
						_list[lp].addParamDamageCutPowerSkill(_skillData);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_CLASS_CUT_DAMAGE_MAGIC == _skillData.type && gameFlag) {	// 範囲内の特定職業が魔法ダメージ【数値】％カット
				// １マップ
				List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
				// The same class filter, for a magic damage cut.
				for (int lp = 0; lp < _list.Count; lp++) {
					if (_list[lp].getParamClassId() == _skillData.param[1]) {
						_list[lp].addParamDamageCutMagicSkill(_skillData);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
			else if (SkillTypeDefine.SKILL_TYPE_AREA_CLASS_CUT_DAMAGE == _skillData.type && gameFlag) {	// 範囲内の特定職業に全ダメージ【数値】％カット
				// １マップ
				List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList(this, _skillData.param[0], 0);
				// The same class filter, for a cut to all damage.
				for (int lp = 0; lp < _list.Count; lp++) {
					if (_list[lp].getParamClassId() == _skillData.param[1]) {
						_list[lp].addParamDamageCutSkill(_skillData);
							skillParamUnitListUp.Add(_list[lp]);
					}
				}
			}
		}
  }catch(Exception e){
    // Every exception raised in the loop is rethrown as ArgumentNullException, whatever its real
    // cause. The message carries the caught exception's text, the unit id and errorSkillType, so
    // callers see that type for any failure here.
    throw new System.ArgumentNullException("UnitObject:setSkillParam Error:" + e.ToString()
        + " unitId = " + getParamUnitId() + " errorSkillType = " + errorSkillType, "original");
	}
	}
}
