/*
 * Derives a unit's combat stats, manages its temporary stat modifiers, handles its carried weapons
 * and items, and answers faction and life-state questions. Each stat getter reads a base value
 * from unitData or the class master data and applies a modifier held in an add field. addParamInit
 * zeroes those modifiers, and the add methods then stack onto them. The weapon pickers scan
 * unitData.equipItem, write unitData.equipItemIndex, and finish through setEquipWeaponIndex or
 * removeEquipWeapon, which cache the weapon fields that the other getters return. The inventory
 * methods keep equipItemIndex pointing at the equipped slot when items are added or deleted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ユニットオブジェクトクラス
/// </summary>
public partial class UnitObject : MonoBehaviour {

	/// <summary>
	/// Each of these four display getters returns "-" when no weapon is equipped (negative
	/// equipItemIndex), and otherwise the matching base value turned into a string by
	/// concatenation.
	/// </summary>
	public string getParamBaseStringAttackPowerBoth()
	{
		if (getEquipWeaponIndex () < 0)
			return "-";
		return "" + getParamBaseAttackPowerBoth ();
	}
	public string getParamBaseStringHitPower()
	{
		if (getEquipWeaponIndex () < 0)
			return "-";		
		return "" + getParamBaseHitPower ();
	}
	public string getParamBaseStringAvoidPower()
	{
		if (getEquipWeaponIndex () < 0)
			return "-";		
		return "" + getParamBaseAvoidPower ();
	}
	public string getParamBaseStringCriticalHit()
	{
		if (getEquipWeaponIndex () < 0)
			return "-";		
		return "" + getParamBaseCritical ();
	}

	/// <summary>
	/// The base value comes straight from unitData. getParamAddPower scales it and getParamPower
	/// sums the two, and the same three-step pattern repeats for magic, technique, speed, luck,
	/// charm, defense and magic defense.
	/// </summary>
	public int getParamBasePower () {
		return unitData.getParamPower ();
	}
	/// <summary>
	/// 能力値補正系、威力
	/// </summary>
	/// <returns>The parma add power.</returns>
	public int getParamAddPower () {
		// addParamPower is a percentage applied with integer division, which truncates toward
		// zero. Base 15 with +20 gives 15*20/100 = 3, base 7 with +30 gives 210/100 = 2, and base
		// 10 with -150 gives -15.
		int pow = getParamBasePower () * addParamPower / 100;
		return pow;
	}

	public int getParamPower () {
		int pow = this.getParamBasePower () + getParamAddPower ();
		// A large negative percentage can push the sum below zero, for example base 10 with -150
		// gives 10 + (-15) = -5, so the result is clamped to 0.
		if (pow < 0)
			pow = 0;
		return pow;
	}

	public int getParamBaseMagic () {
		return unitData.getParamMagic ();
	}
	/// <summary>
	/// 能力値補正系、魔力
	/// </summary>
	/// <returns>The parma add magic.</returns>
	public int getParamAddMagic () {
		int pow = getParamBaseMagic () * addParamMagic / 100;
		return pow;
	}

	public int getParamMagic () {
		int pow = this.getParamBaseMagic () + getParamAddMagic ();
		if (pow < 0)
			pow = 0;
		return pow;
	}

	public int getParamBaseTechnique () {
		return unitData.getParamTechnique ();
	}
	/// <summary>
	/// 能力値補正系、技量
	/// </summary>
	/// <returns>The parma add technique.</returns>
	public int getParamAddTechnique () {
		int pow = getParamBaseTechnique () * addParamTechnique / 100;
		return pow;
	}

	public int getParamTechnique () {
		int pow = this.getParamBaseTechnique () + getParamAddTechnique ();
		if (pow < 0)
			pow = 0;
		return pow;
	}

	public int getParamBaseSpeed () {
		return unitData.getParamSpeed ();
	}
	/// <summary>
	/// 能力値補正系、速さ
	/// </summary>
	/// <returns>The parma add speed.</returns>
	public int getParamAddSpeed () {
		int pow = getParamBaseSpeed () * addParamSpeed / 100;
		return pow;
	}

	public int getParamSpeed () {
		int pow = this.getParamBaseSpeed () + getParamAddSpeed ();
		if (pow < 0)
			pow = 0;
		return pow;
	}

	public int getParamBaseLuck () {
		return unitData.getParamLuck ();
	}
	/// <summary>
	/// 能力値補正系、運
	/// </summary>
	/// <returns>The parma add luck.</returns>
	public int getParamAddLuck () {
		int pow = getParamBaseLuck () * addParamLuck / 100;
		return pow;
	}

	public int getParamLuck () {
		int pow = this.getParamBaseLuck () + getParamAddLuck ();
		if (pow < 0)
			pow = 0;
		return pow;
	}

	public int getParamBaseCharm () {
		return unitData.getParamCharm ();
	}
	/// <summary>
	/// 能力値補正系、魅力
	/// </summary>
	/// <returns>The parma add charm.</returns>
	public int getParamAddCharm () {
		int pow = getParamBaseCharm () * addParamCharm / 100;
		return pow;
	}

	public int getParamCharm () {
		int pow = this.getParamBaseCharm () + getParamAddCharm ();
		if (pow < 0)
			pow = 0;
		return pow;
	}

	public int getParamBaseDefense () {
		return unitData.getParamDefense ();
	}
	/// <summary>
	/// 能力値補正系、守備力
	/// </summary>
	/// <returns>The parma add defense.</returns>
	public int getParamAddDefense () {
		// The field is spelled addParamDefence although the getters say Defense;
		// addParamAddDefence is the method that feeds it.
		int pow = getParamBaseDefense () * addParamDefence / 100;
		return pow;
	}

	public int getParamDefense () {
		int pow = this.getParamBaseDefense () + getParamAddDefense ();
		if (pow < 0)
			pow = 0;
		return pow;
	}

	public int getParamBaseMagicDefense () {
		return unitData.getParamMagicDefense ();
	}

	
	/// <summary>
	/// 能力値補正系、魔法防御力
	/// </summary>
	/// <returns>The parma add magic defense.</returns>
	public int getParamAddMagicDefense () {
		int pow = getParamBaseMagicDefense () * addParamMagicDefence / 100;
		return pow;
	}

	public int getParamMagicDefense () {
		int pow = this.getParamBaseMagicDefense () + getParamAddMagicDefense ();
		if (pow < 0)
			pow = 0;
		return pow;
	}
	

	/// <summary>
	/// Base movement comes from the class master data rather than from unitData, and unlike the
	/// other stats its bonus is a flat amount, not a percentage.
	/// </summary>
	public int getParamBaseMove () {
		return classMasterData.movePower;
	}
	
	public int getParamAddMove () {
		return addParamMove;
	}
	
	public int getParamMove () {
		// A spMovePowerLimit of 0 or more replaces the computed movement outright and bypasses
		// both the bonus and the clamp. Limit 0 gives 0 whatever the base and bonus, while a
		// negative limit with base 5 and bonus +2 gives 7.
		if(0 <= spMovePowerLimit)
			return spMovePowerLimit;

		int pow = this.getParamBaseMove () + getParamAddMove ();
		if (pow < 0)
			pow = 0;
		return pow;
	}
	public void setSpMovePowerLimit(int _spMovePowerLimit)
	{
		spMovePowerLimit = _spMovePowerLimit;
	}

	/// <summary>
	/// Uses the same sum and clamp as getParamMove but ignores spMovePowerLimit, so it reports the
	/// unrestricted movement even while a limit is set.
	/// </summary>
	public int getParamMoveDraw () {
		int pow = this.getParamBaseMove () + getParamAddMove ();
		if (pow < 0)
			pow = 0;
		return pow;
	}

	public int getParamMoveType () {
		// addParamInit resets addMoveType to -1, so any value of 0 or more set through
		// addParamMoveType overrides the class move type.
		if (0 <= addMoveType)
			return addMoveType;
		
		return classMasterData.moveType;
	}

	public int getTerrainAvoid () {
		// With no current map chip, the terrain bonus is 0.
		if (getNowMapChip () != null) {
			bool waterMove = false;
			// waterMove is true for any move type numbered at or above
			// DefineData.MOVE_TYPE_FLIGHT, or when checkSkill finds SKILL_TYPE_FREE_MOVE_1 with a
			// non-zero id. The flag is then passed to the map chip's terrain lookup.
			if (DefineData.MOVE_TYPE_FLIGHT <= getParamMoveType ()){
				waterMove = true;
			}
			else if (checkSkill (SkillTypeDefine.SKILL_TYPE_FREE_MOVE_1).id != 0){
				waterMove = true;
			}
			
			return getNowMapChip ().getTerrainAvoid (waterMove);
		} else { 
			return 0;
		}	
	}
	public int getTerrainDefence () {
		// Uses the same water-move rule as getTerrainAvoid, but feeds the chip's defence lookup
		// instead.
		if (getNowMapChip () != null) {
			bool waterMove = false;
			if (DefineData.MOVE_TYPE_FLIGHT <= getParamMoveType ()){
				waterMove = true;
			}
			else if (checkSkill (SkillTypeDefine.SKILL_TYPE_FREE_MOVE_1).id != 0){
				waterMove = true;
			}
			
			return getNowMapChip ().getTerrainDefence (waterMove);
		} else { 
			return 0;
		}	
	}


	/// <summary>
	/// These return the single skill records stored by the matching addParam setters. After
	/// addParamInit each holds the record SkillMasterData.Get returns for id 0, not null.
	/// </summary>
	public SkillMasterData.Data getParamSpUnAvailableSkill(){
		return addSpUnAvailableSkill;
	}
	public SkillMasterData.Data getParamPerfectAvoidSkill(){
		return addPerfectAvoidSkill;
	}
	public SkillMasterData.Data getParamPerfectAvoidAttackSkill(){
		return addPerfectAvoidAttackSkill;
	}
	public SkillMasterData.Data getParamPerfectAvoidMagicSkill(){
		return addPerfectAvoidMagicSkill;
	}

	/// <summary>
	/// The lists are returned by reference, and addParamInit clears them in place, so a caller
	/// holding one sees it emptied at the next reset.
	/// </summary>
	public List<SkillMasterData.Data> getParamDamageCutPowerSkill(){
		return addDamageCutPowerSkill;
	}
	public List<SkillMasterData.Data> getParamDamageCutMagicSkill(){
		return addDamageCutMagicSkill;
	}
	public List<SkillMasterData.Data> getParamDamageCutSkill(){
		return addDamageCutSkill;
	}

	public int getParamGetExpValue () {
		return addGetExpValue;
	}
	

	
	//------------------------------------------
	//
	//追加能力値管理
	//
	//------------------------------------------

	/// <summary>
	/// 能力値補正系、HPMax
	/// </summary>
	public void addParamAddHpMax (int _add) {
		// The numeric adders accumulate with +=, so several sources stack: +10 and then +15 on
		// addParamPower yields 25 percent. Only addParamInit sets them back to zero.
		addParamHpMax += _add;
	}

	/// <summary>
	/// 能力値補正系、威力
	/// </summary>
	public void addParamAddPower (int _add) {
		addParamPower += _add;
	}
	/// <summary>
	/// 能力値補正系、魔力
	/// </summary>
	public void addParamAddMagic (int _add) {
		addParamMagic += _add;
	}

	/// <summary>
	/// 能力値補正系、技量
	/// </summary>
	public void addParamAddTechnique (int _add) {
		addParamTechnique += _add;
	}

	/// <summary>
	/// 能力値補正系、速さ
	/// </summary>
	public void addParamAddSpeed (int _add) {
		addParamSpeed += _add;
	}
	/// <summary>
	/// 能力値補正系、運
	/// </summary>
	public void addParamAddLuck (int _add) {
		addParamLuck += _add;
	}

	/// <summary>
	/// 能力値補正系、守備力
	/// </summary>
	public void addParamAddDefence (int _add) {
		addParamDefence += _add;
	}
	/// <summary>
	/// 能力値補正系、魔法防御力
	/// </summary>
	public void addParamAddMagicDefence (int _add) {
		addParamMagicDefence += _add;
	}

	/// <summary>
	/// 能力値補正系、移動力
	/// </summary>
	public void addParamAddMove (int _add) {
		addParamMove += _add;
	}


	/// <summary>
	/// 能力値補正系、攻撃力、武器の攻撃力と威力、魔力を足したものに、割り算して1%を＋するのがこのAddParamの処理
	/// </summary>
	public void addParamAddAttack (int _add) {
		// Like the stat percentages above, these values stack by += and are zeroed by
		// addParamInit.
		addParamAttack += _add;
	}
	/// <summary>
	/// 能力値補正系、命中値
	/// </summary>
	public void addParamAddHit (int _add) {
		addParamHit += _add;
	}
	/// <summary>
	/// 能力値補正系、回避値
	/// </summary>
	public void addParamAddAvoid (int _add) {
		addParamAvoid += _add;
	}
	/// <summary>
	/// 能力値補正系、クリティカル値
	/// </summary>
	public void addParamAddCritical (int _add) {
		addParamCritical += _add;
	}
	/// <summary>
	/// 能力値補正系、クリティカル回避値
	/// </summary>
	public void addParamAddCriticalAvoid (int _add) {
		addParamCriticalAvoid += _add;
	}
	/// <summary>
	/// 能力値補正系、癒し効果量
	/// </summary>
	public void addParamAddHealPower (int _add) {
		addParamHealPower += _add;
	}

	/// <summary>
	/// 完全回避、発生可能状態変化スキル
	/// </summary>
	public void addParamSpUnAvailableSkill (SkillMasterData.Data _sm) {
		// The skill setters overwrite rather than accumulate, so only the last skill assigned to
		// each slot remains until the next addParamInit.
		addSpUnAvailableSkill = _sm;
	}

	public void addParamPerfectAvoidSkill (SkillMasterData.Data _sm) {
		addPerfectAvoidSkill = _sm;
	}

	public void addParamPerfectAvoidAttackSkill (SkillMasterData.Data _sm) {
		addPerfectAvoidAttackSkill = _sm;
	}

	public void addParamPerfectAvoidMagicSkill (SkillMasterData.Data _sm) {
		addPerfectAvoidMagicSkill = _sm;
	}

	/// <summary>
	/// Damage-cut skills are appended, so a skill added twice appears twice in the list.
	/// </summary>
	public void addParamDamageCutPowerSkill (SkillMasterData.Data _sm) {
		addDamageCutPowerSkill.Add(_sm);
	}
	public void addParamDamageCutMagicSkill (SkillMasterData.Data _sm) {
		addDamageCutMagicSkill.Add(_sm);
	}
	public void addParamDamageCutSkill (SkillMasterData.Data _sm) {
		addDamageCutSkill.Add(_sm);
	}

	/// <summary>
	/// The experience value and the move type are overwritten, not summed as the numeric adders
	/// are.
	/// </summary>
	public void addParamGetExpValue (int _value) {
		addGetExpValue = _value;
	}

	public void addParamMoveType (int _value) {
		addMoveType = _value;
	}

	/// <summary>
	/// After addParamInit this is -1, which getEquipWeaponEffectType treats as no override.
	/// </summary>
	private int getAddParamWeaponAttackType(){
		return addWeaponAttackType;
	}
	
	/// <summary>
	/// 能力値補正値クリア
	/// </summary>
	public void addParamInit () {

		// The add methods accumulate onto whatever values are left, so calling them again without
		// this reset stacks onto the previous totals.
		addParamHpMax = 0;
		addParamPower = 0;
		addParamMagic = 0;
		addParamTechnique = 0;
		addParamSpeed = 0;
		addParamLuck = 0;
		addParamDefence = 0;
		addParamMagicDefence = 0;
		addParamMove = 0;
		addParamAttack = 0;
		addParamHit = 0;
		addParamAvoid = 0;
		addParamCritical = 0;
		addParamCriticalAvoid = 0;
		addParamHealPower = 0;

		// All four single-skill slots point at the same record, the one SkillMasterData.Get
		// returns for id 0.
		addSpUnAvailableSkill = SkillMasterData.Get (0);
		addPerfectAvoidSkill = addSpUnAvailableSkill;
		addPerfectAvoidAttackSkill = addSpUnAvailableSkill;
		addPerfectAvoidMagicSkill = addSpUnAvailableSkill;
		// The lists are created here on the first reset and cleared on later ones. The damage-cut
		// getters and adders therefore need addParamInit to have run at least once before they
		// return a list or accept an entry.
		if(addDamageCutPowerSkill != null)
			addDamageCutPowerSkill.Clear ();
		else
			addDamageCutPowerSkill = new List<SkillMasterData.Data> ();
		if(addDamageCutMagicSkill != null)
			addDamageCutMagicSkill.Clear ();
		else
			addDamageCutMagicSkill = new List<SkillMasterData.Data> ();
		if(addDamageCutSkill != null)
			addDamageCutSkill.Clear ();
		else
			addDamageCutSkill = new List<SkillMasterData.Data> ();

		addGetExpValue = 0;
		// To getParamMoveType and getEquipWeaponEffectType, a value of -1 for addMoveType and
		// addWeaponAttackType means no override.
		addMoveType = -1;

		addWeaponAttackType = -1;

		// The skill up/down lists are cleared only if they exist, and the skill target and the
		// skillUnavailable flag are reset along with the modifiers.
		if (skillParamUnitListUp != null)
			skillParamUnitListUp.Clear();
		if (skillParamUnitListDown != null)
			skillParamUnitListDown.Clear();
		skillAttackTargetUnitObject = null;
		skillUnavailable = false;
	}










	/// <summary>
	/// Level-up growth values and messages are passed straight through from unitData.
	/// </summary>
	public int getLevelupParamHpMax () {
		return unitData.getLevelupParamHpMax ();
	}
	
	public int getLevelupParamPower () {
		return unitData.getLevelupParamPower ();
	}
	public int getLevelupParamMagic () {
		return unitData.getLevelupParamMagic ();
	}
	public int getLevelupParamTechnique () {
		return unitData.getLevelupParamTechnique ();
	}
	public int getLevelupParamSpeed () {
		return unitData.getLevelupParamSpeed ();
	}
	public int getLevelupParamLuck () {
		return unitData.getLevelupParamLuck ();
	}
	public int getLevelupParamCharm () {
		return unitData.getLevelupParamCharm ();
	}
	public int getLevelupParamDefense () {
		return unitData.getLevelupParamDefense ();
	}
	public int getLevelupParamMagicDefense () {
		return unitData.getLevelupParamMagicDefense ();
	}


	
	public string getLevelupMessage () {
		return unitData.levelupMessage;
	}
	public string getDeadMessage () {
		return unitData.deadMessage;
	}



	/// <summary>
	/// updateAttackRange computes these values; -1 means no usable attack weapon was found.
	/// </summary>
	public int getAttackRangeMin () {
		return attackRangeMin;
	}
	public int getAttackRangeMax () {
		return attackRangeMax;
	}
	public int getAttackRangeMinShort()
	{
		return attackRangeMin_short;
	}
	public int getAttackRangeMaxShort()
	{
		return attackRangeMax_short;
	}

	public int getHealRangeMin () {
		return healRangeMin;
	}
	public int getHealRangeMax () {
		return healRangeMax;
	}

	/// <summary>
	/// All three ids return the same unitData.charaId.
	/// </summary>
	public int getBattleCharaId () {
		return unitData.charaId;
	}
	public int getActiveBattleIconId () {
		return unitData.charaId;
	}
	public int getInfoCharaId () {
		return unitData.charaId;
	}


	/// <summary>
	/// 攻撃範囲チェック
	/// </summary>
	/// <param name="_dis">Dis.</param>
	public bool checkAttackRange (int _dis) {
		// Both bounds are inclusive, so a 1-2 range accepts distances 1 and 2 only. When no attack
		// weapon was found, both bounds are -1.
		if (attackRangeMin <= _dis && _dis  <= attackRangeMax) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 回復範囲チェック
	/// </summary>
	/// <param name="_dis">Dis.</param>
	public bool checkHealRange (int _dis) {
		if (healRangeMin <= _dis && _dis  <= healRangeMax) {
			return true;
		}
		return false;
	}


	
	/// <summary>
	/// 攻撃命中ランダム抽選
	/// </summary>
	/// <returns><c>true</c>, if attack hit was checked, <c>false</c> otherwise.</returns>
	/// <param name="_par">Par.</param>
	public bool checkAttackHit (int _par) {

		// The percentage, a per-kind ceiling and two counters owned by this unit are passed to
		// Util.RandamManagementLots. The counters are passed by ref, so the draw state carries
		// over between calls, and the hit, critical and skill-trigger rolls each keep their own
		// pair.
		return Util.RandamManagementLots (_par, ATTAC_HIT_AMOUNT_MAX, ref attackHitAmountHitPoint, ref attackHitAmount);
	}
	
	/// <summary>
	/// 攻撃クリティカルランダム抽選
	/// </summary>
	/// <returns><c>true</c>, if attack critical was checked, <c>false</c> otherwise.</returns>
	/// <param name="_par">Par.</param>
	public bool checkAttackCritical (int _par) {

		return Util.RandamManagementLots (_par, ATTAC_CRITICAL_AMOUNT_MAX, ref attackCriticalAmountHitPoint, ref attackCriticalAmount);
	}


	/// <summary>
	/// スキル発動ランダム抽選
	/// </summary>
	/// <returns><c>true</c>, if skill trigger was checked, <c>false</c> otherwise.</returns>
	/// <param name="_par">Par.</param>
	public bool checkSkillTrigger (int _par) {
		
		return Util.RandamManagementLots (_par, SKILL_TRIGGER_AMOUNT_MAX, ref skillTriggerAmountHitPoint, ref skillTriggerAmount);
	}



	/// <summary>
	/// 行動順設定
	/// </summary>
	/// <returns>The action order value.</returns>
	public int getActionOrderValue () {
		return actionOrder;
	}
	public void setActionOrderValue (int _actionOrder) {
		actionOrder = _actionOrder;
	}

	public void setMapUnitId (int _mapUnitId) {
		mapUnitId = _mapUnitId;
	}
	public int getMapUnitId () {
		return mapUnitId;
	}
	
	
	/// <summary>
	/// The id comparison is delegated to unitData.
	/// </summary>
	public bool checkUnitId (int _unitId) {
		return unitData.checkUnitId(_unitId);
	}
	
	
	

	public int getEquipWeaponType () {
		return equipWeaponType;
	}
	/// <summary>
	/// When a skill has set addWeaponAttackType to 0 or more, this returns that value instead of
	/// the weapon's own effect type, until addParamInit resets it to -1.
	/// </summary>
	public int getEquipWeaponEffectType () {

		//攻撃スキルで上書きされている場合は、データを変更
		if(0 <= getAddParamWeaponAttackType())
			return getAddParamWeaponAttackType();

		return equipWeaponEffectType;
	}
	public int getEquipWeaponAttribute () {
		return equipWeaponAttribute;
	}
	public int getEquipWeaponId () {
		return equipWeaponId;
	}
	public string getEquipWeaponImageId () {
		return equipWeaponImageId;
	}
	/// <summary>
	/// unitData.equipItemIndex is the single record of which slot is equipped, and -1 means none.
	/// The cached weapon fields are refreshed only through setEquipWeaponIndex or
	/// removeEquipWeapon.
	/// </summary>
	public int getEquipWeaponIndex () {
		return unitData.equipItemIndex;
	}

	/// <summary>
	/// With no weapon equipped, the index is -1 and getHandItemCounter returns 0.
	/// </summary>
	public int getEquipWeaponCounter () {
		return getHandItemCounter (unitData.equipItemIndex);
	}
	
	public WeaponMasterData.Data getEquipWeapon () {
		return weaponMasterData;
	}

	public bool getSortieFlag () {
		return unitData.sortieFlag;
	}
	public void setSortieFlag (bool _flag)  {
 		unitData.sortieFlag = _flag;
	}



	public bool checkHealWeapon () {
		// Looks the weapon up again by equipWeaponId rather than using the cached
		// weaponMasterData.
		if(WeaponMasterData.Get(equipWeaponId).weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL) {
			return true;
		}
		return false;
	}


	/// <summary>
	/// 装備武器を自動で選択
	/// </summary>
	public void equipWeapon () {

		//攻撃武器を装備
		unitData.equipItemIndex = -1;

		// Takes the first of slots 0 to 4 that holds type 1, passes the class check (0) and has an
		// attack, magic or heal effect. Because the index was cleared first, no match leads to
		// removeEquipWeapon. Example: if slot 0 is a weapon the class can't equip and slot 2 is a
		// magic weapon, the index becomes 2.
		for(int i = 0; i  < 5 ; i++) {
			if(unitData.equipItem[i].type == 1 && checkClassWeaponLimit(i) == 0) {
				WeaponMasterData.Data wd = WeaponMasterData.Get(unitData.equipItem[i].id);
				if(wd.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_POWER || 
				   wd.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_MAGIC || 
				   wd.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL) {
					unitData.equipItemIndex = i;
					break;
				}
			}
		}

		if(0 <= unitData.equipItemIndex) {
			setEquipWeaponIndex (unitData.equipItemIndex);
		} else {
			removeEquipWeapon();
		}
	}

	/// <summary>
	/// 装備武器をユニットデータ最新状態で再セット
	/// </summary>
	public void reloadEquipWeaponIndex () {
		// Rebuilds the cached weapon fields from the index currently stored in unitData; a
		// negative or non-weapon index unequips.
		setEquipWeaponIndex (unitData.equipItemIndex);
	}
	
	/// <summary>
	/// 武器装着解除
	/// </summary>
	public void removeEquipWeapon () {
		// Only the index, master data, id and type are reset here; the effect type, attribute and
		// image id keep their last values.
		unitData.equipItemIndex = -1;
		weaponMasterData = WeaponMasterData.getNonWeaponData ();
		equipWeaponId = -1;
		equipWeaponType = 0;
		handSkillList = getSkillIdList(true);
	}
	
	
	/// <summary>
	/// 新しい武器を装備へ切り替える
	/// </summary>
	/// <param name="_index">装備ナンバー</param>
	public void setEquipWeaponIndex (int _index) {

		// getHandItemType returns ITEM_TYPE_NONE for a negative index, so -1 takes the unequip
		// path. An index past the end of the slot list is not guarded.
		if (getHandItemType (_index) != DefineData.ITEM_TYPE_WEAPON) {
			//見つからなかったら、装着解除
			removeEquipWeapon ();
			return;
		}

		// The index is written before the id is read, because the id is fetched through
		// unitData.equipItemIndex. Every cached field is then copied from that one master record.
		unitData.equipItemIndex = _index;
		equipWeaponId = getHandItemId (unitData.equipItemIndex);
		weaponMasterData = WeaponMasterData.Get (equipWeaponId);
		

		equipWeaponType = weaponMasterData.weaponType;
		equipWeaponEffectType = weaponMasterData.weaponEffectType;
		equipWeaponAttribute = weaponMasterData.effectId;
		equipWeaponImageId = weaponMasterData.imageId;
		
		// handSkillList is rebuilt last, after every weapon field has changed.
		handSkillList = getSkillIdList(true);
	}
	
	
	
	/// <summary>
	/// 装備武器を指定のレンジで、次の武器に切り替える
	/// </summary>
	/// <param name="_range">次の武器の切替</param>
	/// <param name="_serchFlag">逆順で探す場合はtrue</param>
	public void nextWeapon (int _range, bool _serchFlag = false) {
		
		// The scan starts one step past the current slot and visits all five slots, wrapping 4 to
		// 0 forward or 0 to 4 backward, so the current slot is checked last. From slot 2 forward
		// the order is 3, 4, 0, 1, 2. From -1 backward, the first step to -2 wraps to 4, giving 4,
		// 3, 2, 1, 0.
		int nextIndex = unitData.equipItemIndex;
		
		int changeNum = 1;
		if(_serchFlag)
			changeNum = -1;
		
		// The index is cleared before the loop, so a failed search ends in removeEquipWeapon.
		unitData.equipItemIndex = -1;
		
		for(int i = 0; i < 5; i++) {
			
			nextIndex += changeNum;
			if(5 <= nextIndex)
				nextIndex = 0;
			if(nextIndex < 0)
				nextIndex = 4;
			
			if(unitData.equipItem[nextIndex].type == 1 && checkClassWeaponLimit(nextIndex) == 0) {
				WeaponMasterData.Data wd = WeaponMasterData.Get(unitData.equipItem[nextIndex].id);
				
				// Only attack and magic weapons qualify. A negative _range accepts any of them;
				// otherwise _range must lie within the weapon's inclusive range, so range 2
				// matches a 1-2 weapon but not a 1-1 one.
				if(wd.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_POWER || 
				   wd.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_MAGIC) {
					//攻撃武器の場合
					if(_range < 0  || (wd.rangeMin <= _range && _range <= wd.rangeMax)) {
						//装着させるのはMAXレンジでとる
						unitData.equipItemIndex = nextIndex;
						break;
					}
				}				
			}
		}
		
		if(0 <= unitData.equipItemIndex) {
			setEquipWeaponIndex (unitData.equipItemIndex);
		} else {
			removeEquipWeapon();
		}
	}
	/// <summary>
	/// 装備武器を指定のレンジで、次の武器に切り替える
	/// </summary>
	/// <param name="_range">次の武器の切替</param>
	/// <param name="_serchFlag">逆順で探す場合はtrue</param>
	public void nextHealWeapon (int _range, bool _serchFlag = false) {

		// Uses the same wrapping five-slot search as nextWeapon, but accepts only heal weapons.
		int nextIndex = unitData.equipItemIndex;

		int changeNum = 1;
		if(_serchFlag)
			changeNum = -1;

		unitData.equipItemIndex = -1;

		for(int i = 0; i < 5; i++) {

			nextIndex += changeNum;
			if(5 <= nextIndex)
				nextIndex = 0;
			if(nextIndex < 0)
				nextIndex = 4;
			
			if(unitData.equipItem[nextIndex].type == 1 && checkClassWeaponLimit(nextIndex) == 0) {
				WeaponMasterData.Data wd = WeaponMasterData.Get(unitData.equipItem[nextIndex].id);

				if(wd.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL) {
					//回復武器の場合
					if(_range < 0  || (wd.rangeMin <= _range && _range <= wd.rangeMax)) {
						//装着させるのはMAXレンジでとる
						unitData.equipItemIndex = nextIndex;
						break;
					}
				}
			}
		}

		if(0 <= unitData.equipItemIndex) {
			setEquipWeaponIndex (unitData.equipItemIndex);
		} else {
			removeEquipWeapon();
		}
	}





	public bool checkEquipWeaponRange (int _range) {

		// A size of 1 adds no widening, so this is the plain inclusive range check on the equipped
		// weapon.
		return checkEquipWeaponRange (_range, 1);
	}



	public bool checkEquipWeaponRange (int _range, int _size) {
		// Only attack and magic weapons can pass, and each bound widens by _size - 1. A 1-2 weapon
		// accepts 0 to 3 at size 2, and stays at 1 to 2 at size 1.
		if(weaponMasterData.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_POWER || 
		   weaponMasterData.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_MAGIC) {

			//ファイアーエムブレムはサイズ分の範囲チェックを行っている
			//こっちでもそれをやる
			
			if(weaponMasterData.rangeMin - (_size - 1) <= _range && _range  <= weaponMasterData.rangeMax  + (_size - 1)) {
				return true;
			}
		}
		return false;
	}
	
	public bool checkEquipHealRange (int _range) {
		// Checks heal weapons only, with no size widening.
		if(weaponMasterData.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL && 
		   weaponMasterData.rangeMin <= _range && _range  <= weaponMasterData.rangeMax) {
			return true;
		}
		return false;
	}




	/// <summary>
	/// 武器個数取得
	/// </summary>
	/// <returns>The attack possible weapon number.</returns>
	/// <param name="_range">Range.</param>
	public int getAttackPossibleWeaponNumber (int _range) {

		// Counts the attack and magic weapons across all ITEM_MAX_HAVE slots that pass the class
		// check and reach _range. A 1-1 weapon plus a 1-2 weapon give 2 at range 1 and 1 at range
		// 2.
		int count = 0;
		for (int i = 0; i < DefineData.ITEM_MAX_HAVE; i++) {
			if(unitData.equipItem[i].type == DefineData.ITEM_TYPE_WEAPON && checkClassWeaponLimit(i) == 0) {
				WeaponMasterData.Data wd = WeaponMasterData.Get(unitData.equipItem[i].id);
				if(wd.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_POWER || 
					wd.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_MAGIC) {
					//攻撃武器の場合
					if(wd.rangeMin <= _range && _range <= wd.rangeMax) {
						//射程に入っていれば、装備できる武器
						count ++;
					}
				}				
			}
		}
		return count;
	}
	


	/// <summary>
	/// 武器個数取得
	/// </summary>
	/// <returns>The heal possible weapon number.</returns>
	/// <param name="_range">Range.</param>
	public int getHealPossibleWeaponNumber (int _range) {

		// Counts the usable heal weapons whose inclusive range covers _range, using the same slot
		// scan as the attack count.
		int count = 0;
		for (int i = 0; i < DefineData.ITEM_MAX_HAVE; i++) {
			if(unitData.equipItem[i].type == 1 && checkClassWeaponLimit(i) == 0) {
				WeaponMasterData.Data wd = WeaponMasterData.Get(unitData.equipItem[i].id);

				//回復武器の場合
				if(wd.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL && wd.rangeMin <= _range && _range <= wd.rangeMax) {
					//射程に入っていれば、装備できる武器
					count ++;
				}
			}
		}
		return count;
	}
	




	/// <summary>
	/// クラス適正にあっているかどうかを判定。
	/// </summary>
	/// <returns>0:OK, 1:装備不可, 2:使用不可</returns>
	/// <param name="_index">Index.</param>
	public int checkClassWeaponLimit (int _index) {
		// The check is delegated to unitData; the return codes are listed above.
		return unitData.checkClassWeaponLimit (_index);
	}
	/// <summary>
	/// クラス適正にあっているかどうかを判定。
	/// </summary>
	/// <returns>0:OK, 1:装備不可, 2:使用不可</returns>
	/// <param name="wd">Weapon data.</param>
	public int checkClassWeaponLimit (WeaponMasterData.Data wd) {
		return unitData.checkClassWeaponLimit (wd);
	}






	/// <summary>
	/// 攻撃範囲の更新
	/// </summary>
	public void updateAttackRange () {
		// The attack ranges restart from -1 on every call. The heal ranges are not reset here and
		// only move outward from their current values.
		attackRangeMin = -1;
		attackRangeMax = -1;
		attackRangeMin_short = -1;
		attackRangeMax_short = -1;

		for(int i = 0; i  < DefineData.ITEM_MAX_HAVE ; i++) {
			if(unitData.equipItem[i].type == 1 && checkClassWeaponLimit(i) == 0) {
				WeaponMasterData.Data wd = WeaponMasterData.Get(unitData.equipItem[i].id);
				if(wd.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL) {
					//回復の場合
					if(healRangeMin < 0 || wd.rangeMin < healRangeMin) {
						healRangeMin = wd.rangeMin;
					}
					if(healRangeMax < wd.rangeMax) {
						healRangeMax = wd.rangeMax;
					}
				} else if(wd.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_POWER || wd.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_MAGIC) {
					//攻撃の場合
					
					if(attackRangeMin < 0 || 
					   wd.rangeMin < attackRangeMin) {
						// The overall min and max span all usable attack weapons, so a 1-1 weapon
						// and a 2-3 weapon give 1-3.
						attackRangeMin = wd.rangeMin;
					}
					if(attackRangeMax < wd.rangeMax) {
						attackRangeMax = wd.rangeMax;
					}
					
					
					// The short pair holds one weapon's own range and is replaced when a later
					// weapon has a smaller min or a smaller max, so the result depends on slot
					// order. 1-2 then 1-1 ends at 1-1, 1-1 then 1-2 stays at 1-1, and 2-2 then 1-3
					// switches to 1-3.
					if(attackRangeMin_short < 0) {
						attackRangeMin_short = wd.rangeMin;
						attackRangeMax_short = wd.rangeMax;
					} else if(wd.rangeMin < attackRangeMin_short || wd.rangeMax < attackRangeMax_short) {
						attackRangeMin_short = wd.rangeMin;
						attackRangeMax_short = wd.rangeMax;
					}
				}
			}
		}
	}



	/// <summary>
	/// 指定アイテムナンバーが複数回使用可能はtrueを返す。
	/// </summary>
	/// <returns>複数使用可ならtrue</returns>
	/// <param name="_index">Index.</param>
	public bool checkUseItem (int _index) {

		//使用できないアイテムは回避
		if (useItemIdList != null) {
			//アイテムマスターID
			int itemId = getHandItemId (_index);
			
			//使用効果処理
			int resultType = ItemMasterData.Get (itemId).resultType;

			// With no usage list this returns true. Otherwise an item that isn't multi-use is
			// refused once its master id is already in useItemIdList.
			if (!checkMultiUse (resultType)) {
				//複数使用不可能なものは、使用済みかをチェックをかける
				for (int i = 0; i < useItemIdList.Count; i++) {
					int usedItemId = useItemIdList [i];
					if (usedItemId == itemId) {
						//使用されていれば、使用不可能をかえす
						return false;
					}
				}
			}
		}


		return true;
	}
	
	public int getHandItemType (int _index) {
		// A negative index yields ITEM_TYPE_NONE, 0 or null in these getters; an index past the
		// end is not checked.
		if(_index < 0) {
			return DefineData.ITEM_TYPE_NONE;
		}
		return unitData.equipItem[_index].type;
	}
	public int getHandItemId (int _index) {
		if(_index < 0) {
			return 0;
		}
		return unitData.equipItem[_index].id;
	}
	public int getHandItemCounter (int _index) {
		if(_index < 0) {
			return 0;
		}
		return unitData.equipItem[_index].number;
	}

	/// <summary>
	/// Returns the stored ItemData object itself, not a copy made here.
	/// </summary>
	public ItemData getHandItem (int _index) {
		if(_index < 0) {
			return null;
		}
		return unitData.equipItem[_index];
	}

	/// <summary>
	/// The name comes from the weapon or item master table, depending on the slot type. An empty
	/// string is returned otherwise, including for a negative index.
	/// </summary>
	public string getHandItemName (int _index) {
		if(getHandItemType (_index) == DefineData.ITEM_TYPE_WEAPON) {
			int wId = getHandItemId (_index);
			WeaponMasterData.Data wd = WeaponMasterData.Get(wId);
			return wd.name;
		}
		if(getHandItemType (_index) == DefineData.ITEM_TYPE_ITEM) {
			int iId = getHandItemId (_index);
			ItemMasterData.Data id = ItemMasterData.Get(iId);
			return id.name;
		}
		return "";
	}

	/// <summary>
	/// This overload writes into the existing ItemData, while the next one replaces the slot's
	/// reference.
	/// </summary>
	public void setHandItem (int _index, int _type, int _id, int _number) {
		
		if(_index < 0) {
			return;
		}
		unitData.equipItem[_index].type = _type;
		unitData.equipItem[_index].id = _id;
		unitData.equipItem[_index].number = _number;
	}

	public void setHandItem (int _index, ItemData _itemData) {
		
		if(_index < 0) {
			return;
		}
		unitData.equipItem[_index] = _itemData;
	}
	
	/// <summary>
	/// Unlike the getters there is no negative-index guard, so _index must be a valid slot.
	/// </summary>
	public void useHandItem (int _index) {

		// A count already at 0 stays 0 instead of going negative.
		if(0 < unitData.equipItem[_index].number) {
			unitData.equipItem[_index].number -= 1;
		}
		
		
		// Only item-type entries are removed when their count reaches zero, and the removal goes
		// through deleteHandItem. Weapons stay in their slot at 0. An item entry whose count was
		// already 0 is also removed.
		if(unitData.equipItem[_index].type == DefineData.ITEM_TYPE_ITEM) {
			if(unitData.equipItem[_index].number == 0) {
				//ログ
				UserLegionData.Get().logAddDeleteItem(1,unitData.equipItem[_index].type,unitData.equipItem[_index].id,false,null);
				//削除
				deleteHandItem(_index);
			} else {
				//アイテムマスターID
				int itemId = getHandItemId (_index);
				
				//使用効果処理
				int resultType = ItemMasterData.Get (itemId).resultType;
				if (!checkMultiUse (resultType)) {
					//複数使用不可能なものは、使用済み格納へ
					useItemIdList.Add (itemId);
				}
			}
		}
	}

	public bool checkUseHandItem (int _index) {
		// Returns true for a weapon with any of its four skills of type SKILL_TYPE_USE_HEAL, or
		// for an item whose result type is ITEM_RESULT_USE_HEAL_1 or _2. Anything else, including
		// an empty slot or a negative index, gives false.
		bool healFlag = false;
		if(getHandItemType(_index) == DefineData.ITEM_TYPE_WEAPON) {
			//武器の場合
			int wId = getHandItemId (_index);
			WeaponMasterData.Data wd = WeaponMasterData.Get(wId);
			SkillMasterData.Data sd = SkillMasterData.Get(wd.skillId_1);
			if(sd.type == SkillTypeDefine.SKILL_TYPE_USE_HEAL) {
				healFlag = true;
			}
			sd = SkillMasterData.Get(wd.skillId_2);
			if(sd.type == SkillTypeDefine.SKILL_TYPE_USE_HEAL) {
				healFlag = true;
			}
			sd = SkillMasterData.Get(wd.skillId_3);
			if(sd.type == SkillTypeDefine.SKILL_TYPE_USE_HEAL) {
				healFlag = true;
			}
			sd = SkillMasterData.Get(wd.skillId_4);
			if(sd.type == SkillTypeDefine.SKILL_TYPE_USE_HEAL) {
				healFlag = true;
			}
		}
		
		if(getHandItemType(_index) == DefineData.ITEM_TYPE_ITEM) {
			int iId = getHandItemId (_index);
			ItemMasterData.Data id = ItemMasterData.Get(iId);
			if (id.resultType == DefineData.ITEM_RESULT_USE_HEAL_1) {
				healFlag = true;
			} else if (id.resultType == DefineData.ITEM_RESULT_USE_HEAL_2) {
				healFlag = true;
			}
		}
		return healFlag;
	}
	/// <summary>
	/// 持ち物削除
	/// </summary>
	/// <param name="_index">Index.</param>
	public void deleteHandItem (int _index) {

		// Deleting the equipped slot unequips first, so the cached weapon fields are reset before
		// the slot goes away.
		if(_index == unitData.equipItemIndex) {
			removeEquipWeapon();
		}

		//アイテムを削除する
		unitData.deleteHandItem (_index);
	}
	
	
	public void addHandItem (int _itemType, int _itemId) {

		// A new weapon or item starts at its master maxUseCounter; any other type starts at 0.
		int counter = 0;
		if(_itemType == DefineData.ITEM_TYPE_WEAPON) {
			counter = WeaponMasterData.Get(_itemId).maxUseCounter;
		} else if(_itemType == DefineData.ITEM_TYPE_ITEM) {
			counter = ItemMasterData.Get(_itemId).maxUseCounter;
		}else {
			counter = 0;
		}

		addHandItem (_itemType, _itemId, counter);
	}
	
	public void addHandItem (int _itemType, int _itemId, int _itemCounter) {
		// Without an explicit index, the slot comes from unitData.getBlankHandItemIndex.
		addHandItem (_itemType, _itemId, _itemCounter, unitData.getBlankHandItemIndex());
	}
	public void addHandItem (int _itemType, int _itemId, int _itemCounter, int _index) {

		//装備番号がずれているので、装備番号以降に設定されていたら、インクリメント
		if(_index <= unitData.equipItemIndex) {
			unitData.equipItemIndex ++;
		}

		//空くスキルナンバーへ、スキルを保存します
		unitData.addHandItem (_itemType, _itemId, _itemCounter, _index);
	}
	
	//追加アイテムフラグ
	private bool checkMultiUse (int _type) {
		return true;
	}
	
	
	
	//-------------------------------------------------------------------
	//
	//ゲーム開始時設定
	//
	//-------------------------------------------------------------------
	
	/// <summary>
	/// 味方にする
	/// </summary>
	public bool getFellow () {

		// Makes the unit player-controlled and growing, and drops its enemy AI id.
		autoFlag   = false;
		
		fellowFlag = true;
		
		growFlag   = true;
		
		unitData.enemyAiId = -1;

		// The visuals switch only for a unit whose attribute is enemy or whose color id equals
		// ATTRIBUTE_FRIEND. The sprite, battle icon background and HP gauge are refreshed, and the
		// area highlight and sleep are cleared.
		if(attribute == ATTRIBUTE_ENEMY || attributeColorId == ATTRIBUTE_FRIEND) {
			attribute = ATTRIBUTE_ALLY;
			attributeColorId = ATTRIBUTE_ALLY;
			setCharaSprite (getParamCharaId (), getParamClassId ());
			uiActiveBattleIcon.setBgIcon ();
			hpGauge.setAttribute (attribute);

			//方向を帰る
			setDirectionDefault();
			if (areaDrawFlag) {
				areaDrawFlag = false;
				setDefaultColor();
			}
			if (sleepFlag) {
				setSleep(false);
			}
			
		}

		// Returns true only when the unit data is added to the legion, which happens when the
		// master changeItemFlg is set or the unit id is not already registered.
		if (unitMasterData.changeItemFlg || !UserLegionData.Get ().checkUnitId (unitData.unitId.Value)) {
			//味方ユニット情報へ登録
			UserLegionData.Get().addNewUnitData (unitData, true);

			nowStageFellowFlag = true;

			return true;
		}

		return false;
	}
	



	/// <summary>
	/// 初期敵設定
	/// </summary>
	public void setVsEnemy () {
		// Makes the unit an AI-driven, non-growing enemy.
		autoFlag   = true;
		fellowFlag = false;
		growFlag   = false;
		attribute = ATTRIBUTE_ENEMY;

		bool healFlag = false;
		bool attackFlag = false;

		//自動行動の設定
		for(int i = 0; i  < unitData.equipItem.Count; i++) {
			if(unitData.equipItem[i].type == 1) {
				WeaponMasterData.Data wData = WeaponMasterData.Get(unitData.equipItem[i].id);
				if(unitData.checkClassWeaponLimit(wData) == 0) {
					if(wData.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL) {
						healFlag = true;
					} else {
						attackFlag = true;
					}
				}
			}
		}

		//回復持ちならば
		if(healFlag) {
			// A unit with a heal weapon gets aiHealParcent 99; one that also has no usable attack
			// weapon gets vsAutoTrackFlag as well.
			aiHealParcent = 99;
			if(!attackFlag) {
				//攻撃武器を持ってなかったら、攻撃回避
				vsAutoTrackFlag = true;
			}
		}


		// The UI parts are null-checked here, unlike in getFellow.
		if(uiActiveBattleIcon != null)
			uiActiveBattleIcon.setBgIcon ();
		if(hpGauge != null)
			hpGauge.setAttribute (attribute);

		//方向を帰る
		setDirectionDefault();
	}





	/// <summary>
	/// 死亡ステートの判定
	/// </summary>
	/// <returns><c>true</c>, if dead was checked, <c>false</c> otherwise.</returns>
	public bool checkDead () {
		// Relies on each phase's state constants forming a contiguous numeric range. A retreating
		// unit counts as dead too.
		if (STATE_DEAD <= state && state <= STATE_DEAD_END) {
			return true;
		}
		if (STATE_RETREAT <= state && state <= STATE_RETREAT_END_2) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// 撤退終了の判定
	/// </summary>
	/// <returns><c>true</c>, if dead was checked, <c>false</c> otherwise.</returns>
	public bool checkRetreat () {
		if (STATE_RETREAT <= state && state <= STATE_RETREAT_END_2) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// アタック判定取得。消えてる奴は判定をはぶく。
	/// </summary>
	/// <returns><c>true</c>, if dead was checked, <c>false</c> otherwise.</returns>
	public bool checkAttackTarget () {
		// A hidden HP gauge excludes the unit. Otherwise it must be alive and not in
		// STATE_RESURRECTION_END.
		if (hpGauge != null && hpGauge.gameObject.activeSelf == false) {
			return false;
		}

		if (state != STATE_RESURRECTION_END && 
		    !checkDead ()) 
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Applies the same rule as checkAttackTarget.
	/// </summary>
	public bool checkHealTarget () {
		if (hpGauge != null && hpGauge.gameObject.activeSelf == false) {
			return false;
		}

		if (state != STATE_RESURRECTION_END && 
		    !checkDead ()) 
		{
			return true;
		}
		return false;
	}
	
	//体力が全快など復活の余地が全くない仕官は処理を簡略化して全滅対象からはずします。
	public bool checkResurrection () {
		// Returns false only in STATE_RESURRECTION.
		if (state == STATE_RESURRECTION) {
			return false;
		}
		return true;
	}



	public void setAppearWaitFlag (bool _flag) {
		appearWaitFlag = _flag;
	}

	public bool getAppearWaitFlag () {
		return appearWaitFlag;
	}
	
	

	/// <summary>
	/// 陣地チェック
	/// </summary>
	/// <returns><c>true</c> match, <c>false</c> not match</returns>
	/// <param name="_targetAttribute">adjust attribute</param>
	/// <param name="_checkType">with or not fellow</param>
	public bool checkAttribute (int _targetAttribute, int _checkType) {

		// _checkType 0 asks whether the unit is on the same side: an ally target matches only if
		// this unit also has fellowFlag, while other sides match on an equal attribute. Any other
		// _checkType asks whether the sides differ. An ally without fellowFlag gives false for
		// (ATTRIBUTE_ALLY, 0), and an enemy gives true for (ATTRIBUTE_ALLY, 1).
		if (_checkType == 0) {
			//味方なら、全ユニットにチェックをかける
			if (_targetAttribute == attribute) {
				if (_targetAttribute == ATTRIBUTE_ALLY) {
					if (fellowFlag) {
						return true;
					}
				}
				else
					return true;
			}
		} else {
			//陣地チェック
			if (_targetAttribute != attribute) {
				return true;
			}
		}
		return false;
	}
	

	/// <summary>
	/// 移動終了の判定
	/// </summary>
	/// <returns><c>true</c>, if walk finish, <c>false</c> otherwise.</returns>
	public bool checkWalkFinish () {
		// Movement counts as finished once state is back at STATE_WAIT.
		if (state == STATE_WAIT) {
			return true;
		}
		return false;
	}
	
	public bool checkMedical () {
		
		// Returns true if any one of the poison, stan or dark flags is set.
		if (poisonFlag || stanFlag || darkFlag) {
			return true;
		}
		return false;
	}
}
