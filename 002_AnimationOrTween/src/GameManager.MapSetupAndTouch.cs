/*
 * Builds a stage's battle map and turns player taps on map cells, unit icons and command buttons
 * into transitions of the GameManager state machine. unitInit clears the units and map objects
 * left from a previous run. stageDataInit then loads or reuses the stage data, builds a
 * column-major grid `map[x][y]` of MapChipObject cells, adds chip sprites, revival and water
 * objects, and tiles water overlays over 2×2 blocks. The touch handlers read `state` and the
 * tapped cell's flash type to choose the next state. They first push the state to return to onto
 * the `backState` stack, which cancel and dialog flows later pop. Action-point checks on
 * payActConnectCounter and payActTemp run before a move, attack or heal is committed.
 */
using UnityEngine;
using System.Collections.Generic;

//=================================================================
// プレイゲームマネージャー
//=================================================================
public partial class GameManager : MonoBehaviour {

	/// <summary>
	/// Calls destroy on each remaining unit and destroys each map object's GameObject, skipping
	/// null entries. Both lists are then replaced with new empty lists, so a new stage starts with
	/// no units or map objects carried over.
	/// </summary>
	private void unitInit(){

		if( unitList != null ){
			for( int i=0;i<unitList.Count;i++ ){
				if( unitList[i] != null ){
					unitList[i].destroy();
				}
			}
			unitList.Clear();
			unitList = null;
		}
		unitList = new List<UnitObject>();

		if( mapObjectList != null ){
			for( int i=0;i<mapObjectList.Count;i++ ){
				if( mapObjectList[i] != null ){
					GameObject.Destroy( mapObjectList[i].gameObject );
				}
			}
			mapObjectList.Clear();
			mapObjectList = null;
		}
		mapObjectList = new List<MapObject>();
		{
			// The trap list is emptied and kept when it already exists, and created only when it
			// is null.
			if( trapObjectList != null ){
				trapObjectList.Clear();
			}else{
				trapObjectList = new List<TrapObject>();
			}
		}

		// Selection starts again at index 0 of the rebuilt lists.
		activeIndex = 0;

	}

	//=================================================================
	// ステージデータの初期化
	//=================================================================
	private void stageDataInit(){
		//------------------------------------------
		// ステージデータのロード

		if( GlobalData.Get().stageData == null ){
			// When GlobalData has no stage data, a new StageData is stored globally and then
			// loaded from the selected stage id. Otherwise the stored instance is reused as it is,
			// without loading again.
			stageData = new StageData();
			GlobalData.Get().stageData = stageData;

			stageData.Load( GlobalData.Get().selectStageDataId );
		}else{
			stageData = GlobalData.Get().stageData;
		}

		advManager.setStageData( stageData );

		// The TreasureManager is created only once and then reused. On every call it gets the
		// current treasure list and stageClearFlag.
		if( treasureManager == null ){
			treasureManager = new TreasureManager();
		}
		treasureManager.setData( stageData.treasureListData );
		treasureManager.stageClearFlag = stageClearFlag;


		// Layout and chip graphics are read from the stage's ids. The map's width and height in
		// chips are then copied into GlobalData so code outside this manager can read them.
		MapData mapData = MapData.Get();
		mapData.readData( stageData.mapDataId );

		MapChipData mapChipData = MapChipData.Instance;
		mapChipData.readData( stageData.mapChipImageId, stageData.battleBgId );

		GlobalData.Get().mapChipNumber_w = mapData.mapChipNumber_w;
		GlobalData.Get().mapChipNumber_h = mapData.mapChipNumber_h;


		mapFilterObject.Init( MapFilterObject.TYPE_NON );

		UnitObject.shadowAlpha = UnitObject.shadowAlphaDefault;

		// Pixel size is the chip count times MAP_CHIP_SIZE. For example, a map 20 chips wide gives
		// the cloud manager a width of 20 * MAP_CHIP_SIZE.
		float map_size_w = mapData.mapChipNumber_w * DefineData.MAP_CHIP_SIZE;
		float map_size_h = mapData.mapChipNumber_h * DefineData.MAP_CHIP_SIZE;
		mapCloudManager.setInit( map_size_w, map_size_h );
		dragArea.panelMap = panelMap;	// the map panel that map dragging pans


		//-------------------------------------------
		// マップ配置オブジェクト作成

		float offset_x = DefineData.MAP_CHIP_SIZE / DefineData.MAP_CHIP_IMAGE_SIZE;

		// The grid is indexed as map[x][y]. The outer list holds one column for each x from 0 to
		// mapChipNumber_w-1, and each column holds mapChipNumber_h cells.
		map = new List<List<MapChipObject>>();


		for( int i=0;i<mapData.mapChipNumber_w;i++ ){

			List<MapChipObject> data_h = new List<MapChipObject>();
			for( int k=0;k<mapData.mapChipNumber_h;k++ ){

				// Each cell steps offset_x * MAP_CHIP_IMAGE_SIZE from the last. y is negated so
				// that higher row numbers sit lower on screen.
				float x = (i * offset_x) * DefineData.MAP_CHIP_IMAGE_SIZE;
				float y = (-k * offset_x) * DefineData.MAP_CHIP_IMAGE_SIZE;

				// Cells go on layer panel 8 with their colliders switched off. A tap on a cell
				// calls mapChipTouchEvent with that cell's grid x and y.
				MapChipObject mapChipObject = MapChipObject.CreateObject( mapLayerPanel[8].gameObject,x,y,i,k );
				mapChipObject.mapChipTouch = new MapChipObject.MapChipTouch( mapChipTouchEvent );
				mapChipObject.setActiveCollider( false );

				// Each cell's flash sprite is placed on panel 6, one unit offset from the cell,
				// and starts with setActive(-1,0).
				MapChipFlashSprite mapChipFlashSprite = MapChipFlashSprite.CreateObject(
					mapLayerPanel[6].gameObject, x+1.0f, y+1.0f
				);
				mapChipFlashSprite.setActive(-1,0);
				mapChipObject.setFlashSprite( mapChipFlashSprite );


				// Route and attack-range helpers receive the `map` list and this cell's
				// coordinates. They get the list while it is still being filled column by column.
				RouteObject route = new RouteObject();
				route.setMapChipObject( map, i, k );
				mapChipObject.routeObject = route;

				AttackRangeObject attackRange = new AttackRangeObject();
				attackRange.setMapChipObject( map, i, k );
				mapChipObject.attackRangeObject = attackRange;

				data_h.Add( mapChipObject );
			}
			map.Add( data_h );
		}


		//--------------------------------------------
		// マップチップからマップオブジェクトを作成

		MapChipData mcd = MapChipData.Instance;
		// Revival and water flags depend on the chip image set. A positive waterObjectId on the
		// stage overrides the chip set's water object id. For example, a chip set id of 1 and a
		// stage id of 2 give water_object_id = 2. The splash id always comes from the chip set.
		bool koke_flag = false;
		bool water_flag = false;
		int water_object_id = 0;
		int water_splash_id = -1;

		if( mcd.checkKokeObject( stageData.mapChipImageId ) == true ){
			koke_flag = true;
		}
		if( mcd.getWaterObjectId( stageData.mapChipImageId ) != 0 ){
			water_flag = true;
			water_object_id = mcd.getWaterObjectId( stageData.mapChipImageId );
			water_splash_id = mcd.getWaterSplashId_1( stageData.mapChipImageId );
		}
		if( 0 < stageData.waterObjectId ){
			water_flag = true;
			water_object_id = stageData.waterObjectId;
			water_splash_id = mcd.getWaterSplashId_1( stageData.mapChipImageId );
		}


		// Loops over layer i, column k and row h. getMapChipPos takes (layer, row, column), so h
		// comes before k. A negative value means this layer has no chip at that cell.
		for( int i=0;i<mapData.layerNumber;i++ ){

			for( int k=0;k<mapData.mapChipNumber_w;k++ ){
				for( int h=0;h<mapData.mapChipNumber_h;h++ ){

					if( 0 <= mapData.getMapChipPos( i,h,k ) ){

						float x = map[k][h].x;
						float y = map[k][h].y;

						// A sprite for this layer is created only when the cell's checkDrawMapChip
						// returns false. The sprite gets -i as its depth argument.
						if( map[k][h].checkDrawMapChip() == false ){
							int chip_id = mapData.getMapChipPos( i,h,k );

							MapChipSprite mapChipSprite = MapChipSprite.CreateObject(
								mapLayerPanel[i].gameObject,x,y,-i,chip_id
							);

							// Chips that the chip data marks as not drawn are hidden. The
							// exceptions are the leftmost column (k == 0) and the rightmost
							// column, where the screen-edge checks can keep them visible. For
							// example, with a width of 20, column 19 is decided by
							// checkDrawMapChipScreenRight.
							if( mcd.checkDrawMapChip( chip_id ) == false ){
								if( k == 0 ){
									if( mcd.checkDrawMapChipScreenLeft( chip_id ) == false ){
										mapChipSprite.gameObject.SetActive( false );
									}
								}else if( k == mapData.mapChipNumber_w - 1 ){
									if( mcd.checkDrawMapChipScreenRight( chip_id ) == false ){
										mapChipSprite.gameObject.SetActive( false );
									}
								}else{
									mapChipSprite.gameObject.SetActive( false );
								}
							}


							// 蘇生オブジェクトを作成
							if( koke_flag == true ){
								if( mcd.checkKokeBigId( chip_id ) == true ){
									MapChipObject mco = map[k][h];
									MapObject mo = MapObject.CreateObject(mapLayerPanel[7].gameObject,9,mco.x,mco.y,map);
									mo.setMapChipObject( mco );
									mo.setMapObject();
									mo.setMapObjectId( -1 );
								}else if( mcd.checkKokeSmallId( chip_id ) == true ){
									MapChipObject mco = map[k][h];
									MapObject mo = MapObject.CreateObject(mapLayerPanel[7].gameObject,STATE_NEXT_UNIT,mco.x,mco.y,map);
									mo.setMapChipObject( mco );
									mo.setMapObject();
									mo.setMapObjectId( -1 );
								}
							}

							// 津波オブジェクトを作成
							if( water_flag == true ){
								// A splash chip creates a water map object of type
								// STATE_ENEMY_AI_MOVE_2, or of type STATE_ENEMY_AI_ATTACK when
								// water_object_id is 2.
								if( map[k][h].checkDrawMapChip() == false && water_splash_id == chip_id ){
									int map_id = STATE_ENEMY_AI_MOVE_2;
									if( water_object_id == 2 ){
										map_id = STATE_ENEMY_AI_ATTACK;
									}
									MapChipObject mco = map[k][h];
									MapObject mo = MapObject.CreateObject(mapLayerPanel[7].gameObject,map_id,mco.x,mco.y,map);
									mo.setMapChipObject( mco );
									mo.setMapObject();
									mo.setMapObjectId( -1 );
								}
							}

							// The sprite is attached to the cell after any revival or water object
							// for this chip has been created.
							map[k][h].setMapChipSprite( mapChipSprite );
						}
					}
				}
			}
		}

		//---------------------------------------------
		// 津波オブジェクトを配置

		if( water_flag == true ){
			// Maps water_object_id to an overlay type: 1 becomes 0, 2 becomes 1, and any other id
			// becomes 2.
			int water_type = 0;
			if( water_object_id == 1 ){
				water_type = 0;
			}else if( water_object_id == 2 ){
				water_type = 1;
			}else{
				water_type = 2;
			}

			mapWater = new List<MapChipWaterObject>();

			bool water_send = false;
			int water_deps = -100;
			// Each overlay covers a 2×2 block of cells and is placed when at least one cell in the
			// block passes checkDrawMapChip() == false. Indices beyond the grid are skipped. With
			// width 5, i runs from 0 to 2 and block 2 covers only column 4. With width 4, block 2
			// lies fully outside the grid, so no tile is placed there.
			for( int i=0;i<=(mapData.mapChipNumber_w/2);i++ ){

				for( int k=0;k<=(mapData.mapChipNumber_h/2);k++ ){
					water_send = false;

					if( (i*2) < mapData.mapChipNumber_w && (k*2) < mapData.mapChipNumber_h && map[i*2][k*2].checkDrawMapChip() == false ){
						water_send = true;
					}
					if( (i*2+1) < mapData.mapChipNumber_w && (k*2) < mapData.mapChipNumber_h && map[i*2+1][k*2].checkDrawMapChip() == false ){
						water_send = true;
					}
					if( (i*2) < mapData.mapChipNumber_w && (k*2+1) < mapData.mapChipNumber_h && map[i*2][k*2+1].checkDrawMapChip() == false ){
						water_send = true;
					}
					if( (i*2+1) < mapData.mapChipNumber_w && (k*2+1) < mapData.mapChipNumber_h && map[i*2+1][k*2+1].checkDrawMapChip() == false ){
						water_send = true;
					}

					if( water_send == true ){
						// The tile sits at the block's origin plus half an image size. water_deps
						// starts at -100 and drops by STATE_NEXT_UNIT for each tile placed, so
						// each tile gets its own depth.
						float x = i * offset_x * DefineData.MAP_CHIP_IMAGE_SIZE * 2 + (DefineData.MAP_CHIP_IMAGE_SIZE/2);
						float y = -k * offset_x * DefineData.MAP_CHIP_IMAGE_SIZE * 2- (DefineData.MAP_CHIP_IMAGE_SIZE/2);

						MapChipWaterObject mcwo = MapChipWaterObject.CreateObject( mapLayerPanel[9].gameObject,water_type,x,y,water_deps );
						mapWater.Add( mcwo );
						water_deps -= STATE_NEXT_UNIT;
					}

				}
			}
		}


		//------------------------------------------
		// UI地形情報のスプライト作成

		uiTerrainWindow.createMapChipSpriteList( mapData.layerNumber );
	}

	/// <summary>
	/// Dismisses any cancel button and returns to the most recently pushed state. backState must
	/// not be empty, because getBackState indexes Count-1.
	/// </summary>
	private void onCancelButton( GameObject _go ){
		if( cancelButton != null ){
			cancelButton.cancel(0.0f,true);
			cancelButton = null;
		}
		setState( getBackState() );
	}



	/// <summary>
	/// backState works as a stack: setBackState pushes, getBackState pops the top, and
	/// checkBackState reads the top without removing it. If INPUT_UNIT and then WEAPON_SELECT are
	/// pushed, the pops return WEAPON_SELECT first and INPUT_UNIT second. Both readers throw
	/// ArgumentOutOfRangeException on an empty list.
	/// </summary>
	private void setBackState( int _state ){
		backState.Add( _state );
	}
	public int getBackState(){
		int n = backState.Count-1;
		int _state = backState[n];
		backState.RemoveAt( n );
		return _state;
	}
	public int checkBackState(){
		int n = backState.Count-1;
		int _state = backState[n];
		return _state;
	}
	private void clearBackState(){
		backState.Clear();
	}



	/// <summary>
	/// Records which state to move to and starts a timer of _waitTime seconds, then enters
	/// STATE_WAIT_TIME.
	/// </summary>
	private void setWaitTimeState( int _state,float _waitTime ){
		waitTimeNextState = _state;
		waitTime = WaitTimeObject.startTime( _waitTime );
		setState( STATE_WAIT_TIME );
	}


	//=================================================================
	// マップチップのタッチ反応
	//=================================================================
	public void mapChipTouchEvent( int _x,int _y ){

		// Taps are ignored while a tutorial window is open, and while the protect timer set by
		// unitTouchGaude is non-null.
		if( tutorialWindow != null ){
			return;
		}


		if( unitTouchProtectTime != null ){
			return;
		}


		// The decision sound plays once at the bottom unless a branch clears this flag or returns
		// early.
		bool sound_flag = true;

		if( state == STATE_INPUT_UNIT ){

			//--------------------------------------------
			// ユニットの攻撃対象先

			if( map[_x][_y].getActiveFlashType() == 1 ||
				map[_x][_y].getActiveFlashType() == 6 ){

				// Flash types 1 and 6 mark attack targets. The tap acts only when
				// checkNoMoveAttack returns true for the action unit and the tapped unit.
				if( checkNoMoveAttack( actionUnit,map[_x][_y].getUnitObject() ) == true ){
					// Payment gate used by each action in this method: a pending connect counter
					// goes to STATE_CONNECT_ACT_PAY, and action power below payActTemp goes to
					// STATE_ACT_NOT_ENOUGH. In both cases the current state is pushed first so
					// those screens can come back.
					if( 1 <= payActConnectCounter ){
						setBackState( state );
						setState( STATE_CONNECT_ACT_PAY );

					}else if( UserLegionData.Get().getActionPowerNow() < payActTemp ){
						setBackState( state );
						setState( STATE_ACT_NOT_ENOUGH );

					}else{
						if( GlobalData.Get().soundManager != null ){
							GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f ,1.0f ,0.0f , 0 );
						}

						// A non-negative talk event id for the target unit starts a conversation
						// in place of the attack.
						int event_id = actionUnit.checkTalkEvent( map[_x][_y].getUnitObject().getMapUnitId() );

						if( 0 <= event_id ){
							talkAdvId = event_id;
							unitCommandTalk();

						}else{
							// The unit is held in WAIT and its current chip is saved as its start
							// chip, which unitCommandCancel later uses to move it back. When
							// payActTemp > 0, the stack becomes [current state, WEAPON_SELECT], so
							// the payment screen continues on to weapon selection.
							actionUnit.setState( UnitObject.STATE_WAIT );
							actionUnit.setStartMapChip( actionUnit.getNowMapChip() );
							attackTargetUnit = map[_x][_y].getUnitObject();
							setBackState( state );

							if( 0 < payActTemp ){
								setBackState( STATE_UNIT_WEAPON_SELECT );
								setState( STATE_CONNECT_ACT_PAY );
							}else{
								setState( STATE_UNIT_WEAPON_SELECT );
							}
						}

					}

					// This return skips the shared sound at the bottom, which the branch above has
					// already played.
					return;
				}
			}


			//-------------------------------------------
			// ユニットの回復対象先

			if( map[_x][_y].getActiveFlashType() == 2 ){
				if( map[_x][_y].getUnitObject() != null ){

					int distance = MapUtil.getMapChipDistance( actionUnit,map[_x][_y].getUnitObject() );

					if( actionUnit.checkHealRange( distance ) == true ){
						if( GlobalData.Get().soundManager != null ){
							GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f ,1.0f ,0.0f , 0 );
						}

						if( 1 <= payActConnectCounter ){
							setBackState( state );
							setState( STATE_CONNECT_ACT_PAY );

						}else if( UserLegionData.Get().getActionPowerNow() < payActTemp ){
							setBackState( state );
							setState( STATE_ACT_NOT_ENOUGH );

						}else{
							actionUnit.setState( UnitObject.STATE_WAIT );
							actionUnit.setStartMapChip( actionUnit.getNowMapChip() );
							attackTargetUnit = map[_x][_y].getUnitObject();
							setBackState( state );

							// A medical target healed with equip weapon type 7 uses
							// ITEM_RESULT_USE_HEAL_2. Otherwise a target below max HP uses
							// ITEM_RESULT_USE_HEAL_1. A full-HP target matches neither branch, so
							// no new state is set here.
							if( attackTargetUnit.checkMedical()==true && actionUnit.getEquipWeaponType()==7 ){
								itemResultType = DefineData.ITEM_RESULT_USE_HEAL_2;
								itemResultValue = 0;
								setState( STATE_UNIT_CANE_SELECT );

							}else if( attackTargetUnit.getParamHpNow() < attackTargetUnit.getParamHpMax() ){
								itemResultType = DefineData.ITEM_RESULT_USE_HEAL_1;
								setState( STATE_UNIT_CANE_SELECT );
							}
						}

						return;
					}
				}
			}


			//----------------------------------------------
			// ユニットの移動先

			if( map[_x][_y].getUnitObject() == null &&
				( map[_x][_y].getActiveFlashType() == 0 ||
				  map[_x][_y].getActiveFlashType() == 7 ) ){

				// An empty cell with flash type 0 or 7 is a move target. The shared sound is
				// cleared for this path before mapChipMove runs.
				if( 1 <= payActConnectCounter ){
					setBackState( state );
					setState( STATE_CONNECT_ACT_PAY );

				}else if( UserLegionData.Get().getActionPowerNow() < payActTemp ){
					setBackState( state );
					setState( STATE_ACT_NOT_ENOUGH );

				}else{
					sound_flag = false;
					mapChipMove( actionUnit,_x,_y );

					// With a cost due, STATE_MOVE_UNIT is pushed so that it follows the payment
					// screen. Otherwise the move state starts at once.
					if( 0 < payActTemp ){
						setBackState( STATE_MOVE_UNIT );
						setState( STATE_CONNECT_ACT_PAY );
					}else{
						setState( STATE_MOVE_UNIT );
					}
				}

			}else
			if( map[_x][_y].getActiveFlashType() == 3 ||
				map[_x][_y].getActiveFlashType() == 8 ){

				// Flash types 3 and 8 take the same move path, but leave the shared sound on.
				if( 1 <= payActConnectCounter ){
					setBackState( state );
					setState( STATE_CONNECT_ACT_PAY );

				}else if( UserLegionData.Get().getActionPowerNow() < payActTemp ){
					setBackState( state );
					setState( STATE_ACT_NOT_ENOUGH );

				}else{
					mapChipMove( actionUnit,_x,_y );

					if( 0 < payActTemp ){
						setBackState( STATE_MOVE_UNIT );
						setState( STATE_CONNECT_ACT_PAY );
					}else{
						setState( STATE_MOVE_UNIT );
					}

				}

			}else{

				//----------------------------------------------
				// 離れた場所にいる別のユニットを選択

				selectUnit = map[_x][_y].getUnitObject();
				// Tapping a unit away from the highlighted cells opens its info with INPUT_UNIT as
				// the return state. Its battle icon is marked as chosen if that icon is active.
				if( selectUnit != null ){

					if( selectUnit.getUiActiveBattleIcon() != null && selectUnit.getUiActiveBattleIcon().gameObject.activeSelf == true ){
						uiActiveBattleWindow.setActiveIconPosition( selectUnit );
						selectUnit.getUiActiveBattleIcon().decision();
					}

					setBackState( STATE_INPUT_UNIT );
					setState( STATE_UNIT_INFO );

				}else if( map[_x][_y].getMapObject() != null ){
					// Map objects whose type id passes checkInfoObject open a detail window. Other
					// objects, and empty cells, play no sound.
					MapObject _mo = map[_x][_y].getMapObject();
					if( MapObjectDetailWindow.checkInfoObject( _mo.getTypeId() ) == true ){
						setBackState( state );
						mapObjectDetailWindow = MapObjectDetailWindow.CreateObject(false);
						mapObjectDetailWindow.SetData( _mo );
						mapObjectDetailWindow.SetStart();

						setState( STATE_WAIT_MAP_OBJECT_INFO_WINDOW );
					}else{
						sound_flag = false;
					}
				}else{
					sound_flag = false;
				}
			}

		}else
		if( state == STATE_UNIT_ATTACK_SELECT ){
			// In target-selection states, the tapped cell is handed to the attack or heal list
			// helpers.
			mapChipAttack( _x,_y );

		}else
		if( state == STATE_UNIT_HEAL_SELECT ){
			mapChipHeal( _x,_y );

		}else
		if( state == STATE_ITEM_CHANGE_SELECT_UNIT ){
			// The tapped cell's unit, which may be null, becomes the item-change or persuasion
			// target before moving on.
			changeItemTarget = map[_x][_y].getUnitObject();

			setState( STATE_ITEM_CHANGE );

		}else
		if( state == STATE_EVENT_PERSUASION_SELECT_TARGET ){
			persuasionUnit = map[_x][_y].getUnitObject();

			setState( STATE_EVENT_PERSUASION_WINDOW );

		}else
		if( state == STATE_UNIT_INFO ){

			// In the info view, tapping the action unit returns to input. Ally flashes are cleared
			// first, then the camera moves to the action unit.
			if( actionUnit != null && map[_x][_y].getUnitObject() == actionUnit ){

				if( selectUnit != null && selectUnit.attribute == UnitObject.ATTRIBUTE_ALLY ){
					offFlashMapChipAll();
				}

				if( actionUnit.getUiActiveBattleIcon() != null && actionUnit.getUiActiveBattleIcon().gameObject.activeSelf == true ){
					uiActiveBattleWindow.setActiveIconPosition( actionUnit );
					actionUnit.getUiActiveBattleIcon().decision();
				}

				goUnitCamera( actionUnit );
				setState( STATE_INPUT_UNIT );

			}else
			if( map[_x][_y].getUnitObject() != null ){
				bool button_flag = true;

				// A top-of-stack value of 4 means the info view was opened from state 4, as pushed
				// further below. In that case the info window gets no button.
				if( checkBackState() == 4 ){
					button_flag = false;
				}

				selectUnitInfo( map[_x][_y].getUnitObject(),button_flag );
				if( selectUnit.getUiActiveBattleIcon() != null && selectUnit.getUiActiveBattleIcon().gameObject.activeSelf == true ){
					uiActiveBattleWindow.setActiveIconPosition( selectUnit );
					selectUnit.getUiActiveBattleIcon().decision();
				}

			}else
			if( map[_x][_y].getMapObject() != null ){
				MapObject _mo = map[_x][_y].getMapObject();
				if( MapObjectDetailWindow.checkInfoObject( _mo.getTypeId() ) == true ){
					setBackState( state );
					mapObjectDetailWindow = MapObjectDetailWindow.CreateObject(false);
					mapObjectDetailWindow.SetData( _mo );
					mapObjectDetailWindow.SetStart();

					setState( STATE_WAIT_MAP_OBJECT_INFO_WINDOW );
				}else{
					sound_flag = false;
				}
			}

		}else
		if( state == 4 ){
			// In state 4, cells with flash type 4 are pickable and flash type 5 marks the picked
			// cell. The first pick selects a cell and shows its unit's info. The second pick swaps
			// the two units, moves the single unit across, or just moves the selection when both
			// cells are empty. Both cells are then reset to flash type 4.
			if( map[_x][_y].getActiveFlashType() == 4 ){
				sound_flag = false;

				soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f ,1.0f ,0.0f , 0 );

				// ポインターオブジェクトが対象
				if( selectMapObject != null ){
					// 対象が移動可能ユニット
					if( selectMapObject.getUnitObject() != null ){

						// 移動先にユニットがいる
						if( map[_x][_y].getUnitObject() != null ){

							UnitObject _moveUnit = selectMapObject.getUnitObject();
							UnitObject _hitUnit = map[_x][_y].getUnitObject();

							// Swap: each unit gets the other cell as its current chip and is moved
							// to that cell's coordinates.
							_moveUnit.setNowMapChip( map[_x][_y] );
							_moveUnit.setUnitObject();
							_moveUnit.setXY( map[_x][_y].x, map[_x][_y].y );

							_hitUnit.setNowMapChip( selectMapObject );
							_hitUnit.setUnitObject();
							_hitUnit.setXY( selectMapObject.x, selectMapObject.y );

						}else{
							UnitObject _moveUnit = selectMapObject.getUnitObject();

							_moveUnit.setNowMapChip( map[_x][_y] );
							_moveUnit.setUnitObject();
							_moveUnit.setXY( map[_x][_y].x, map[_x][_y].y );

							// The source cell is cleared because the unit has left it and nothing
							// moved in.
							selectMapObject.setUnitObject(null);
						}

						map[_x][_y].setActiveFlash( 4,0.0f );
						selectMapObject.setActiveFlash( 4,0.0f );

						selectMapObject = null;

					}else
					if( map[_x][_y].getUnitObject() != null ){
						// 移動先にユニットがいる

						UnitObject _moveUnit = map[_x][_y].getUnitObject();

						_moveUnit.setNowMapChip( selectMapObject );
						_moveUnit.setUnitObject();
						_moveUnit.setXY( selectMapObject.x, selectMapObject.y );

						map[_x][_y].setUnitObject(null);

						selectMapObject.setActiveFlash( 4,0.0f );
						selectMapObject = null;

					}else{
						// ユニットに触っていない
						selectMapObject.setActiveFlash( 4,0.0f );

						selectMapObject = map[_x][_y];
						selectMapObject.setActiveFlash( 5,0.0f );
					}

					if( uiUnitInfoWindow != null ){
						uiUnitInfoWindow.close();
						cancelButton.setActive( true );
					}

					// Skill parameters are recomputed and drawn again after any placement change.
					updataUnitSkillParam( false );
					drawSkillAll();

				}else{
					selectUnit = map[_x][_y].getUnitObject();

					if( selectUnit != null ){

						if( uiUnitInfoWindow != null ){
							uiUnitInfoWindow.close();
						}

						bool button_flag = false;
						// An info button is offered only when the picked unit is an enemy.
						if( selectUnit.attribute == UnitObject.ATTRIBUTE_ENEMY ){
							button_flag = true;
						}

						uiUnitInfoWindow = UiUnitInfoWindow.CreateObject(layerUi,selectUnit,false,button_flag,true);
						uiUnitInfoWindow.layerUp();

						cancelButton.setActive( false );
					}

					selectMapObject = map[_x][_y];
					selectMapObject.setActiveFlash( 5,0.0f );
				}

			}else if( map[_x][_y].getActiveFlashType() == 5 ){
				map[_x][_y].setActiveFlash( 4,0.0f );
				selectMapObject = null;

				if( uiUnitInfoWindow != null ){
					uiUnitInfoWindow.close();
					cancelButton.setActive( true );
				}

			}else if( map[_x][_y].getUnitObject() != null ){

				// Any other unit opens the info view with 4 pushed as the return state, which is
				// the value the check above looks for.
				selectUnit = map[_x][_y].getUnitObject();

				setBackState( 4 );
				setState( STATE_UNIT_INFO );

			}else if( map[_x][_y].getMapObject() != null ){
				MapObject _mo = map[_x][_y].getMapObject();
				if( MapObjectDetailWindow.checkInfoObject( _mo.getTypeId() ) == true ){
					setBackState( state );
					mapObjectDetailWindow = MapObjectDetailWindow.CreateObject(false);
					mapObjectDetailWindow.SetData( _mo );
					mapObjectDetailWindow.SetStart();

					setState( STATE_WAIT_MAP_OBJECT_INFO_WINDOW );
				}else{
					sound_flag = false;
				}
			}

		}else{
			// Taps in any other state play no sound.
			sound_flag = false;
		}



		if( sound_flag == true ){
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f ,1.0f ,0.0f , 0 );
			}
		}


	}


	//=======================================================
	// ユニットにタッチしたときに情報確認ボタンを押さない為の処理
	//=======================================================
	public void unitTouchGaude(){
		// Starts a 0.3 s timer. While the timer is non-null, mapChipTouchEvent ignores taps, so
		// the tap that pressed the info button does not also select a map cell.
		unitTouchProtectTime = WaitTimeObject.startTime( 0.3f );
	}
	public void unitInfoCheckButton(){
		unitTouchGaude();
		// Shows the movement area of the currently selected unit through the enemy range routine.
		setMovePossibleEnemy( selectUnit,true,true );
	}


	//=======================================================
	// アイコンのタッチイベント
	//=======================================================
	public void activeIconTouchEvent( int _x,int _y ){

		// Unit icons follow the same tutorial guard as map taps but skip the touch-protect check.
		// In input and info states, tapping the action unit moves the camera to it, and tapping
		// any other unit opens that unit's info.
		if( tutorialWindow != null ){
			return;
		}


		//----------------------------------------------

		if( state == STATE_INPUT_UNIT ){

			if( map[_x][_y].getUnitObject() == actionUnit ){
				goUnitCamera( actionUnit );

			}else{
				selectUnit = map[_x][_y].getUnitObject();

				uiActiveBattleWindow.setActiveIconPosition( selectUnit );
				selectUnit.getUiActiveBattleIcon().decision();

				setBackState( STATE_INPUT_UNIT );
				setState( STATE_UNIT_INFO );
			}

		}else
		if( state == STATE_UNIT_INFO ){

			if( map[_x][_y].getUnitObject() == actionUnit ){
				goUnitCamera( actionUnit );
				setState( STATE_INPUT_UNIT );

			}else{
				selectUnitInfo( map[_x][_y].getUnitObject() );
				uiActiveBattleWindow.setActiveIconPosition( selectUnit );
				selectUnit.getUiActiveBattleIcon().decision();
			}
		}

	}


	//=======================================================
	// 「行動を終了する」アイコンのタッチイベント
	//=======================================================
	public void turnEndIconTouchEvent(){
		// Allowed only in input or info states. It uses the same payment gate as map actions, then
		// opens the turn-end dialog, routed through the payment screen when payActTemp > 0.
		if( state == STATE_INPUT_UNIT || state == STATE_UNIT_INFO ){
			uiActiveBattleWindow.turnEndIconDecision();

			if( 1 <= payActConnectCounter ){
				setBackState( state );
				setState( STATE_CONNECT_ACT_PAY );

			}else if( UserLegionData.Get().getActionPowerNow() < payActTemp ){
				setBackState( state );
				setState( STATE_ACT_NOT_ENOUGH );

			}else if( 0 < payActTemp ){
				setBackState( STATE_DIALOG_TURN_END );
				setState( STATE_CONNECT_ACT_PAY );

			}else{
				setState( STATE_DIALOG_TURN_END );
			}
		}
	}


	//=======================================================
	// FieldというかActiveBattle用
	//=======================================================
	public void callUiActiveBattleWindow( UnitObject _targetUnit ){
		// In the info view, tapping the action unit returns to input, and tapping another unit
		// changes the shown unit. From any other state, the tapped unit's info opens with
		// INPUT_UNIT as the return state.
		if( state == STATE_UNIT_INFO ){
			if( _targetUnit == actionUnit ){

				if( selectUnit != null && selectUnit.attribute == UnitObject.ATTRIBUTE_ALLY ){
					offFlashMapChipAll();
				}

				goUnitCamera( actionUnit );
				setState( STATE_INPUT_UNIT );

			}else{
				selectUnitInfo( _targetUnit );
			}

		}else{
			selectUnit = _targetUnit;
			setBackState( STATE_INPUT_UNIT );
			setState( STATE_UNIT_INFO );
		}
	}


	//=======================================================
	// ユニットの詳細情報を表示
	//=======================================================
	public void selectUnitInfo( UnitObject _targetUnit,bool _areaDrawButtonFlag=true ){

		// Returns early when the unit is already shown, so tapping it again does not rebuild the
		// window or move the camera.
		if( selectUnit == _targetUnit ){
			return;
		}

		selectUnit = _targetUnit;

		bool area_flag = true;


		// Range display depends on the unit's side: enemies use the enemy movement routine, and
		// all other units use the ally routine.
		if( selectUnit.attribute == UnitObject.ATTRIBUTE_ENEMY ){
			// 敵ユニットの移動範囲

			setMovePossibleEnemy( selectUnit,true,area_flag );

		}else{
			setMovePossibleAlly( selectUnit,true,area_flag );
		}

		if( uiUnitInfoWindow != null ){
			uiUnitInfoWindow.close();
		}
		bool action_flag = false;
		// The info window's action flag is true only when the shown unit is the unit whose turn it
		// is.
		if( actionUnit == _targetUnit ){
			action_flag = true;
		}

		// The area-draw button is shown only for enemies, and only when the caller allows it.
		bool area_draw_flag = false;
		if( _areaDrawButtonFlag == true ){
			if( selectUnit.attribute == UnitObject.ATTRIBUTE_ENEMY ){
				area_draw_flag = true;
			}
		}
		uiUnitInfoWindow = UiUnitInfoWindow.CreateObject(layerUi,selectUnit,action_flag,area_draw_flag,true);
		uiUnitInfoWindow.layerUp();

		goUnitCamera( selectUnit );
	}

	//=======================================================
	// ユニットの攻撃一覧を表示
	//=======================================================
	public void mapChipAttack( int _x,int _y ){
		// Taps on empty cells do nothing. A unit becomes the target, and the current state is
		// pushed so the weapon list can return to it.
		UnitObject unit = map[_x][_y].getUnitObject();

		if( unit != null ){
			attackTargetUnit = unit;

			setBackState( state );
			setState( STATE_UNIT_WEAPON_SELECT );
		}
	}


	//=======================================================
	// ユニットの回復一覧を表示
	//=======================================================
	public void mapChipHeal( int _x,int _y ){
		// Same as the attack path, but opens the cane/heal selection.
		UnitObject unit = map[_x][_y].getUnitObject();

		if( unit != null ){
			attackTargetUnit = unit;

			setBackState( state );
			setState( STATE_UNIT_CANE_SELECT );
		}
	}



	//=******************************************************************
	//-コマンド系

	//=======================================================
	/// オプション・バックボタン
	/// @return true:プレイ中、false:ポインターOFF中
	//=======================================================
	public bool onButtonOption(){

		// Returns false while a tutorial is open, or outside command-attack, input and info
		// states. Otherwise it pushes the return state and reaches state 2 after 0.5 s. The info
		// view returns to INPUT_UNIT, not UNIT_INFO.
		if( tutorialWindow != null ){
			return false;
		}

		if( state == STATE_COMMAND_ATTACK ){
			setBackState( STATE_COMMAND_ATTACK );
			setWaitTimeState( 2,0.5f );
			return true;

		}else
		if( state == STATE_INPUT_UNIT || state == STATE_UNIT_INFO ){
			setBackState( STATE_INPUT_UNIT );
			setWaitTimeState( 2,0.5f );
			return true;
		}

		return false;
	}
	//=======================================================
	/// オプション・撤退確認
	//=======================================================
	public void onButtonOptionRetire(){
		setState( STATE_GAMEOVER );
	}
	public void onButtonOptionInterrupt(){

		// Stops field music, closes both battle windows, and after 0.4 s leaves for the scene
		// named in nextSceneName.
		soundManager.stopBgmField();

		uiActWindow.close();
		uiActiveBattleWindow.close();

		nextSceneName = "SceneTitle";
		setWaitTimeState( STATE_WAIT_SCENE_OUT,0.4f );
	}
	//=======================================================
	/// オプション・デバッグで強制クリア
	//=======================================================
	public void onButtonOptionForcingClear(){
		uiActiveBattleWindow.close();
		uiActWindow.close();

		// Marks the selected stage as cleared, then finishes with code 3 when winConditionStep is
		// set, or code 1 otherwise.
		GlobalData.Get().selectStageClearFlag = 1;
		if( winConditionStep == true ){
			stageFinish( 3 );
		}else{
			stageFinish( 1 );
		}
	}
	public void onButtonOptionForcingClear_2(){
		// Only sets debugWinFlag; nothing here reads it.
		debugWinFlag = true;
	}
	//=======================================================
	/// オプション・デバッグで強制ゲームオーバー
	//=======================================================
	public void onButtonOptionForcingGameover(){
		uiActiveBattleWindow.close();
		uiActWindow.close();

		setState( STATE_GAMEOVER );
	}

	//=======================================================
	/// クリア条件を確認
	//=======================================================
	public void onButtonOptionClearCondition(){
		setState( STATE_STAGE_CLEAR_CONDITION );
	}

	//=======================================================
	/// ランキング画面
	//=======================================================
	public void onButtonOptionRankingData(){
		setState( STATE_RANKING_DRAW );
	}

	//=======================================================
	/// 出撃・クリア条件を確認
	//=======================================================
	public void onButtonSortieClearCondition(){
		// Unlike the option version, this pushes the current state so the clear-condition screen
		// can return to the sortie flow.
		setBackState( state );
		setState( STATE_STAGE_CLEAR_CONDITION );
	}


	//=======================================================
	/// カーソルを進める
	//=======================================================

	//--------------------------------
	// 攻撃
	public void unitCommandAttack(){

		// During the move-map tutorial step, attacking reopens the tutorial for "stageId-buttonId"
		// and re-enters the current state. Pressing attack ends the healing tutorial step.
		if( tutorialButtonState == STATE_MOVE_MAP ){
			openTutorial( GlobalData.Get().selectStageDataId+"-"+tutorialButtonId );
			setState( state );
			return;
		}
		if( tutorialButtonState == STATE_UNIT_HEALING ){
			tutorialButtonState = 0;
		}


		setBackState( state );

		// Counts the distinct units in attackTargetList: an entry is counted only if no later
		// entry equals it. For example, [A,B,A] gives count 2. Exactly one distinct target goes
		// straight to weapon selection with entry 0. Zero or several targets open the target
		// selection.
		int count = 0;
		for( int i=0;i<attackTargetList.Count;i++ ){
			bool flag = false;
			for( int k=i;k<attackTargetList.Count;k++ ){
				if( i != k ){
					if( attackTargetList[i] == attackTargetList[k] ){
						flag = true;
					}
				}
			}

			if( flag == false ){
				count ++;
			}
		}

		if( count == 1 ){
			attackTargetUnit = attackTargetList[0];
			setState( STATE_UNIT_WEAPON_SELECT );
		}else{
			setState( STATE_UNIT_ATTACK_SELECT );
		}
	}
	//--------------------------------
	// 待機
	public void unitCommandWait(){
		// Waiting ends the move-map tutorial step, and during the healing step it reopens the
		// tutorial.
		if( tutorialButtonState == STATE_MOVE_MAP ){
			tutorialButtonState = 0;

		}else
		if( tutorialButtonState == STATE_UNIT_HEALING ){
			openTutorial( GlobalData.Get().selectStageDataId+"-"+tutorialButtonId );
			setState( state );
			return;
		}

		setState( STATE_UNIT_END );
	}
	//--------------------------------
	// 取消
	public void unitCommandCancel(){

		if( tutorialButtonState == STATE_UNIT_HEALING ){
			openTutorial( GlobalData.Get().selectStageDataId+"-"+tutorialButtonId );
			setState( state );
			return;
		}

		// From action order, cancel goes back to command attack. Otherwise the camera returns to
		// the start chip saved when the unit acted, the move is undone, and the unit becomes
		// selectable again.
		if( state == STATE_COMMAND_ACTION_ORDER ){
			setState( STATE_COMMAND_ATTACK );

		}else{
			MapChipObject mco = actionUnit.getStartMapChip();
			setMapMove( mco.posX,mco.posY,1.0f );

			actionUnit.cancelMove();
			actionUnit.setState( UnitObject.STATE_WAIT_ACTIVE );

			setState( STATE_INPUT_UNIT );
		}
	}
	//--------------------------------
	// アイテム
	public void unitCommandItem(){
		// Items are blocked during both tutorial steps. Otherwise the current state is pushed so
		// the item list can return to it.
		if( tutorialButtonState == STATE_MOVE_MAP || tutorialButtonState == STATE_UNIT_HEALING ){
			openTutorial( GlobalData.Get().selectStageDataId+"-"+tutorialButtonId );
			setState( state );
			return;
		}

		setBackState( state );
		setState( STATE_ITEM_LIST );
	}
}
