/*
 * Runs one command of a map event script, given as a list of ints whose element 0 picks the
 * operation and whose later elements are its arguments at fixed positions. Some commands act at
 * once: they move the camera, spawn, move or remove units, place chests, traps and map chip
 * sprites, or play sound. Others only record data for later, such as win and lose conditions,
 * trigger definitions, warp areas and damage tiles. When mapEventSkipFlag is set, most commands
 * apply their end result at once instead of animating or waiting. The method returns true when the
 * command started a state change, a wait or a jump.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public partial class GameManager : MonoBehaviour
{
	/// <summary>
	/// Tests the command code in element 0 against a long if/else chain and branches on the first
	/// match, so each command code is handled by at most one branch. Codes with no branch fall
	/// through and return false. Elements past 0 are read without a length check, so the list must
	/// hold every argument the chosen branch indexes.
	/// </summary>
	private bool mapEventTokenAnalysis(System.Collections.Generic.List<int> _at)
	{
		// Stays false for commands that only store data or act at once. Branches that set a state,
		// start a wait or move the token index set it to true.
		bool token_flag = false;
		
		// Code 0 centres the map on cell (_at[1], _at[2]) with no animation, so it never sets
		// token_flag.
		if (_at [0] == 0) {					// [0] = 0 : マップを中心表示する
			setMapXY (_at [1], _at [2]);
		} else if (_at [0] == 1) {		// [0] = 1 : マップを中心表示する（エフェクト）
			// While skipping, the animated camera move collapses into an immediate jump and
			// nothing waits.
			if (mapEventSkipFlag == true) {
				setMapXY (_at [1], _at [2]);
			} else {
				// Duration is the script value divided by 10, then by the global game speed; for
				// example 15 at speed 1.5 gives 15 / 10 / 1.5 = 1.0.
				setMapMove (_at [1], _at [2], ((float)_at [3]) / 10f / GlobalData.Get().gameSpeed);
				// The camera-move state runs the pan, and the back state STATE_EVENT_MAP is set so
				// event processing resumes once the pan ends.
				setState (STATE_EVENT_MAP_MOVE_CAMERA);
				setBackState (STATE_EVENT_MAP);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at [0] == 2) {		// [0] = 2 : ユニットIDで指定して中心表示する
			if (mapEventSkipFlag == true) {
				// Code 2 looks the unit up by unit id. When no unit matches, nothing happens, even
				// outside skip mode.
				UnitObject _mapEventTargetUnitObject = getUnitObjectTargetUnitId (_at [1]);
				if (_mapEventTargetUnitObject != null) {
					setMapXY (_mapEventTargetUnitObject.getNowMapChip ().posX, _mapEventTargetUnitObject.getNowMapChip ().posY);
				}
			} else {
				UnitObject _mapEventTargetUnitObject = getUnitObjectTargetUnitId (_at [1]);
				if (_mapEventTargetUnitObject != null) {
					// The unit's current map chip supplies the target cell. Here the duration is
					// in _at[2], because _at[1] holds the id.
					setMapMove (_mapEventTargetUnitObject.getNowMapChip ().posX, _mapEventTargetUnitObject.getNowMapChip ().posY, ((float)_at [2]) / 10f / GlobalData.Get().gameSpeed);
					setState (STATE_EVENT_MAP_MOVE_CAMERA);
					setBackState (STATE_EVENT_MAP);
					mapEventOneFlag = true;
					token_flag = true;
				}
			}
		} else if (_at [0] == 3) {	// [0] = 3 : マップユニットIDで指定して中心表示する
			if (mapEventSkipFlag == true) {
				// Same as code 2, but the unit is found by its per-map unit id through
				// getUnitObjectTargetMapUnitId.
				UnitObject _mapEventTargetUnitObject = getUnitObjectTargetMapUnitId (_at [1]);
				if (_mapEventTargetUnitObject != null) {
					setMapXY (_mapEventTargetUnitObject.getNowMapChip ().posX, _mapEventTargetUnitObject.getNowMapChip ().posY);
				}
			} else {
				UnitObject _mapEventTargetUnitObject = getUnitObjectTargetMapUnitId (_at [1]);
				if (_mapEventTargetUnitObject != null) {
					setMapMove (_mapEventTargetUnitObject.getNowMapChip ().posX, _mapEventTargetUnitObject.getNowMapChip ().posY, ((float)_at [2]) / 10f / GlobalData.Get().gameSpeed);
					setState (STATE_EVENT_MAP_MOVE_CAMERA);
					setBackState (STATE_EVENT_MAP);
					mapEventOneFlag = true;
					token_flag = true;
				}
			}
		} else if (_at [0] == 4) {	// [0] = 4 : カメラの座標を保存する
			// Stores the map panel's local position so that code 5 can pan back to it later. Code
			// 5 reads these fields whether or not code 4 ran before it.
			cameraSavePositionX = panelMap.transform.localPosition.x;
			cameraSavePositionY = panelMap.transform.localPosition.y;
		} else if (_at [0] == 5) {// [0] = 5 : カメラを保存した座標へ移動時間　で移動
			// When skipping, the camera stays where it is and does not return to the saved
			// position.
			if (mapEventSkipFlag == true) {

			} else {
				// setMapMove_2 takes the saved float panel coordinates rather than cell
				// coordinates. Unlike the other pans, no back state is set here.
				setMapMove_2 (cameraSavePositionX, cameraSavePositionY, ((float)_at [1]) / 10f / GlobalData.Get().gameSpeed);
				setState (STATE_EVENT_MAP_MOVE_CAMERA);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at [0] == 6) {				// [0] = 6 : マップ可動範囲（Ｙ下がプラス）
			// Sets the scrollable map region. Width and height are stored as the chip count minus
			// the margin arguments, so a 30-wide map with _at[3] = 2 gives mapMovePossible_w = 28.
			GlobalData.Get().mapMovePossible_x = _at [1];
			GlobalData.Get().mapMovePossible_y = _at [2];
			GlobalData.Get().mapMovePossible_w = GlobalData.Get().mapChipNumber_w - _at [3];
			GlobalData.Get().mapMovePossible_h = GlobalData.Get().mapChipNumber_h - _at [4];
			setMapChipAreaOutSprite();
		} else if (_at [0] == 7) {// [0] = 7 : 自軍ユニットの初期配置エリア（広範囲）
			// Code 7 adds an ally start area with id 0. Code 180 adds the same kind of area with
			// an explicit id.
			AllyUnitInitPos _unitInitPos = new AllyUnitInitPos ();
			_unitInitPos.id = 0;
			_unitInitPos.x  = _at [1];
		    _unitInitPos.y     = _at [2];
			_unitInitPos.w = _at [3];
			_unitInitPos.h = _at [4];
			allyUnitInitPosList.Add (_unitInitPos);
		} else if (_at [0] == 8) {		// [0] = 8 : ステージに出れる数
			// Code 8 ends the pre-battle part of the script. It marks the sortie as done and
			// records the stage sortie.
			sortieOverFlag = true;

			// The quest type id is offset by one before it is passed to setStageSortie.
			UserLegionData.Get().setStageSortie(GlobalData.Get().selectQuestTypeId + 1, GlobalData.Get().selectStageId);
			
			// Skipping always ends here, so every command after this one runs with full effects.
			if (mapEventSkipFlag == true) {
				mapEventSkipFlag = false;
			}
			
			// With continueStageCounter above 1, units with growFlag that have no map chip are
			// placed automatically instead of through the sortie selection screen.
			if (1 < continueStageCounter) {
				int _unit_init_pos_index = 0;
				int _unit_init_counter = 0;
				int _target_position_x = 0;
				int _target_position_y = 0;
				// _key advances only when a unit is placed or when the unit does not qualify. A
				// cell that fails the checks only moves _unit_init_counter, so the same unit tries
				// the next cell.
				for (int _key = 0; _key < unitList.Count;) {
					// The bare unitList[_key] test uses Unity's object truth check, which is false
					// for a destroyed object. Units that already stand on a chip are skipped.
					if (unitList [_key].growFlag == true && unitList [_key] && unitList [_key].getNowMapChip () == null) {
						if (_unit_init_pos_index < allyUnitInitPosList.Count) {
							// Cells fill each area row by row. With w = 3, a counter of 4 gives x
							// + 1 and y + 1, that is, the second cell of the second row.
							_target_position_x = allyUnitInitPosList [_unit_init_pos_index].x + _unit_init_counter % allyUnitInitPosList [_unit_init_pos_index].w;
							_target_position_y = allyUnitInitPosList [_unit_init_pos_index].y + _unit_init_counter / allyUnitInitPosList [_unit_init_pos_index].w;
							// A cell is used only when it is empty and has a positive normal move
							// cost.
							if (map [_target_position_x] [_target_position_y].getUnitObject () == null && 0 < map [_target_position_x] [_target_position_y].getMoveCost (DefineData.MOVE_TYPE_NORMAL)) {
								unitList [_key].setNowMapChip (map [_target_position_x] [_target_position_y]);
								map [_target_position_x] [_target_position_y].setUnitObject (unitList [_key]);
								unitList [_key].setState (UnitObject.STATE_SET_EFFECT);
								unitList [_key].setXY (map [_target_position_x] [_target_position_y].x, map [_target_position_x] [_target_position_y].y);
								unitList [_key].setMap (map);
								unitList [_key].gameObject.SetActive (true);

								UiActiveBattleIcon _ui_active_battle_icon = uiActiveBattleWindow.createIcon (unitList [_key], 0);
								unitList [_key].setUiActiveBattleIcon (_ui_active_battle_icon);
								// Each placed unit also gets a battle icon from
								// uiActiveBattleWindow before the loop moves on to the next unit.
								_key ++;
							}
							_unit_init_counter ++;
							// Once the counter reaches w * h, for example 6 for a 3 by 2 area, it
							// resets and the next start area is used.
							if (allyUnitInitPosList [_unit_init_pos_index].w * allyUnitInitPosList [_unit_init_pos_index].h <= _unit_init_counter) {
								_unit_init_counter = 0;
								_unit_init_pos_index ++;
							}
						} else {
							// After all start areas are used up, the search for a free chip starts
							// near the last tried cell and uses the unit's own move type.
							MapChipObject _space_map_chip = serchSpaceMapChip (_target_position_x, _target_position_y, unitList[_key].getParamMoveType());
							// If no free chip is found, the loop stops and the remaining units
							// stay unplaced.
							if (_space_map_chip == null) {
								break;
							}
							_target_position_x = _space_map_chip.posX;
							_target_position_y = _space_map_chip.posY;
							if (map [_target_position_x] [_target_position_y].getUnitObject () == null && 0 < map [_target_position_x] [_target_position_y].getMoveCost (DefineData.MOVE_TYPE_NORMAL)) {
								unitList [_key].setNowMapChip (map [_target_position_x] [_target_position_y]);
								map [_target_position_x] [_target_position_y].setUnitObject (unitList [_key]);
								unitList [_key].setState (UnitObject.STATE_SET_EFFECT);
								unitList [_key].setXY (map [_target_position_x] [_target_position_y].x, map [_target_position_x] [_target_position_y].y);
								unitList [_key].setMap (map);
								unitList [_key].gameObject.SetActive (true);

								UiActiveBattleIcon _ui_active_battle_icon = uiActiveBattleWindow.createIcon (unitList [_key], 0);
								unitList [_key].setUiActiveBattleIcon (_ui_active_battle_icon);
								_key ++;
							}
						}
					} else {
						_key ++;
					}
				}
				// Waits for the placement effects to finish, then returns to event processing.
				setState (STATE_EVENT_MAP_WAIT_UNIT_SET_EFFECT);
				setBackState (STATE_EVENT_MAP);
			} else {
				// For the first play, _at[1] caps the number of units that can sortie. The state
				// is set to the literal 3, and the current state is saved as the back state before
				// setState changes it.
				sortieNumberMax = _at[1];
				uiSortieUnitSelect.setSortieNumberMax (sortieNumberMax);
				setBackState (state);
				setState (3);
			}
			mapEventOneFlag = true;
			token_flag = true;
		} else if (_at [0] == 9) {			// [0] = 9 : ウエイト
			if (mapEventSkipFlag == true) {
			} else {
				// Code 9 starts a wait of _at[1] with wait state 0. It does nothing while
				// skipping.
				mapEventWaitState = 0;
				mapEventWaitTurnNumber = _at [1];
				token_flag = true;
			}
		} else if (_at [0] == STATE_NEXT_UNIT) {
			if (mapEventSkipFlag == true) {

			} else {
				// Creates a timed wait. The duration is scaled like the camera moves: _at[1] / 10
				// / gameSpeed.
				waitTime = WaitTimeObject.startTime (((float)_at [1]) / 10f / GlobalData.Get().gameSpeed);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at [0] == STATE_MOVE_MAP) {				// 会話イベント終わり
			if (mapEventSkipFlag == true) {
				// The script stores conversation ids one-based, so _at[1] - 1 gives the zero-based
				// id used internally.
				mapEventSkipAdvAfter (_at[1] - 1);
			} else {
				// Sets up a wait for the given conversation to end. If that conversation is
				// already in finishAdvIdList, the id becomes -1 and the wait state -1.
				mapEventWaitAdvId = _at[1] - 1;
				//会話が終わっていたらすぐに進める
				if (finishAdvIdList != null) {
					// The whole list is scanned. A duplicate entry only sets -1 again.
					for (int _loopa = 0; _loopa < finishAdvIdList.Count; _loopa ++) {
						if (finishAdvIdList [_loopa] == mapEventWaitAdvId) {
							mapEventWaitAdvId = -1;
						}
					}
				}
				// In both outcomes token_flag is set. Only the wait state differs: 2 to wait for
				// the conversation, -1 when it has already ended.
				if (0 <= mapEventWaitAdvId) {
					mapEventWaitState = 2;
					token_flag = true;
				} else {
					mapEventWaitState = -1;
					token_flag = true;
				}
			}
		} else if (_at[0] == STATE_UNIT_HEALING) {
			if (mapEventSkipFlag == true) {

			} else {
				// Only waits on unit set effects already running. It places nothing itself.
				setState (STATE_EVENT_MAP_WAIT_UNIT_SET_EFFECT);
				setBackState (STATE_EVENT_MAP);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at[0] == STATE_INPUT_UNIT) {
			if (mapEventSkipFlag == true) {

			} else {
				// Sets wait state 1. What the wait is for is resolved wherever mapEventWaitState
				// is read.
				mapEventWaitState = 1;
				token_flag = true;
			}
		} else if (_at[0] == STATE_MOVE_UNIT) {
			if (mapEventSkipFlag == true) {

			} else {
				// Sets wait state 3.
				mapEventWaitState = 3;
				token_flag = true;
			}
		} else if (_at[0] == STATE_MOVE_UNIT_ATTACK) {
			// Records a respawn rule: a spawn rectangle, a group id, the first turn, an interval
			// and a loop value.
			RebornEnemyData _reborn_enemy_data = new RebornEnemyData ();
			_reborn_enemy_data.x = _at [1];
			_reborn_enemy_data.y = _at [2];
			_reborn_enemy_data.w = _at [3];
			_reborn_enemy_data.h = _at [4];
			_reborn_enemy_data.groupId = _at [5];
			_reborn_enemy_data.firstTurn = _at [6];
			_reborn_enemy_data.rebornTurn = _at [7];
			_reborn_enemy_data.loop = _at [8];
			_reborn_enemy_data.rebornCounter = 0;
			// The first respawn is due at firstTurn, and the counter starts at 0. The id is -1
			// because this rule is not yet tied to a spawned unit.
			_reborn_enemy_data.nextReborn = _reborn_enemy_data.firstTurn;
			_reborn_enemy_data.id = -1;
			rebornEnemyList.Add (_reborn_enemy_data);
		} else if (_at[0] == STATE_COMMAND_ATTACK) {
			// The argument order differs from the command layout: _at[5] goes first, then the
			// rectangle in _at[1] to _at[4].
			setAiWaitReleaseArea(_at [5], _at [1], _at [2], _at [3], _at [4]);
		} else if (_at [0] == STATE_COMMAND_ACTION_ORDER) {
			aiWaitRelease (_at [1]);
		} else if (_at [0] == STATE_COMMAND_ORDER_CHANGE) {
			// Replaces the AI of the unit with map unit id _at[1] with the stage AI entry _at[2].
			// A missing unit is ignored.
			UnitObject _change_ai_unit = getMapUnitIdObject (_at [1]);
			if (_change_ai_unit != null) {
				_change_ai_unit.readStageDataAi (_at [2]);
			}
		} else if (_at [0] == STATE_ITEM_LIST) {
			// Loads a unit from stage data with _at[3] as the first argument and cell (_at[1],
			// _at[2]). The result is used without a null check.
			UnitObject _load_unit_object = loadStageDataUnitObject (_at [3], _at [1], _at [2]);
			_load_unit_object.setAppearWaitFlag (true);
			mapEventNewUnit = true;
			// The appear effect plays only when _at[5] is 1 and not skipping.
			if (_at [5] == 1) {
				if (mapEventSkipFlag == false) {
					_load_unit_object.setState (UnitObject.STATE_SET_EFFECT);
				}
			}
			_load_unit_object.setMapUnitId (_at [4]);
			unitList.Add (_load_unit_object);
			// Unit skill parameters are refreshed after the new unit joins unitList.
			updataUnitSkillParam (false);
		} else if (_at [0] == STATE_ITEM_USE_CONFIRM) {
			bool _is_create = true;
			// Only stage data at version STATE_ITEM_CHANGE or later has argument _at[9]. Older
			// data always creates the unit.
			if (STATE_ITEM_CHANGE <= stageData.dataVersion) {
				if (_at [9] == 1) {
					// With _at[9] set to 1, creation is skipped when the player already owns unit
					// _at[3].
					if (UserLegionData.Get ().checkUnitId (_at [3]) == true) {
						_is_create = false;
					}
				}
			}
			
			if (_is_create == true) {
				int _attribute_type = 0;
				bool _set_auto_flag = true;
				// _at[6] selects the side: 0 ally (player controlled, so auto is off), 1 enemy, 2
				// friend, and any other value other.
				if (_at [6] == 0) {
					_attribute_type = UnitObject.ATTRIBUTE_ALLY;
					_set_auto_flag = false;
				} else if (_at [6] == 1) {
					_attribute_type = UnitObject.ATTRIBUTE_ENEMY;
				} else if (_at [6] == 2) {
					_attribute_type = UnitObject.ATTRIBUTE_FRIEND;
				} else{
					_attribute_type = UnitObject.ATTRIBUTE_OTHER;
				}
				UnitData _unit_data = UserLegionData.Get ().getUnitData (_at [3]);
				// When no owned data exists or CheckChangeItemUnit is true, fresh unit data is
				// built. Otherwise the owned data is reused and only its sortieType is set: 1 for
				// ally or friend, 2 for the others.
				if (_unit_data == null || _unit_data.CheckChangeItemUnit() == true) {
					//イベントで出現するユニットは、取得済みであっても新規に生成する必要がある
					_unit_data = new UnitData ();
					_unit_data.createUnitData (_at [3]);
				} else {
					if (_attribute_type == UnitObject.ATTRIBUTE_ALLY || _attribute_type == UnitObject.ATTRIBUTE_FRIEND) {
						_unit_data.sortieType = 1;
					} else {
						_unit_data.sortieType = 2;
					}
				}
				_unit_data.enemyAiId = _at [7];
				// The unit object comes from loadUnitList under the key "M" plus
				// mapEventTokenIndex minus one, so a token index of 13 reads "M12".
				UnitObject _using_unit = loadUnitList ["M" + (mapEventTokenIndex - 1)];
				// The attribute is set before InitSet and the data before InitObject and InitData.
				// Map placement comes next, and the attack range is computed only after the unit
				// is active on the map.
				_using_unit.InitAttribute (_attribute_type);
				_using_unit.InitSet (_unit_data, 1);
				_using_unit.InitObject ();
				_using_unit.InitData ();
				_using_unit.initMapChip (map, map [_at [1]] [_at [2]]);
				_using_unit.gameObject.SetActive (true);
				_using_unit.updateAttackRange ();
				
				_using_unit.autoFlag = _set_auto_flag;
				// Ally units spawned by events are marked as growing and as fellows.
				if (_attribute_type == UnitObject.ATTRIBUTE_ALLY) {
					_using_unit.growFlag = true;
					_using_unit.fellowFlag = true;
				}
				if (_at [5] == 1) {
					if (mapEventSkipFlag == false) {
						_using_unit.setState (UnitObject.STATE_SET_EFFECT);
					}
				}
				_using_unit.setMapUnitId (_at [4]);
				_using_unit.payExp = _at [8];
				
				UiActiveBattleIcon _ui_active_battle_icon = uiActiveBattleWindow.createIcon (_using_unit, 0);
				_using_unit.setUiActiveBattleIcon (_ui_active_battle_icon);
				
				_using_unit.setAppearWaitFlag (true);
				mapEventNewUnit = true;
				unitList.Add (_using_unit);
				//敵ユニットの拠点攻め落としイベント出現の場合は拠点にする必要がある
				setHouseObject (_using_unit);
			}
			// Skill parameters are refreshed even when creation was skipped.
			updataUnitSkillParam(false);
		} else if (_at [0] == STATE_ITEM_CHANGE_SELECT_UNIT) {
			// Newer stage data inserts a spawn chance at _at[5], so every later argument shifts up
			// by one compared with the older layout below.
			if (STATE_ITEM_USE_CONFIRM <= stageData.dataVersion) {
				// The spawn happens only if the chance check in Util.successCheck passes.
				if (Util.successCheck (_at [5]) == true) {
					// A negative id from getStageGroupUnitId means the group gave no unit, and
					// nothing spawns.
					int _unitId = getStageGroupUnitId (_at [6]);
					if (0 <= _unitId) {
						
						// The spawn cell is picked at random inside the rectangle _at[1] to
						// _at[4]. Its components are truncated to ints.
						Vector2 _init_pos = getUnitRandomPosition (_at [1], _at [2], _at [3], _at [4]);
						
						UnitObject _load_unit_object = createStageDataUnitObject (_unitId, (int)_init_pos.x, (int)_init_pos.y);
						
						_load_unit_object.setAppearWaitFlag (true);
						mapEventNewUnit = true;
						if (_at [8] == 1) {
							if (mapEventSkipFlag == false) {
								_load_unit_object.setState (UnitObject.STATE_SET_EFFECT);
							}
						}
						_load_unit_object.setMapUnitId (_at [7]);
						unitList.Add (_load_unit_object);
					}
				}
				updataUnitSkillParam(false);
			} else {
				// Older layout without the chance roll: the group id is in _at[5], the map unit id
				// in _at[6] and the effect switch in _at[7].
				int _unitId = getStageGroupUnitId (_at [5]);
				if (0 <= _unitId) {
					
					Vector2 _init_pos = getUnitRandomPosition (_at [1], _at [2], _at [3], _at [4]);
					
					UnitObject _load_unit_object = createStageDataUnitObject (_unitId, (int)_init_pos.x, (int)_init_pos.y);

					_load_unit_object.setAppearWaitFlag (true);
					mapEventNewUnit = true;
					if (_at [7] == 1) {
						if (mapEventSkipFlag == false) {
							_load_unit_object.setState (UnitObject.STATE_SET_EFFECT);
						}
					}
					_load_unit_object.setMapUnitId (_at [6]);
					unitList.Add (_load_unit_object);
				}
				updataUnitSkillParam(false);
			}
		} else if (_at [0] == STATE_ITEM_CHANGE) {
			if (mapEventSkipFlag == true) {
				// In skip mode the unit either leaves at once or jumps straight to the target
				// cell.
				mapEventTargetUnitObject = getMapUnitIdObject (_at [3]);
				if (mapEventTargetUnitObject != null) {
					// With _at[6] equal to 1, the unit leaves instead of arriving. It is first
					// removed from the lose targets so that its removal cannot count as a loss.
					if (_at [6] == 1) {
						//ゲームオーバー敗北条件のキルイベント入れ替えで、敗北条件の対象にエネミーがあった場合は解除する
						if (loseConditionsTarget != null && 0 < loseConditionsTarget.Count) {
							// Iterates backwards so that RemoveAt does not shift entries that are
							// still to be checked.
							for (int _loop_remove = loseConditionsTarget.Count - 1; 0 <= _loop_remove; _loop_remove --) {
								if (mapEventTargetUnitObject.getMapUnitId () == loseConditionsTarget[_loop_remove]) {
									loseConditionsTarget.RemoveAt (_loop_remove);
								}
							}
						}
						unitList.Remove(mapEventTargetUnitObject);
						mapEventTargetUnitObject.destroyAll();
					} else {
						// deleteUnitObject runs before the unit gets its new position, chip and
						// setUnitObject, so the unit is not left on its old chip.
						mapEventTargetUnitObject.deleteUnitObject();
						MapChipObject _set_map_chip = map[_at [1]] [_at [2]];
						mapEventTargetUnitObject.setXY (_set_map_chip.x, _set_map_chip.y);
						mapEventTargetUnitObject.setNowMapChip (_set_map_chip);
						mapEventTargetUnitObject.setUnitObject ();
					}
				}
			} else {
				mapEventTargetUnitObject = getMapUnitIdObject (_at [3]);
				if (mapEventTargetUnitObject != null) {
					// Clears the route data on every chip before a new search, so results from
					// earlier searches do not mix in.
					for (int _y = 0; _y < map.Count; _y ++) {
						for (int _x = 0; _x < map [_y].Count; _x ++) {
							map [_y] [_x].routeObject.clear ();
						}
					}
					// Runs a route search from the unit's chip with move power 999, so the whole
					// reachable map gets route data for mapChipMove.
					mapEventTargetUnitObject.getNowMapChip ().routeObject.search (mapEventTargetUnitObject, 999, 0, 0, mapEventTargetUnitObject.attribute, true, 0, null, 0);
					int _route_target_possition_x = _at [1];
					int _route_target_possition_y = _at [2];
					// A target outside the map is recorded as an off-screen destination, then
					// clamped to the nearest edge cell. For example, x = -3 becomes 0 on a 20-row
					// map, and the move end chip is dropped afterwards.
					if (_route_target_possition_x < 0 || _route_target_possition_y < 0 || map.Count <= _route_target_possition_x || map[0].Count <= _route_target_possition_y) {
						mapEventTargetUnitObject.addMapOffScreenPosition (_route_target_possition_x, _route_target_possition_y);
						if (_route_target_possition_x < 0) {
							_route_target_possition_x = 0;
						} else if (map.Count <= _route_target_possition_x) {
							_route_target_possition_x = map.Count - 1;
						}
						if (_route_target_possition_y < 0) {
							_route_target_possition_y = 0;
						} else if (map[0].Count <= _route_target_possition_y) {
							_route_target_possition_y = map[0].Count - 1;
						}
						mapChipMove (mapEventTargetUnitObject, _route_target_possition_x, _route_target_possition_y);
						mapEventTargetUnitObject.deleteMoveEndMapChip ();
					} else if (map [_route_target_possition_x] [_route_target_possition_y].getUnitObject () != null || map [_route_target_possition_x] [_route_target_possition_y].routeObject.movePower <= 0) {
						MapChipObject _space_map_chip = serchSpaceMapChip (_route_target_possition_x, _route_target_possition_y, mapEventTargetUnitObject.getParamMoveType ());
						if (_space_map_chip != null) {
							mapChipMove (mapEventTargetUnitObject, _space_map_chip.posX, _space_map_chip.posY);
						}
					} else {
						mapChipMove (mapEventTargetUnitObject, _route_target_possition_x, _route_target_possition_y);
					}
					// Speed comes from _at[4], and the unit is put into the walking state whether
					// or not a destination was set.
					mapEventTargetUnitObject.setMoveSpeed (_at[4]);
					mapEventTargetUnitObject.setState(UnitObject.STATE_WALK);
					// _at[5] chooses how the event waits: 0 pans the camera to the move end over 2
					// and waits, 2 waits without panning, and any other value lets the script go
					// on while the unit walks.
					if (_at [5] == 0) {
						MapChipObject _map_chip = mapEventTargetUnitObject.getMapChipMoveEnd ();
						if (_map_chip != null) {
							setMapMove (_map_chip.posX, _map_chip.posY, 2f);
						}
						setState (STATE_EVENT_MAP_WAIT_UNIT_MOVE);
						setBackState (STATE_EVENT_MAP);
						mapEventOneFlag = true;
						token_flag = true;
					} else if (_at [5] == 2) {
						setState (STATE_EVENT_MAP_WAIT_UNIT_MOVE);
						setBackState (STATE_EVENT_MAP);
						mapEventOneFlag = true;
						token_flag = true;
					}
					// Only newer data carries the after-move value in _at[6]. Older data always
					// uses 0.
					if (STATE_ITEM_CHANGE_SELECT_UNIT <= stageData.dataVersion) {
						mapEventTargetUnitObject.moveAfterTettai = _at[6];
					} else {
						mapEventTargetUnitObject.moveAfterTettai = 0;
					}
				}
			}
		} else if (_at [0] == STATE_ENEMY_AI_WAIT) {
			if (mapEventSkipFlag == true) {

			} else {
				UnitObject _unit_object = getMapUnitIdObject (_at [1]);
				if (_unit_object != null) {
					// _at[2] chooses the effect: 0 plays the heal effect, and 1 zeroes
					// poisonDamage before the second poison effect.
					if (_at [2] == 0) {
						_unit_object.setState (UnitObject.STATE_HEAL_EFFECT);
					} else if (_at [2] == 1) {
						_unit_object.poisonDamage = 0;
						_unit_object.setState (UnitObject.STATE_POISON_EFFECT_2);
					}
				}
			}
		} else if (_at [0] == STATE_ENEMY_AI_MOVE) {
			if (mapEventSkipFlag == true) {
				// Skip mode removes the unit at once. mapEventSkipDeadUnit runs before the object
				// is either hidden (deadAfterFlag) or destroyed.
				UnitObject _unit_object = getMapUnitIdObject (_at [1]);
				if (_unit_object != null) {
					unitList.Remove(_unit_object);
					mapEventSkipDeadUnit(_unit_object);
					if (_unit_object.deadAfterFlag == true) {
						_unit_object.gameObject.SetActive(false);
					} else {
						_unit_object.destroyAll();
					}
				}
			} else {
				// Outside skip mode the unit is stored in deadUnit and the death event state plays
				// it out. A missing unit does not block the script.
				deadUnit = getMapUnitIdObject (_at [1]);
				if (deadUnit != null) {
					setState (STATE_UNIT_DEAD_EVENT);
					mapEventOneFlag = true;
					token_flag = true;
				}
			}
		} else if (_at [0] == STATE_ENEMY_AI_MOVE_2) {
			UnitObject _unit_object = getMapUnitIdObject (_at [1]);
			if (_unit_object != null) {
				// Sets the HP of map unit _at[1] directly to _at[2].
				_unit_object.setUnitHp(_at [2]);
			}
		} else if (_at [0] == STATE_ENEMY_AI_ATTACK) {		// 会話イベント開始
			if (mapEventSkipFlag == true) {
				mapEventSkipAdvAfter (_at[1] - 1);
			} else {
				// Converts the one-based script conversation id to zero-based before the
				// conversation load state reads advId.
				advId = _at[1] - 1;
				setBackState (STATE_EVENT_MAP);			// 会話が無い場合は、すぐ戻れるようにしておく
				setState (STATE_EVENT_ADV_LOAD);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at [0] == STATE_ENEMY_AI_HEAL) {
			// A unit id of 9999 or more, or below 0, applies the talk event to every unit in
			// unitList. The chance roll picks the event: _at[4] - 1 on success, _at[5] - 1 on
			// failure.
			if (_at [1] >= 9999 || _at [1] < 0) {
				int target_event_id = _at [4] - 1;
				if (Util.successCheck (_at [3]) == false) {
					target_event_id = _at [5] - 1;
				}
				for (int _loop = 0; _loop < unitList.Count; _loop ++) {
					unitList [_loop].setTalkEvent (_at [1], _at [2], target_event_id);
				}
			} else {
				// For a single target the unit is looked up by unit id, not by map unit id.
				UnitObject _using_unit = getUnitObjectTargetUnitId (_at [1]);
				if (_using_unit != null) {
					int target_event_id = _at [4] - 1;
					if (Util.successCheck (_at [3]) == false) {
						target_event_id = _at [5] - 1;
					}
					_using_unit.setTalkEvent (_at [1], _at [2], target_event_id);
				}
			}
		} else if (_at [0] == STATE_ENEMY_AI_CHEST_OPEN) {	// 説得イベント開始
			UnitObject _using_unit = getMapUnitIdObject (_at [1]);
			if (_using_unit != null) {
				// Three argument layouts by data version. In the newest, the percentage in _at[3]
				// is used when the player already owns the unit and _at[2] otherwise.
				if (STATE_ENEMY_AI_ATTACK <= stageData.dataVersion) {
					if (UserLegionData.Get ().checkUnitId (_using_unit.getParamUnitId ()) == true) {
						_using_unit.setPersuasionEventParcent (_at [3], _at [4], _at [5]);
					} else {
						_using_unit.setPersuasionEventParcent (_at [2], _at [4], _at [5]);
					}
				} else if (STATE_ITEM_LIST <= stageData.dataVersion) {
					// The middle layout passes _at[2] to _at[4] directly. The oldest layout below
					// passes 0 as the third value.
					_using_unit.setPersuasionEventParcent (_at [2], _at [3], _at [4]);
				} else {
					_using_unit.setPersuasionEventParcent (_at [2], _at [3], 0);
				}
			}
		} else if (_at [0] == STATE_UNIT_INFO) {
			// Marks a rectangle of chips: _at[3] rows and _at[4] columns from map[_at[1]][_at[2]].
			// With 5, 6, 2, 3 that is 6 chips, map[5..6][6..8]. Indexes are not checked against
			// the map size.
			for (int _loop_y = 0; _loop_y < _at [3]; _loop_y ++) {
				for (int _loop_x = 0; _loop_x < _at [4]; _loop_x ++) {
						MapChipObject _map_chip = map [_at [1] + _loop_y] [_at [2] + _loop_x];
						_map_chip.mapChipCallAdvEventId = _at [5] - 1;
						eventMapChipList.Add (_map_chip);
				}
			}
		} else if (_at [0] == STATE_UNIT_INFO_BACK) {
			for (int _loop_y = 0; _loop_y < _at [3]; _loop_y ++) {
				for (int _loop_x = 0; _loop_x < _at [4]; _loop_x ++) {
						MapChipObject _map_chip = map [_at [1] + _loop_y] [_at [2] + _loop_x];
						// Same rectangle walk, but each chip stores a one-based conversation id
						// made zero-based, together with the unit id allowed to start it.
						_map_chip.mapChipAdvEventId = _at [5] - 1;
						_map_chip.mapChipAdvUnitId = _at [6];
						eventMapChipList.Add (_map_chip);
				}
			}
		} else if (_at [0] == STATE_UNIT_EQUIP_WEAPON_INFO) {
			UnitObject _using_unit = getMapUnitIdObject (_at [1]);
			if (_using_unit != null) {
				// Stores the zero-based conversation to play when this unit dies.
				_using_unit.deadAdvId = _at [2] - 1;
			}
		} else if (_at [0] == STATE_UNIT_WEAPON_SELECT) {
			// Draws an item from treasure table _at[2] and registers it with conversation _at[1] -
			// 1 under kind 2.
			int _item_id = treasureManager.lotItem (_at [2]);
			addAdvEventData (_at[1] - 1, 2, _item_id);
		} else if (_at [0] == STATE_UNIT_COUNTER_SELECT) {
			addAdvEventData (_at[1] - 1, 3, _at[2]);
		} else if (_at [0] == STATE_UNIT_CANE_SELECT) {
			addAdvEventData (_at[1] - 1, 0, _at[2]);
		} else if (_at [0] == STATE_UNIT_ATTACK_SELECT) {
			// Kind 1 reads its value from _at[3]; the other kinds read _at[2].
			addAdvEventData (_at[1] - 1, 1, _at[3]);
		} else if (_at [0] == STATE_UNIT_HEAL_SELECT) {
			// Newer data adds an object type switch in _at[7] and a map object id in _at[8]. The
			// middle version always uses type 3 and has no id.
			if (STATE_COMMAND_ACTION_ORDER <= stageData.dataVersion) {
				if (Util.successCheck (_at [5]) == true) {
					List<Vector2> _map_chip_list = new List<Vector2> ();
					for (int _loop_y = _at [1]; _loop_y < _at [1] + _at[3]; _loop_y ++) {
						for (int _loop_x = _at [2]; _loop_x < _at [2] + _at[4]; _loop_x ++) {
							// Collects the free chips in the rectangle: no unit, no map object and
							// a positive normal move cost. The Vector2 keeps the column in x and
							// the row in y.
							if (map [_loop_y] [_loop_x].getUnitObject () == null && map [_loop_y] [_loop_x].getMapObject () == null && 0 < map [_loop_y] [_loop_x].getMoveCost (DefineData.MOVE_TYPE_NORMAL)) {
								Vector2 _add_map_chip = new Vector2 (_loop_x, _loop_y);
								_map_chip_list.Add (_add_map_chip);
							}
						}
					}
					int _map_chip_index = -1;
					if (0 < _map_chip_list.Count) {
						// A cell is drawn only when at least one chip qualifies. With an empty
						// list the index stays -1 and nothing is placed.
						_map_chip_index = GlobalData.Get().getRandom (0, _map_chip_list.Count);
					}
					if (0 <= _map_chip_index) {
						int _object_type = 3;
						// _at[7] values 0 and 2 give object type 3. Every other value gives type
						// 4.
						if (_at [7] == 0 || _at [7] == 2) {
							_object_type = 3;
						} else {
							_object_type = 4;
						}
						MapChipObject _map_chip = map [(int)_map_chip_list [_map_chip_index].y] [(int)_map_chip_list [_map_chip_index].x];
						MapObject _chest_object = MapObject.CreateObject (mapLayerPanel [7].gameObject, _object_type, _map_chip.x, _map_chip.y, map);
						_chest_object.mapObjectId = _at[8];
						_chest_object.setMapChipObject(_map_chip);
						_chest_object.setMapObject ();
						int _item_id = -1;
						if (0 <= _at [6]) {
							_item_id = treasureManager.lotItem (_at [6]);
							_map_chip.setChestId (_item_id);
						}
						_map_chip.setChestType (_at [7]);
						// A chest of type 2 or more, or one without an item, is opened at once
						// without effect, so it is gone from play right after creation.
						if (2 <= _chest_object.chestType || _item_id < 0) {
							//チェストを消滅させる
							_chest_object.openChest (false);
						}
						mapObjectList.Add (_chest_object);
					}
				}
			} else if (STATE_UNIT_HEALING <= stageData.dataVersion) {
				if (Util.successCheck (_at [5]) == true) {
					List<Vector2> _map_chip_list = new List<Vector2> ();
					for (int _loop_y = _at [1]; _loop_y < _at [1] + _at[3]; _loop_y ++) {
						for (int _loop_x = _at [2]; _loop_x < _at [2] + _at[4]; _loop_x ++) {
							if (map [_loop_y] [_loop_x].getUnitObject () == null && map [_loop_y] [_loop_x].getMapObject () == null && 0 < map [_loop_y] [_loop_x].getMoveCost (DefineData.MOVE_TYPE_NORMAL)) {
								Vector2 _add_map_chip = new Vector2 (_loop_x, _loop_y);
								_map_chip_list.Add (_add_map_chip);
							}
						}
					}
					int _map_chip_index = -1;
					if (0 < _map_chip_list.Count) {
						_map_chip_index = GlobalData.Get().getRandom (0, _map_chip_list.Count);
					}
					if (0 <= _map_chip_index) {
						MapChipObject _map_chip = map [(int)_map_chip_list [_map_chip_index].y] [(int)_map_chip_list [_map_chip_index].x];
						// The middle data version always builds object type 3 and never calls
						// openChest.
						MapObject _chest_object = MapObject.CreateObject (mapLayerPanel [7].gameObject, 3, _map_chip.x, _map_chip.y, map);
						_chest_object.setMapChipObject(_map_chip);
						_chest_object.setMapObject ();
						if (0 <= _at [6]) {
							int _item_id = treasureManager.lotItem (_at [6]);
							_map_chip.setChestId (_item_id);
						}
						mapObjectList.Add (_chest_object);
					}
				}
			}
		} else if (_at [0] == STATE_NPC_BATTLE_WAIT) {
			// Same random placement as above, but with object type 5 and a map object id from
			// _at[7].
			if (STATE_COMMAND_ACTION_ORDER <= stageData.dataVersion) {
				if (Util.successCheck (_at [5]) == true) {
					List<Vector2> _map_chip_list = new List<Vector2> ();
					for (int _loop_y = _at [1]; _loop_y < _at [1] + _at[3]; _loop_y ++) {
						for (int _loop_x = _at [2]; _loop_x < _at [2] + _at[4]; _loop_x ++) {
							if (map [_loop_y] [_loop_x].getUnitObject () == null && map [_loop_y] [_loop_x].getMapObject () == null && 0 < map [_loop_y] [_loop_x].getMoveCost (DefineData.MOVE_TYPE_NORMAL)) {
								Vector2 _add_map_chip = new Vector2 (_loop_x, _loop_y);
								_map_chip_list.Add (_add_map_chip);
							}
						}
					}
					int _map_chip_index = -1;
					if (0 < _map_chip_list.Count) {
						_map_chip_index = GlobalData.Get().getRandom (0, _map_chip_list.Count);
					}
					if (0 <= _map_chip_index) {
						MapChipObject _map_chip = map [(int)_map_chip_list [_map_chip_index].y] [(int)_map_chip_list [_map_chip_index].x];
						MapObject _chest_object = MapObject.CreateObject (mapLayerPanel [7].gameObject, 5, _map_chip.x, _map_chip.y, map);
						_chest_object.mapObjectId = _at[7];
						_chest_object.setMapChipObject(_map_chip);
						_chest_object.setMapObject ();
						if (0 <= _at [6]) {
							int _item_id = treasureManager.lotItem (_at [6]);
							// The newest version stores the drawn item with setTreasureId. The
							// older branch below uses setChestId.
							_map_chip.setTreasureId (_item_id);
						}
						mapObjectList.Add (_chest_object);
					}
				}
			} else if (STATE_UNIT_HEALING <= stageData.dataVersion) {
				if (Util.successCheck (_at [5]) == true) {
					List<Vector2> _map_chip_list = new List<Vector2> ();
					for (int _loop_y = _at [1]; _loop_y < _at [1] + _at[3]; _loop_y ++) {
						for (int _loop_x = _at [2]; _loop_x < _at [2] + _at[4]; _loop_x ++) {
							if (map [_loop_y] [_loop_x].getUnitObject () == null && map [_loop_y] [_loop_x].getMapObject () == null && 0 < map [_loop_y] [_loop_x].getMoveCost (DefineData.MOVE_TYPE_NORMAL)) {
								Vector2 _add_map_chip = new Vector2 (_loop_x, _loop_y);
								_map_chip_list.Add (_add_map_chip);
							}
						}
					}
					int _map_chip_index = -1;
					if (0 < _map_chip_list.Count) {
						_map_chip_index = GlobalData.Get().getRandom (0, _map_chip_list.Count);
					}
					if (0 <= _map_chip_index) {
						MapChipObject _map_chip = map [(int)_map_chip_list [_map_chip_index].y] [(int)_map_chip_list [_map_chip_index].x];
						MapObject _chest_object = MapObject.CreateObject (mapLayerPanel [7].gameObject, 5, _map_chip.x, _map_chip.y, map);
						_chest_object.setMapChipObject(_map_chip);
						_chest_object.setMapObject ();
						if (0 <= _at [6]) {
							int _item_id = treasureManager.lotItem (_at [6]);
							_map_chip.setChestId (_item_id);
						}
						mapObjectList.Add (_chest_object);
					}
				}
			}
		} else if (_at [0] == STATE_BATTLE_LOADING) {
			// _at[3] maps to the object type: 0 gives 7, 1 gives 8, and any other value gives the
			// value of STATE_ENEMY_AI_HEAL.
			int _war_loading_type = 0;
			if (_at [3] == 0) {
				_war_loading_type = 7;
			} else if (_at [3] == 1) {
				_war_loading_type = 8;
			} else {
				_war_loading_type = STATE_ENEMY_AI_HEAL;
			}
			MapChipObject _map_chip = map [_at [1]] [_at [2]];
			MapObject _chest_object = MapObject.CreateObject (mapLayerPanel [7].gameObject, _war_loading_type, _map_chip.x, _map_chip.y, "MAP_01", -1, 0, map);
			_chest_object.setMapChipObject (_map_chip);
			_chest_object.setMapObject ();
			mapObjectList.Add (_chest_object);
		} else if (_at [0] == STATE_BATTLE_START_WINDOW) {
			MapChipObject _map_chip = map [_at [1]] [_at [2]];
			MapObject _chest_object;
			// Types 7 and 8 use the CreateObject overload that takes the "MAP_01" string. All
			// other types use the plain overload.
			if (_at [4] == 7 || _at [4] == 8) {
				_chest_object = MapObject.CreateObject (mapLayerPanel [7].gameObject, _at [4], _map_chip.x, _map_chip.y, "MAP_01", -1, 0, map);
			} else {
				_chest_object = MapObject.CreateObject (mapLayerPanel [7].gameObject, _at [4], _map_chip.x, _map_chip.y, map);
			}
			_chest_object.setMapChipObject (_map_chip);
			_chest_object.setMapObject ();
			// Gives the object the map object id from _at[3] so that later commands can find it
			// through getMapObjectMapId.
			_chest_object.setMapObjectId (_at [3]);
			mapObjectList.Add (_chest_object);
			//敵ユニットの拠点攻め落としイベント出現の場合は拠点にする必要がある
			setHouseObject (_chest_object);
		} else if (_at [0] == STATE_BATTLE_START) {
			// Removes the object from mapObjectList before deleting it, so the list never holds a
			// deleted object. An unknown id is ignored.
			MapObject _map_object = getMapObjectMapId (_at [1]);
			if (_map_object != null) {
				mapObjectList.Remove (_map_object);
				_map_object.delete ();
			}
		} else if (_at [0] == STATE_BATTLE) {
			if (mapEventSkipFlag == true) {

			} else {
				// Waits in the retreat-wait state and then returns to event processing. Skip mode
				// does nothing.
				setBackState (STATE_EVENT_MAP);
				setState (STATE_EVENT_MAP_WAIT_UNIT_RETREAT);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at [0] == STATE_BATTLE_RESULT) {		// 出撃解除
			UnitObject _unit_object = getMapUnitIdObject(_at[1]);
			// Only a living unit is sent away. It is taken out of the lose targets first so that
			// its departure cannot trigger a loss.
			if (_unit_object != null && _unit_object.checkDead () == false) {
				//ゲームオーバー敗北条件のキルイベント出撃解除で、敗北条件の対象にエネミーがあった場合は解除する
				if (loseConditionsTarget != null && 0 < loseConditionsTarget.Count) {
					for (int _loop_remove = loseConditionsTarget.Count - 1; 0 <= _loop_remove; _loop_remove --) {
						if (_unit_object.getMapUnitId () == loseConditionsTarget[_loop_remove]) {
							loseConditionsTarget.RemoveAt (_loop_remove);
						}
					}
				}
				// Skip mode removes and destroys the unit at once. Otherwise it plays the retreat
				// state.
				if (mapEventSkipFlag == true) {
					unitList.Remove(_unit_object);
					_unit_object.destroyAll();
				} else {
					_unit_object.setState (UnitObject.STATE_RETREAT);
				}
			}
		} else if (_at [0] == STATE_BATTLE_RESULT_EXP_LEARNING) {
			if (mapEventSkipFlag == true) {
				// Skip mode destroys all living units whose colour attribute is ally. The loop
				// runs backwards because it removes from unitList while walking it.
				for (int _loop = unitList.Count - 1; 0 <= _loop; _loop --) {
					if (unitList [_loop].attributeColorId == UnitObject.ATTRIBUTE_ALLY && unitList [_loop].checkDead () == false) {
						UnitObject _unit_object = unitList [_loop];
						unitList.Remove(_unit_object);
						_unit_object.destroyAll();
					}
				}
			} else {
				for (int _loop = 0; _loop < unitList.Count; _loop ++) {
					if (unitList [_loop].attributeColorId == UnitObject.ATTRIBUTE_ALLY && unitList [_loop].checkDead () == false) {
						unitList [_loop].setState (UnitObject.STATE_RETREAT);
					}
				}
			}
		} else if (_at [0] == STATE_BATTLE_DEAD) {
			// Same as above for living friend units, and each one is also cleared from the lose
			// targets.
			for (int _loop = unitList.Count - 1; 0 <= _loop; _loop --) {
				if (unitList [_loop].attributeColorId == UnitObject.ATTRIBUTE_FRIEND && unitList [_loop].checkDead () == false) {
					//ゲームオーバー敗北条件のキルイベント出撃解除で、敗北条件の対象にエネミーがあった場合は解除する
					if (loseConditionsTarget != null && 0 < loseConditionsTarget.Count) {
						for (int _loop_remove = loseConditionsTarget.Count - 1; 0 <= _loop_remove; _loop_remove --) {
							if (unitList [_loop].getMapUnitId () == loseConditionsTarget[_loop_remove]) {
								loseConditionsTarget.RemoveAt (_loop_remove);
							}
						}
					}
					if (mapEventSkipFlag == true) {
						UnitObject _unit_object = unitList [_loop];
						unitList.Remove(_unit_object);
						_unit_object.destroyAll();
					} else {
						unitList[_loop].setState (UnitObject.STATE_RETREAT);
					}
				}
			}
		} else if (_at [0] == STATE_BATTLE_RESULT_2) {		// 全敵を出撃解除
			if (mapEventSkipFlag == true) {
				for (int _loop = unitList.Count - 1; 0 <= _loop; _loop --) {
					// This branch tests attribute, not attributeColorId as the ally and friend
					// branches do.
					if (unitList [_loop].attribute == UnitObject.ATTRIBUTE_ENEMY && unitList [_loop].checkDead () == false) {
						UnitObject _unit_object = unitList [_loop];
						unitList.Remove(_unit_object);
						_unit_object.destroyAll();
					}
				}
			} else {
				for (int _loop = 0; _loop < unitList.Count; _loop ++) {
					if (unitList [_loop].attribute == UnitObject.ATTRIBUTE_ENEMY && unitList [_loop].checkDead () == false) {
						unitList [_loop].setState (UnitObject.STATE_RETREAT);
					}
				}
			}
		} else if (_at [0] == STATE_BATTLE_END) {
		} else if (_at [0] == STATE_BATTLE_KEGA) {
			if (mapEventSkipFlag == true) {
				
			} else {
				setBackState (STATE_EVENT_MAP);
				setState (STATE_STAGE_CLEAR_CONDITION);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at [0] == STATE_BATTLE_KEGA_2) {		// 敗北勝利条件リセット
			// Clears the win and lose conditions so that the following commands can define new
			// ones.
			clearWinLoseCondition();
		} else if (_at [0] == STATE_UNIT_END) {
			// The condition lists are created on first use, so code that reads them must allow
			// null until a command like this has run.
			if (winConditionsTarget == null) {
				winConditionsTarget = new System.Collections.Generic.List<int>();
			}
			winConditionsTarget.Add (_at [1]);
		} else if (_at [0] == STATE_UNIT_END_CHECK) {
			if (winConditionsArrive == null) {
				winConditionsArrive = new System.Collections.Generic.List<ConditionsArriveData>();
			}
			ConditionsArriveData _conditions_arrive_data = new ConditionsArriveData ();
			_conditions_arrive_data.x = _at [1];
			_conditions_arrive_data.y = _at [2];
			_conditions_arrive_data.w = _at [3];
			_conditions_arrive_data.h = _at [4];
			_conditions_arrive_data.id = _at [5];
			winConditionsArrive.Add(_conditions_arrive_data);
		} else if (_at [0] == STATE_UNIT_DEAD) {
			// Enables a step win condition of type _at[1] with no target unit (-1). Code 162 sets
			// the same with a target.
			winConditionStep = true;
			winStepFlag = false;
			winStepType = _at [1];
			winStepTargetUnitMapId = -1;
		} else if (_at [0] == STATE_UNIT_GET_UP) {
			if (loseConditionsTarget == null) {
				loseConditionsTarget = new System.Collections.Generic.List<int>();
			}
			loseConditionsTarget.Add (_at [1]);
		} else if (_at [0] == STATE_UNIT_ITEM_EFFECT) {
			if (loseConditionsArrive == null) {
				loseConditionsArrive = new System.Collections.Generic.List<ConditionsArriveData>();
			}
			ConditionsArriveData _conditions_arrive_data = new ConditionsArriveData ();
			_conditions_arrive_data.x = _at [1];
			_conditions_arrive_data.y = _at [2];
			_conditions_arrive_data.w = _at [3];
			_conditions_arrive_data.h = _at [4];
			_conditions_arrive_data.id = _at [5];
			loseConditionsArrive.Add(_conditions_arrive_data);
		} else if (_at [0] == STATE_UNIT_OPEN_CHEST) {
			// A later code with the same code overwrites the earlier lose turn; only the last
			// value is kept.
			loseConditionsTurn = _at [1];
		} else if (_at [0] == STATE_UNIT_ITEM_HAND_OVER_MESSAGE) {
			if (mapEventSkipFlag == true) {

			} else {
				// Enters the stage start state. Skip mode does nothing.
				setState (STATE_STAGE_START);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at [0] == STATE_UNIT_ITEM_HAND_OVER_MESSAGE_2) {	// クリア処理
			// The clear command runs even while skipping and ends skipping first.
			if (mapEventSkipFlag == true) {
				mapEventSkipFlag = false;
			}
			setState (STATE_STAGE_CLEAR);
			mapEventOneFlag = true;
			token_flag = true;
		} else if (_at [0] == STATE_UNIT_ITEM_HAND_OVER_WINDOW) {
			if (mapEventSkipFlag == true) {

			} else {
				// Stores the two units, damages and attack types for a scripted battle before the
				// battle loading state starts.
				eventBattleAllyUnitId 		= _at [1];	//味方ユニット
				eventBattleEnemyUnitId 		= _at [2];	//敵ユニット
				
				eventBattleAllyDamage 		= _at [3];	//味方ダメージ
				eventBattleEnemyDamage 		= _at [4];	//敵ダメージ
				
				eventBattleAllyAttackType 	= _at [5];	//味方攻撃種別
				eventBattleEnemyAttackType	= _at [6];	//敵攻撃種別
				
				setBackState (STATE_EVENT_MAP);
				setState (STATE_EVENT_BATTLE_LOADING);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at [0] == STATE_UNIT_ITEM_SEND_STORAGE) {	// マップＢＧＭ変更
			// Switches the field music to track _at[1].
			soundManager.playBgmField (_at [1], false);
		} else if (_at [0] == STATE_DOOR_OPEN) {
			soundManager.pauseBgmField (0.5f);
		} else if (_at [0] == STATE_DOOR_GO_MOVE) {
			battleBgmSkipOrder = true;
		} else if (_at [0] == STATE_UI_ACTIVE_ICON_WAIT) {
			if (STATE_UNIT_HEALING <= stageData.dataVersion) {
				// A tutorial is shown only for data version STATE_UNIT_HEALING or later, when data
				// exists under "<selectStageDataId>-<_at[1]>" and setTutorial agrees.
				if (TutorialWindow.checkTutorialData (GlobalData.Get ().selectStageDataId + "-" + _at [1]) == true) {
					if (setTutorial (_at[1], _at[2]) == true) {
						mapEventOneFlag = true;
						token_flag = true;
					}
				}
			}
		} else if (_at [0] == STATE_STAGE_START) {
			if (mapEventSkipFlag == true) {
				mapEventSkipFlag = false;
			}
			// Ends the stage with the current clear state and sets mapEventFinishState to -1. Skip
			// mode is turned off first.
			stageFinish (stageClearState);
			mapEventFinishState = -1;
			token_flag = true;
		} else if (_at [0] == STATE_UNIT_ITEM_DROP_CHECK) {
			if (winConditionText == null) {
				winConditionText = new System.Collections.Generic.List<int>();
			}
			winConditionText.Add (_at [1]);
		} else if (_at [0] == STATE_UNIT_ITEM_DROP) {
			if (loseConditionText == null) {
				loseConditionText = new System.Collections.Generic.List<int>();
			}
			loseConditionText.Add (_at [1]);
		} else if (_at [0] == STATE_DOOR_BACK_MOVE) {
		} else if (_at [0] == STATE_UNIT_DEAD_EVENT) {
			// Sets the turn used by the win conditions.
			winConditionsTurn = _at [1];
		} else if (_at [0] == STATE_STAGE_CLEAR) {
			// The fade duration is _at[2] / 10. Skip mode hides the fade object instead of running
			// it.
			duringFadeFlag = false;
			if (mapEventSkipFlag == true) {
				fade.gameObject.SetActive (false);
			} else {
				fade.Init();
				fade.alpha_in = 1f;
				fade.time = (float)_at[2] / 10f;
				fade.fadeOut(_at[1]);
				setState(STATE_EVENT_MAP_WAIT_SCREEN_FADE_IN);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at [0] == STATE_STAGE_CLEAR_REWARD_GET) {
			duringFadeFlag = true;
			if (mapEventSkipFlag == true) {
				fade.gameObject.SetActive (false);
			} else {
				uiActWindow.setActiveText(false);
				
				fade.Init();
				fade.alpha_in = 1f;
				// This duration divides _at[2] by the constant STATE_NEXT_UNIT instead of 10. The
				// cast makes it a float division.
				fade.time = (float)_at[2] / STATE_NEXT_UNIT;
				fade.fadeIn(_at[1]);
				setState(STATE_EVENT_MAP_WAIT_SCREEN_FADE_OUT);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at [0] == STATE_STAGE_CLEAR_CHECK) {
			// Adds unit _at[1] to the sortie ban list of the preparation window. The next code
			// adds a forced sortie unit.
			uiSortiePrepareWindow.setSortieBanUnitId(_at [1]);
		} else if (_at [0] == STATE_STAGE_CLEAR_REWARD_CONNECT) {
			uiSortiePrepareWindow.setSortieForceUnitId(_at [1]);
		} else if (_at [0] == STATE_STAGE_CLEAR_REWARD_LOAD) {
			// The three lists grow together, so one index refers to the same item: its id, a
			// counter starting at 0 and the required count.
			winConditionItemId.Add (_at [1]);
			winConditionItemCounter.Add (0);
			winConditionItemMax.Add (_at [2]);
		} else if (_at [0] == STATE_STAGE_CLEAR_REWARD_WINDOW) {	// ユニット名設定
			UnitObject _using_unit = getMapUnitIdObject (_at [1]);
			if (_using_unit != null && _using_unit.checkDead () == false) {
				// Renames a living unit with stage string _at[2]. The code after this one restores
				// the default name by passing null and 0.
				_using_unit.setParamName(stageData.strList[_at[2]], _at[2]);
			}
		} else if (_at [0] == STATE_USER_RANK_UP) {			// ユニット名デフォルト化
			UnitObject _using_unit = getMapUnitIdObject (_at [1]);
			if (_using_unit != null && _using_unit.checkDead () == false) {
				_using_unit.setParamName(null, 0);
			}
		} else if (_at [0] == STATE_USER_RANK_UP_2) {
			UnitObject _using_unit = getMapUnitIdObject (_at [3]);
			if (_using_unit != null) {
				// Takes the unit off the map chip grid and sets its position in chip units. Cell
				// (3, 2) lands three chip sizes right and two down, since y is negated.
				_using_unit.deleteUnitObject();
				_using_unit.setNowMapChip(null);
				_using_unit.setXY (_at [1] * DefineData.MAP_CHIP_SIZE, -_at [2] * DefineData.MAP_CHIP_SIZE);
			}
		} else if (_at [0] == STATE_GAMEOVER) {
			if (mapEventSkipFlag == true) {
				mapEventTargetUnitObject = getMapUnitIdObject (_at [3]);
				if (mapEventTargetUnitObject != null) {
					mapEventTargetUnitObject.deleteUnitObject();
					// Skip mode always removes the unit from its chip, but places it again only
					// when (_at[1], _at[2]) is inside the map.
					if (0 <= _at [1] && _at [1] < map.Count && 0 <= _at [2] && _at [2] < map [0].Count) {
						MapChipObject _set_map_chip = map [_at [1]] [_at [2]];
						mapEventTargetUnitObject.setXY (_set_map_chip.x, _set_map_chip.y);
						mapEventTargetUnitObject.setNowMapChip (_set_map_chip);
						mapEventTargetUnitObject.setUnitObject ();
					}
				}
			} else {
				mapEventTargetUnitObject = getMapUnitIdObject (_at [3]);
				if (mapEventTargetUnitObject != null) {
					mapEventTargetUnitObject.deleteUnitObject();
					mapEventTargetUnitObject.setMoveSpeed(_at[4]);
					// Outside skip mode the unit walks to the absolute cell. _at[5] controls the
					// camera and the wait in the same way as the route move above.
					mapEventTargetUnitObject.setMovePositionAbsolutely_2 (_at [1], _at [2]);
					if (_at [5] == 0) {
						setMapMove (_at [1], _at [2], 2f);
						setState (STATE_EVENT_MAP_WAIT_UNIT_MOVE);
						setBackState (STATE_EVENT_MAP);
						mapEventOneFlag = true;
						token_flag = true;
					} else if (_at [5] == 2) {
						setState (STATE_EVENT_MAP_WAIT_UNIT_MOVE);
						setBackState (STATE_EVENT_MAP);
						mapEventOneFlag = true;
						token_flag = true;
					}
				}
			}
		} else if (_at [0] == STATE_GAMEOVER_2) {
			if (mapEventSkipFlag == true) {

			} else {
				if (GlobalData.Get ().soundManager != null) {
					// Plays sound effect _at[1] only when the global sound manager exists and not
					// skipping.
					GlobalData.Get ().soundManager.playSe (_at [1], 0f, 0f, 1f, 0f, 0);
				}
			}
		} else if (_at [0] == STATE_GAMEOVER_WINDOW) {
		} else if (_at [0] == STATE_EVENT_ADV_LOAD) {
		} else if (_at [0] == STATE_EVENT_ADV_START) {
			// Goes to the connected-stage clear state. The next stage id is taken from stage
			// string _at[1] only when no id was already set.
			setState (STATE_CONNECT_STAGE_CLEAR_2);
			if (continueStageNextStageId == null) {
				continueStageNextStageId = GlobalData.Get().stageData.strList [_at[1]];
			}
			Debug.Log ("continueStageNextStageId = " + continueStageNextStageId);
			mapEventOneFlag = true;
			token_flag = true;
		} else if (_at [0] == STATE_EVENT_ADV) {
			// Closes both battle UI windows.
			uiActiveBattleWindow.close ();
			uiActWindow.close ();
		} else if (_at [0] == STATE_EVENT_ADV_END) {
			if (mapEventSkipFlag == true) {

			} else {
				// Counts lines for the window height, starting at 1. "a\nb\nc" gives 3. The count
				// stops once it exceeds STATE_NEXT_UNIT.
				int _message_window_height = 1;
				int _search_index = 0;
				string _message = GlobalData.Get().stageData.strList [_at[1]];
				while (true) {
					// The first search starts at index 1, so a newline at the very first character
					// is not counted.
					_search_index = _message.IndexOf ("\n", _search_index + 1);
					if (_search_index < 0) {
						break;
					}
					_message_window_height ++;
					if (STATE_NEXT_UNIT < _message_window_height) {
						break;
					}
				}
				messageWindow = MessageWindow.CreateObject (GlobalData.Get ().uiPanel.gameObject, _message, MessageWindow.getHeight (_message_window_height), false);
				// Places the window at the script's y value, then waits in the message state and
				// returns to event processing.
				messageWindow.setY (_at [2]);
				
				setState (STATE_WAIT_MESSAGE);
				setBackState (STATE_EVENT_MAP);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at [0] == STATE_EVENT_ADV_END_2) {
			UnitObject _using_unit = getMapUnitIdObject(_at[1]);
			if (_using_unit != null) {
				// Hides the HP gauge of the unit.
				_using_unit.setHpGaugeDraw(false);
			}
		} else if (_at [0] == STATE_EVENT_ADV_AFTER_EVENT) {
			if (loseConditionsTarget_2 == null) {
				loseConditionsTarget_2 = new List<int>();
			}
			// Adds a map unit id to the second lose target list, which is created on first use.
			loseConditionsTarget_2.Add (_at [1]);
		} else if (_at [0] == STATE_EVENT_MAP_MOVE_CAMERA) {
			// Runs trigger events starting from _at[1]. The loop ends only when exeTriggerEvent
			// returns true or makes triggerEventId negative, since this branch never changes the
			// id itself.
			triggerEventId = _at [1];
			while (0 <= triggerEventId) {
				if (exeTriggerEvent (triggerEventId) == true) {
					setBackState (STATE_EVENT_MAP);
					// If another trigger is still pending after execution, the back state is
					// STATE_TRIGGER_EVENT instead of STATE_EVENT_MAP.
					if (0 <= triggerEventId) {
						setBackState (STATE_TRIGGER_EVENT);
					}
					if (mapEventSkipFlag == true) {

					} else {
						mapEventOneFlag = true;
						token_flag = true;
					}
					break;
				}
			}
		} else if (_at [0] == STATE_EVENT_MAP_STAGE_START) {
			// Same rectangle walk as the chip conversation commands. It stores trigger id _at[6]
			// and unit id _at[5] in the first trigger slot; the next code fills the second slot.
			for (int _loop_y = 0; _loop_y < _at [3]; _loop_y ++) {
				for (int _loop_x = 0; _loop_x < _at [4]; _loop_x ++) {
						MapChipObject _map_chip = map [_at [1] + _loop_y] [_at [2] + _loop_x];
						_map_chip.mapChipTriggerEventId_1 = _at [6];
						_map_chip.mapChipTriggerEventUnitId_1 = _at [5];
						eventMapChipList.Add (_map_chip);
				}
			}
		} else if (_at [0] == STATE_EVENT_MAP_WAIT_UNIT_SET_EFFECT) {
			for (int _loop_y = 0; _loop_y < _at [3]; _loop_y ++) {
				for (int _loop_x = 0; _loop_x < _at [4]; _loop_x ++) {
						MapChipObject _map_chip = map [_at [1] + _loop_y] [_at [2] + _loop_x];
						_map_chip.mapChipTriggerEventId_2 = _at [6];
						_map_chip.mapChipTriggerEventUnitId_2 = _at [5];
						eventMapChipList.Add (_map_chip);
				}
			}
		} else if (_at [0] == STATE_EVENT_MAP_WAIT_UNIT_MOVE) {
			// Registers a trigger that fires when unit _at[1] dies.
			if (deadTriggerEventList == null) {
				deadTriggerEventList = new List<triggerUnitEventData> ();
			}
			triggerUnitEventData _trigger_data = new triggerUnitEventData ();
			_trigger_data.unitId = _at [1];
			_trigger_data.eventId = _at [2];
			deadTriggerEventList.Add (_trigger_data);
		} else if (_at [0] == STATE_EVENT_MAP_WAIT_UNIT_EFFECT) {
			addAdvEventData (_at[1] - 1, 4, _at[2]);
		} else if (_at [0] == STATE_EVENT_MAP_WAIT_UNIT_RETREAT) {
			// The trigger turn is relative: _at[1] turns after the current turn.
			addTriggerEventWaitTurn (turn + _at [1], _at [2]);
		} else if (_at [0] == STATE_EVENT_MAP_WAIT_SCREEN_FADE_IN) {
			if (STATE_ITEM_LIST <= stageData.dataVersion) {
				// Older data has no argument at position 6, so 0 is passed there and the last
				// value shifts down from _at[7] to _at[6].
				addTriggerEventExamine (_at [1], _at [2], _at [3], _at [4], _at [5], _at [6], _at [7]);
			} else {
				addTriggerEventExamine (_at [1], _at [2], _at [3], _at [4], _at [5], 0, _at [6]);
			}
		} else if (_at [0] == STATE_EVENT_MAP_WAIT_SCREEN_FADE_OUT) {
			MapObject _map_object = getMapObjectMapId (_at [1]);
			if (_map_object != null) {
				if (STATE_ITEM_LIST <= stageData.dataVersion) {
					addTriggerEventExamine (_map_object, _at [2], _at [3], _at [4]);
				} else {
					addTriggerEventExamine (_map_object, _at [2], 0, _at [3]);
				}
			}
		} else if (_at [0] == STATE_EVENT_MAP_WAIT_TUTORIAL_MESSAGE) {
			if (openChestTriggerEventList == null) {
				openChestTriggerEventList = new List<triggerUnitEventData> ();
			}
			triggerUnitEventData _trigger_data = new triggerUnitEventData ();
			_trigger_data.unitId = _at [1];
			_trigger_data.eventId = _at [2];
			openChestTriggerEventList.Add (_trigger_data);
		} else if (_at [0] == STATE_EVENT_BATTLE_LOADING) {
			if (battleTriggerEventList == null) {
				battleTriggerEventList = new List<triggerUnitEventData> ();
			}
			triggerUnitEventData _trigger_data = new triggerUnitEventData ();
			_trigger_data.unitId = _at [1];
			_trigger_data.eventId = _at [2];
			// Battle triggers share one list, and mapId 0 or 1 records which of the two codes
			// added the entry.
			_trigger_data.mapId = 0;
			battleTriggerEventList.Add (_trigger_data);
		} else if (_at [0] == STATE_EVENT_UNIT_POP_MOVE) {
			if (battleTriggerEventList == null) {
				battleTriggerEventList = new List<triggerUnitEventData> ();
			}
			triggerUnitEventData _trigger_data = new triggerUnitEventData ();
			_trigger_data.unitId = _at [1];
			_trigger_data.eventId = _at [2];
			_trigger_data.mapId = 1;
			battleTriggerEventList.Add (_trigger_data);
		} else if (_at [0] == STATE_EVENT_UNIT_POP_WAIT) {
			// Trigger definitions are stored whole, under the key taken from the index the layout
			// of each code defines.
			triggerEventList.Add (_at[6], _at);
		} else if (_at [0] == STATE_EVENT_PERSUASION_WINDOW) {
			// The key index depends on the data version, because newer layouts insert arguments
			// before it.
			if (STATE_ITEM_LIST <= stageData.dataVersion) {
				triggerEventList.Add (_at [7], _at);
			} else {
				triggerEventList.Add (_at [5], _at);
			}
		} else if (_at [0] == STATE_EVENT_PERSUASION_START) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_EVENT_PERSUASION_SUCCESS) {
			triggerEventList.Add (_at [9], _at);
		} else if (_at [0] == STATE_EVENT_PERSUASION_FAIL_1) {
			triggerEventList.Add (_at [8], _at);
		} else if (_at [0] == STATE_EVENT_PERSUASION_FAIL_2) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_EVENT_PERSUASION_FAIL_3) {
			triggerEventList.Add (_at [3], _at);
		} else if (_at [0] == STATE_EVENT_PERSUASION_LEAVE) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_EVENT_PERSUASION_SELECT_TARGET) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_EVENT_DIALOG_STAGE_CONTINUE_1) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_EVENT_DIALOG_STAGE_CONTINUE_2) {
			if (STATE_ENEMY_AI_MOVE_2 <= stageData.dataVersion) {
				triggerEventList.Add (_at [3], _at);
			} else {
				triggerEventList.Add (_at [2], _at);
			}
		} else if (_at [0] == STATE_STAGE_CLEAR_CONDITION) {
			triggerEventList.Add (_at [4], _at);
		} else if (_at [0] == STATE_CONTIUNE_DIALOG_1) {
			triggerEventList.Add (_at [3], _at);
		} else if (_at [0] == STATE_CONTIUNE_DIALOG_2) {
			triggerEventList.Add (_at [4], _at);
		} else if (_at [0] == STATE_CONTIUNE_EFFECT) {
			triggerEventList.Add (_at [3], _at);
		} else if (_at [0] == STATE_GAMEOVER_CONTINUE_DIALOG) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_GAMEOVER_GIVEUP_DIALOG) {
			triggerEventList.Add (_at [9], _at);
		} else if (_at [0] == STATE_CONNECT_STAGE_CLEAR) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_CONNECT_STAGE_CLEAR_2) {
			if (STATE_ITEM_USE_CONFIRM <= stageData.dataVersion) {
				triggerEventList.Add (_at [3], _at);
			} else {
				triggerEventList.Add (_at [2], _at);
			}
		} else if (_at [0] == STATE_CONNECT_CONTINUE) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_CONNECT_PERSUATION_GOLD_USE) {
			// Wait state 4 holds the script until trigger event _at[1] is handled.
			mapEventWaitState = 4;
			mapEventWaitTriggerEventId = _at [1];
			token_flag = true;
		} else if (_at [0] == STATE_CONNECT_ACT_PAY) {
			// The sortie condition goes to the preparation window and is also kept in
			// vsSortieConditionList.
			uiSortiePrepareWindow.setSortieCondition (_at [1]);
			if (vsSortieConditionList == null) {
				vsSortieConditionList = new List<int> ();
			}
			vsSortieConditionList.Add (_at [1]);
		} else if (_at [0] == STATE_CONNECT_ACT_RECOVERY) {
			// Value 2 creates the environment sound object once. Other values do nothing.
			if (_at[1] == 2) {
				if (environSoundObject == null) {
					environSoundObject = EnvironSoundObject.CreateObject(this.gameObject, 0);
				}
			}
		} else if (_at [0] == STATE_CONNECT_ACT_PAY_SCENE_END) {
			triggerEventList.Add (_at [1], _at);
		} else if (_at [0] == STATE_ACT_NOT_ENOUGH) {
			triggerEventList.Add (_at [1], _at);
		} else if (_at [0] == STATE_ACT_NOT_ENOUGH_DIALOG_1) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_ACT_NOT_ENOUGH_DIALOG_2) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_ACT_NOT_ENOUGH_USE_GOLD_DIALOG) {
			triggerEventList.Add (_at [1], _at);
		} else if (_at [0] == STATE_DIALOG_INTERRUPT) {
			if (openChestTriggerEventList == null) {
				openChestTriggerEventList = new List<triggerUnitEventData> ();
			}
			triggerUnitEventData _trigger_data = new triggerUnitEventData ();
			_trigger_data.unitId = _at [1];
			// Unlike the earlier open-chest trigger code, this one also stores a mapId taken from
			// _at[2].
			_trigger_data.mapId  = _at [2];
			_trigger_data.eventId = _at [3];
			openChestTriggerEventList.Add (_trigger_data);
		} else if (_at [0] == STATE_MESSAGE_INTERRUPT) {	// ＨＰ割合で発動するトリガー
			// Only one HP-percentage trigger is kept at a time; a later code replaces the earlier
			// one.
			unitHpParcentTriggerEventId = _at [3];
			unitHpParcentTriggerEventUnitId = _at [1];
			unitHpParcentTriggerEventHpParcent = _at [2];
		} else if (_at [0] == STATE_JEM_BUY) {
			// Adds a call trigger from seven arguments. The next code adds one for a map object
			// and is ignored when the object id is unknown.
			addTriggerEventCall (_at [1], _at [2], _at [3], _at [4], _at [5], _at [6], _at [7]);
		} else if (_at [0] == STATE_WAIT_MAP_OBJECT_INFO_WINDOW) {
			MapObject _map_object = getMapObjectMapId (_at [1]);
			if (_map_object != null) {
				addTriggerEventCall (_map_object, _at [2], _at [3], _at [4]);
			}
		} else if (_at [0] == STATE_WAIT_MESSAGE) {
			triggerEventList.Add (_at [3], _at);
		} else if (_at [0] == STATE_RESUME_CONNECT_START) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_RESUME_CONNECT_RETRY) {
			triggerEventList.Add (_at [4], _at);
		} else if (_at [0] == STATE_MAP_SHAKE) {
			triggerEventList.Add (_at [6], _at);
		} else if (_at [0] == STATE_UNIT_MAP_WARP_START) {
			triggerEventList.Add (_at [6], _at);
		} else if (_at [0] == STATE_UNIT_MAP_WARP_END) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_UNIT_DEAD_CONTINUE) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_UNIT_TRAP_ON) {
			// Sets up a talk win condition between two units. The flag starts false until the talk
			// occurs.
			winConditionTalkUnitId = _at [1];
			winConditionTalkTargetMapUnitId = _at [2];
			winConditionTalkFlag = false;
		} else if (_at [0] == STATE_DRAW_BATTLE_SKIP) {
			winConditionEnemyAllDeadFlag = true;
		} else if (_at [0] == STATE_DIALOG_TURN_END) {
			triggerEventList.Add (_at [4], _at);
		} else if (_at [0] == STATE_WAIT_TURN_END) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_TRIGGER_EVENT) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_BACK_STATE) {			// 雲設定
			// Keeps the cloud settings in fields, activates the cloud manager and passes it the
			// same four values.
			cloudSpeed = _at [1];
			cloudKakudo = _at [2];
			cloudNumber = _at [3];
			cloudSize = _at [4];
			mapCloudManager.gameObject.SetActive(true);
			mapCloudManager.setCloudData (_at [1], _at [2], _at [3], _at [4]);
		} else if (_at [0] == STATE_WAIT_TIME) {
			triggerEventList.Add (_at [1], _at);
		} else if (_at [0] == STATE_WAIT_TIME_2) {
			if (STATE_ENEMY_AI_ATTACK <= stageData.dataVersion) {
				triggerEventList.Add (_at [6], _at);
			} else {
				triggerEventList.Add (_at [5], _at);
			}
		} else if (_at [0] == STATE_WAIT_LOAD_CONTINUE) {
			// Selects the message sets for the title and for the loss.
			uniqueTitleMessageSetId = _at [1];
		} else if (_at [0] == STATE_WAIT_LOAD_ALLY_BATTLE_UNIT) {
			uniqueLoseMessageSetId = _at [1];
		} else if (_at [0] == STATE_WAIT_SCENE_OUT) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_VS_PLAYER_WAIT_1) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_VS_PLAYER_WAIT_2) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_VS_PLAYER_DRAW) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == STATE_VS_SORTIE_WAIT) {
			triggerEventList.Add (_at [6], _at);
		} else if (_at [0] == STATE_VS_WAIT_LOAD_BATTLE_UNIT) {
			triggerEventList.Add (_at [3], _at);
		} else if (_at [0] == STATE_VS_ACTION_WAIT) {
			triggerEventList.Add (_at [3], _at);
		} else if (_at [0] == STATE_VS_WIN) {
			triggerEventList.Add (_at [3], _at);
		} else if (_at [0] == STATE_VS_BACK_SCENE) {
			bool _isSearch = false;
			// Updates or adds a damage entry for one chip id. A value of 0 or less deletes every
			// matching entry; otherwise all matches get the new type and value.
			for (int _loop = mapChipDamageDataList.Count - 1; 0 <= _loop; _loop --) {
				if (mapChipDamageDataList [_loop].mapChipId == _at [1]) {
					if (_at [3] <= 0) {
						mapChipDamageDataList.RemoveAt (_loop);
					}else{
						mapChipDamageDataList [_loop].damageType = _at [2];
						mapChipDamageDataList [_loop].damageValue = _at [3];
					}
					_isSearch = true;
				}
			}
			// A new entry is added only when no entry matched. A removal request for an unknown id
			// therefore creates an entry with a value of 0 or less.
			if (_isSearch == false) {
				mapChipDamageData _map_chip_damage_data = new mapChipDamageData ();
				_map_chip_damage_data.mapChipId = _at [1];
				_map_chip_damage_data.damageType = _at [2];
				_map_chip_damage_data.damageValue = _at [3];
				mapChipDamageDataList.Add (_map_chip_damage_data);
			}
		} else if (_at [0] == 163) {
			bool _isSearch = false;
			// Range version of the same update. The range is inclusive, so ids 10 to 12 touch
			// three chip ids.
			for (int _loop_map_chip_id = _at [1]; _loop_map_chip_id <= _at [2]; _loop_map_chip_id++) {
				_isSearch = false;
				for (int _loop = mapChipDamageDataList.Count - 1; 0 <= _loop; _loop --) {
					if (mapChipDamageDataList [_loop].mapChipId == _loop_map_chip_id) {
						if (_at [4] <= 0) {
							mapChipDamageDataList.RemoveAt (_loop);
						}else{
							mapChipDamageDataList [_loop].damageType = _at [3];
							mapChipDamageDataList [_loop].damageValue = _at [4];
						}
						_isSearch = true;
					}
				}
				if (_isSearch == false) {
					mapChipDamageData _map_chip_damage_data = new mapChipDamageData ();
					_map_chip_damage_data.mapChipId = _loop_map_chip_id;
					_map_chip_damage_data.damageType = _at [3];
					_map_chip_damage_data.damageValue = _at [4];
					mapChipDamageDataList.Add (_map_chip_damage_data);
				}
			}
		} else if (_at [0] == STATE_RANKING_DRAW) {			// ワープポイントの設定
			// Defines a warp between cell A and cell B with a type. Several areas may share an id,
			// and the next code removes every area with that id.
			mapWarpArea _map_warp_area = new mapWarpArea ();
			_map_warp_area.id = _at [1];
			_map_warp_area.a_posX = _at [2];
			_map_warp_area.a_posY = _at [3];
			_map_warp_area.b_posX = _at [4];
			_map_warp_area.b_posY = _at [5];
			_map_warp_area.warpType = _at [6];
			mapWarpAreaList.Add (_map_warp_area);
		} else if (_at [0] == STATE_CONNECT_ERROR) {
			for (int _loop = mapWarpAreaList.Count - 1; 0 <= _loop; _loop --) {
				if (mapWarpAreaList [_loop].id == _at[1]) {
					mapWarpAreaList.Remove (mapWarpAreaList [_loop]);
				}
			}
		} else if (_at [0] == STATE_QUEST_STATUS_NG) {		// ワープカウンタトリガ設定
			// Records a warp counter trigger: id, count and the trigger to run.
			mapWarpCounterTriggerData _map_warp_counter_trigger_data = new mapWarpCounterTriggerData ();
			_map_warp_counter_trigger_data.id = _at [1];
			_map_warp_counter_trigger_data.counter = _at [2];
			_map_warp_counter_trigger_data.triggerId = _at [3];
			mapWarpCounterTriggerDataList.Add (_map_warp_counter_trigger_data);
		} else if (_at [0] == STATE_QUEST_STATUS_NG_RESET) {
			triggerEventList.Add (_at [4], _at);
		} else if (_at [0] == 164) {
			triggerEventList.Add (_at [5], _at);
		} else if (_at [0] == STATE_QUEST_STATUS_NG_SAVE) {
			triggerEventList.Add (_at [7], _at);
		} else if (_at [0] == 160) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == 161) {
			triggerEventList.Add (_at [4], _at);
		} else if (_at [0] == 162) {
			// Same as the step win code above, but also records a target map unit id from _at[1].
			winConditionStep = true;
			winStepFlag = false;
			winStepTargetUnitMapId = _at [1];
			winStepType = _at [2];
		} else if (_at [0] == 165) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == 166) {
		} else if (_at [0] == 167) {
			// Returns from a subroutine: the token index goes back to the saved entry for _at[1],
			// then Remove is called with the same value.
			mapEventTokenIndex = subRoutineExecBackIndexList [_at [1]];
			subRoutineExecBackIndexList.Remove (_at [1]);
			token_flag = true;
		} else if (_at [0] == 168) {
			// Places an explosion trap at a random cell in the rectangle _at[1] to _at[4]. The
			// trap goes on the chip and into trapObjectList so that code 173 can find it by mapId.
			Vector2 _init_pos = getTrapRandomPosition (_at [1], _at [2], _at [3], _at [4]);
			
			TrapObject _trap_data = new TrapObject ();
			_trap_data.trapType = TrapObject.TRAP_TYPE_EXPLOSION;
			_trap_data.mapId = _at [5];
			_trap_data.onType = _at [6];
			_trap_data.explosionDamage = _at [7];
			// Codes 168 to 171 differ only in trap type and in the effect fields they set.
			map [(int)_init_pos.x] [(int)_init_pos.y].setTrapObject (_trap_data);
			trapObjectList.Add (_trap_data);
		} else if (_at [0] == 169) {
			Vector2 _init_pos = getTrapRandomPosition (_at [1], _at [2], _at [3], _at [4]);
			
			TrapObject _trap_data = new TrapObject ();
			_trap_data.trapType = TrapObject.TRAP_TYPE_POISON;
			_trap_data.mapId = _at [5];
			_trap_data.onType = _at [6];
			_trap_data.poisonDamage = _at [7];
			_trap_data.poisonTurn = _at [8];
			map [(int)_init_pos.x] [(int)_init_pos.y].setTrapObject (_trap_data);
			trapObjectList.Add (_trap_data);
		} else if (_at [0] == 170) {
			Vector2 _init_pos = getTrapRandomPosition (_at [1], _at [2], _at [3], _at [4]);
			
			TrapObject _trap_data = new TrapObject ();
			_trap_data.trapType = TrapObject.TRAP_TYPE_DARK;
			_trap_data.mapId = _at [5];
			_trap_data.onType = _at [6];
			_trap_data.darkDownHit = _at [7];
			_trap_data.darkTurn = _at [8];
			map [(int)_init_pos.x] [(int)_init_pos.y].setTrapObject (_trap_data);
			trapObjectList.Add (_trap_data);
		} else if (_at [0] == 171) {
			Vector2 _init_pos = getTrapRandomPosition (_at [1], _at [2], _at [3], _at [4]);
			
			TrapObject _trap_data = new TrapObject ();
			_trap_data.trapType = TrapObject.TRAP_TYPE_STAN;
			_trap_data.mapId = _at [5];
			_trap_data.onType = _at [6];
			_trap_data.stanTurn = _at [7];
			map [(int)_init_pos.x] [(int)_init_pos.y].setTrapObject (_trap_data);
			trapObjectList.Add (_trap_data);
		} else if (_at [0] == 172) {
			triggerEventList.Add (_at [2], _at);
		} else if (_at [0] == 173) {
			if (trapObjectList != null) {
				for (int _loop = 0; _loop < trapObjectList.Count; _loop ++) {
					if (trapObjectList [_loop].mapId == _at [1]) {
						// Attaches trigger _at[2] to every trap with mapId _at[1].
						trapObjectList [_loop].triggerEventId = _at [2];
					}
				}
			}
		} else if (_at [0] == 174) {
			// Any unit death counts toward losing from now on. Nothing here resets it.
			loseConditionOneDeadFlag = true;
		} else if (_at [0] == 175) {
			// Any nonzero value turns the system resurrection flag on.
			if (_at[1] == 0) {
				systemResurrectionFlag = false;
			} else {
				systemResurrectionFlag = true;
			}
		} else if (_at [0] == 177) {
			// Initialises the map filter with _at[1].
			mapFilterObject.Init (_at [1]);
		} else if (_at [0] == 178) {
			MapChipObject _map_chip = map [_at [1]] [_at [2]];
			// The new sprite's order is one above the chip's last order, so it draws over what is
			// already there.
			int _order_number = _map_chip.getMapChipLastOrder () + 1;
			MapChipSprite _map_chip_sprite = MapChipSprite.CreateObject (mapLayerPanel [5].gameObject, _map_chip.x, _map_chip.y, _order_number, _at[3]);
			_map_chip.setMapChipSprite_2 (_map_chip_sprite);
			// Fades in only when not skipping and _at[4] is nonzero. Otherwise the sprite appears
			// at once.
			if (mapEventSkipFlag == false) {
				if (_at [4] != 0) {
					_map_chip_sprite.fadeIn ();
				}
			}

			// Each added sprite is logged with its cell and chip id. Removals are logged with chip
			// id -1.
			MapChipAddHistoryData _map_chip_history_data = new MapChipAddHistoryData ();
			_map_chip_history_data.x = _at [1];
			_map_chip_history_data.y = _at [2];
			_map_chip_history_data.mapChipId = _at [3];
			mapChipAddHistoryDataList.Add (_map_chip_history_data);
		} else if (_at [0] == 179) {
			MapChipObject _map_chip = map [_at [1]] [_at [2]];
			MapChipSprite _map_chip_sprite = _map_chip.deleteMapChipSprite ();
			// Skip mode or _at[3] equal to 0 destroys the sprite at once. Otherwise it fades out.
			if (mapEventSkipFlag == true || _at [3] == 0) {
				UnityEngine.Object.Destroy (_map_chip_sprite.gameObject);
			} else {
				_map_chip_sprite.fadeOut ();
			}

			MapChipAddHistoryData _map_chip_history_data = new MapChipAddHistoryData ();
			_map_chip_history_data.x = _at [1];
			_map_chip_history_data.y = _at [2];
			_map_chip_history_data.mapChipId = -1;
			mapChipAddHistoryDataList.Add (_map_chip_history_data);
		} else if (_at [0] == 180) {
			// Unlike code 7, this start area takes its id from the script.
			AllyUnitInitPos _unit_init_pos = new AllyUnitInitPos ();
			_unit_init_pos.id = _at [1];
			_unit_init_pos.x  = _at [2];
		    _unit_init_pos.y  = _at [3];
			_unit_init_pos.w  = _at [4];
			_unit_init_pos.h  = _at [5];
			allyUnitInitPosList.Add (_unit_init_pos);
		} else if (_at [0] == 181) {
			if (mapEventSkipFlag == true) {

			} else {
				// Enters the versus wait state and returns to event processing afterwards.
				setBackState (STATE_EVENT_MAP);
				setState (STATE_VS_PLAYER_WAIT_1);
				mapEventOneFlag = true;
				token_flag = true;
			}
		} else if (_at [0] == 182) {
			vsWinPoint = _at [1];
		} else if (_at [0] == 183) {
			vsTurnLimit = _at [1];
		} else if (_at [0] == 184) {
			setLevelCap(_at[1]);
		} else if (_at [0] == 185) {
			MapObject _mapObject = getMapObjectMapId (_at [1]);
			if (_mapObject != null) {
				if (_mapObject.rankingNextStageData == null) {
					_mapObject.rankingNextStageData = new List<MapObject.RankingNextStageData>();
				}
				MapObject.RankingNextStageData _rankingNextStageData = new MapObject.RankingNextStageData();
				_rankingNextStageData.lotValue 	= _at[2];
				_rankingNextStageData.stageId	= GlobalData.Get().stageData.strList[_at[3]];
				_rankingNextStageData.addLevel	= _at[4];
				_mapObject.rankingNextStageData.Add(_rankingNextStageData);
			}
		} else if (_at [0] == 186) {
				triggerEventList.Add (_at[2], _at);
		} else if (_at [0] == 187) {
				triggerEventList.Add (_at[2], _at);
		} else if (_at [0] == 188) {
				triggerEventList.Add (_at[3], _at);
		} else if (_at [0] == 189) {
				if (mapEventSkipFlag == true) {

				} else {
					setState (STATE_RANKING_DRAW);
					setBackState (STATE_EVENT_MAP);
					mapEventOneFlag = true;
					token_flag = true;
				}
		} else if (_at [0] == 190) {
				if (_at[1] == 0) {
					unitGroupSetFlag = 0;
				}else{
					unitGroupSetFlag = 1;
				}
		} else if (_at [0] == 191) {
				setLevelCap(_at[1]);
		} else if (_at [0] == 192) {
				// Adds to the level instead of setting it, so repeated codes accumulate.
				rankingStageUnitLevel += _at[1];
		} else if (_at [0] == 193) {
				rankingPointItemId = _at[1];
		}
		// True when the command started a state, a wait or a jump; false when it only stored data
		// or acted at once.
		return token_flag;
	}

}
