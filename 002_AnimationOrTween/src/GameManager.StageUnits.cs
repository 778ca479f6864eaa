/*
 * Builds the units placed on a stage map and keeps them linked to the map's objects, all inside
 * GameManager and sharing its unitList, map, mapObjectList and allyUnitInitPosList. A stage row, a
 * List<int> in GlobalData's stageData.unitListData, is turned into a UnitData, placed on a free
 * map chip, wrapped in a UnitObject, then given its equipment, skills, attack range, active-battle
 * icon and house link in a fixed order. The normal and load paths read a column layout that shifts
 * with the stage data version, while the ranking path reads fixed columns. Separate placement
 * routines drop sortied player units onto the starting rectangles, in normal, VS and VS-auto
 * variants. Helpers also refresh skill parameters across all units and answer turn and
 * win-condition queries.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public partial class GameManager : MonoBehaviour
{
	/// <summary>
	/// Picks the row layout. A rankingStageType of 0 uses the normal layout, whose columns depend
	/// on the data version. Any other value uses the ranking layout, whose columns are fixed. Both
	/// return null when no chip can take the unit.
	/// </summary>
	private UnitObject createStageDataUnitObject( int _id, int _x, int _y )
	{
		// マップデータ
		if( GlobalData.Get().rankingStageType == 0 ) {
			return createStageDataUnitObjectNormal( _id, _x, _y );
		}
		return createStageDataUnitObjectRanking( _id, _x, _y );
	}

	// マップデータからユニット作成
	private UnitObject createStageDataUnitObjectNormal( int _id, int _x, int _y )
	{
		// Each column of the row has a fixed meaning. Column 0 is the attribute, columns 1 and 2
		// are indices into strList, column 3 is charaId and column 4 is the class.
		List<int> dataList = GlobalData.Get().stageData.unitListData[_id];
		UnitData unitData = null;
		UnitObject unit = null;
		int attribute = 0;
		// Only allies (column 0 equal to 0) clear autoFlag. Any column-0 value outside 0 to 2
		// falls into the ATTRIBUTE_OTHER branch.
		bool autoFlag = true;		// 行動:auto(true)

		// 属性
		if( dataList[0] == 0 ) {	// 味方
			attribute = UnitObject.ATTRIBUTE_ALLY;
			autoFlag = false;
		}
		else if( dataList[0] == 1 ) {	// 敵
			attribute = UnitObject.ATTRIBUTE_ENEMY;
		}
		else if( dataList[0] == 2 ) {	// 援軍
			attribute = UnitObject.ATTRIBUTE_FRIEND;
		}
		else {	// 中立
			attribute = UnitObject.ATTRIBUTE_OTHER;
		}

		// Unitdata生成データ
		int cane = -1;
		// From STATE_ENEMY_AI_MOVE_2 on, columns 7 and 8 hold stage skills 3 and 4, so every later
		// column moves by addCount 2. For example, the level column moves from 7 to 9. Below
		// STATE_COMMAND_ATTACK there is no cane column, so cane stays -1 and the unit is always
		// built from the row.
		int addCount = 0;
		if( STATE_ENEMY_AI_MOVE_2 <= stageData.dataVersion ) {
			addCount = 2;
			cane = dataList[STATE_UNIT_CANE_SELECT + addCount];
		}
		else if( STATE_COMMAND_ATTACK <= stageData.dataVersion ) {
			cane = dataList[STATE_UNIT_CANE_SELECT];
		}

		// ユニットの初期化
		int unitCreateType = 0;		// 0=固有、1=有効データ（固有をrecreateする）2=データ作成 -1で消失
		// A non-negative cane is an id passed to UserLegionData.getUnitData. If that returns null,
		// or the unit reports CheckChangeItemUnit, a fresh UnitData is built with createUnitData
		// (type 1). Otherwise the returned object is used as is (type 0), and its sortieType is
		// set to 1 for allies and 2 for every other attribute.
		if( 0 <= cane ) {	// Unit作成
			unitData = UserLegionData.Get().getUnitData(cane);
			if( unitData == null || unitData.CheckChangeItemUnit() ) {
				unitCreateType = 1;
				unitData = new UnitData();
				unitData.createUnitData(cane);
			}
			else {
				unitCreateType = 0;
				if( attribute == UnitObject.ATTRIBUTE_ALLY ) {
					unitData.sortieType = 1;
				}
				else {
					unitData.sortieType = 2;
				}
			}
		}
		else {	// データから読み込む
			// Type 2 builds the unit entirely from the row. The level and the nine stats come from
			// columns 7 to 16 plus addCount, and the stats are set after SetClassData.
			unitData = new UnitData();
			unitCreateType = 2;
			unitData.name = GlobalData.Get().stageData.strList[dataList[1]];
			unitData.shortName = GlobalData.Get().stageData.strList[dataList[2]];
			unitData.nameStrIndex = dataList[1];
			unitData.shortNameStrIndex = dataList[2];
			unitData.unitId.Value = -1;
			unitData.charaId = dataList[3];
			unitData.SetClassData( dataList[4] );
			unitData.level.Value = dataList[7+addCount];
			unitData.setParamHpMax(	dataList[8+addCount] );
			unitData.setParamPower( dataList[9+addCount] );
			unitData.setParamMagic( dataList[10+addCount] );
			unitData.setParamTechnique( dataList[11+addCount] );
			unitData.setParamSpeed( dataList[12+addCount] );
			unitData.setParamLuck( dataList[13+addCount] );
			unitData.setParamCharm( dataList[14+addCount] );
			unitData.setParamDefense( dataList[15+addCount] );
			unitData.setParamMagicDefense( dataList[16+addCount] );
			
			// 装備アイテムの設定
			// 0
			int type = dataList[20+addCount];
			int id = dataList[21+addCount];
			int counter = 0;
			if( type == 1 ) {
				counter = WeaponMasterData.Get(id).maxUseCounter;
			}
			else if( type == 2 ) {
				counter = ItemMasterData.Get(id).maxUseCounter;
			}
			unitData.setEquipItem( 0, type, id, counter );

			// 1
			type = dataList[22+addCount];
			id = dataList[23+addCount];
			counter = 0;
			if( type == 1 ) {
				counter = WeaponMasterData.Get(id).maxUseCounter;
			}
			else if( type == 2 ) {
				counter = ItemMasterData.Get(id).maxUseCounter;
			}
			unitData.setEquipItem( 1, type, id, counter );

			// 2
			type = dataList[24+addCount];
			id = dataList[25+addCount];
			counter = 0;
			if( type == 1 ) {
				counter = WeaponMasterData.Get(id).maxUseCounter;
			}
			else if( type == 2 ) {
				counter = ItemMasterData.Get(id).maxUseCounter;
			}
			unitData.setEquipItem( 2, type, id, counter );

			// 3
			type = dataList[26+addCount];
			id = dataList[27+addCount];
			counter = 0;
			if( type == 1 ) {
				counter = WeaponMasterData.Get(id).maxUseCounter;
			}
			else if( type == 2 ) {
				counter = ItemMasterData.Get(id).maxUseCounter;
			}
			unitData.setEquipItem( 3, type, id, counter );

			// 4
			type = dataList[28+addCount];
			id = dataList[29+addCount];
			counter = 0;
			if( type == 1 ) {
				counter = WeaponMasterData.Get(id).maxUseCounter;
			}
			else if( type == 2 ) {
				counter = ItemMasterData.Get(id).maxUseCounter;
			}
			unitData.setEquipItem( 4, type, id, counter );
		}
		
		// These three columns are read for every create type, so even a legion unit gets its AI
		// id, drop chance and lotted treasure from the stage row.
		unitData.enemyAiId = dataList[30+addCount];
		unitData.dropItemParcent = dataList[31+addCount];
		unitData.dropItemTreasureId = treasureManager.lotItem( dataList[32+addCount] );	// 宝箱の中身をロットして決める

		// 出現位置
		MapChipObject newMapChip = null;
		// Class 3000 units go exactly on (_x, _y) with no search. Every other class asks
		// serchSpaceMapChip for a chip that suits its move type. A null result makes the method
		// return null before any object exists.
		if( unitData.classId.Value == 3000 ) {	// 吹き出し
			newMapChip = map[_x][_y];
		}
		else {
			newMapChip = serchSpaceMapChip( _x, _y, unitData.GetClassMasterData().moveType );
		}
		
		// 作成
		if( newMapChip != null ) {
			// The object is parented under layer panel 7, and unitCreateType is passed on to
			// CreateObject.
			unit = UnitObject.CreateObject( mapLayerPanel[7].gameObject, unitData, attribute, newMapChip, map, unitCreateType );
		}
		else {
			return null;
		}

		// Only an ally whose dataType is 0 is marked as growing and as a fellow, where dataType is
		// the value CreateObject left on the unit.
		if( unit.dataType == 0 && attribute == UnitObject.ATTRIBUTE_ALLY ) {
			unit.growFlag = true;
			unit.fellowFlag = true;
		}

		// 装備武器
		unit.equipWeapon();

		// StageUnitSkill取得
		unit.stageUnitSkillId_1 = dataList[5];
		unit.stageUnitSkillId_2 = dataList[6];
		
		// Skills 3 and 4 are read only for newer data. For older rows they keep whatever value the
		// unit already held.
		if( STATE_ENEMY_AI_MOVE_2 <= stageData.dataVersion ) {
			unit.stageUnitSkillId_3 = dataList[7];
			unit.stageUnitSkillId_4 = dataList[8];
		}

		// skill考慮
		unit.updataSkillIdList(true);

		// 取得経験値
		unit.payExp = dataList[17+addCount];

		// 攻撃範囲更新（武器などで攻撃範囲が異なるため、整合性を合わせる
		unit.updateAttackRange();

		// 初期条件設定
		unit.autoFlag = autoFlag;
		// The battle BGM and the AI link id come from columns 33 and 34 plus addCount.
		unit.battleBgm = dataList[33+addCount];
		unit.aiLinkId = dataList[34+addCount];

		// ユニットアクティブアイコン
		if( unit.getParamClassId() < 3000 ) {
			// Only class ids below 3000 get an active-battle icon.
			UiActiveBattleIcon uiActiveBattleIcon = uiActiveBattleWindow.createIcon(unit);
			unit.setUiActiveBattleIcon( uiActiveBattleIcon );
		}

		// 家判定
		setHouseObject(unit);

		// 影の設定
		unit.setShadowAlpha();
		
		return unit;
	}

	// ランキング用、マップデータからユニット作成
	private UnitObject createStageDataUnitObjectRanking( int _id, int _x, int _y )
	{
		// In the ranking layout the columns are fixed: cane 37, level 9, skills 5 to 8, payExp 19,
		// equipment 22 to 31, AI, drop and treasure 32 to 34, BGM 35 and AI link 36.
		List<int> dataList = GlobalData.Get().stageData.unitListData[_id];
		UnitData unitData = null;
		UnitObject unit = null;
		int attribute = 0;
		bool autoFlag = true;		// 行動:auto(true)

		// 属性
		if( dataList[0] == 0 ) {	// 味方
			attribute = UnitObject.ATTRIBUTE_ALLY;
			autoFlag = false;
		}
		else if( dataList[0] == 1 ) {	// 敵
			attribute = UnitObject.ATTRIBUTE_ENEMY;
		}
		else if( dataList[0] == 2 ) {	// 援軍
			attribute = UnitObject.ATTRIBUTE_FRIEND;
		}
		else {	// 中立
			attribute = UnitObject.ATTRIBUTE_OTHER;
		}

		// Unitdata生成データ
		int cane = -1;
		// Column 37 is read whatever the data version is.
		cane = dataList[37];

		// ユニットの初期化
		int unitCreateType = 0;		// 0=固有、1=有効データ（固有をrecreateする）2=データ作成 -1で消失
		// With a negative cane, a new UnitData is created here and filled from the row columns
		// below.
		if( 0 <= cane ) {	// Unit作成
			unitData = UserLegionData.Get().getUnitData(cane);
			if( unitData == null || unitData.CheckChangeItemUnit() ) {
				unitCreateType = 1;
				unitData = new UnitData();
				unitData.createUnitData(cane);
			}
			else {
				unitCreateType = 0;
				if( attribute == UnitObject.ATTRIBUTE_ALLY ) {
					unitData.sortieType = 1;
				}
				else {
					unitData.sortieType = 2;
				}
			}
		}
		else {	// データから読み込む
			unitData = new UnitData();
			unitCreateType = 2;
		}
		// マスターデータ読み込みと順序が違うので注意
		unitData.name = GlobalData.Get().stageData.strList[dataList[1]];
		// Unlike the normal layout, these assignments run after the create-type branch, so a
		// legion unit or a recreated unit also takes its names, chara id and class from the row.
		unitData.shortName = GlobalData.Get().stageData.strList[dataList[2]];
		unitData.nameStrIndex = dataList[1];
		unitData.shortNameStrIndex = dataList[2];
		unitData.unitId.Value = -1;
		unitData.charaId = dataList[3];
		unitData.SetClassData( dataList[4] );
		// The level is column 9 plus rankingStageUnitLevel. A column value of 5 with an offset of
		// 3 gives initParam(8, false), which replaces any stats the unit carried.
		unitData.initParam( dataList[9]+rankingStageUnitLevel, false );

		// 装備アイテムの設定
		// 0
		int type = dataList[22];
		int id = dataList[23];
		int counter = 0;
		if( type == 1 ) {
			counter = WeaponMasterData.Get(id).maxUseCounter;
		}
		else if( type == 2 ) {
			counter = ItemMasterData.Get(id).maxUseCounter;
		}
		unitData.setEquipItem( 0, type, id, counter );

		// 1
		type = dataList[24];
		id = dataList[25];
		counter = 0;
		if( type == 1 ) {
			counter = WeaponMasterData.Get(id).maxUseCounter;
		}
		else if( type == 2 ) {
			counter = ItemMasterData.Get(id).maxUseCounter;
		}
		unitData.setEquipItem( 1, type, id, counter );

		// 2
		type = dataList[26];
		id = dataList[27];
		counter = 0;
		if( type == 1 ) {
			counter = WeaponMasterData.Get(id).maxUseCounter;
		}
		else if( type == 2 ) {
			counter = ItemMasterData.Get(id).maxUseCounter;
		}
		unitData.setEquipItem( 2, type, id, counter );

		// 3
		type = dataList[28];
		id = dataList[29];
		counter = 0;
		if( type == 1 ) {
			counter = WeaponMasterData.Get(id).maxUseCounter;
		}
		else if( type == 2 ) {
			counter = ItemMasterData.Get(id).maxUseCounter;
		}
		unitData.setEquipItem( 3, type, id, counter );

		// 4
		type = dataList[30];
		id = dataList[31];
		counter = 0;
		if( type == 1 ) {
			counter = WeaponMasterData.Get(id).maxUseCounter;
		}
		else if( type == 2 ) {
			counter = ItemMasterData.Get(id).maxUseCounter;
		}
		unitData.setEquipItem( 4, type, id, counter );

		unitData.enemyAiId = dataList[32];
		unitData.dropItemParcent = dataList[33];
		unitData.dropItemTreasureId = treasureManager.lotItem( dataList[34] );	// 宝箱の中身をロットして決める

		// 出現位置
		MapChipObject newMapChip = null;
		if( unitData.classId.Value == 3000 ) {	// 吹き出し
			newMapChip = map[_x][_y];
		}
		else {
			newMapChip = serchSpaceMapChip( _x, _y, unitData.GetClassMasterData().moveType );
		}
		
		// 作成
		if( newMapChip != null ) {
			unit = UnitObject.CreateObject( mapLayerPanel[7].gameObject, unitData, attribute, newMapChip, map, unitCreateType );
		}
		else {
			return null;
		}

		if( unit.dataType == 0 && attribute == UnitObject.ATTRIBUTE_ALLY ) {
			unit.growFlag = true;
			unit.fellowFlag = true;
		}

		// 装備武器
		unit.equipWeapon();

		// StageUnitSkill取得
		unit.stageUnitSkillId_1 = dataList[5];
		unit.stageUnitSkillId_2 = dataList[6];
		// Skills 3 and 4 are always read here, because the ranking layout has no older version.
		unit.stageUnitSkillId_3 = dataList[7];
		unit.stageUnitSkillId_4 = dataList[8];

		// skill考慮
		unit.updataSkillIdList(true);

		// 取得経験値
		unit.payExp = dataList[19];

		// 攻撃範囲更新（武器などで攻撃範囲が異なるため、整合性を合わせる
		unit.updateAttackRange();

		// 初期条件設定
		unit.autoFlag = autoFlag;
		// The BGM and AI link come from columns 35 and 36.
		unit.battleBgm = dataList[35];
		unit.aiLinkId = dataList[36];

		// ユニットアクティブアイコン
		if( unit.getParamClassId() < 3000 ) {
			UiActiveBattleIcon uiActiveBattleIcon = uiActiveBattleWindow.createIcon(unit);
			unit.setUiActiveBattleIcon( uiActiveBattleIcon );
		}

		// 家判定
		setHouseObject(unit);

		// 影の設定
		unit.setShadowAlpha();
		
		return unit;
	}

	/// <summary>
	/// Follows the normal layout and version shift, but reuses a saved UnitObject when one exists.
	/// An ally legion unit is registered as a forced sortie instead of having its sortieType set.
	/// </summary>
	private UnitObject loadStageDataUnitObject( int _id, int _x, int _y )
	{
		List<int> dataList = GlobalData.Get().stageData.unitListData[_id];
		UnitData unitData = null;
		UnitObject unit = null;
		int attribute = 0;
		bool autoFlag = true;		// 行動:auto(true)
		
		// 属性
		if( dataList[0] == 0 ) {	// 味方
			attribute = UnitObject.ATTRIBUTE_ALLY;
			autoFlag = false;
		}
		else if( dataList[0] == 1 ) {	// 敵
			attribute = UnitObject.ATTRIBUTE_ENEMY;
		}
		else if( dataList[0] == 2 ) {	// 援軍
			attribute = UnitObject.ATTRIBUTE_FRIEND;
		}
		else {	// 中立
			attribute = UnitObject.ATTRIBUTE_OTHER;
		}

		// Unitdata生成データ
		int cane = -1;
		int addCount = 0;
		if( STATE_ENEMY_AI_MOVE_2 <= stageData.dataVersion ) {
			addCount = 2;
			cane = dataList[STATE_UNIT_CANE_SELECT + addCount];
		}
		else if( STATE_COMMAND_ATTACK <= stageData.dataVersion ) {
			cane = dataList[STATE_UNIT_CANE_SELECT];
		}

		// ユニットの初期化
		int unitCreateType = 0;		// 0=固有、1=有効データ（固有をrecreateする）2=データ作成 -1で消失
		if( 0 <= cane ) {	// Unit作成
			unitData = UserLegionData.Get().getUnitData(cane);
			if( unitData == null || unitData.CheckChangeItemUnit() ) {
				unitCreateType = 1;
				unitData = new UnitData();
				unitData.createUnitData(cane);
			}
			else {
				unitCreateType = 0;
				if( attribute == UnitObject.ATTRIBUTE_ALLY ) {
					// For allies only the sortie window is told about the unit id. sortieType is
					// left as it was.
					uiSortiePrepareWindow.setSortieForceUnitId(unitData.unitId.Value);
				}
				else {
					unitData.sortieType = 2;
				}
			}
		}
		else {	// データから読み込む
			unitData = new UnitData();
			unitCreateType = 2;
			unitData.name = GlobalData.Get().stageData.strList[dataList[1]];
			unitData.shortName = GlobalData.Get().stageData.strList[dataList[2]];
			unitData.nameStrIndex = dataList[1];
			unitData.shortNameStrIndex = dataList[2];
			unitData.unitId.Value = -1;
			unitData.charaId = dataList[3];
			unitData.SetClassData( dataList[4] );
			unitData.level.Value = dataList[7+addCount];
			unitData.setParamHpMax(	dataList[8+addCount] );
			unitData.setParamPower( dataList[9+addCount] );
			unitData.setParamMagic( dataList[10+addCount] );
			unitData.setParamTechnique( dataList[11+addCount] );
			unitData.setParamSpeed( dataList[12+addCount] );
			unitData.setParamLuck( dataList[13+addCount] );
			unitData.setParamCharm( dataList[14+addCount] );
			unitData.setParamDefense( dataList[15+addCount] );
			unitData.setParamMagicDefense( dataList[16+addCount] );
			
			// 装備アイテムの設定
			// 0
			int type = dataList[20+addCount];
			int id = dataList[21+addCount];
			int counter = 0;
			if( type == 1 ) {
				counter = WeaponMasterData.Get(id).maxUseCounter;
			}
			else if( type == 2 ) {
				counter = ItemMasterData.Get(id).maxUseCounter;
			}
			unitData.setEquipItem( 0, type, id, counter );

			// 1
			type = dataList[22+addCount];
			id = dataList[23+addCount];
			counter = 0;
			if( type == 1 ) {
				counter = WeaponMasterData.Get(id).maxUseCounter;
			}
			else if( type == 2 ) {
				counter = ItemMasterData.Get(id).maxUseCounter;
			}
			unitData.setEquipItem( 1, type, id, counter );

			// 2
			type = dataList[24+addCount];
			id = dataList[25+addCount];
			counter = 0;
			if( type == 1 ) {
				counter = WeaponMasterData.Get(id).maxUseCounter;
			}
			else if( type == 2 ) {
				counter = ItemMasterData.Get(id).maxUseCounter;
			}
			unitData.setEquipItem( 2, type, id, counter );

			// 3
			type = dataList[26+addCount];
			id = dataList[27+addCount];
			counter = 0;
			if( type == 1 ) {
				counter = WeaponMasterData.Get(id).maxUseCounter;
			}
			else if( type == 2 ) {
				counter = ItemMasterData.Get(id).maxUseCounter;
			}
			unitData.setEquipItem( 3, type, id, counter );

			// 4
			type = dataList[28+addCount];
			id = dataList[29+addCount];
			counter = 0;
			if( type == 1 ) {
				counter = WeaponMasterData.Get(id).maxUseCounter;
			}
			else if( type == 2 ) {
				counter = ItemMasterData.Get(id).maxUseCounter;
			}
			unitData.setEquipItem( 4, type, id, counter );
		}
		
		unitData.enemyAiId = dataList[30+addCount];
		unitData.dropItemParcent = dataList[31+addCount];
		unitData.dropItemTreasureId = treasureManager.lotItem( dataList[32+addCount] );	// 宝箱の中身をロットして決める

		// 出現位置
		MapChipObject newMapChip = null;
		if( unitData.classId.Value == 3000 ) {	// 吹き出し
			newMapChip = map[_x][_y];
		}
		else {
			newMapChip = serchSpaceMapChip( _x, _y, unitData.GetClassMasterData().moveType );
		}
		
		// 作成
		if( newMapChip != null ) {
			// The key is built from the previous event token, so mapEventTokenIndex 4 looks up
			// "S3". When that entry is null, a new object is created.
			unit = loadUnitList[ "S"+(mapEventTokenIndex-1) ];	// 戦闘後保存
			if( unit == null ) {
				unit = UnitObject.CreateObject( mapLayerPanel[7].gameObject, unitData, attribute, newMapChip, map, unitCreateType );
			}
			// Both reused and new objects go through this init sequence. dataType is set first
			// because InitSet receives unit.dataType, and initMapChip places the unit on the chip
			// that was found.
			unit.dataType = unitCreateType;
			unit.InitAttribute( attribute );
			unit.InitSet( unitData, unit.dataType );
			unit.InitObject();
			unit.InitData();
			unit.initMapChip( map, map[ newMapChip.posX ][ newMapChip.posY ] );
			// The object is activated only after its data and chip are set.
			unit.gameObject.SetActive(true);
		}
		else {
			return null;
		}

		if( unit.dataType == 0 && attribute == UnitObject.ATTRIBUTE_ALLY ) {
			unit.growFlag = true;
			unit.fellowFlag = true;
		}

		// 装備武器
		unit.equipWeapon();

		// StageUnitSkill取得
		unit.stageUnitSkillId_1 = dataList[5];
		unit.stageUnitSkillId_2 = dataList[6];
		
		if( STATE_ENEMY_AI_MOVE_2 <= stageData.dataVersion ) {
			unit.stageUnitSkillId_3 = dataList[7];
			unit.stageUnitSkillId_4 = dataList[8];
		}

		// skill考慮
		unit.updataSkillIdList(true);

		// 取得経験値
		unit.payExp = dataList[17+addCount];

		// 攻撃範囲更新（武器などで攻撃範囲が異なるため、整合性を合わせる
		unit.updateAttackRange();

		// 初期条件設定
		unit.autoFlag = autoFlag;
		// The BGM and AI link come from columns 33 and 34 plus addCount, the same as the normal
		// layout.
		unit.battleBgm = dataList[33+addCount];
		unit.aiLinkId = dataList[34+addCount];
		
		// ユニットアクティブアイコン
		if( unit.getParamClassId() < 3000 ) {
			UiActiveBattleIcon uiActiveBattleIcon = uiActiveBattleWindow.createIcon(unit);
			unit.setUiActiveBattleIcon( uiActiveBattleIcon );
		}

		// 家判定
		setHouseObject(unit);
		
		// 影の設定
		unit.setShadowAlpha();

		return unit;
	}

	public List<UnitObject> getUnitObjectList()
	{
		// Returns the live list itself, so callers that add or remove entries change GameManager's
		// unit set.
		return unitList;
	}

	// ユニット　マップデータによる配置
	// mapDataで意図的に配置されなかったユニットはリストから消す
	// DBの興味設定よりも、StageDataを優先して配置する
	private void unitMapAutoSet()
	{
		// Runs in two passes. The first pass removes stage units that have sortieType 0 and match
		// a legion unit not selected for sortie. The second pass places every selected legion unit
		// that is not yet in unitList onto the starting rectangles.
		List<UnitData> userUnitList = UserLegionData.Get().getUnitList();

		// StageDataで配置されなかったUnitを除去する
		for( int i=0; i<unitList.Count; i++ ) {
			if( unitList[i].getUnitData().sortieType == 0 ) {	// 配置なし
				
				for( int j=0; j<userUnitList.Count; j++ ) {
					if( unitList[i].getUnitData() == userUnitList[j] && userUnitList[j].sortieFlag == false ) {
						UnitObject tmpUnit = unitList[i];
						unitList.Remove( tmpUnit );

						tmpUnit.destroy();

						// Stepping i back makes the loop check the element that Remove shifted
						// into slot i.
						i--;
						break;
					}
				}
			}
		}

		// count and i2 are kept across units, so each unit continues the scan where the previous
		// one stopped. When a rectangle's w*h cells are used up, the scan moves to the next
		// rectangle.
		int count = 0;
		int i2 = 0;
		for( int i=0; i<userUnitList.Count; i++ ) {
			if( userUnitList[i].sortieFlag ) {	// 派遣ユニットかしらべる
				// 既に配置済のユニットはスキップ
				bool setSkip = true;
				for( int j=0; j<unitList.Count; j++ ) {
					if( userUnitList[i] == unitList[j].getUnitData() ) {
						setSkip = false;
						break;
					}
				}
				if( setSkip ) {		// 未配置ユニット
					if( gameModeType == 0 ) {	// ノーマル
						bool nextFlag = true;
						while( nextFlag ) {
							
							// The cell index count walks each rectangle row by row. With x=2, y=5,
							// w=3, count 4 gives (2+1, 5+1) = (3, 6). A cell is taken only when it
							// is empty and has a positive normal move cost.
							int tx = allyUnitInitPosList[i2].x + count % allyUnitInitPosList[i2].w;
							int ty = allyUnitInitPosList[i2].y + count / allyUnitInitPosList[i2].w;
							if( map[tx][ty].getUnitObject() == null && 0 < map[tx][ty].getMoveCost(DefineData.MOVE_TYPE_NORMAL) ) {
								UnitObject unit = UnitObject.CreateObject( mapLayerPanel[7].gameObject, userUnitList[i], UnitObject.ATTRIBUTE_ALLY, map[tx][ty], map, 0 );
								unit.growFlag = true;
								unit.fellowFlag = true;
								unitList.Add( unit );
								nextFlag = false;
							}
							count++;
							if( allyUnitInitPosList[i2].w * allyUnitInitPosList[i2].h <= count ) {
								count = 0;
								i2++;
							}
							// Once the rectangles run out, the loop stops and the unit is left
							// unplaced.
							if( allyUnitInitPosList.Count <= i2 ) {
								break;
							}
						}
					}
					else {	// VS
						bool nextFlag = true;
						while( nextFlag ) {
							// In the VS branch only rectangles with id 0 take units. Any other
							// rectangle is skipped, with count reset and i2 advanced.
							if( allyUnitInitPosList[i2].id == 0 ) {	// 0:プレイヤー開始位置
								int tx = allyUnitInitPosList[i2].x + count % allyUnitInitPosList[i2].w;
								int ty = allyUnitInitPosList[i2].y + count / allyUnitInitPosList[i2].w;
								if( map[tx][ty].getUnitObject() == null && 0 < map[tx][ty].getMoveCost(DefineData.MOVE_TYPE_NORMAL) ) {
									UnitObject unit = UnitObject.CreateObject( mapLayerPanel[7].gameObject, userUnitList[i], UnitObject.ATTRIBUTE_ALLY, map[tx][ty], map, 0 );
									unit.growFlag = true;
									unit.fellowFlag = true;
									unitList.Add( unit );
									nextFlag = false;
								}
								count++;
								if( allyUnitInitPosList[i2].w * allyUnitInitPosList[i2].h <= count ) {
									count = 0;
									i2++;
								}
								if( allyUnitInitPosList.Count <= i2 ) {
									break;
								}
							}
							else {
								count = 0;
								i2++;
								if( allyUnitInitPosList.Count <= i2 ) {
									break;
								}
							}
						}
					}
				}
			}
		}
	}

	// vs用
	private void unitMapAutoSetVs()
	{
		// Each VS player unit saves its level, is reset to level 1 and then gets levelUp called
		// maxLv-1 times. maxLv is the smaller of the master max level and vsLevelCap, so a max of
		// 20 with a cap of 15 means 14 calls.
		List<UnitData> userUnitList = VsPlayerData.Instance.unitList;
		int count = 0;
		bool healCountFlag = false;

		int posCount = 0;
		int posListIndex = 0;

		for( int i=0; i<userUnitList.Count; i++ ) {
			userUnitList[i].setSaveLevel();

			int maxLv = userUnitList[i].GetUnitMasterData().maxLevel;
			if( vsLevelCap < maxLv ) {
				maxLv = vsLevelCap;
			}
			userUnitList[i].initParam( 1, false );
			for( int j=0; j<maxLv-1; j++ ) {
				userUnitList[i].levelUp();
			}

			// After one heal-class unit has been placed, further heal-class units are levelled but
			// skipped.
			if( healCountFlag && userUnitList[i].checkHealClass() ) continue;

			bool nextFlag = true;
			while( nextFlag ) {
				// Here the rectangles with id 0 are the ones skipped, the opposite of the VS
				// branch in unitMapAutoSet.
				if( allyUnitInitPosList[posListIndex].id == 0 ) {	// 0:プレイヤー開始位置
					posCount = 0;
					posListIndex++;
					if( allyUnitInitPosList.Count <= posListIndex ) {
						break;
					}
					continue;
				}

				int tx = allyUnitInitPosList[posListIndex].x + posCount % allyUnitInitPosList[posListIndex].w;
				int ty = allyUnitInitPosList[posListIndex].y + posCount / allyUnitInitPosList[posListIndex].w;
				if( map[tx][ty].getUnitObject() == null && 0 < map[tx][ty].getMoveCost(DefineData.MOVE_TYPE_NORMAL) ) {
					// Each placed unit gets an icon if it has none, a fresh attack range,
					// setVsEnemy and the STATE_SET_EFFECT state.
					UnitObject unit = UnitObject.CreateObject( mapLayerPanel[7].gameObject, userUnitList[i], UnitObject.ATTRIBUTE_ALLY, map[tx][ty], map, 0 );

					if( unit.getUiActiveBattleIcon() == null ) {
						UiActiveBattleIcon uiActiveBattleIcon = uiActiveBattleWindow.createIcon(unit);
						unit.setUiActiveBattleIcon( uiActiveBattleIcon );
					}

					unit.updateAttackRange();
					unit.setVsEnemy();
					unit.setState(UnitObject.STATE_SET_EFFECT);		// ユニット配置でここに来る
					unitList.Add( unit );
					nextFlag = false;

					if( unit.checkHealClass() ) {
						healCountFlag = true;
					}
					count++;
				}
				posCount++;
				if( allyUnitInitPosList[posListIndex].w * allyUnitInitPosList[posListIndex].h <= posCount ) {
					posCount = 0;
					posListIndex++;
				}
				if( allyUnitInitPosList.Count <= posListIndex ) {
					break;
				}
			}
			// count rises only when a unit is placed, so placement stops once sortieNumberMax
			// units are on the map.
			if( sortieNumberMax <= count ) break;
		}

		// 行動先適用
		int tmpMapUnitId = 0;
		for( int i=0; i<unitList.Count; i++ ) {
			if( unitList[i].vsAutoTrackFlag ) {	// 防衛ユニット判定
				for( int j=0; j<unitList.Count; j++ ) {	// 対象を確認する
					if( unitList[i] != unitList[j] && unitList[i].attribute == unitList[j].attribute ) {
						unitList[i].moveTargetUnitMapId = tmpMapUnitId;
						unitList[j].setMapUnitId( tmpMapUnitId );
					}
				}
			}
		}
	}

	/// <summary>
	/// For fellow units only, creates a missing active-battle icon and refreshes the attack range.
	/// A unit that already has an icon keeps it, so calling this again adds no second icon.
	/// </summary>
	private void unitAllyInit()
	{
		for( int i=0; i<unitList.Count; i++ ) {
			if( unitList[i].fellowFlag ) {
			
				// ユニットアクティブアイコン
				if( unitList[i].getUiActiveBattleIcon() == null ) {
					UiActiveBattleIcon uiActiveBattleIcon = uiActiveBattleWindow.createIcon(unitList[i]);
					unitList[i].setUiActiveBattleIcon( uiActiveBattleIcon );
				}

				unitList[i].updateAttackRange();
			}
		}
	}

	/// <summary>
	/// Returns the first living ally, in unitList order, whose UnitData passes checkExpLearning, or
	/// null when none does.
	/// </summary>
	private UnitObject getExpLearningUnit()
	{
		for( int i=0; i<unitList.Count; i++ ) {
			if( unitList[i].checkDead() ) continue;
			if( unitList[i].attribute != UnitObject.ATTRIBUTE_ALLY ) continue;
			if( unitList[i].getUnitData().checkExpLearning() ) {
				return( unitList[i] );
			}
		}
		return( null );
	}

	/// <summary>
	/// Links a class-3000 unit to a type 15 or 16 map object when the unit stands inside the 3x3
	/// square starting at the object's chip. For an object at (10,4), a unit at (12,6) matches but
	/// one at (13,4) does not. The loop does not stop, so the last matching object wins.
	/// </summary>
	private void setHouseObject( UnitObject _newHouse )
	{
		if( _newHouse.getParamClassId() != 3000 ) return;

		for( int i=0; i<mapObjectList.Count; i++ ) {
			if( mapObjectList[i].getTypeId() == 15 ||
				mapObjectList[i].getTypeId() == 16 ) {
				
				if( mapObjectList[i].getMapChipObject().posX <= _newHouse.getNowMapChip().posX &&
					_newHouse.getNowMapChip().posX <= mapObjectList[i].getMapChipObject().posX+2 &&
					mapObjectList[i].getMapChipObject().posY <= _newHouse.getNowMapChip().posY &&
					_newHouse.getNowMapChip().posY <= mapObjectList[i].getMapChipObject().posY+2 ) {
					_newHouse.mapObject = mapObjectList[i];
				}
			}
		}
	}

	/// <summary>
	/// The same test run from the object's side, for objects added after the units. Every
	/// class-3000 unit inside the square is linked, so several units can share one object.
	/// </summary>
	private void setHouseObject( MapObject _newHouse )
	{
		if( _newHouse.getTypeId() != 15 &&
			_newHouse.getTypeId() != 16 ) return;

		for( int i=0; i<unitList.Count; i++ ) {
			if( unitList[i].getParamClassId() == 3000 &&
				_newHouse.getMapChipObject().posX <= unitList[i].getNowMapChip().posX &&
				unitList[i].getNowMapChip().posX <= _newHouse.getMapChipObject().posX+2 &&
				_newHouse.getMapChipObject().posY <= unitList[i].getNowMapChip().posY &&
				unitList[i].getNowMapChip().posY <= _newHouse.getMapChipObject().posY+2 ) {
				unitList[i].mapObject = _newHouse;
			}
		}
	}

	public void addMapObjectList( MapObject _obj )
	{
		// A null list is ignored. There is no duplicate check, so the same object can be added
		// twice, and Remove below takes out only the first occurrence.
		if( mapObjectList != null ) {
			mapObjectList.Add( _obj );
		}
	}

	public void deleteMapObjectList( MapObject _obj )
	{
		if( mapObjectList != null ) {
			mapObjectList.Remove( _obj );
		}
	}

	/// <summary>
	/// The work happens in three passes in this order. First the added parameters of every unit,
	/// dead or alive, are reset. Then every living unit's unavailability is marked. Only after that
	/// do living, available units apply their skills, so each unit is applied after all the flags
	/// are set.
	/// </summary>
	public void updataUnitSkillParam( bool _firstFlag = false )
	{
		for( int i=0; i<unitList.Count; i++ ) {
			unitList[i].addParamInit();
		}

		// 予めSkillを使用不能かどうかをSet
		for( int i=0; i<unitList.Count; i++ ) {
			if( unitList[i].checkDead() == false ) {
				unitList[i].setSkillUnavailable();
			}
		}

		for( int i=0; i<unitList.Count; i++ ) {
			if( unitList[i].checkDead() == false ) {
				if( unitList[i].skillUnavailable == false ) {
					unitList[i].setSkillParam( _firstFlag );
				}
				// The dark hit penalty is applied even when skills are unavailable.
				if( unitList[i].darkFlag ) {	// Dark補正の為だけにここに来ている
					// hit攻撃側なので、ダメージ側hitとは符号反対
					unitList[i].addParamAddHit( -unitList[i].darkDownHit );
				}
			}
		}
	}

	public int getTurn()
	{
		return( turn );
	}

	/// <summary>
	/// Returns true for odd turns: turn 3 gives true and turn 4 gives false. A negative odd turn
	/// gives a remainder of -1, which is not 0, so it also returns true.
	/// </summary>
	public bool checkTurnOdd() {
		if( ( turn % 2 ) == 0 ) {	// 偶数
			return( false );
		}
		return( true );	// 奇数
	}

	// 勝利条件用
	private bool checkWinConditionItem( int _itemType, int _itemId )
	{
		// Only item type 2 can meet the condition. The result is true when _itemId appears in
		// winConditionItemId, and false when the list is null or empty.
		if( _itemType == 2 && winConditionItemId != null && 0 < winConditionItemId.Count ) {
			for( int i=0; i<winConditionItemId.Count; i++ ) {
				if( winConditionItemId[i] == _itemId ) {
					return( true );
				}
			}
		}
		return( false );
	}
}
