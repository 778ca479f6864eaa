/*
 * Update runs once per frame and advances the battle-map state machine held in `state`: each
 * branch polls a timer, window, unit animation or server connection, and moves on through setState
 * only once that thing reports it is done. Values handed between states over several frames live
 * in shared fields such as waitTime, messageWindow, actionUnit, attackTargetUnit, deadUnit, advId
 * and triggerEventId. Branches that open a sub-flow first record a return point with setBackState,
 * and the wait states come back to it through getBackState. An open tutorial window halts the
 * whole method. After the state branch, every frame also settles a pending background AP payment
 * and clears the unit-touch protect timer.
 */
using UnityEngine;
using System.Collections.Generic;		//リストを使うために必要
using System;

/// <summary>
/// ゲームマネージャー
/// </summary>
public partial class GameManager : MonoBehaviour {

	//====================================================================
	//更新
	//====================================================================
	private void Update () {
		//チュートリアル処理中は更新をストップする
		if(tutorialWindow != null ){
			// While a tutorial window exists and is not finished, Update returns at once, so no
			// state advances and the payment and touch-timer checks at the end are skipped too;
			// once it finishes the reference is dropped and normal processing resumes in the same
			// frame.
			if(tutorialWindow.checkFinish()){
				tutorialWindow = null;
			}
			else {
				return;
			}
		}
		// After the initial wait, control passes through the map-event analysis, and
		// mapEventFinishState tells STATE_EVENT_MAP to continue with STATE_MAP_START once the
		// events are done.
		if( state == STATE_MAP_INIT ){								//0	前マップ処理待ち
			if( waitTime.checkWaitTime() ){
				mapEventFinishState = STATE_MAP_START;
				setState(STATE_EVENT_MAP);
			}
		}
		else if( state == STATE_MAP_LOAD ){							//1	マップ切り替え
			// Stage loading is spread over frames by nextStageLoadState: step 0 starts the load,
			// step 1 polls every frame until assetbundleLoadFlg is true, and step 2 hands over to
			// STATE_MAP_INIT.
			if( nextStageLoadState == 0 ){
				nextStageInit();
				// The new StageData is stored in GlobalData before Load is called, so anything
				// reading GlobalData during and after loading sees the same object.
				stageData = new StageData();
				GlobalData.Get().stageData = stageData;
				stageData.Load(GlobalData.Get().selectStageDataId);
				// The step counter is raised in the same frame the coroutine starts, so later
				// frames never start a second asset-bundle load.
				StartCoroutine(LoadAssetBundleBattleField());
				nextStageLoadState++;
			}
			else if( nextStageLoadState == 1 ){
				// stageDataInit and LoadMapUnitObject run only after the flag is set, so they
				// never run before the asset bundles are available.
				if(assetbundleLoadFlg){
					stageDataInit();
					LoadMapUnitObject();
					nextStageLoadState++;
				}
			}
			else if( nextStageLoadState == 2 ){
				setState(STATE_MAP_INIT);
			}
		}
		else if( state == STATE_OPTION_WINDOW ){					//2	オプションウインド
			// Closing the option window returns to whichever state was recorded as the back state
			// before it opened.
			if( uiOptionWindow.checkFinish() ){
				setState(getBackState());
			}
		}
		else if( state == STATE_SORTIE_PREPARE_WINDOW ){			//3	出撃準備ウインドウ
			//戻る
			if(uiSortiePrepareWindow.checkBackGame()){
				//探索画面へ戻る
				if( GlobalData.Get().selectQuestTypeId != 1 ){
					// Quest type 1 returns to SceneBar and every other type returns to
					// SceneQuestSelect; the scene change itself happens in STATE_WAIT_SCENE_OUT
					// once its timer ends.
					nextSceneName = "SceneQuestSelect";
				}
				else {
					//酒場へ戻る
					nextSceneName = "SceneBar";
				}
				setState(STATE_WAIT_SCENE_OUT);
			}
			//筆頭選択画面へ
			else if(uiSortiePrepareWindow.checkFinish()){
				if(uiSortiePrepareWindow.checkBackGame()){
					//探索画面へ戻る
					if( GlobalData.Get().selectQuestTypeId != 1 ){
						nextSceneName = "SceneQuestSelect";
					}
					else {
						//酒場へ戻る
						nextSceneName = "SceneBar";
					}
					setState(STATE_WAIT_SCENE_OUT);
				}
				else {
					// Confirming the sortie places units automatically and sets up allies;
					// mapEventNewUnit is set so that STATE_UNIT_END_CHECK later waits one scaled
					// second before looking for the next unit.
					unitMapAutoSet();
					//友军配置
					unitAllyInit();
					mapEventNewUnit = true;
					//装備アイテムの表示をだす
					if( gameModeType == GAME_MODE_TYPE_ADV ){
						// Weapon sprites for the sortie units are loaded only in adventure mode.
						loadSortieUnitWeaponSprite();
					}
					uiActWindow.setActive(true);
					// The next step waits in STATE_WAIT_LOAD_ALLY_BATTLE_UNIT until
					// assetbundleLoadFlg is set, then returns to the back state in adventure mode
					// or starts the versus flow.
					setState(STATE_WAIT_LOAD_ALLY_BATTLE_UNIT);
				}
			}
		}
		else if( state == STATE_EVENT_MAP_MOVE_CAMERA ){			//カメラのみ移動
			// The camera-only move ends when mapMoveFlag drops, and control returns to the state
			// that started the move, for example STATE_UNIT_MAP_WARP_END after a warp.
			if(!mapMoveFlag){
				setState(getBackState());
			}
		}
		else if( state == STATE_MAP_START ){						//5	ゲームスタート
			// At the start of each phase the unit list is re-sorted and the phase UI is updated
			// before respawn handling, so respawned units are added to the end of an already
			// sorted list.
			if(waitTime.checkWaitTime()){
				unitListSort_1();
				uiActiveBattleWindow.turnStart();					//フェーズ変更
				uiActiveBattleWindow.setIconState();
				// The respawn pass runs only when the list has entries; a null or empty list goes
				// straight to the end-of-unit check.
				if( rebornEnemyList != null && 0 < rebornEnemyList.Count ){
					setState(STATE_MAP_REBORN);
				}
				else {
					setState(STATE_UNIT_END_CHECK);					//ユニットチェック処理
				}
			}
		}
		else if( state == STATE_MAP_REBORN ){						//6	リボーン
			// rebornFlag records whether this pass spawned a unit; without one, the state moves on
			// to the end-of-unit check.
			bool rebornFlag = false;
			// The list is walked backwards so that removing the current entry does not shift
			// entries that have not been visited yet.
			for( int i = rebornEnemyList.Count-1; 0 <= i; i-- ){
				if( rebornEnemyList[i].doFlag ){
					continue;
				}
				// The entry is marked as handled before the checks, so when the flow comes back
				// here after a spawn animation, this entry is skipped and the loop carries on with
				// the rest.
				rebornEnemyList[i].doFlag = true;
				//リボーン判定
				bool checkFlag = false;
				// With rebornTurn 0 the entry spawns as soon as its linked unit, checkUnitObject,
				// is null; there is no turn countdown.
				if( rebornEnemyList[i].rebornTurn == 0 ){				//即死んだ場合でもいい
					if(rebornEnemyList[i].checkUnitObject == null){
						checkFlag = true;
					}
				}
				else {													//すでに死んだていることが、条件
					// Otherwise nextReborn counts down once for each visit that handles the entry,
					// and a spawn is due at zero or below; for example nextReborn 2 means no spawn
					// on the first visit and a spawn on the second.
					rebornEnemyList[i].nextReborn--;
					if(rebornEnemyList[i].nextReborn <= 0){
						checkFlag = true;
					}
				}
				
				if( checkFlag ){
					//リボーンできるキャラか確認する。
					int newUnit = getStageGroupUnitId(rebornEnemyList[i].groupId);
					// A negative id from getStageGroupUnitId means the group has no unit to spawn,
					// so this entry does nothing on this pass.
					if( 0 <= newUnit ){
						int moveType = DefineData.MOVE_TYPE_NORMAL;
						// Candidate cells come from the rectangle from x to x+w-1 and from y to
						// y+h-1; for x=2, w=2, y=5, h=1 the cells (2,5) and (3,5) are checked, and
						// each one is kept only if it has no unit and a positive normal move cost.
						List<Vector2> appearList = new List<Vector2>();		//リポーン可能なエリアリスト
						for( int j = rebornEnemyList[i].x; j < rebornEnemyList[i].x+rebornEnemyList[i].w; j++ ){
							for( int k = rebornEnemyList[i].y; k < rebornEnemyList[i].y+rebornEnemyList[i].h; k++ ){
								if( map[j][k].getUnitObject() == null && 0 < map[j][k].getMoveCost(moveType) ){
									Vector2 v = new Vector2(j,k);
									appearList.Add(v);
								}
							}
						}
						//出現させるところを決める
						int r = 0;
						// When no cell is free nothing spawns, but the countdown stays at zero or
						// below, so the entry is due again on the next pass that handles it.
						if( 0 <= newUnit && 0 < appearList.Count ){
							// The random value is used directly as an index into appearList, so it
							// must lie between 0 and Count-1.
							r = GlobalData.Get().getRandom(0,appearList.Count);
							UnitObject newUnitObject = createStageDataUnitObject(newUnit,(int)appearList[r].x,(int)appearList[r].y);
							mapEventNewUnit = true;
							// The new unit starts invisible and flagged as appear-waiting, so
							// STATE_NEXT_UNIT skips it; it fades in through its set effect after
							// one second.
							newUnitObject.setAlpha_2(0);
							newUnitObject.setStateWaitTime(UnitObject.STATE_SET_EFFECT,1.0f);
							newUnitObject.setMapUnitId(0);
							newUnitObject.setAppearWaitFlag(true);
							unitList.Add(newUnitObject);
							//再接続
							//死んだときにしか再接続を行わない場合
							if( rebornEnemyList[i].rebornTurn == 0 ){
								// For death-triggered entries the new unit is linked back to the
								// entry, so the next spawn from this entry again waits for
								// checkUnitObject to become null.
								rebornEnemyList[i].checkUnitObject = newUnitObject;
								newUnitObject.reborn = rebornEnemyList[i];
							}
							// loop is the number of spawns left: with loop 2, the first spawn
							// leaves 1 and resets the countdown to rebornTurn, and the second
							// spawn leaves 0 and removes the entry.
							rebornEnemyList[i].loop--;
							if(rebornEnemyList[i].loop <= 0){
								rebornEnemyList.Remove(rebornEnemyList[i]);
							}
							else {
								rebornEnemyList[i].nextReborn = rebornEnemyList[i].rebornTurn;
							}
							
							// Setting doFlag on the new unit keeps it from acting in the phase it
							// appeared in, because STATE_NEXT_UNIT skips units with doFlag set.
							newUnitObject.doFlag = true;
							popUnitObject = newUnitObject;
							rebornFlag = true;
							// Only one unit spawns per visit: the pop move and pop wait states
							// return here through the back state, and this loop then continues
							// with the entries not handled yet.
							setBackState(STATE_MAP_REBORN);
							setState(STATE_EVENT_UNIT_POP_MOVE);
							break;
						}
					}
				}
			}
			// Reaching here without a spawn means every remaining entry was either handled or not
			// due.
			if(!rebornFlag){
				//ユニットチェック処理
				setState(STATE_UNIT_END_CHECK);
			}
		}
		else if( state == STATE_TURN_END_1 ){						//7	ターン終了１
			// The phase-end UI runs only after the turn-end wait, and then the turn-limit checks
			// follow in STATE_TURN_END_2.
			if( waitTime.checkWaitTime() ){
				uiActiveBattleWindow.turnEnd();						//フェーズ変更
				setState(STATE_TURN_END_2);
			}
		}
		else if( state == STATE_TURN_END_2 ){						//8	ターン終了２
			if( waitTime.checkWaitTime() ){
				// A negative winConditionsTurn or loseConditionsTurn turns off that turn limit;
				// win is checked before lose, so when both are reached in the same turn the win
				// branch is taken.
				bool winFlag = false;			//勝利判定
				bool loseFlag = false;			//敗北判定
				bool winLoseTurnMessageFlag = false;		//ターンバトルランキングの勝利敗北のターン表示をする
				int nextState = 0;
				//固定ターン数で終了するか確認する
				if( 0 <= winConditionsTurn ){
					if( winConditionsTurn <= turn ){
						winFlag = true;
					}
					else {
						winLoseTurnMessageFlag = true;
						// When both limits are active, both messages are created and messageWindow
						// keeps only the lose message, which is the one STATE_WAIT_MESSAGE waits
						// on.
						messageWindow = MessageWindow.CreateObject(
							GlobalData.Get().uiPanel.gameObject,"勝利まで\n残り" + (winConditionsTurn-turn) + "ターン",
							180,true);
					}
				}
				// The lose limit with loseConditionsTurn 5 and turn 5 sets loseFlag, unless
				// winFlag was already set above.
				if( 0 <= loseConditionsTurn ){
					if( loseConditionsTurn <= turn ){
						loseFlag = true;
					}
					else {
						winLoseTurnMessageFlag = true;
						messageWindow = MessageWindow.CreateObject(
							GlobalData.Get().uiPanel.gameObject,"敗北まで\n残り" + (loseConditionsTurn-turn) + "ターン",
							180,true);
					}
				}
				// Forcing a win with debugWinFlag works only in a debug build whose post URL flag
				// is not the release setting.
				if( debugWinFlag && Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE ){
					winFlag = true;
				}
				// A win goes through map-event analysis and then to the end-of-unit check; a
				// turn-limit loss records the game-over type and goes to STATE_BATTLE_KEGA_2,
				// which waits on the dead window and then ends the game.
				if(winFlag){
					mapEventWaitState = DefineData.MAP_EVENT_WAIT_STATE_NON;
					mapEventFinishState = STATE_UNIT_END_CHECK;
					nextState = STATE_EVENT_MAP;
				}
				else if(loseFlag){
					gameOverType = DefineData.GAME_OVER_TURN;
					gameOverSayId = 3;
					nextState = STATE_BATTLE_KEGA_2;
				}
				else{
					nextState = STATE_MAP_START_2;				//ゲームスタート処理
				}
				// When a turn-count message is on screen, the chosen next state is stored as the
				// back state so it begins only after the message closes.
				if(winLoseTurnMessageFlag){
					setBackState(nextState);
					setState(STATE_WAIT_MESSAGE);
				}
				else{
					setState(nextState);
				}
			}
		}
		else if( state == STATE_MAP_START_2 ){						//9	ゲームスタート２
			//トリガーイベント判定（イベント終了トリガーが有る場合があるから、ここでQクリアウィンドウでもいいかも）
			TriggerEventWaitTurn turnWaitTrigger = getTriggerEventWaitTurn(turn);
			// A trigger waiting for this turn runs its event chain; exeTriggerEvent returns true
			// when the event needs frames to finish, and if more of the chain is pending,
			// STATE_TRIGGER_EVENT is recorded so the rest runs before play resumes here.
			if( turnWaitTrigger != null ){
				triggerEventId = turnWaitTrigger.triggerEventId;
				setBackState(STATE_MAP_START_2);
				// The loop goes on only while exeTriggerEvent returns false and triggerEventId
				// stays at zero or above, so it depends on each call moving triggerEventId to the
				// next event or to a negative value.
				while( 0 <= triggerEventId ){
					if( exeTriggerEvent(triggerEventId) ){
						setBackState(STATE_MAP_START_2);
						if( 0 <= triggerEventId ){
							setBackState(STATE_TRIGGER_EVENT);
						}
						break;
					}
				}
			}
			else if( mapEventWaitState == DefineData.MAP_EVENT_WAIT_STATE_DRAW ){
				// In draw-wait mode the counter drops on each pass through this state; starting at
				// 2, the first pass gives 1 and play goes on, and the second pass gives 0 and runs
				// the map event before STATE_MAP_START.
				mapEventWaitTurnNumber--;
				if( mapEventWaitTurnNumber <= 0 ){
					mapEventWaitState = DefineData.MAP_EVENT_WAIT_STATE_NON;
					mapEventFinishState = STATE_MAP_START;
					setState(STATE_EVENT_MAP);
				}
				else {
					setState(STATE_MAP_START);
				}
			}
			else {
				setState(STATE_MAP_START);
			}
		}
		else if( state == STATE_NEXT_UNIT ){						//10	次のユニットを見つける
			// The scan resumes from activeIndex and skips dead units, units still waiting to
			// appear, units that already acted, and units without a battle icon; it can skip
			// several in one frame, and reaching the end of unitList ends the phase.
			while(true){
				if( unitList.Count <= activeIndex ){
					actionUnit = null;
					setState(STATE_TURN_END_1);
					break;
				}
				// activeIndex is advanced before the checks, so a skipped or chosen unit is never
				// looked at again in this phase.
				actionUnit = unitList[activeIndex];
				activeIndex++;
				
				//実際にいるユニットで行われているか、行われていないか確認する
				if(!actionUnit.checkDead() && !actionUnit.getAppearWaitFlag() && !actionUnit.doFlag && actionUnit.getUiActiveBattleIcon() != null ){
					// A unit that can act first has the map scrolled to it, and STATE_MOVE_MAP
					// then continues with the healing check.
					setState(STATE_MOVE_MAP);
					break;
				}
			}
		}
		else if( state == STATE_MOVE_MAP ){							//11	マップ移動
			// STATE_UNIT_HEALING starts once the map scroll to the acting unit has stopped.
			if( !mapMoveFlag ){
				setState(STATE_UNIT_HEALING);
			}
		}
		else if( state == STATE_UNIT_HEALING ){						//12	ユニットの回復判定
			// Each pass handles at most one before-action effect and sets a new wait, so the
			// effects queued for a unit play one after another over several frames; a null
			// waitTime lets the next pass run at once.
			if( waitTime == null || waitTime.checkWaitTime() ){			//ウエイト終了後処理
				//ユニットが消えた場合をチェック
				if(actionUnit.getParamHpNow() <= 0 ){
					//イベント確認
					if(deadTriggerEventList != null){
						// Only the first death trigger matching this unit's map id is taken, and
						// it is removed so it can fire only once.
						for(int i=0;i<deadTriggerEventList.Count;i++){
							if(deadTriggerEventList[i].unitId == actionUnit.getMapUnitId()){
								unitDeadTriggerEventId = deadTriggerEventList[i].eventId;
								deadTriggerEventList.RemoveAt(i);
								break;
							}
						}
					}
					//死亡演出へ
					deadUnit = actionUnit;
					// The HP check runs before the queued effects on every pass, so damage from a
					// queued effect that brings HP to zero sends the unit to STATE_UNIT_DEAD on
					// the next pass.
					setState(STATE_UNIT_DEAD);
				}
				else if( 0 < actionBeforEffectList.Count ){
					// Effects are taken from the front of actionBeforEffectList, so they play in
					// the order they were queued.
					ActionBeforEffect data = actionBeforEffectList[0];
					actionBeforEffectList.Remove(data);
					// Type 0 heals, type 1 deals damage, type 2 runs the area ally heal, type 3
					// plays the stun effect, and any other type does nothing and sets no wait;
					// waits are divided by gameSpeed, so at speed 2 the heal wait is 0.8 seconds.
					if( data.type == 0 ){
						actionUnit.healing_2(data.value);
						//回復演出
						actionUnit.setState(UnitObject.STATE_NON);
						actionUnit.setState(UnitObject.STATE_HEAL_TEXT_EFFECT);
						waitTime = WaitTimeObject.startTime(1.6f/GlobalData.Get().gameSpeed);
					}
					else if( data.type == 1 ){
						actionUnit.damage_2(data.value,1);
						//ダメージ演出
						if(actionUnit.poisonFlag){
							// A poisoned unit shows the poison effect instead of the plain damage
							// text, and poison is cleared once poisonTurn has reached zero or
							// below.
							actionUnit.setState(UnitObject.STATE_POISON_EFFECT_2);
							if(actionUnit.poisonTurn <= 0){
								actionUnit.setPoison(false);
							}
						}
						else {
							actionUnit.setState(UnitObject.STATE_DAMAGE_TEXT_EFFECT);
						}
						waitTime = WaitTimeObject.startTime(1.4f/GlobalData.Get().gameSpeed);
					}
					else if( data.type == 2 ){
						// The wait is set only if the area heal actually ran; otherwise the next
						// frame moves straight to the next effect.
						if(actionUnit.exeSkillAreaAllyHeal()){
							waitTime = WaitTimeObject.startTime(1.4f/GlobalData.Get().gameSpeed);
						}
						else {
							waitTime = null;
						}
					}
					else if( data.type == 3 ){
						actionUnit.setState(UnitObject.STATE_STAN_EFFECT);
						waitTime = WaitTimeObject.startTime(1.0f/GlobalData.Get().gameSpeed);
					}
					else {
						waitTime = null;
					}
				}
				else if( actionUnit.stanFlag ){
					//行動不能演出
					actionUnit.setState(UnitObject.STATE_STAN_EFFECT);
					// A stunned unit plays its effect and skips its action, going to
					// STATE_UNIT_END after one scaled second.
					setWaitTimeState(STATE_UNIT_END,1.0f/GlobalData.Get().gameSpeed);
				}
				else {
					// Once no effects are left, auto units go to the AI, and player units either
					// end at once when a turn end was chosen earlier this phase or wait for input.
					actionUnit.setState(UnitObject.STATE_WAIT_ACTIVE);
					//ユニット行動開始
					if( actionUnit.autoFlag ){
						setState(STATE_ENEMY_AI_WAIT);
					}
					else if(turnEndSelectFlag){
						setState(STATE_WAIT_TURN_END);
					}
					else {
						setState(STATE_INPUT_UNIT);
					}
				}
			}
		}
		else if( state == STATE_INPUT_UNIT ){							//13	プレイヤー行動選択中
			//MapUnit半透明化
			if( panelMap.transform.localPosition.y+2000 < (actionUnit.transform.localPosition.y+(GlobalData.Get().screenHeight/2)-400) 
				|| panelMap.transform.localPosition.y+2000 > (actionUnit.transform.localPosition.y+(GlobalData.Get().screenHeight/2)- 100)
				|| panelMap.transform.localPosition.x-1000 > (actionUnit.transform.localPosition.x - 10)
				|| panelMap.transform.localPosition.x-1000 < (actionUnit.transform.localPosition.x-(GlobalData.Get().screenWidth/2)) 
			){
				// The unit-info portrait is opaque when the acting unit's position, measured
				// against the map panel offset and half the screen size, lies outside the band
				// checked above, and semitransparent when it lies inside.
				uiUnitInfoWindow.setCharaSemitransparent(false);
			}
			else {
				uiUnitInfoWindow.setCharaSemitransparent(true);
			}
			//ポーズ
			if( pauseFlag != 0 ){
				// A pause request is cleared first, so the resume connection starts only once;
				// afterwards control returns to STATE_INPUT_UNIT.
				pauseFlag = 0;
				setBackState(STATE_INPUT_UNIT);
				setState(STATE_RESUME_CONNECT_START);
			}
		}
		else if( state == STATE_MOVE_UNIT ){							//14	移動演出中
			if( actionUnit != null ){
				if( actionUnit.checkWalkFinish() ){
					//スキル回復入れる＝
					updataUnitSkillParam(false);
					// After the move animation ends, skill values are updated and redrawn before
					// the attack command menu opens.
					drawSkillAll();
					setState(STATE_COMMAND_ATTACK);
				}
			}
		}
		else if( state == STATE_MOVE_UNIT_ATTACK ){					//15	攻撃選択の場合、移動演出中
			if( actionUnit != null ){
				if( actionUnit.checkWalkFinish() ){
					// Backing out of weapon selection goes to input, not to the pre-move position.
					setBackState(STATE_INPUT_UNIT);		//戻るはINPUTに戻る
					setState(STATE_UNIT_WEAPON_SELECT);
				}
			}
		}
		else if( state == STATE_COMMAND_ATTACK ){					//16	コマンド　攻撃
				
		}
		else if( state == STATE_COMMAND_ACTION_ORDER ){				//17	コマンド　行動指示
				
		}
		else if( state == STATE_COMMAND_ORDER_CHANGE ){				//18	置き換え再チェック
			// After the order-change wait, the end-of-unit check runs again so the new order is
			// taken into account.
			if( waitTime.checkWaitTime() ){
				setState(STATE_UNIT_END_CHECK);
			}
		}
		else if( state == STATE_ITEM_LIST ){						//19	道具リスト選択画面
			if(uiUnitHandItemWindow.checkFinish()){
				setState(getBackState());
			}
		}
		else if( state == STATE_ITEM_USE_CONFIRM ){					//20	アイテム使用確認
			if(selectWindow.checkFinish()){
				//はい選択
				if(selectWindow.getSelectButton()==0){
					// The item's master data is read by the id in the chosen hand slot, and its
					// resultType decides the effect passed to STATE_UNIT_ITEM_EFFECT through the
					// itemResult fields.
					int itemId = useItemUnit.getHandItemId(useItemIndex);
					ItemMasterData.Data data =	ItemMasterData.Get(itemId);
					// A fixed heal passes the item's resultValue; a full restore passes 0, since
					// the value is not used for it; repair passes resultValue like a heal.
					if( data.resultType == DefineData.ITEM_RESULT_USE_HEAL_1){
						itemResultTargetUnit = useItemUnit;
						itemResultType = data.resultType;
						itemResultValue = data.resultValue;
						setState(STATE_UNIT_ITEM_EFFECT);
					}
					else if( data.resultType == DefineData.ITEM_RESULT_USE_HEAL_2){
						//fame満タン回復
						itemResultTargetUnit = useItemUnit;
						itemResultType = data.resultType;
						itemResultValue = 0;
						setState(STATE_UNIT_ITEM_EFFECT);
					}
					else if( data.resultType == DefineData.ITEM_RESULT_USE_REPAIR){
						//修理
						itemResultTargetUnit = useItemUnit;
						itemResultType = data.resultType;
						itemResultValue = data.resultValue;
						setState(STATE_UNIT_ITEM_EFFECT);
					}
					//アイテム残数確認し、残り０の場合でアイテムの消去
					if( 0 < useItemUnit.getHandItemCounter(useItemIndex) ){
						// One use is consumed only while the slot's counter is above zero; the
						// state was already changed above, so this runs once in the same frame.
						useItemUnit.useHandItem(useItemIndex);
					}
				}
				else {
					//行動開示戻る
					setState(getBackState());
				}
			}
		}
		else if( state == STATE_ITEM_CHANGE_SELECT_UNIT ){		//21	移動先を選択する
			
		}
		else if( state == STATE_ITEM_CHANGE ){						//22	道具リスト交換側
			// Closing the exchange window returns to the state recorded before it opened.
			if(uiUnitHandItemWindow.checkFinish()){
				setState(getBackState());
			}
		}
		else if( state == STATE_ENEMY_AI_WAIT ){					//23	敵ＡＩ実行
			// The AI moves on only when the wait has ended and searchUnitRouteFlg is set, so both
			// conditions must hold in the same frame.
			if( waitTime.checkWaitTime() ){
				if( searchUnitRouteFlg ){
					setState(STATE_ENEMY_AI_MOVE);
				}
			}
		}
		else if( state == STATE_ENEMY_AI_MOVE ){					//24	出硬した相手に向かいMove
			//攻撃相手発見した場合
			if( waitTime == null ){
				// Without a wait, a unit that noticed a target plays its get-up reaction;
				// otherwise it goes to the move-end check at once.
				if( actionUnit.findExclamationFlag && targetAttackEnemy != null ){
					actionUnit.findExclamationFlag = false;
					setState(STATE_UNIT_GET_UP);
				}
				else {					//気づいてねるの敵は、移動即終了する為
					setState(STATE_ENEMY_AI_MOVE_2);
				}
			}
			else {
				// A sleeping unit always plays the get-up state; findExclamationFlag is cleared in
				// every get-up case so the reaction plays only once per notice.
				if( actionUnit.sleepFlag ){
					actionUnit.findExclamationFlag = false;
					setState(STATE_UNIT_GET_UP);
				}
				else if( actionUnit.findExclamationFlag && targetAttackEnemy != null ){
					actionUnit.findExclamationFlag = false;
					setState(STATE_UNIT_GET_UP);
				}
				else {
					// An ordinary move waits 0.3 seconds, scaled by gameSpeed, before checking
					// whether it has finished.
					setWaitTimeState(STATE_ENEMY_AI_MOVE_2,0.3f/GlobalData.Get().gameSpeed);
				}
			}
		}
		else if( state == STATE_ENEMY_AI_MOVE_2 ){					//25	移動演出終了確認
			if( actionUnit != null ){
				// The AI's next action is decided only after the unit is back in its idle state,
				// and skill values are refreshed first.
				if( actionUnit.state == UnitObject.STATE_WAIT ){
					//スキル回復入れる＝
					updataUnitSkillParam(false);
					drawSkillAll();
					//移動過程で出硬地点に達しているのか確認する
					if( actionUnit.moveTargetMapChip != null && actionUnit.moveTargetMapChip == actionUnit.getNowMapChip() ){
						actionUnit.moveTargetMapChip = null;
						//移動後アドベンチャーパートに入るか
						if( 0 <= actionUnit.moveTargetMapChipAdvEventId ){
							advId = actionUnit.moveTargetMapChipAdvEventId;
							actionUnit.moveTargetMapChipAdvEventId = -1;
							setBackState(STATE_UNIT_END);
							setState(STATE_EVENT_ADV_LOAD);
						}
						//HP回復行動
						else if( targetHealEnemy != null ){
							// Heal targets come before medical targets, then attack targets, then
							// chests; itemResultType tells STATE_ENEMY_AI_HEAL which heal to
							// perform.
							itemResultType = DefineData.ITEM_RESULT_USE_HEAL_1;
							setState(STATE_ENEMY_AI_HEAL);
						}
						else if( targetMedicalEnemy != null ){
							itemResultType = DefineData.ITEM_RESULT_USE_HEAL_2;
							setState(STATE_ENEMY_AI_HEAL);
						}
						//攻撃行動
						else if( targetAttackEnemy != null ){
							setState( STATE_ENEMY_AI_ATTACK );
						}
						else if( targetChest != null ){
							// The wait before opening a chest is not scaled by gameSpeed.
							setWaitTimeState( STATE_ENEMY_AI_CHEST_OPEN, 0.3f );
						}
						else {
							// When nothing else applies and checkAiAttackTargetMoveAfterNear
							// allows it, a random unit within weapon range becomes the attack
							// target; with no unit in range the unit's action ends.
							if( actionUnit.checkAiAttackTargetMoveAfterNear() ){			//skillがない場合に、移動後あるならば、近づき移動してくる-遠距離武器限定
								List<UnitObject> enemyList = getWeaponRangeUnitList(actionUnit);
								if( enemyList != null && 0 < enemyList.Count ){
									targetAttackEnemy = enemyList[GlobalData.Get().getRandom(0,enemyList.Count)];
								}
							}
							
							if( targetAttackEnemy != null ){
								setState( STATE_ENEMY_AI_ATTACK );
							}
							else {
								setState( STATE_UNIT_END );
							}
						}
					}
					//移動過程で回復、攻撃発見できなかった場合、出硬地点にいるかチェックする
					else if( targetHealEnemy != null ){
						// These checks repeat the priority order used above for a unit that did
						// not reach its target chip, without the chip's adventure event.
						itemResultType = DefineData.ITEM_RESULT_USE_HEAL_1;
						setState(STATE_ENEMY_AI_HEAL);
					}
					else if( targetMedicalEnemy != null ){
						itemResultType = DefineData.ITEM_RESULT_USE_HEAL_2;
						setState(STATE_ENEMY_AI_HEAL);
					}
					//攻撃行動
					else if( targetAttackEnemy != null ){
						setState( STATE_ENEMY_AI_ATTACK );
					}
					else if( targetChest != null ){
						setWaitTimeState( STATE_ENEMY_AI_CHEST_OPEN, 0.3f );
					}
					else {
						if( actionUnit.checkAiAttackTargetMoveAfterNear() ){			//skillがない場合に、移動後あるならば、近づき移動してくる-遠距離武器限定
							List<UnitObject> enemyList = getWeaponRangeUnitList(actionUnit);
							if( enemyList != null && 0 < enemyList.Count ){
								targetAttackEnemy = enemyList[GlobalData.Get().getRandom(0,enemyList.Count)];
							}
						}
						
						if( targetAttackEnemy != null ){
							setState( STATE_ENEMY_AI_ATTACK );
						}
						else {
							setState( STATE_UNIT_END );
						}
					}
				}
			}
		}
		else if( state == STATE_ENEMY_AI_ATTACK ){					//26 	ＡＩ攻撃対象の演出確認
			attackTargetUnit = targetAttackEnemy;
			//プレイヤーの場合戦闘に入る
			if( !attackTargetUnit.autoFlag ){
				setState(STATE_UNIT_COUNTER_SELECT);
			}
			else {
				// When both sides are AI, each one switches to a weapon that reaches the distance
				// if any weapon does and the equipped one does not; for example at distance 2 with
				// a range-1 weapon equipped and one weapon that reaches 2, num is 1 and
				// nextWeapon(2) is called.
				int distance = MapUtil.getMapChipDistance(actionUnit,attackTargetUnit);
				int num = actionUnit.getAttackPossibleWeaponNumber(distance);
				// If no weapon reaches the distance, num is 0 and the equipped weapon is kept.
				if( 0 < num && !actionUnit.checkEquipWeaponRange(distance) ){	//武器の変更チェック
					actionUnit.nextWeapon(distance);
				}
				num = attackTargetUnit.getAttackPossibleWeaponNumber(distance);
				if( 0 < num && !attackTargetUnit.checkEquipWeaponRange(distance) ){	//武器の変更チェック
					attackTargetUnit.nextWeapon(distance);
				}
				
				// Both attack flags set and battleHealFlag cleared mark this as an attack, so
				// STATE_BATTLE_END later checks battle triggers and sudden death.
				actionUnit.attackFlag = true;
				attackTargetUnit.attackFlag = true;
				battleHealFlag = false;
				setState(STATE_NPC_BATTLE_WAIT);
			}
		}
		else if( state == STATE_ENEMY_AI_HEAL ){					//27	ＡＩ回復対象の演出確認
			// The heal target is placed in attackTargetUnit because the battle states read the
			// target from that field, and both attack flags are cleared for a heal.
			attackTargetUnit = targetHealEnemy;
			actionUnit.attackFlag = false;
			attackTargetUnit.attackFlag = false;
			
			// As with attacks, a heal weapon that reaches the distance is equipped only if one
			// exists and the current one does not reach.
			int distance = MapUtil.getMapChipDistance(actionUnit,attackTargetUnit);
			int num = actionUnit.getHealPossibleWeaponNumber(distance);
			if( 0 < num && !actionUnit.checkEquipHealRange(distance) ){	//武器の変更チェック
				actionUnit.nextHealWeapon(distance);
			}
			// battleHealFlag makes STATE_BATTLE_END skip battle triggers and death checks and go
			// straight to the result window.
			battleHealFlag = true;
			setState(STATE_NPC_BATTLE_WAIT);
		}
		else if( state == STATE_ENEMY_AI_CHEST_OPEN ){				//28	敵宝箱行動
			//宝箱開始
			if(targetChest != null){
				// The chest contents are taken only after the opening animation ends; treasureId
				// is set to -1 so the same chest cannot give an item twice.
				if( !targetChest.checkAnimation() ){
					TreasureData data = treasureManager.getTreasureData(targetChest.treasureId);
					targetChest.treasureId = -1;
					// The free slot index is taken before addHandItem, while the slot is still
					// empty; STATE_UNIT_DEAD later reads chestGetItemIndex to roll a drop of that
					// item if this unit is defeated.
					actionUnit.chestGetItemIndex = actionUnit.getUnitData().getBlankHandItemIndex();
					actionUnit.addHandItem(data.itemType,data.itemId);
					string itemName = string.Empty;
					// Only weapon and result item types get a name; any other type shows an empty
					// name in the message.
					if( data.itemType == DefineData.ITEM_TYPE_WEAPON ){
						itemName = WeaponMasterData.Get(data.itemId).name;
					}
					else if( data.itemType == DefineData.ITEM_TYPE_RESULT ){
						itemName = ItemMasterData.Get(data.itemId).name;
					}
					messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,actionUnit.getParamName() + "は" +itemName+ "を手に入れた",180,true);
					// Clearing targetChest sends the following frames to the message branch below,
					// which waits for the message to close.
					targetChest = null;
					actionUnit.targetChestMapChip = null;			//宝箱を開けるログを消すため入れてある
				}
			}
			else if( messageWindow.checkFinish() ){
				// Entries for this unit's map id are removed from openChestTriggerEventList as
				// they are found, and triggerId holds the event id of the last one matched.
				int triggerId = -1;
				if( openChestTriggerEventList != null ){
					for(int i=0;i<openChestTriggerEventList.Count;i++){
						if(openChestTriggerEventList[i].unitId == actionUnit.getMapUnitId()){
							triggerId = openChestTriggerEventList[i].eventId;
							openChestTriggerEventList.RemoveAt(i);
						}
					}
				}
				if( 0 <= triggerId ){
					triggerEventId = triggerId;
					while( 0 <= triggerEventId ){
						if( exeTriggerEvent(triggerEventId) ){
							setBackState(STATE_UNIT_END);
							if( 0 <= triggerEventId ){
								setBackState(STATE_TRIGGER_EVENT);
							}
							// Returning keeps the state set by exeTriggerEvent; STATE_UNIT_END is
							// recorded as the place to come back to.
							return;
						}
					}
				}
				setState(STATE_UNIT_END);
			}
		}
		else if( state == STATE_UNIT_INFO ){						//29	ユニット情報確認
			// The touch protect timer is also cleared at the end of every Update.
			if( unitTouchProtectTime != null && unitTouchProtectTime.checkWaitTime() ){
				unitTouchProtectTime = null;
			}
		}
		else if( state == STATE_UNIT_INFO_BACK ){					//30	ユニット情報→ユニットの移動戻り
			if(waitTime.checkWaitTime()){
				setState(getBackState());
			}
		}
		else if( state == STATE_UNIT_EQUIP_WEAPON_INFO ){			//31	ユニット武器情報確認
				
		}
		else if( state == STATE_UNIT_WEAPON_SELECT ){				//32	武器選択
				
		}
		else if( state == STATE_UNIT_COUNTER_SELECT ){				//33	相手を反撃する
				
		}
		else if( state == STATE_UNIT_CANE_SELECT ){					//34	杖選択
				
		}
		else if( state == STATE_UNIT_ATTACK_SELECT ){				//35	攻撃対象選択
				
		}
		else if( state == STATE_UNIT_HEAL_SELECT ){					//36	回復対象選択
				
		}
		else if( state == STATE_NPC_BATTLE_WAIT ){					//37	ＮＰＣバトル
			//間をあける
			if( waitTime != null && waitTime.checkWaitTime() ){
				// The short pause before an NPC battle ends only when a wait was set; with a null
				// waitTime this state does not advance.
				setState(STATE_BATTLE_LOADING);
			}
		}
		else if( state == STATE_BATTLE_LOADING ){					//38	バトル読み込み
			//表示中の漫画演出を挟む場合
			if( UserSystemData.Get().battleAnimeSkipFlag == 0 || eventBattleFlag ){
				// The full battle animation is used when skip is off or the battle is an event
				// battle; otherwise the skip effect is played and the battle is resolved without
				// the window.
				if(battleManager.checkLoadingEnd()){
					setState(STATE_BATTLE_START_WINDOW);
				}
			}
			else {
				setState( STATE_DRAW_BATTLE_SKIP );
			}
		}
		else if( state == STATE_BATTLE_START_WINDOW ){				//38	バトルウインドウ展開中
			// Both battle cameras clip to the window's current height every frame, so the battle
			// view grows with the opening window.
			battleWindowOpenHeight = battleWindow.windowHeight();
			cameraBattle.setClipHeight_2(battleWindowOpenHeight);
			cameraBattleEffect3D.setClipHeight_2(battleWindowOpenHeight);
			
			// STATE_BATTLE_START follows as soon as the window has finished opening.
			if( battleWindow.endOpen() ){
				setState(STATE_BATTLE_START);
			}
			//BGMが有る場合はならす
			if( 0 <= battleBgmId && waitTime != null && waitTime.checkWaitTime() ){
				// Battle music starts once, after the wait ends; battleBgmId and waitTime are
				// cleared so it is not restarted, and the battle window text is created at the
				// same moment.
				soundManager.pauseBgmField(0.5f);
				soundManager.playBgm(battleBgmId,true);
				battleBgmId = -1;
				waitTime = null;
				createBattleWindowText();
			}
		}
		else if( state == STATE_BATTLE_START ){						//39	バトルスタート
			setState(STATE_BATTLE);
		}
		else if( state == STATE_BATTLE ){							//40	バトル中
			//バトルが終わるまで、待つ。
			if( battleManager.checkBattleEnd() ){
				// Skipping is requested from the battle manager on every frame in which the window
				// reports skip, until the battle ends.
				setState(STATE_BATTLE_END);
			}
			else if( battleWindow.checkSkip() ){
				battleManager.setSkip();
			}
		}
		else if( state == STATE_BATTLE_RESULT ){					//39	バトルリザルト
			// If a unit has learned something from experience, its window is shown first;
			// otherwise the screen fades out and the post-battle checks start.
			if( uiBattleResultWindow.chechFinish() ){
				if( expLearningUnit != null ){
					setState(STATE_BATTLE_RESULT_EXP_LEARNING);
				}
				else {
					uiActWindow.setActiveText(true);
					fade.fadeOut();
					setState(STATE_BATTLE_RESULT_2);
				}
			}
		}
		else if( state == STATE_BATTLE_RESULT_EXP_LEARNING ){		//39	バトルリザルト-経験値
			if( uiBattleResultWindow.chechFinish() ){
				uiActWindow.setActiveText(true);
				fade.fadeOut();
				setState(STATE_BATTLE_RESULT_2);
			}
		}
		else if( state == STATE_BATTLE_DEAD ){						//41	バトルブラス敗北
			// After the sudden-death window the screen fades out, and control returns to
			// STATE_BATTLE_RESULT_2 as recorded by STATE_BATTLE_END.
			if( uiBattleDeadWindow.checkFinish() ){
				fade.fadeOut();
				setState(getBackState());
			}
		}
		else if( state == STATE_BATTLE_RESULT_2 ){					//42	バトルリザルト２
			// Post-battle handling waits until both units are idle and no message is open, so the
			// messages below each get their own pass.
			if( actionUnit.checkWait() && attackTargetUnit.checkWait() ){
				if( messageWindow == null || messageWindow.checkFinish() ){
					//ユニットの死亡をおこなっていた場合に死亡トリガーイベントが、起動するのは不具合があるの
					//ユニットの死亡が起こった場合は独自で処理することとする。
					unitDeadTriggerEventId = -1;
					// unitDeadTriggerEventId is reset to -1 here and set again only by the death
					// handling below, so no stale death trigger runs at STATE_UNIT_END.
					actionUnit.clearShortEffectList();
					attackTargetUnit.clearShortEffectList();
					//バトルカットインなし終了する
					if( eventBattleFlag ){
						// An event battle leaves without any of the post-battle checks below.
						setState(getBackState());
					}
					//武器の耐久度ゼロ
					else if( weaponZeroFlag == 1 ){			//攻撃力がダウンする
						// A weapon that broke shows a one-time warning and resets weaponZeroFlag;
						// the state does not change, so the death checks run on a later pass after
						// the message closes.
						messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
							"武器の耐久度が0になりました。\n武器の耐久度が0になると\n攻撃力が通常の1/3になります。",
							MessageWindow.getHeight(2),false);
						weaponZeroFlag = 0;
					}
					else if( weaponZeroFlag == 2 ){			//回復力がダウンする
						messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
							"武器の耐久度が0になりました。\n武器の耐久度が0になると\n回復力が通常の1/3になります。",
							MessageWindow.getHeight(2),false);
						weaponZeroFlag = 0;
					}
					else if(attackTargetUnit != null){
						//相手の突然死の確認
						if( attackTargetUnit != null && attackTargetUnit.hpNow == 0 ){
							// The attacker gets a win log only as an allied unit and only when the
							// defeated unit is not an object; a defeated allied unit gets a loss
							// log.
							if( actionUnit.fellowFlag && !attackTargetUnit.checkObject() ){	//味方が敵を倒した場合、敵の武器なのでチェレしない
								actionUnit.getUnitData().addLogWin();
							}
							if( attackTargetUnit.fellowFlag ){
								attackTargetUnit.getUnitData().addLogLose();
							}
							//撃破されたユニットのトリガーイベントが存在する可能性があるためこちらを処理する
							deadUnit = attackTargetUnit;
							// Ranking stages count each enemy defeated here toward
							// rankingEnemyKillCounter.
							if( GlobalData.Get().rankingStageType != RankingStageType.NONE && deadUnit.attribute == UnitObject.ATTRIBUTE_ENEMY ){
								rankingEnemyKillCounter++;
							}
							// The first death trigger matching the defeated unit's map id is taken
							// and removed, and STATE_UNIT_END runs it after the death sequence.
							if(deadTriggerEventList != null){
								for(int i=0;i<deadTriggerEventList.Count;i++){
									if(deadTriggerEventList[i].unitId == deadUnit.getMapUnitId()){
										unitDeadTriggerEventId = deadTriggerEventList[i].eventId;		//撃破されたキャラを登録する場所
										deadTriggerEventList.RemoveAt(i);
										break;
									}
								}
							}
							// The winner is stored as treasureUnit, which STATE_UNIT_DEAD uses to
							// decide whether the defeated enemy drops an item.
							treasureUnit = actionUnit;
							//アドベンチャーイベント判定
							if( 0 <= deadUnit.deadAdvId ){
								// A death adventure scene plays before the death animation;
								// deadAdvId is set to -1 so it plays only once.
								setBackState(STATE_UNIT_DEAD);
								advId = deadUnit.deadAdvId;
								deadUnit.deadAdvId = -1;
								setState(STATE_EVENT_ADV_LOAD);
							}
							else {
								setState(STATE_UNIT_DEAD);
							}
						}
						else if( actionUnit != null && actionUnit.hpNow == 0 ){
							// The attacker's death is handled the same way with the roles swapped,
							// and the unit that survived becomes treasureUnit.
							if( attackTargetUnit.fellowFlag ){
								attackTargetUnit.getUnitData().addLogWin();
							}
							if( actionUnit.fellowFlag ){
								actionUnit.getUnitData().addLogLose();
							}
							deadUnit = actionUnit;
							if( GlobalData.Get().rankingStageType != RankingStageType.NONE && deadUnit.attribute == UnitObject.ATTRIBUTE_ENEMY ){
								rankingEnemyKillCounter++;
							}
							if(deadTriggerEventList != null){
								for(int i=0;i<deadTriggerEventList.Count;i++){
									if(deadTriggerEventList[i].unitId == deadUnit.getMapUnitId()){
										unitDeadTriggerEventId = deadTriggerEventList[i].eventId;
										deadTriggerEventList.RemoveAt(i);
										break;
									}
								}
							}
							// The counter-attacking unit gets treasureUnit here, so an enemy
							// defeated by a counter can also drop an item to an allied unit.
							treasureUnit = attackTargetUnit;
							//アドベンチャーイベント判定
							if( 0 <= deadUnit.deadAdvId ){
								setBackState(STATE_UNIT_DEAD);
								advId = deadUnit.deadAdvId;
								deadUnit.deadAdvId = -1;
								setState(STATE_EVENT_ADV_LOAD);
							}
							else {
								setState(STATE_UNIT_DEAD);
							}
						}
						else {
							setState(STATE_UNIT_END);
						}
					}
					else {
						setState(STATE_UNIT_END);
					}
				}
			}
		}
		else if( state == STATE_BATTLE_END ){						//43	バトル終了処理
			//戦闘ウインドウ閉じる
			//高さが所定の位置以下の場合
			if( 0 < battleWindowOpenHeight ){
				// The window shrinks each frame by a height proportional to Time.deltaTime and
				// gameSpeed, so at speed 2 it closes twice as fast.
				battleWindowOpenHeight -= (BATTLE_WINDOW_OPEN_SPEED * Time.deltaTime/BATTLE_WINDOW_OPEN_TIME) * GlobalData.Get().gameSpeed;
				cameraBattle.setClipHeight_2(battleWindowOpenHeight);
				cameraBattleEffect3D.setClipHeight_2(battleWindowOpenHeight);
				// The 0.2-second wait is restarted on every shrinking frame, so it only starts
				// counting once the height is zero or below.
				waitTime = WaitTimeObject.startTime(0.2f/GlobalData.Get().gameSpeed);
			}
			//閉じ終わった
			else {
				// After the short pause, waitTime is cleared and the next frame runs the
				// post-battle checks.
				if( waitTime != null ){
					if( waitTime.checkWaitTime() ){
						waitTime = null;
					}
				}
				else {
					// Clip heights are set to exactly zero because the last shrink step can leave
					// the height below zero.
					cameraBattle.setClipHeight_2(0);
					cameraBattleEffect3D.setClipHeight_2(0);
					//バトル終了後イベント確認
					if(battleTriggerEventList != null && !battleHealFlag ){
						// Battle triggers are checked only for attack battles; the first matching
						// entry is stored in battleTriggerEventId and removed, so it fires only
						// once.
						for( int i=0;i<battleTriggerEventList.Count;i++ ){
							// An entry with mapId 0 matches by unit id, and a negative unitId
							// matches any attacker; other entries match when either fighter's map
							// unit id equals unitId.
							if(battleTriggerEventList[i].mapId == 0){
								if(battleTriggerEventList[i].unitId < 0 || actionUnit.checkUnitId(battleTriggerEventList[i].unitId)){
									battleTriggerEventId = battleTriggerEventList[i].eventId;
									battleTriggerEventList.RemoveAt(i);
									break;
								}
							}
							else {
								if(battleTriggerEventList[i].unitId == actionUnit.getMapUnitId() ||
									battleTriggerEventList[i].unitId == attackTargetUnit.getMapUnitId()
								){
									battleTriggerEventId = battleTriggerEventList[i].eventId;
									battleTriggerEventList.RemoveAt(i);
									break;
								}
							}
						}
					}
					//回復パターンの場合、
					if( battleHealFlag ){
						// Heal battles always go to the result window, since a heal cannot bring a
						// unit down.
						setState(STATE_BATTLE_RESULT);
					}
					else {
						//攻撃側の突然死チェック
						if( attackTargetUnit.hpNow <= damageDefenseAll && attackTargetUnit.attribute == UnitObject.ATTRIBUTE_ALLY  ){
							// When the defending ally's HP is at or below damageDefenseAll, a
							// growing unit in adventure mode gets the dead window first; otherwise
							// the screen fades and the result window is skipped.
							if(attackTargetUnit.growFlag && gameModeType == GAME_MODE_TYPE_ADV ){
								deadMessageUnit = attackTargetUnit;
								setBackState(STATE_BATTLE_RESULT_2);
								setState(STATE_BATTLE_DEAD);
							}
							else {
								fade.fadeOut();
								setState(STATE_BATTLE_RESULT_2);
							}
						}
						//反撃側の突然死チェック
						else if( actionUnit.hpNow <= damageAttackAll && actionUnit.attribute == UnitObject.ATTRIBUTE_ALLY  ){
							// The same sudden-death check is applied to the attacking ally using
							// damageAttackAll.
							if(actionUnit.growFlag && gameModeType == GAME_MODE_TYPE_ADV ){
								deadMessageUnit = actionUnit;
								setBackState(STATE_BATTLE_RESULT_2);
								setState(STATE_BATTLE_DEAD);
							}
							else {
								fade.fadeOut();
								setState(STATE_BATTLE_RESULT_2);
							}
						}
						else {
							setState(STATE_BATTLE_RESULT);
						}
					}
				}
			}
		}
		else if( state == STATE_BATTLE_KEGA ){						//44	バトル負け条件確認
			//バトルの場合　戦闘不能で負け
			//勝利負けはロード時に消えるので戻る処理が必要だが・・・
			if( messageWindow.checkFinish() ){
				// Losing is judged after the death message closes, by the dead unit's map id being
				// in loseConditionsTarget or its unit id being matched by loseConditionsTarget_2;
				// either list may be null.
				bool loseFlag = false;
				if( loseConditionsTarget != null ){			//キャラレアードを使用します。
					for(int i=0;i<loseConditionsTarget.Count;i++){
						if( loseConditionsTarget[i] == deadUnit.getMapUnitId() ){
							loseFlag = true;
							break;
						}
					}
				}
				if( loseConditionsTarget_2 != null ){		//キャラNOを使用します。
					for(int i=0;i<loseConditionsTarget_2.Count;i++){
						if( deadUnit.checkUnitId(loseConditionsTarget_2[i]) ){
							loseFlag = true;
							break;
						}
					}
				}
				// A watched unit's death always counts as total player elimination for the
				// game-over type.
				if( loseFlag ){
					gameOverType = DefineData.GAME_OVER_PLARER_ELIMINATION;
					// A resurrection the game can load starts the continue connection; if
					// systemResurrectionFlag is set the game-over window opens; otherwise the unit
					// stays dead and play goes on.
					if(loadResurrectionFlag()){
						setState(STATE_CONNECT_CONTINUE);
					}
					else if( systemResurrectionFlag ){
						setState(STATE_GAMEOVER_WINDOW);
					}
					else {
						fade.fadeOut();
						setState(STATE_UNIT_DEAD_CONTINUE);
					}
				}
				else {
					//全員が死んでいるかを確認する
					int finalKillCheck = 0;
					// Live growing units are counted: zero gives the elimination game-over type,
					// and for example two still alive gives only the unit-dead type.
					for( int i=0;i<unitList.Count;i++ ){
						if( unitList[i].growFlag && !unitList[i].checkDead() ){
							finalKillCheck++;
						}
					}
					if( finalKillCheck <= 0 ){
						gameOverType = DefineData.GAME_OVER_PLARER_ELIMINATION;
					}
					else {
						gameOverType = DefineData.GAME_OVER_UNIT_DEAD;
					}
					// The follow-up after a death that is not a watched loss uses the same
					// three-way choice as a watched loss.
					if(loadResurrectionFlag()){
						setState(STATE_CONNECT_CONTINUE);
					}
					else{
						if( systemResurrectionFlag ){
							setState(STATE_GAMEOVER_WINDOW);
						}
						else {
							fade.fadeOut();
							setState(STATE_UNIT_DEAD_CONTINUE);
						}
					}
				}
			}
		}
		else if( state == STATE_BATTLE_KEGA_2 ){					//45	ターン数敗北
			// STATE_GAMEOVER runs after the dead window closes and waits there for the stage
			// window before calling gameOver.
			if( uiBattleDeadWindow.checkFinish() ){
				setState(STATE_GAMEOVER);
			}
		}
		else if( state == STATE_UNIT_END ){							//46	戦闘演出完了
			//行動終了の変更お願いします
			if(actionUnit != null ){
				// Both fighters turn back to their default direction, and each is checked for null
				// because STATE_UNIT_END is also reached without a battle.
				actionUnit.setDirectionDefault();
			}
			if(attackTargetUnit != null ){
				attackTargetUnit.setDirectionDefault();
			}
			//行動ユニットの確認
			if( actionUnit != null ){
				// doFlag marks the unit as having acted, so STATE_NEXT_UNIT skips it for the rest
				// of the phase.
				actionUnit.doFlag = true;
			}
			//説得を終了する
			if( persuasionUnit != null ){
				// A negative persuasionCounterMax means there is no limit; with a maximum of 3 and
				// a counter of 3, the unit leaves and STATE_UNIT_END runs again afterwards.
				if( 0 <= persuasionUnit.persuasionCounterMax && persuasionUnit.persuasionCounterMax <= persuasionUnit.persuasionCounter ){
					setBackState(STATE_UNIT_END);
					setState(STATE_EVENT_PERSUASION_LEAVE);
					return;
				}
				else {
					persuasionUnit = null;
				}
			}
			
			//勝利負け条件確認
			bool winLoseFlag = false;
			// Each path of STATE_UNIT_END that has to wait records STATE_UNIT_END and returns, so
			// the whole sequence runs again from the top afterwards; ids cleared to -1 and flags
			// cleared on the way keep finished steps from repeating.
			if( mapEventWaitState == DefineData.MAP_EVENT_WAIT_STATE_WIN_LOSE ){
				//勝利負け条件に達しているか
				winLoseFlag = true;
				
			}
			else if( mapEventWaitState == DefineData.MAP_EVENT_WAIT_STATE_INIT_WIN_LOSE ){
				// In versus mode, the win/lose checks here are not used; the flow goes to the
				// versus connection wait instead.
				if( gameModeType == GAME_MODE_TYPE_VSPLAYER ){
					setState( STATE_VS_PLAYER_WAIT_2 );
					return;
				}
				//敵部隊殲滅インスタンス
				winLoseFlag = checkEnemyAnnihilation();
			}
			else if( mapEventWaitState == DefineData.MAP_EVENT_WAIT_STATE_WIN ){
				if( gameModeType == GAME_MODE_TYPE_VSPLAYER ){
					setState( STATE_VS_PLAYER_WAIT_2 );
					return;
				}
				//勝利条件の達成
				winLoseFlag = checkWinCondition();
			}
			else if( mapEventWaitState == DefineData.MAP_EVENT_WAIT_STATE_WIN_LOSE_WAIT_TRIGGER ){
				//ユニットが死んだのからの判定で、イベント待ち
				if( mapEventWaitTriggerEventId < 0 ){
					// When the map is waiting on a trigger event, the win/lose check passes only
					// once mapEventWaitTriggerEventId has been cleared below zero.
					winLoseFlag = true;
				}
			}
			//移動した場合、画面外に出た場合など、トラップ・街イベント判定
			if( actionUnit != null && actionUnit.getNowMapChip().checkTrap() ){
				setBackState(STATE_UNIT_END);
				setState(STATE_UNIT_TRAP_ON);
				return;
			}
			if( actionUnit != null && actionUnit.fellowFlag ){
				//アドベンチャーイベント判定
				if( 0 <= actionUnit.getNowMapChip().mapChipAdvEventId ){
					// A negative unit id lets any allied unit start the tile's adventure event;
					// otherwise checkUnitId must match.
					int t_id = actionUnit.getNowMapChip().mapChipAdvUnitId;
					if( t_id < 0 || actionUnit.checkUnitId(t_id) ){
						int check = actionUnit.getNowMapChip().mapChipAdvEventId;
						// Every tile in the movable area that carries the same event id is
						// cleared, so an event spread over several tiles runs only once; the loops
						// run from mapMovePossible_x to mapMovePossible_w - 1, so x 1 and w 5
						// cover columns 1 to 4.
						for( int i=GlobalData.Get().mapMovePossible_x;i<GlobalData.Get().mapMovePossible_w;i++ ){
							for( int j=GlobalData.Get().mapMovePossible_y;j<GlobalData.Get().mapMovePossible_h;j++ ){
								if(check == map[i][j].mapChipAdvEventId){
									map[i][j].mapChipAdvEventId = -1;
								}
							}
						}
						// mapEventFinishState is also set to STATE_UNIT_END, so a map event
						// started inside the scene returns here as well.
						advId = check;
						mapEventFinishState = STATE_UNIT_END;
						setBackState(STATE_UNIT_END);
						setState(STATE_EVENT_ADV_LOAD);
						return;
					}
				}
				// Treasure is taken only by allied units; the tile's id is cleared and any map
				// object on it is deleted and removed from mapObjectList before the drop window
				// opens.
				if( 0 <= actionUnit.getNowMapChip().getTreasureId() ){
					treasureUnit = actionUnit;
					dropItemTreasureId = actionUnit.getNowMapChip().getTreasureId();
					actionUnit.getNowMapChip().setTreasureId(DefineData.TREASURE_ID_NON);
					MapObject mapObject = actionUnit.getNowMapChip().getMapObject();
					if( mapObject != null ){
						mapObject.delete();
						actionUnit.getNowMapChip().setMapObject(null);
						mapObjectList.Remove(mapObject);
					}
					// treasureEnemyDropFlag false marks this drop as tile treasure rather than an
					// enemy drop.
					treasureEnemyDropFlag = false;
					setBackState(STATE_UNIT_END);
					setState(STATE_UNIT_ITEM_DROP);
					return;
				}
			}
			
			//イベント確認
			//イベント撃破の場合、攻撃者の位置、かまわず行われるので先に処理が必要
			int id = -1;
			// Death triggers run before the others because they apply wherever the attacker is;
			// each id is moved into triggerEventId and cleared first, so coming back here does not
			// start it again.
			if( 0 <= unitDeadTriggerEventId ){
				triggerEventId = unitDeadTriggerEventId;
				unitDeadTriggerEventId = -1;
				while( 0 <= triggerEventId ){
					if( exeTriggerEvent(triggerEventId) ){
						setBackState(STATE_UNIT_END);
						if( 0 <= triggerEventId ){
							setBackState(STATE_TRIGGER_EVENT);
						}
						return;
					}
				}
			}
			//戦闘後トリガーイベント
			if( 0 <= battleTriggerEventId ){
				// Battle triggers come next and are consumed in the same way.
				triggerEventId = battleTriggerEventId;
				battleTriggerEventId = -1;
				while( 0 <= triggerEventId ){
					if( exeTriggerEvent(triggerEventId) ){
						setBackState(STATE_UNIT_END);
						if( 0 <= triggerEventId ){
							setBackState(STATE_TRIGGER_EVENT);
						}
						return;
					}
				}
			}
			//マップ内の最後にイベント確認
			if( actionUnit != null && actionUnit.fellowFlag && 0 <= actionUnit.getNowMapChip().mapChipTriggerEventId_1 ){
				// Tile trigger 1 applies only to allied units; a negative unit id lets any of them
				// start it, and every tile with the same id is cleared so it fires once.
				int t_id = actionUnit.getNowMapChip().mapChipTriggerEventUnitId_1;
				if( t_id < 0 || actionUnit.checkUnitId(t_id) ){
					id = actionUnit.getNowMapChip().mapChipTriggerEventId_1;
					for( int i=GlobalData.Get().mapMovePossible_x;i<GlobalData.Get().mapMovePossible_w;i++ ){
						for( int j=GlobalData.Get().mapMovePossible_y;j<GlobalData.Get().mapMovePossible_h;j++ ){
							if(id == map[i][j].mapChipTriggerEventId_1){
								map[i][j].mapChipTriggerEventId_1 = -1;
							}
						}
					}
					if(0 <= id){
						triggerEventId = id;
						while( 0 <= triggerEventId ){
							if( exeTriggerEvent(triggerEventId) ){
								setBackState(STATE_UNIT_END);
								if( 0 <= triggerEventId ){
									setBackState(STATE_TRIGGER_EVENT);
								}
								return;
							}
						}
					}
				}
			}
			
			//二重処理防止
			if( actionUnit != null && 0 <= actionUnit.getNowMapChip().mapChipTriggerEventId_2 ){
				// Tile trigger 2 applies to any unit, but only to the exact map unit id stored on
				// the tile.
				int t_id = actionUnit.getNowMapChip().mapChipTriggerEventUnitId_2;
				if( t_id == actionUnit.getMapUnitId() ){
					id = actionUnit.getNowMapChip().mapChipTriggerEventId_2;
					for( int i=GlobalData.Get().mapMovePossible_x;i<GlobalData.Get().mapMovePossible_w;i++ ){
						for( int j=GlobalData.Get().mapMovePossible_y;j<GlobalData.Get().mapMovePossible_h;j++ ){
							if(id == map[i][j].mapChipTriggerEventId_2){
								map[i][j].mapChipTriggerEventId_2 = -1;
							}
						}
					}
					if(0 <= id){
						triggerEventId = id;
						while( 0 <= triggerEventId ){
							if( exeTriggerEvent(triggerEventId) ){
								setBackState(STATE_UNIT_END);
								if( 0 <= triggerEventId ){
									setBackState(STATE_TRIGGER_EVENT);
								}
								return;
							}
						}
					}
				}
			}
			
			//Hp数一定ターンでイベントを終了する
			if( 0 <= unitHpParcentTriggerEventId ){
				// The HP trigger fires when the watched unit's HP percentage is at or below the
				// threshold, for example 40 against a threshold of 50; the id is cleared before it
				// runs.
				UnitObject unit = getMapUnitIdObject(unitHpParcentTriggerEventUnitId);
				if( unit != null && unit.getParamHpNowPercent() <= unitHpParcentTriggerEventHpParcent ){
					triggerEventId = unitHpParcentTriggerEventId;
					unitHpParcentTriggerEventId = -1;
					while( 0 <= triggerEventId ){
						if( exeTriggerEvent(triggerEventId) ){
							setBackState(STATE_UNIT_END);
							if( 0 <= triggerEventId ){
								setBackState(STATE_TRIGGER_EVENT);
							}
							return;
						}
					}
				}
			}
			//修理
			if(!actionUnit.repairFlag){
				// Standing on a repair tile repairs the unit once, because repairFlag is set;
				// value 100 is passed on to STATE_UNIT_ITEM_EFFECT.
				MapChipObject mapChip = actionUnit.getNowMapChip();
				if( mapChip != null && mapChip.checkRepair() ){
					actionUnit.repairFlag = true;
					itemResultTargetUnit = actionUnit;
					itemResultType = DefineData.ITEM_RESULT_USE_REPAIR;
					itemResultValue = 100;
					setState(STATE_UNIT_ITEM_EFFECT);
					return;
				}
			}
			
			//ワープチェック（移動先がワープエリアだった場合は即ワープする
			if( actionUnit != null && mapWarpIndex < 0 ){
				// Warps are checked only while no warp is in progress, that is while mapWarpIndex
				// is negative.
				MapChipObject mapChip = actionUnit.getNowMapChip();
				if( mapChip != null ){
					//ワープ判定
					for( int i=0;i<mapWarpAreaList.Count;i++ ){
						// Standing on end A warps to B when the type is ALL or AB, and mapWarpType
						// 0 tells STATE_UNIT_MAP_WARP_START to use the B coordinates.
						if( mapChip.posX == mapWarpAreaList[i].a_posX && mapChip.posY == mapWarpAreaList[i].a_posY ){
							if( mapWarpAreaList[i].warpType == DefineData.WARP_TYPE_ALL
								|| mapWarpAreaList[i].warpType == DefineData.WARP_TYPE_AB
							){
								mapWarpIndex = i;
								mapWarpType = 0;
								setBackState(STATE_UNIT_END);
								setState(STATE_UNIT_MAP_WARP_START);
								return;
							}
						}
						else if( mapChip.posX == mapWarpAreaList[i].b_posX && mapChip.posY == mapWarpAreaList[i].b_posY ){
							// Standing on end B warps to A when the type is ALL or BA, and
							// mapWarpType 1 selects the A coordinates.
							if( mapWarpAreaList[i].warpType == DefineData.WARP_TYPE_ALL
								|| mapWarpAreaList[i].warpType == DefineData.WARP_TYPE_BA
							){
								mapWarpIndex = i;
								mapWarpType = 1;
								setBackState(STATE_UNIT_END);
								setState(STATE_UNIT_MAP_WARP_START);
								return;
							}
						}
					}
				}
			}
			
			//ステップ勝利条件判定（対象の敵が特定のマップオブジェクトに到達した場合）
			if( winConditionStep && !actionUnit.fellowFlag && actionUnit.getMapUnitId() == winStepTargetUnitMapId && !actionUnit.winConditionStepFlag ){
				// The step win applies once to the watched enemy unit standing on a map object
				// with one of the listed type ids; the flag keeps the dialog from opening again,
				// and the current state is recorded to come back to.
				MapObject stepMapObject = actionUnit.getNowMapChip().getMapObject();
				if( stepMapObject != null ){
					if( stepMapObject.getTypeId() == 7 || stepMapObject.getTypeId() == 8 || stepMapObject.getTypeId() == 27 ){
						actionUnit.winConditionStepFlag = true;
						setBackState(state);
						setState(STATE_EVENT_DIALOG_STAGE_CONTINUE_1);
						return;
					}
				}
			}
			
			//敗北判定
			bool loseFlag = checkLoseCondition();
			
			//ゲームオーバアニメーション
			if( loseFlag ){
				// Losing is checked before winning, so when both are true in the same pass the
				// lose path is taken; STATE_BATTLE_KEGA_2 follows after 0.5 scaled seconds.
				setWaitTimeState(STATE_BATTLE_KEGA_2,0.5f/GlobalData.Get().gameSpeed);
			}
			//勝利演出 + イベント待ち判定
			else if( winLoseFlag ){
				// A win runs the map-event analysis with the wait state cleared, then goes to the
				// end-of-unit check.
				mapEventWaitState = DefineData.MAP_EVENT_WAIT_STATE_NON;
				mapEventFinishState = STATE_UNIT_END_CHECK;
				setState(STATE_EVENT_MAP);
			}
			else {
				//復活判定
				setState(STATE_UNIT_END_CHECK);
			}
		}
		else if( state == STATE_UNIT_END_CHECK ){					//46.5	ユニットが終了しました
			//リビルドがある場合はユニット再生成の確認を少し待つ
			if( mapEventNewUnit ){
				// A one-second scaled wait gives newly placed units time for their appear effect
				// before the next unit is chosen.
				setWaitTimeState( STATE_NEXT_UNIT, 1.0f/GlobalData.Get().gameSpeed );
			}
			else {
				setState(STATE_NEXT_UNIT);
			}
		}
		else if( state == STATE_UNIT_DEAD ){						//47	ユニット死亡
			// The drop and follow-up logic waits until the unit's death animation reaches
			// STATE_DEAD_END.
			if( deadUnit.state == UnitObject.STATE_DEAD_END ){
				bool dropFlag = false;
				
				//宝のダンボールが有る場合は設定する
				//バトル後に攻撃した方が受けた方のアイテムを持っているかを確認する
				if(deadUnit.attribute == UnitObject.ATTRIBUTE_ENEMY && treasureUnit != null && treasureUnit.fellowFlag ){
					// Only an enemy defeated by an allied treasureUnit can drop; an item the enemy
					// took from a chest is rolled first using chestGetItemDropPercent, and the
					// shared hit-point and amount fields are passed by reference to each roll.
					if( 0 <= deadUnit.chestGetItemIndex &&
						Util.RandamManagementLots(
							deadUnit.chestGetItemDropPercent,
							100,ref itemDropAmountHitPoint,ref itemDropAmount
						)
					){
						dropFlag = true;
						// A chest item drop is given by item type and id; the treasure id is left
						// unchanged.
						ItemData itemData = deadUnit.getHandItem(deadUnit.chestGetItemIndex);
						dropItemItemType = itemData.type;
						dropItemItemId = itemData.id;
					}
					else {
						// Without a chest item, the unit's own drop percentage is used, and a zero
						// percentage means no roll.
						int dropItemRand = deadUnit.getUnitData().dropItemParcent;
						if( 0 < dropItemRand ){
							//撃破後の行動判定（エフェクトを削除する必要がある）
							if( treasureUnit == actionUnit ){
								SkillMasterData.Data skillData = treasureUnit.checkSkillItemDropTrigger(SkillTypeDefine.SKILL_TYPE_ATTACK_UP_ITEM_DROP);
								if( skillData.type == SkillTypeDefine.SKILL_TYPE_ATTACK_UP_ITEM_DROP ){
									// The drop skill raises the chance only when the killer is the
									// acting unit; integer math turns 20 percent with param 50
									// into 20 + 20*50/100 = 30.
									dropItemRand += dropItemRand*skillData.param[0]/100;
								}
							}
							// A successful normal drop gives the unit data's treasure id rather
							// than an item type and id.
							if( Util.RandamManagementLots(dropItemRand,100,ref itemDropAmountHitPoint,ref itemDropAmount) ){
								dropFlag = true;
								dropItemTreasureId = deadUnit.getUnitData().dropItemTreasureId;
							}
						}
					}
				}
				
				//撃破後の行動判定（エフェクトを削除する必要がある）
				if( treasureUnit == actionUnit && actionUnit.fellowFlag ){
					// An allied attacker with the item-get skill always gets the item in its first
					// two params, as type and id.
					SkillMasterData.Data skillData = treasureUnit.checkSkillItemDropTrigger(SkillTypeDefine.SKILL_TYPE_ATTACK_GET_ITME);
					if( skillData.type == SkillTypeDefine.SKILL_TYPE_ATTACK_GET_ITME ){
						dropFlag = true;
						dropItemItemType = skillData.param[0];
						dropItemItemId = skillData.param[1];
					}
				}
				
				// Any drop routes through STATE_UNIT_ITEM_DROP_CHECK and comes back to
				// STATE_UI_ACTIVE_ICON_WAIT, and from there to STATE_UNIT_END.
				if(dropFlag){
					treasureEnemyDropFlag = true;
					setBackState(STATE_UI_ACTIVE_ICON_WAIT);
					setState(STATE_UNIT_ITEM_DROP_CHECK);
				}
				else {
					//沈まなかった場合は実質０％ の場合で、死んでいた場合というルートを作る
					if( deadMessageUnit != null ){
						// Without a drop, a unit marked for a death message goes to
						// STATE_BATTLE_KEGA for the loss check before the turn continues.
						setBackState(STATE_UNIT_END);
						setState(STATE_BATTLE_KEGA);
					}
					else {
						setState(STATE_UI_ACTIVE_ICON_WAIT);
					}
				}
			}
		}
		else if( state == STATE_UNIT_DEAD_EVENT ){					//48	ユニット死亡(イベント戦闘の敵)
			// An event-battle enemy's death returns straight to map-event analysis once its
			// animation ends.
			if( deadUnit.state == UnitObject.STATE_DEAD_END ){
				setState(STATE_EVENT_MAP);
			}
		}
		else if( state == STATE_UNIT_GET_UP ){						//49	起き上がる
			//起き上がる演出終了時にランスの処理が切り替わる為ここでは処理が必要ない
			//すぐに起き上がらなかった場合にエラーが起こるので、安全のため、起き上がりチェックを行う
			if( actionUnit.state != UnitObject.STATE_GET_UP_EFFECT ){
				// The AI continues as soon as the unit is no longer in the get-up effect, which
				// also covers a unit that never started it.
				setState(STATE_ENEMY_AI_MOVE_2);
			}
		}
		else if( state == STATE_UNIT_ITEM_EFFECT ){					//50	ユニットアイテム効果
			// Each pass waits on the first of these that is still pending: the timer, then the
			// message, then the end of the target's heal effect.
			if(waitTime != null){
				if(waitTime.checkWaitTime()){
					waitTime = null;
				}
			}
			else if(messageWindow != null){
				if(messageWindow.checkFinish()){
					messageWindow = null;
				}
			}
			else {
				if(itemResultTargetUnit.state != UnitObject.STATE_HEAL_EFFECT ){
					//修理の場合完了メッセージを出す
					if(itemResultType == DefineData.ITEM_RESULT_USE_REPAIR){
						// After a repair, the result type is reset, so the pass after the repair
						// message finishes the action instead of showing the message again.
						itemResultType = DefineData.ITEM_RESULT_NON;
						messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
							"不思議な力により装備している\nアイテムの耐久度が回復しました。",MessageWindow.getHeight(2),true);
					}
					else {
						// The back state is cleared before ending the action, so no return point
						// from the item flow is left over.
						clearBackState();
						setState(STATE_UNIT_END);
					}
				}
			}
		}
		else if( state == STATE_UNIT_OPEN_CHEST ){					//51	ユニット宝箱オープン
			// After the chest animation, a negative treasure id shows an empty-chest message;
			// otherwise the treasure goes to the drop window.
			if( !waitAnimationObject.checkAnimation() ){
				if(dropItemTreasureId < 0 ){
					messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"何も入っていなかった",MessageWindow.getHeight(1),false);
					setState(STATE_WAIT_MESSAGE);
				}
				else {
					treasureEnemyDropFlag = false;
					setState(STATE_UNIT_ITEM_DROP);
				}
			}
		}
		else if( state == STATE_UNIT_ITEM_DROP_CHECK ){					//52.5 	ユニット復活アイテムドロップ後、手渡し要望状態に移行する
			//トレジャーのみ
			if(0 <= dropItemTreasureId){
				// DROP and DROP_CHECK alternate: STATE_UNIT_ITEM_DROP returns here once its window
				// closes, and this check moves on only when no treasure id, item type or item to
				// send is pending.
				setState(STATE_UNIT_ITEM_DROP);
			}
			else if(dropItemItemType != 0){
				// An item type of 0 counts as no pending item.
				setState(STATE_UNIT_ITEM_DROP);
			}
			else if( sendItemList != null && 0 < sendItemList.Count ){
				//同梱アイテムがある場合は、同梱アイテム手渡し機能を行う
				uiUnitHandItemWindow.sendItemWindow.initItemList();
				// Each item to send is copied into the hand-over window, and the list is cleared
				// afterwards so the same items are not handed over twice.
				for( int i=0;i<sendItemList.Count;i++ ){
					uiUnitHandItemWindow.sendItemWindow.addItem(sendItemList[i].type,sendItemList[i].id,sendItemList[i].number);
				}
				sendItemList.Clear();
				setState(STATE_UNIT_ITEM_HAND_OVER_MESSAGE);
			}
			else {
				// With nothing pending, control returns to the state recorded before the drop
				// flow.
				setState(getBackState());
			}
		}
		else if( state == STATE_UNIT_ITEM_DROP ){					//52	ユニット復活アイテム・トレジャー
			// Whichever window the drop opened is checked in order; each one is cleared when it
			// finishes so the next check starts fresh, and with no window open the state waits for
			// the message instead.
			if(itemGetWindow != null ){
				if(itemGetWindow.checkFinish()){
					itemGetWindow.DestroyObj();
					itemGetWindow = null;
					setState(STATE_UNIT_ITEM_DROP_CHECK);
				}
			}
			else if( weaponDetailWindow != null ){
				if(weaponDetailWindow.CheckFinished()){
					weaponDetailWindow = null;
					setState(STATE_UNIT_ITEM_DROP_CHECK);
				}
			}
			else if( itemDetailWindow != null ){
				if(itemDetailWindow.CheckFinished()){
					itemDetailWindow = null;
					setState(STATE_UNIT_ITEM_DROP_CHECK);
				}
			}
			else if( rankingItemGetWindow != null ){
				if(rankingItemGetWindow.checkFinish()){
					rankingItemGetWindow.DestroyObj();
					rankingItemGetWindow = null;
					setState(STATE_UNIT_ITEM_DROP_CHECK);
				}
			}
			else if(messageWindow == null || messageWindow.checkFinish() ){
				messageWindow = null;
				setState(STATE_UNIT_ITEM_DROP_CHECK);
			}
		}
		else if( state == STATE_UNIT_ITEM_HAND_OVER_MESSAGE ){		//53	ユニット　手渡し要望
			// The hand-over request spans two messages, and each state waits for the current
			// message before moving on.
			if( messageWindow == null || messageWindow.checkFinish() ){
				setState(STATE_UNIT_ITEM_HAND_OVER_MESSAGE_2);
			}
		}
		else if( state == STATE_UNIT_ITEM_HAND_OVER_MESSAGE_2 ){	//54	ユニット　手渡し要望２
			if( messageWindow == null || messageWindow.checkFinish() ){
				setState(STATE_UNIT_ITEM_HAND_OVER_WINDOW);
			}
		}
		else if( state == STATE_UNIT_ITEM_HAND_OVER_WINDOW ){		//55	ユニット　手渡し窓
			// Closing the hand-over window sends the items that were not taken to storage.
			if(uiUnitHandItemWindow.checkFinish()){
				setState(STATE_UNIT_ITEM_SEND_STORAGE);
			}
		}
		else if( state == STATE_UNIT_ITEM_SEND_STORAGE ){			//56	ユニット　倉庫送り
			// The storage message ends the hand-over and returns to the recorded back state.
			if( messageWindow == null || messageWindow.checkFinish() ){
				setState(getBackState());
			}
		}
		else if( state == STATE_DOOR_OPEN ){						//57	ドアを開く演出
			// Once the door animation ends, control returns to the state recorded before the door
			// flow.
			if( !waitAnimationObject.checkAnimation() ){
				setState(getBackState());
			}
		}
		else if( state == STATE_DOOR_GO_MOVE ){						//58	ドアを開いて移動
			if(!mapMoveFlag){
				// The door is toggled: an open door closes and a closed one opens, and
				// STATE_DOOR_OPEN then waits for that animation.
				if(waitAnimationObject.openDoorFlag){
					waitAnimationObject.closeDoor();
				}
				else {
					waitAnimationObject.openDoor();
				}
				setState(STATE_DOOR_OPEN);
			}
		}
		else if( state == STATE_DOOR_BACK_MOVE ){					//59	ドアを閉めて移動（戻る演出）
			if(!mapMoveFlag){
				setState(getBackState());
			}
		}
		else if( state == STATE_UI_ACTIVE_ICON_WAIT ){				//59.5	UIのアイコンを待つ
			// The icon wait always ends in STATE_UNIT_END once its timer runs out.
			if( waitTime.checkWaitTime() ){
				setState(STATE_UNIT_END);
			}
		}
		else if( state == STATE_STAGE_START ){						//60	ステージ開始
			// Unused assets are freed after the stage-start window disappears and before the first
			// map events run.
			if(!stageClearWindow.gameObject.activeSelf){			//消えるまで待つ
				setState(STATE_EVENT_MAP);
				Resources.UnloadUnusedAssets();
			}
		}
		else if( state == STATE_STAGE_CLEAR ){						//61	ステージをクリアした
			// After the clear wait, both battle UI windows close before the clear events are
			// analysed.
			if(waitTime.checkWaitTime()){
				uiActiveBattleWindow.close();
				uiActWindow.close();
				setState(STATE_EVENT_MAP);
			}
		}
		else if( state == STATE_STAGE_CLEAR_REWARD_GET ){			//62	ステージをクリアした後の処理（報酬取得）
			//ステージクリア報酬の受け取りに入る
			setState(STATE_STAGE_CLEAR_REWARD_CONNECT);
		}
		else if( state == STATE_STAGE_CLEAR_CHECK ){				//63	とりあえず一段落したら、次へ進むためのチェック。
			//APが回復アイテムつかったら表示する
			if(0 < apRecoveryItemCounter.Value){
				//初回の場合サウンド再生。
				if(GlobalData.Get().selectStageClearFlag == 1){
					// The AP recovery message is shown only when selectStageClearFlag is 1, but
					// the counter is reset in both cases so this check does not repeat.
					if(GlobalData.Get().soundManager != null ){
						GlobalData.Get().soundManager.playSe(SoundManager.SE_HEAL02_03);
					}
					setBackState(STATE_STAGE_CLEAR_CHECK);
					messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
						"APが　"+apRecoveryItemCounter.Value+"回復しました",MessageWindow.getHeight(1),false);
					setState(STATE_WAIT_MESSAGE);
				}
				// After this reset, the next pass of STATE_STAGE_CLEAR_CHECK moves on to the
				// reward and level-up checks.
				apRecoveryItemCounter.Value = 0;
			}
			//新しい画像を獲得した場合は表示する
			else if(section_reward_flag){
				// Section and chapter rewards both use the reward load state; that window returns
				// here, so each pending reward gets its own pass through these checks.
				setState(STATE_STAGE_CLEAR_REWARD_LOAD);
			}
			//チャプター報酬がある場合
			else if(chapter_reward_flag){
				setState(STATE_STAGE_CLEAR_REWARD_LOAD);
			}
			//レベルアップ処理
			else if(GlobalData.Get().levelUpFlag == 1){
				// The level-up flag is cleared before its messages are shown, and the two rank-up
				// states come back here when done.
				GlobalData.Get().levelUpFlag = 0;
				setState(STATE_USER_RANK_UP);
			}
			//なんもなかったらシーンを切り替え-酒場へ戻る。
			else {
				// The scene ends only when no message, reward or level-up is left to show.
				endScene();
			}
		}
		else if( state == STATE_STAGE_CLEAR_REWARD_CONNECT ){		//64	クエスト報酬接続
			//ステージクリア報酬を取得する
			if( connectObject.checkFinish() ){
				// A connection counts as successful only with result 0 and result state 1, and
				// then the quest status must be 0; a failed connection records this state so a
				// retry from STATE_CONNECT_ERROR reconnects.
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ){
					leavingQuestStatus = UserLegionData.Get().checkQuestStatus();
					if( leavingQuestStatus == 0 ){
						loadingObject.gameObject.SetActive(false);
						setState(STATE_STAGE_CLEAR_CHECK);
					}
					else {
						setState(STATE_QUEST_STATUS_NG);
					}
				}
				else {
					setBackState(STATE_STAGE_CLEAR_REWARD_CONNECT);
					setState(STATE_CONNECT_ERROR);
				}
			}
		}
		else if( state == STATE_STAGE_CLEAR_REWARD_LOAD ){			//65	クエスト報酬WindowLoad
			//ロード待ち
			if(searchUnitRouteFlg){
				// The reward window opens once searchUnitRouteFlg is set.
				setState(STATE_STAGE_CLEAR_REWARD_WINDOW);
			}
		}
		else if( state == STATE_STAGE_CLEAR_REWARD_WINDOW ){		//66	クエスト報酬Window
			//ロード終了
			if(uiStageClearRewardWindow.checkFinish()){
				// Closing the reward window returns to the clear check for the next pending item.
				setState(STATE_STAGE_CLEAR_CHECK);
			}
		}
		else if( state == STATE_USER_RANK_UP ){						//67	ユーザーランクアップ
			// Each rank-up message gets its own state, and the second one returns to the clear
			// check.
			if(messageWindow.checkFinish()){
				setState(STATE_USER_RANK_UP_2);
			}
		}
		else if( state == STATE_USER_RANK_UP_2 ){					//68	ユーザーランクアップ-２
			if(messageWindow.checkFinish()){
				setState(STATE_STAGE_CLEAR_CHECK);
			}
		}
		else if( state == STATE_GAMEOVER ){							//69	ゲームオーバー
			//ゲームオーバー演出は入れてないため例外処理で進める
			if(!stageClearWindow.gameObject.activeSelf){			//消えるまで待つ
				// gameOver is called only after the stage window has become inactive.
				gameOver();
			}
		}
		else if( state == STATE_GAMEOVER_2 ){						//70	ゲームオーバー -２
			if(!stageClearWindow.gameObject.activeSelf){			//消えるまで待つ
				gameOver();
			}
		}
		else if( state == STATE_GAMEOVER_WINDOW ){					//71	ゲームオーバーウィンドウ出力
		}
		else if( state == STATE_EVENT_ADV_LOAD ){					//80	アドベンチャーをロード
			//ロードが終わったら、ADVパーㇳへ移行する
			if(advManager.checkStart()){
				// The adventure starts once advManager reports it is ready.
				setState(STATE_EVENT_ADV_START);
			}
		}
		else if( state == STATE_EVENT_ADV_START ){					//81	アドベンチャースタート
			// The bar opens by Lerp toward the full height, so each frame covers a fixed share of
			// the remaining gap; with a factor of 0.1 and a start of 0 it reaches 10 percent, then
			// 19 percent of the full height.
			battleWindowOpenHeight = Mathf.Lerp(battleWindowOpenHeight,BATTLE_WINDOW_OPEN_HEIGHT,ADV_WINDOW_OPEN_SPEED * Time.deltaTime * GlobalData.Get().gameSpeed );
			// Because a Lerp never quite arrives, the height is set to the full value once it is
			// within 1.0 of it.
			if(battleWindowOpenHeight < BATTLE_WINDOW_OPEN_HEIGHT - 1.0f ){
				cameraBattle.setClipHeight_2(battleWindowOpenHeight);
				advManager.setBarHeight(battleWindowOpenHeight + 4);
			}
			else {
				// The bar height is kept 4 above the camera clip height while the bar is open.
				battleWindowOpenHeight = BATTLE_WINDOW_OPEN_HEIGHT;
				
				cameraBattle.setClipHeight_2(battleWindowOpenHeight);
				advManager.setBarHeight(battleWindowOpenHeight + 4);
				setState(STATE_EVENT_ADV);
			}
		}
		else if( state == STATE_EVENT_ADV ){						//82	アドベンチャー田
			if(advManager.checkEnd()){
				// A skipped adventure sets mapEventSkipFlag unless sortieOverFlag is set.
				if( advManager.checkSkip() && !sortieOverFlag ){
					mapEventSkipFlag = true;
				}
				setState(STATE_EVENT_ADV_END);
			}
		}
		else if( state == STATE_EVENT_ADV_END ){					//83	アドベンチャー終了
			// The bar closes with the same Lerp toward zero and is set to exactly 0 once it is 1.0
			// or less, after which the bar fades out.
			battleWindowOpenHeight = Mathf.Lerp(battleWindowOpenHeight,0,ADV_WINDOW_OPEN_SPEED * Time.deltaTime * GlobalData.Get().gameSpeed );
			if(1.0f < battleWindowOpenHeight){
				cameraBattle.setClipHeight_2(battleWindowOpenHeight);
				advManager.setBarHeight(battleWindowOpenHeight);
			}
			else {
				battleWindowOpenHeight = 0;
				cameraBattle.setClipHeight_2(battleWindowOpenHeight);
				advManager.setBarHeight(battleWindowOpenHeight);
				advManager.setBarFadeOut();
				setState(STATE_EVENT_ADV_END_2);
			}
		}
		else if( state == STATE_EVENT_ADV_END_2 ){					//84	アドベンチャー終了2
			// After the bar has faded, the post-scene event is applied.
			if(waitTime.checkWaitTime()){
				setState(STATE_EVENT_ADV_AFTER_EVENT);
			}
		}
		else if( state == STATE_EVENT_ADV_AFTER_EVENT ){			//85	アドベンチャー後イベント
			//センテンスの内容（曲登録）
			if(messageWindow == null || messageWindow.checkFinish()){
				// The scene's event data decides what happens after it: a unit joins, a unit
				// leaves, an item is given, or a trigger chain runs.
				AdvEventData data = getAdvEventData(advId);
				if( data != null  ){
					//仲間になる
					if( data.eventType == DefineData.ADV_TYPE_FELLOW ){
						// A joining unit gets a log entry, a jingle and a message, and becomes an
						// added sortie unit.
						UnitObject unit = getUnitObjectTargetMapUnitId(data.eventValue);
						//マップにいる場合
						//ロックオブジェクト通り抜けるため
						if(unit != null && unit.getFellow() ){
							UserLegionData.Get().logAddGetItem( DefineData.LOG_ITEM_INDEX_UNIT, DefineData.JOB_ID_DUMMY_UNIT, unit.getParamUnitId() );
							GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_PARTY);
							messageWindow = MessageWindow.CreateObject(
								GlobalData.Get().uiPanel.gameObject,unit.getParamName()+"が仲間になった",MessageWindow.getHeight(1),true);
							unit.getUnitData().sortieType = DefineData.SORTIE_TYPE_ADD;
						}
					}
					//立ち去る
					else if( data.eventType == DefineData.ADV_TYPE_RETREAT ){
						// A leaving unit is sent into retreat only if it is still alive.
						UnitObject unit = getUnitObjectTargetMapUnitId(data.eventValue);
						if(unit != null && !unit.checkDead() ){
							unit.setState(UnitObject.STATE_RETREAT);
						}
					}
					else if( data.eventType == DefineData.ADV_TYPE_ITEM ){
						//攻撃したユニット宝箱処理(treasureUnitで行うため、ここに入れたら問題あるのでは?)
						if(actionUnit == null || actionUnit.attribute == UnitObject.ATTRIBUTE_ENEMY){
							// An item from the scene goes to the acting unit, unless there is none
							// or it is an enemy, in which case treasureUnit is null.
							treasureUnit = null;
						}
						else {
							treasureUnit = actionUnit;
						}
						dropItemTreasureId = data.eventValue;
						treasureEnemyDropFlag = false;
						
						// The drop flow returns here, so the item window closes before the state
						// moves on.
						setBackState(STATE_EVENT_ADV_AFTER_EVENT);
						setState(STATE_UNIT_ITEM_DROP);
					}
					else {
						// Any other event type treats eventValue as a trigger id and runs its
						// chain, recording STATE_TRIGGER_EVENT when more of the chain is pending.
						triggerEventId = data.eventValue;
						while( 0 <= triggerEventId ){
							if( exeTriggerEvent(triggerEventId) ){
								setBackState(STATE_EVENT_ADV_AFTER_EVENT);
								if( 0 <= triggerEventId ){
									setBackState(STATE_TRIGGER_EVENT);
								}
								break;
							}
						}
					}
				}
				//強制的に勝利敗北条件の場合はさせる
				else if( mapEventWaitState == DefineData.MAP_EVENT_WAIT_STATE_WIN_LOSE_ADV && mapEventWaitAdvId == advId ){
					// When this scene is the one the win/lose check waits for, the map event runs
					// next and continues with the recorded back state.
					mapEventFinishState = getBackState();
					setState(STATE_EVENT_MAP);
				}
				else {
					setState(getBackState());
				}
			}
		}
		else if( state == STATE_EVENT_MAP ){						//86	マップイベント解析
			// Event analysis starts only when no wait is pending; a pending wait is polled, and
			// analysis runs on the frame after the wait ends.
			bool eventMapInitFlag = true;
			//ウエイトが有る場合は、ウエイトを終了させる
			if( waitTime != null ){
				if( waitTime.checkWaitTime() ){
					waitTime = null;
				}
				else {
					eventMapInitFlag = false;		//初期化はなし。
				}
			}
			if( eventMapInitFlag ){
				//イベント解析処理
				mapEventnAnalysis();
				// mapEventOneFlag makes this pass stay in STATE_EVENT_MAP so the analysis runs
				// again next frame; the flag is cleared first.
				if( mapEventOneFlag ){
					mapEventOneFlag = false;
				}
				else {
					// A subroutine's finish state takes precedence over the map-event finish
					// state, and each is reset to -1 when used; with neither set, the analysis
					// runs again on the next frame.
					if( 0 <= subRoutineFinishState ){
						setState(subRoutineFinishState);
						subRoutineFinishState = -1;
					}
					else if( 0 <= mapEventFinishState ){
						setState(mapEventFinishState);
						mapEventFinishState = -1;
					}
				}
			}
		}
		else if( state == STATE_EVENT_MAP_WAIT_UNIT_SET_EFFECT ){	//87	ユニットセットエフェクト待ち
			// The state moves on only when no unit in unitList is still in its set effect.
			bool nextFlag = true;
			for( int i=0;i<unitList.Count;i++ ){
				if( unitList[i].state == UnitObject.STATE_SET_EFFECT ){
					nextFlag = false;
				}
			}
			if(nextFlag){
				setState(getBackState());
			}
		}
		else if( state == STATE_EVENT_UNIT_POP_MOVE ){				//88	ユニットポップ移動
			// The popped unit's move ends before the pop wait, which then waits for the unit
			// itself.
			if(!mapMoveFlag){
				setState(STATE_EVENT_UNIT_POP_WAIT);
			}
		}
		else if( state == STATE_EVENT_UNIT_POP_WAIT ){				//89	ユニットポップウエイト
			//移動処理終了後にユニットの情報が入ってくるため、その移動情報が入ってくるのを待つ
			if(popUnitObject.state == UnitObject.STATE_WAIT ){
				// The pop wait returns once the unit reaches STATE_WAIT; for a respawn the back
				// state is STATE_MAP_REBORN.
				setState(getBackState());
			}
		}
		else if( state == STATE_STAGE_CLEAR_CONDITION ){			//90	勝利条件確認
			// The victory-condition window is cleared before returning, so it is not checked
			// again.
			if(uiVictoryCondition.checkFinish()){
				uiVictoryCondition = null;
				int backState = getBackState();
				setState(backState);
			}
		}
		else if( state == STATE_EVENT_MAP_WAIT_UNIT_MOVE ){			//91	ユニットの移動待ち
			// The move wait ends when the target unit is idle or has finished retreating.
			if( mapEventTargetUnitObject.state == UnitObject.STATE_WAIT || mapEventTargetUnitObject.state == UnitObject.STATE_RETREAT_END ){
				//リトレイ処理が入っていたため、ここで再度イベント処理を入れる
				if( 0 <= mapEventTargetUnitObject.getNowMapChip().mapChipTriggerEventId_2 ){
					// Tile trigger 2 is checked again because a unit moved by an event never
					// passes through STATE_UNIT_END; it fires only for the exact map unit id.
					int t_id = mapEventTargetUnitObject.getNowMapChip().mapChipTriggerEventUnitId_2;
					if( t_id == mapEventTargetUnitObject.getMapUnitId() ){
						int check = mapEventTargetUnitObject.getNowMapChip().mapChipTriggerEventId_2;
						// All tiles in the movable area that carry the same id are cleared, so the
						// trigger runs only once.
						for( int i=GlobalData.Get().mapMovePossible_x;i<GlobalData.Get().mapMovePossible_w;i++ ){
							for( int j=GlobalData.Get().mapMovePossible_y;j<GlobalData.Get().mapMovePossible_h;j++ ){
								if(check == map[i][j].mapChipTriggerEventId_2){
									map[i][j].mapChipTriggerEventId_2 = -1;
								}
							}
						}
						if(0 <= check){
							triggerEventId = check;
							while( 0 <= triggerEventId ){
								if( exeTriggerEvent(triggerEventId) ){
									if( 0 <= triggerEventId ){
										setBackState(STATE_TRIGGER_EVENT);
									}
									// If the trigger needs frames to finish, the state is left as
									// exeTriggerEvent set it, and the back state recorded earlier
									// stays in place.
									return;
								}
							}
						}
					}
				}
				setState(getBackState());
			}
		}
		else if( state == STATE_EVENT_MAP_WAIT_UNIT_EFFECT ){		//92	ユニットのエフェクト待ち
				
		}
		else if( state == STATE_EVENT_MAP_WAIT_UNIT_RETREAT ){		//93	ユニットの立ち去り待ち
			// The status icons are refreshed only while the battle window is open, because a heal
			// may have been inserted into the order.
			if(waitTime.checkWaitTime()){
				//回復の挿入を行ったための処置
				if( uiActiveBattleWindow.checkOpen() ){
					uiActiveBattleWindow.setIconState();
				}
				setState(getBackState());
			}
		}
		else if( state == STATE_EVENT_MAP_WAIT_SCREEN_FADE_IN ){	//94	スクリーンフェードイン待ち
			// After a fade-in the action text is shown again and the fade alpha is reset before
			// event analysis resumes.
			if(fade.checkFinish()){
				uiActWindow.setActiveText(true);
				fade.resetAlhpa();
				setState(STATE_EVENT_MAP);
			}
		}
		else if( state == STATE_EVENT_MAP_WAIT_SCREEN_FADE_OUT ){	//95	スクリーンフェードアウト待ち
			if(fade.checkFinish()){
				fade.resetAlhpa();
				setState(STATE_EVENT_MAP);
			}
		}
		else if( state == STATE_EVENT_MAP_WAIT_TUTORIAL_MESSAGE ){	//96	説明メッセージ待ち
			// Closing the tutorial message returns to the state recorded before it opened.
			if(messageWindow.checkFinish()){
				setState(getBackState());
			}
		}
		else if( state == STATE_EVENT_BATTLE_LOADING ){				//97	イベント戦闘待ち
			// Event battles use the full battle window with no skip option.
			if(battleManager.checkLoadingEnd()){
				setState(STATE_BATTLE_START_WINDOW);
			}
		}
		else if( state == STATE_EVENT_PERSUASION_WINDOW ){			//98	説得確認出力
			
		}
		else if( state == STATE_EVENT_PERSUASION_START ){			//99	説得の保存を行い、成功失敗処理に映る前に保存する
			// If the interrupt flag is in confirm mode it is switched to always and nothing is
			// saved here, and persuasionSuccessFlag keeps its earlier value; otherwise success is
			// read from the window and interrupt data is saved before the result is shown.
			if( interruptFlag == DefineData.INTERRUPT_FLAG_CONIRM ){
				interruptFlag = DefineData.INTERRUPT_FLAG_ALWAYS;	//保存禁止されている戦闘の場合は、交渉成功時で保存する
			}
			else {
				persuasionSuccessFlag = uiPersuasionWindow.checkPersuasionSuccess();
				saveInterruptData(DefineData.INTERRUPT_FLAG_ALWAYS,false);
			}
			
			//交渉データ作成し、アドベンチャーに移行する
			//バトルの保存は禁止にてする
			interruptSaveFlag = true;
			// The dialogue lines and strings for the persuasion scene are built fresh each time,
			// using the persuaded unit's tile background and the result.
			persuasionAdvData = new List<List<int>>();
			persuasionAdvString = new List<string>();			//ダイアログとして識別するため
			uiPersuasionWindow.createPersuasionAdvData(ref persuasionAdvData,ref persuasionAdvString,persuasionUnit.getNowMapChip().getBattleBgId(),persuasionSuccessFlag);
			// advId -1 marks this scene as one that has no event data, so
			// STATE_EVENT_ADV_AFTER_EVENT goes to its back state when the scene ends.
			advId = -1;
			// The counter is raised for every attempt, and STATE_UNIT_END compares it with
			// persuasionCounterMax to decide whether the unit leaves.
			persuasionUnit.persuasionCounter++;
			//データの再作成する
			setBackState(STATE_UNIT_END);
			// The success or failure state is recorded after STATE_UNIT_END, so the scene returns
			// to the result state first and then to the end of the action.
			if( persuasionSuccessFlag ){
				setBackState(STATE_EVENT_PERSUASION_SUCCESS);
			}
			else {
				setBackState(STATE_EVENT_PERSUASION_FAIL_1);
			}
			setState(STATE_EVENT_ADV_LOAD);
		}
		else if( state == STATE_EVENT_PERSUASION_SUCCESS ){			//100	説得成功
			if(messageWindow.checkFinish()){
				setState(getBackState());
			}
		}
		else if( state == STATE_EVENT_PERSUASION_FAIL_1 ){			//101	説得に失敗した
			//攻撃を入れる
			//反撃する行為を行わせるか確認する
			int targetDistance = MapUtil.getMapChipDistance(actionUnit,persuasionUnit);
			if( !persuasionUnit.checkEquipWeaponRange(targetDistance) ){
				persuasionUnit.nextWeapon(targetDistance);
			}
			//反撃するかの確認
			if(persuasionUnit.checkEquipWeaponRange(targetDistance)){
				// It counter-attacks only if its weapon reaches the distance after the switch;
				// otherwise only the failure message is shown.
				setState(STATE_EVENT_PERSUASION_FAIL_2);
			}
			else {
				setState(STATE_EVENT_PERSUASION_FAIL_3);
			}
		}
		else if( state == STATE_EVENT_PERSUASION_FAIL_2 ){			//102	交渉失敗メッセージを挟んで反撃する
			if(messageWindow.checkFinish()){
				//攻撃対象の情報を変更しなければならない
				attackTargetUnit = persuasionUnit;
				// The persuaded unit becomes the attacker for this battle, so attackFlag is false
				// on the persuader and true on the persuaded unit.
				actionUnit.attackFlag = false;		//攻撃者
				attackTargetUnit.attackFlag = true;
				// Clearing battleHealFlag makes the battle-end checks treat this as an attack.
				battleHealFlag = false;
				//攻撃判定実行
				setState(STATE_BATTLE_LOADING);
			}
		}
		else if( state == STATE_EVENT_PERSUASION_FAIL_3 ){			//103	説得に失敗した - ２
			if(messageWindow.checkFinish()){
				setState(getBackState());
			}
		}
		else if( state == STATE_EVENT_PERSUASION_LEAVE ){			//104	説得のため撤退する
			// persuasionUnit is cleared once the leave message is created, so STATE_UNIT_END does
			// not handle it again.
			if(waitTime.checkWaitTime()){
				messageWindow = MessageWindow.CreateObject(
					GlobalData.Get().uiPanel.gameObject,persuasionUnit.getParamName() + "は\n立ち去った",MessageWindow.getHeight(2),true);
				persuasionUnit = null;
				setState(STATE_WAIT_MESSAGE);
			}
		}
		else if( state == STATE_EVENT_PERSUASION_SELECT_TARGET ){	//105	交渉最大回数待ち後に対象があるか
						
		}
		else if( state == STATE_EVENT_DIALOG_STAGE_CONTINUE_1 ){	//106	ステージ終了前確認
				
		}
		else if( state == STATE_CONTIUNE_DIALOG_1 ){				//107	コンティニューダイアログ
			if(selectPayJemWindow.checkFinish()){
				// Button 0 pays to continue, button 1 opens the game-over window, and any other
				// button opens the gem shop, which returns to the loss check.
				if( selectPayJemWindow.getSelectButton() == 0 ){
					setState(STATE_CONNECT_CONTINUE);
				}
				else if( selectPayJemWindow.getSelectButton() == 1 ){
					setState(STATE_GAMEOVER_WINDOW);
				}
				else {
					setBackState(STATE_BATTLE_KEGA);
					setState(STATE_JEM_BUY);
				}
			}
		}
		else if( state == STATE_CONTIUNE_DIALOG_2 ){				//108	宝石購入ダイアログ
			if(selectWindow.checkFinish()){
				// On the gem dialog, yes opens the shop and returns to the loss check; any other
				// answer opens the game-over window.
				if( selectWindow.getSelectButton() == 0 ){
					setBackState(STATE_BATTLE_KEGA);
					setState(STATE_JEM_BUY);
				}
				else {
					setState(STATE_GAMEOVER_WINDOW);
				}
			}
		}
		else if( state == STATE_CONTIUNE_EFFECT ){					//109	コンティニュー演出待ち
			// Once the dead unit's resurrection effect ends, the battle music stops and the field
			// music resumes.
			if(deadUnit.checkResurrection()){
				if(GlobalData.Get().soundManager != null ){
					soundManager.stopBgm();
					soundManager.resumeBgmField(0.5f);
				}
				setState(getBackState());
			}
		}
		else if( state == STATE_GAMEOVER_CONTINUE_DIALOG ){			//110	ゲームオーバー、コンテニューダイアログ
			// Choosing to continue leaves the unit dead and lets play go on.
			if(selectWindow.checkFinish()){
				if( selectWindow.getSelectButton() == 0 ){
					setState(STATE_UNIT_DEAD_CONTINUE);
				}
				else {
					setState(STATE_GAMEOVER_WINDOW);
				}
			}
		}
		else if( state == STATE_GAMEOVER_GIVEUP_DIALOG ){			//111	ゲームオーバー、あきらめますか？ダイアログ
			// Confirming give-up ends the game; otherwise the game-over window opens again.
			if(selectWindow.checkFinish()){
				if( selectWindow.getSelectButton() == 0 ){
					setState(STATE_GAMEOVER);
				}
				else {
					setState(STATE_GAMEOVER_WINDOW);
				}
			}
		}
		else if( state == STATE_CONNECT_STAGE_CLEAR ){				//112	ステージクリア通知処理
			if( connectObject.checkFinish() ){
				// Result 0 and state 1 with quest status 0 moves on to the clear reward; a failed
				// connection records this state so the retry reconnects.
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ){
					leavingQuestStatus = UserLegionData.Get().checkQuestStatus();
					if( leavingQuestStatus == 0 ){
						setState(STATE_STAGE_CLEAR_REWARD_GET);
					}
					else {
						setState(STATE_QUEST_STATUS_NG);
					}
				}
				else {
					setBackState(STATE_CONNECT_STAGE_CLEAR);
					setState(STATE_CONNECT_ERROR);
				}
			}
		}
		else if( state == STATE_CONNECT_STAGE_CLEAR_2 ){			//113	ステージクリア通知処理２
			if( connectObject.checkFinish() ){
				// The loading indicator is hidden as soon as the connection finishes, whatever the
				// result.
				loadingObject.gameObject.SetActive(false);
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ){
					leavingQuestStatus = UserLegionData.Get().checkQuestStatus();
					if( leavingQuestStatus == 0 ){
						setState(STATE_EVENT_MAP);
					}
					else {
						setState(STATE_QUEST_STATUS_NG);
					}
				}
				else {
					setBackState(STATE_CONNECT_STAGE_CLEAR_2);
					setState(STATE_CONNECT_ERROR);
				}
			}
		}
		else if( state == STATE_CONNECT_CONTINUE ){					//114	コンティニュー消化接続待ち
			// The continue connection hides the loading indicator if one exists before checking
			// the result.
			if( connectObject.checkFinish() ){
				if(loadingObject != null){
					loadingObject.gameObject.SetActive(false);
				}
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ){
					leavingQuestStatus = UserLegionData.Get().checkQuestStatus();
					if( leavingQuestStatus == 0 ){
						//サウンド制御
						if(GlobalData.Get().soundManager != null ){
							GlobalData.Get().soundManager.playSe(SoundManager.SE_HEAL02_03);
						}
						// A successful continue counts one coin used and logs the continue against
						// deadUnit before the resurrection effect.
						usedCoinCounter++;
						UserLegionData.Get().logAddDeleteItem(DefineData.LOG_ITEM_INDEX_CONTINUE,4,DefineData.JOB_ID_DUMMY_SYSTEM,true,deadUnit);
						setState(STATE_CONTIUNE_EFFECT);
					}
					else {
						setState(STATE_QUEST_STATUS_NG);
					}
				}
				else {
					setBackState(STATE_CONNECT_CONTINUE);
					setState(STATE_CONNECT_ERROR);
				}
			}
		}
		else if( state == STATE_CONNECT_PERSUATION_GOLD_USE ){		//115	説得金消化
			// A failed gold payment for persuasion records the persuasion window as the back
			// state, so a retry reopens the window instead of repeating the payment.
			if( connectObject.checkFinish() ){
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ){
					leavingQuestStatus = UserLegionData.Get().checkQuestStatus();
					if( leavingQuestStatus == 0 ){
						setState(STATE_EVENT_PERSUASION_START);
					}
					else {
						setState(STATE_QUEST_STATUS_NG);
					}
				}
				else {
					setBackState(STATE_EVENT_PERSUASION_WINDOW);
					setState(STATE_CONNECT_ERROR);
				}
			}
		}
		else if( state == STATE_CONNECT_ACT_PAY ){					//116	ＡＰ消化接続待ち
			//途中保存切り替えに反応しないようにする
			saveInterruptDataForcingFlag = true;
			//バックグラウンドだった場合は、戻す
			if(payActBackgroundFlag){
				// saveInterruptDataForcingFlag is set on every frame of this state; when the
				// payment runs in the background, control goes straight back to the previous
				// state.
				setState(getBackState());
			}
			else if( connectObject.checkFinish() ){
				// With result 0, state 1 plus quest status 0 is success, state 12 means AP is
				// short, and any other state shows the error dialog; a failed connection returns
				// to the back state to try again.
				if( connectObject.getConnectResult() == 0 ){
					if( connectObject.getResultState() == 1 ){
						leavingQuestStatus = UserLegionData.Get().checkQuestStatus();
						if( leavingQuestStatus == 0 ){
							payActConnectCounter = 0;
							setState(getBackState());
						}
						else {
							setState(STATE_QUEST_STATUS_NG);
						}
					}
					else if( connectObject.getResultState() == 12 ){
						setState(STATE_ACT_NOT_ENOUGH);
					}
					else {
						setBackState(STATE_CONNECT_ACT_PAY);
						setState(STATE_CONNECT_ERROR);
					}
				}
				else {
					//エラーで再接続する
					setState(getBackState());
				}
			}
		}
		else if( state == STATE_CONNECT_ACT_RECOVERY ){				//117	ＡＰ回復接続待ち
			// In AP recovery, any failure of the connection or the result goes to the AP-shortage
			// flow, not to the error dialog.
			if( connectObject.checkFinish() ){
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ){
					leavingQuestStatus = UserLegionData.Get().checkQuestStatus();
					if( leavingQuestStatus == 0 ){
						//サウンド制御
						if(GlobalData.Get().soundManager != null ){
							GlobalData.Get().soundManager.playSe(SoundManager.SE_HEAL02_03);
						}
						usedCoinCounter++;
						setState(getBackState());
					}
					else {
						setState(STATE_QUEST_STATUS_NG);
					}
				}
				else {
					setState(STATE_ACT_NOT_ENOUGH);
				}
			}
		}
		else if( state == STATE_CONNECT_ACT_PAY_SCENE_END ){		//118	行動を終了する前にＡＰ消化接続	
			// Both a failed result and a failed connection record this state, so retrying the
			// error dialog repeats the payment before ending the scene.
			if( connectObject.checkFinish() ){
				if( connectObject.getConnectResult() == 0){
					if( connectObject.getResultState() == 1){
						leavingQuestStatus = UserLegionData.Get().checkQuestStatus();
						if( leavingQuestStatus == 0 ){
							payActConnectCounter = 0;
							endScene();
						}
						else {
							setState(STATE_QUEST_STATUS_NG);
						}
					}
					else {
						setBackState(STATE_CONNECT_ACT_PAY_SCENE_END);
						setState(STATE_CONNECT_ERROR);
					}
				}
				else {
					setBackState(STATE_CONNECT_ACT_PAY_SCENE_END);
					setState(STATE_CONNECT_ERROR);
				}
			}
		}
		else if( state == STATE_ACT_NOT_ENOUGH ){					//119	ＡＰ不足状態に
			// If the money on hand is below apRecoveryGold, for example 50 against 100, the
			// purchase dialog is shown; otherwise the dialog that offers to pay gold.
			if( UserLegionData.Get().getChargeMoneyHand() < GlobalData.Get().apRecoveryGold ){
				setState(STATE_ACT_NOT_ENOUGH_DIALOG_2);
			}
			else {
				setState(STATE_ACT_NOT_ENOUGH_DIALOG_1);
			}
		}
		else if( state == STATE_ACT_NOT_ENOUGH_DIALOG_1 ){			//120	ＡＰ不足、ダイアログ1
			// Yes goes to the gold confirmation, and no goes to the interrupt-save dialog.
			if(selectWindow.checkFinish()){
				if( selectWindow.getSelectButton() == 0 ){
					setState(STATE_ACT_NOT_ENOUGH_USE_GOLD_DIALOG);
				}
				else {
					setState(STATE_DIALOG_INTERRUPT);
				}
			}
		}
		else if( state == STATE_ACT_NOT_ENOUGH_DIALOG_2 ){			//121	ＡＰ不足、ダイアログ2
			if(selectWindow.checkFinish()){
				if( selectWindow.getSelectButton() == 0 ){
					// The banner is hidden if present before the gem shop opens, and the shop
					// returns to the AP-shortage check.
					if( GlobalData.Get().nendAdBanner != null ){
						GlobalData.Get().nendAdBanner.Hide();
					}
					setBackState(STATE_ACT_NOT_ENOUGH);
					setState(STATE_JEM_BUY);
				}
				else {
					setState(STATE_DIALOG_INTERRUPT);
				}
			}
		}
		else if( state == STATE_ACT_NOT_ENOUGH_USE_GOLD_DIALOG ){	//122	ＡＰ不足、金額消化ダイアログ
			if(selectWindow.checkFinish()){
				if( selectWindow.getSelectButton() == 0 ){
					// Confirming the gold use hides the banner if present and starts the recovery
					// connection; declining returns to the first shortage dialog.
					if( GlobalData.Get().nendAdBanner != null ){
						GlobalData.Get().nendAdBanner.Hide();
					}
					setState(STATE_CONNECT_ACT_RECOVERY);
				}
				else {
					setState(STATE_ACT_NOT_ENOUGH_DIALOG_1);
				}
			}
		}
		else if( state == STATE_DIALOG_INTERRUPT ){					//123	途中保存ダイアログ
			// Yes shows the interrupt-save message; no hides the banner if present and returns to
			// the back state.
			if(selectWindow.checkFinish()){
				if( selectWindow.getSelectButton() == 0 ){
					setState(STATE_MESSAGE_INTERRUPT);
				}
				else {
					if( GlobalData.Get().nendAdBanner != null ){
						GlobalData.Get().nendAdBanner.Hide();
					}
					setState(getBackState());
				}
			}
		}
		else if( state == STATE_MESSAGE_INTERRUPT ){				//124	途中保存メッセージ
			if(messageWindow.checkFinish()){
				// The save starts only after the message has closed.
				onButtonOptionInterrupt();		//保存処理実行
			}
		}
		else if( state == STATE_JEM_BUY ){							//125	宝石購入
			//戻るボタン対応済み
			if(jemBuyListWindow.isFinished()){
				// After the gem shop closes there is a 0.3-second wait, not scaled by gameSpeed,
				// before the back state.
				setWaitTimeState(getBackState(),0.3f);
			}
		}
		else if( state == STATE_WAIT_MESSAGE ){						//126	メッセージウエイト
			//戻るボタン対応済み
			if( messageWindow == null || messageWindow.checkFinish() ){
				// A null messageWindow counts as already closed.
				setState(getBackState());
			}
		}
		else if( state == STATE_RESUME_CONNECT_START ){				//127	通信開始
			// A failed resume connection, or a failed result, opens the retry dialog instead of
			// the general error dialog.
			if( connectObject.checkFinish() ){
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ){
					leavingQuestStatus = UserLegionData.Get().checkQuestStatus();
					if( leavingQuestStatus == 0 ){
						setState(getBackState());
					}
					else {
						setState(STATE_QUEST_STATUS_NG);
					}
				}
				else {
					setState(STATE_RESUME_CONNECT_RETRY);
				}
			}
		}
		else if( state == STATE_RESUME_CONNECT_RETRY ){				//128	再接続エラー
			// The result is read once the dialog has finished, and any button other than 0 leads
			// back to the title.
			if(selectWindow.checkFinish()){
				// Button 0 reconnects; any other button stops the field music, closes both battle
				// windows and goes to the title after 0.4 seconds.
				if( selectWindow.getSelectButton() == 0 ){
					setState(STATE_RESUME_CONNECT_START);
				}
				else {
					soundManager.stopBgmField();
					//タイトルへ戻る
					uiActWindow.close();
					uiActiveBattleWindow.close();
					nextSceneName = "SceneTitle";
					setWaitTimeState(STATE_WAIT_SCENE_OUT,0.4f);
				}
			}
		}
		else if( state == STATE_MAP_SHAKE ){						//129	スクリーンシェイク処理
			GlobalData.Get().kakudo_now += GlobalData.Get().kakudo_second * Time.deltaTime;
			GlobalData.Get().screenShakeeTimeNow += Time.deltaTime;

			//角度が360度に達したら終了する
			if(GlobalData.Get().kakudo_end <= GlobalData.Get().kakudo_now){
				// The angle advances at kakudo_second degrees per second and is clamped to
				// kakudo_end; the shake flag is cleared and the back state restored, but this
				// frame still applies the offset below.
				GlobalData.Get().kakudo_now = GlobalData.Get().kakudo_end;
				GlobalData.Get().screenShakeFlag = false;
				setState(getBackState());
			}

			//時間経過で振れ幅を小さくする
			float effectHeight = GlobalData.Get().screenShakeHeight * (GlobalData.Get().screenShakeeTimeEnd - GlobalData.Get().screenShakeeTimeNow) / GlobalData.Get().screenShakeeTimeEnd;

			// The amplitude shrinks linearly with elapsed time, so with height 20, an end of 1
			// second and 0.25 seconds gone it is 15, and at 90 degrees the offset is 15.
			float nextCameraY = Mathf.Sin(GlobalData.Get().kakudo_now * Mathf.Deg2Rad) * effectHeight;

			// The offset is added to the stored camera Y rather than the current position, so the
			// shake does not build up from frame to frame.
			Util.set_y(panelMap,cameraYNow + nextCameraY);
		}
		else if( state == STATE_UNIT_MAP_WARP_START ){				//130	マップワープ処理
			//キャラのアニメーションの終了を待って処理を行う
			if( actionUnit.checkWait() ){
				// The warp starts only after the unit's animation is idle, so the unit is not
				// moved in the middle of an animation.
				MapChipObject mapChip = null;
				int posX = 0;
				int posY = 0;
				// mapWarpType 0 means the unit stood on end A and goes to B; 1 sends it from B to
				// A.
				if( mapWarpType == 0 ){
					posX = mapWarpAreaList[mapWarpIndex].b_posX;
					posY = mapWarpAreaList[mapWarpIndex].b_posY;
				}
				else {
					posX = mapWarpAreaList[mapWarpIndex].a_posX;
					posY = mapWarpAreaList[mapWarpIndex].a_posY;
				}
				//移動地点に空がある場合は移動先を云々
				mapChip = serchSpaceMapChip(posX,posY,actionUnit.getParamMoveType());
				// The unit is taken off its old tile, given the chip found by serchSpaceMapChip
				// and placed again, so the map's unit references follow the move.
				actionUnit.deleteUnitObject();
				actionUnit.setXY(mapChip.x,mapChip.y);
				actionUnit.setNowMapChip(mapChip);
				actionUnit.setUnitObject();
				
				//画面のずれが起こっても大丈夫なように、強制移動をさせておく
				setMapMove(mapChip.posX,mapChip.posY,0.3f/GlobalData.Get().gameSpeed );
				// The camera move is started before the state changes, and STATE_UNIT_MAP_WARP_END
				// is recorded so the camera state returns there once the move stops.
				setState(STATE_EVENT_MAP_MOVE_CAMERA);
				setBackState(STATE_UNIT_MAP_WARP_END);
			}
		}
		else if( state == STATE_UNIT_MAP_WARP_END ){				//131	マップワープ処理終了
			// Each warp counter entry for this warp's id goes down by one; the first entry to
			// reach zero starts its trigger and is removed.
			if( actionUnit.checkWait() ){
				//ワープ終了後、移動回数を数えて、発動するイベントがないか確認する
				bool exeTrigegr = false;
				for( int i=0;i<mapWarpCounterTriggerDataList.Count;i++ ){
					if( mapWarpCounterTriggerDataList[i].id == mapWarpAreaList[mapWarpIndex].id ){
						mapWarpCounterTriggerDataList[i].counter--;
						// With a counter of 2, the first warp leaves 1 and the second warp fires
						// the trigger.
						if( mapWarpCounterTriggerDataList[i].counter <= 0 ){
							triggerEventId = mapWarpCounterTriggerDataList[i].triggerId;
							mapWarpCounterTriggerDataList.Remove(mapWarpCounterTriggerDataList[i]);
							//トリガーイベント
							while( 0 <= triggerEventId ){
								if( exeTriggerEvent(triggerEventId) ){
									exeTrigegr = true;
									if( 0 <= triggerEventId ){
										setBackState(STATE_TRIGGER_EVENT);
									}
									break;
								}
							}
							break;
						}
					}
				}
				
				// Without a trigger that needs frames, control returns to STATE_UNIT_END, which
				// STATE_UNIT_END recorded before starting the warp.
				if(!exeTrigegr){
					setState(getBackState());
				}
			}
		}
		else if( state == STATE_UNIT_DEAD_CONTINUE ){				//132	コンティニュー　ユニット死亡状態
			// The battle music is stopped and the field music resumed, because this state can
			// follow a resurrection that was declined.
			soundManager.stopBgm();
			soundManager.resumeBgmField(0.5f);

			// The unit is set to its retreat-end state and recorded in deadUnitList; deadUnitList
			// is created on first use.
			deadUnit.setState(UnitObject.STATE_RETREAT_END_2);		//影処理を削除するために必要
			if(deadUnitList == null){
				deadUnitList = new List<UnitObject>();
			}
			deadUnitList.Add(deadUnit);
			// deadAfterFlag marks a unit that stays dead, so code holding a reference to it can
			// tell.
			deadUnit.deadAfterFlag = true;							//ユニットのポインタを取得している場合は、ここで対策が必要

			setState(STATE_UI_ACTIVE_ICON_WAIT);
		}
		else if( state == STATE_UNIT_TRAP_ON ){						//133	罠を発動する(ミニゲームを加えるならここか？)
			if( waitTime == null || waitTime.checkWaitTime() ){
				// After the trap wait, a unit with zero HP is handled like a battle death but with
				// no opponent: no win log, and treasureUnit is null, so STATE_UNIT_DEAD gives no
				// drop.
				if( actionUnit != null && actionUnit.hpNow == 0 ){
					if( actionUnit.fellowFlag ){
						actionUnit.getUnitData().addLogLose();
					}
					deadUnit = actionUnit;
					//撃破されたユニットのトリガーイベントが存在する可能性があるためこちらを処理する
					if(deadTriggerEventList != null){
						for(int i=0;i<deadTriggerEventList.Count;i++){
							if(deadTriggerEventList[i].unitId == deadUnit.getMapUnitId()){
								unitDeadTriggerEventId = deadTriggerEventList[i].eventId;
								deadTriggerEventList.RemoveAt(i);
								break;
							}
						}
					}
					treasureUnit = null;
					//アドベンチャーイベント判定
					if( 0 <= deadUnit.deadAdvId ){
						setBackState(STATE_UNIT_DEAD);
						advId = deadUnit.deadAdvId;
						deadUnit.deadAdvId = -1;
						setState(STATE_EVENT_ADV_LOAD);
					}
					else if( actionUnit.growFlag){
						// Because there is no battle, only a growing unit gets the death message,
						// and that leads STATE_UNIT_DEAD into the loss check.
						deadMessageUnit = actionUnit;			//バトルではないので、プレイヤーのみ死亡メッセージを行うとする
						setState(STATE_UNIT_DEAD);
					}
					else {
						setState(STATE_UNIT_DEAD);
					}
				}
				else {
					setState(getBackState());
				}
			}
		}
		else if( state == STATE_DRAW_BATTLE_SKIP ){					//134	バトルスキップアニメーション演出
			//Windowが閉じ終わるまで待つ
			if(battleAnimeSkipEffect.checkFinish()){
				// Once the skip effect finishes, the normal battle-end handling runs.
				setState(STATE_BATTLE_END);
			}
		}
		else if( state == STATE_DIALOG_TURN_END ){					//135	ターン終了時の待機をするの確認
			//ウインドウクローズ待ち
			if(selectWindow.checkClose()){
				//はい
				if( selectWindow.getSelectButton() == 0 ){
					// Yes sets turnEndSelectFlag, so each remaining player unit in this phase ends
					// its action as soon as its healing check finishes.
					turnEndSelectFlag = true;
					actionUnit.setState(UnitObject.STATE_WAIT);
					setState(STATE_UNIT_END);
				}
				//いいえ
				else {
					//ユニットの状態をインプットに戻す
					setWaitTimeState(STATE_INPUT_UNIT,0.6f);
				}
			}
		}
		else if( state == STATE_WAIT_TURN_END ){					//136	ターン終了時の待機
			//待機状態にいれて終了させる
			actionUnit.setState(UnitObject.STATE_WAIT);
			// The unit is put into its idle state before the action ends.
			setState(STATE_UNIT_END);
		}
		else if( state == STATE_TRIGGER_EVENT ){					//137	トリガーイベント -　一つ一つのトリック
			//analysisなしで行動を行うためのプログラム。 strategyMapEvnetのみ対応
			while( 0 <= triggerEventId ){
				// The remaining trigger chain runs in a loop until an event needs frames to
				// finish; if more of the chain is pending, this state is recorded again before
				// returning.
				if( exeTriggerEvent(triggerEventId) ){
					if( 0 <= triggerEventId ){
						setBackState(STATE_TRIGGER_EVENT);
					}
					return;
				}
			}
			// When the chain is finished, control returns to the state recorded before the chain
			// started.
			setState(getBackState());
		}
		else if( state == STATE_BACK_STATE ){						//138	戻るステート専用ステート
			// This state exists only to return to the recorded back state.
			setState(getBackState());
		}
			
		else if( state == STATE_WAIT_LOAD_CONTINUE ){				//200	ローディング待ち
		}
		else if( state == STATE_WAIT_LOAD_ALLY_BATTLE_UNIT ){		//201	味方部隊バトルユニット読み込み
			// When the ally battle units are loaded, adventure mode returns to the recorded state
			// and any other mode starts the versus setup.
			if( assetbundleLoadFlg ){
				//VSバトルの場合、本来、実行しない。
				if( gameModeType == GAME_MODE_TYPE_ADV ){
					setState(getBackState());
				}
				else {
					setState(STATE_VS_PLAYER_WAIT_1);
				}
			}
			else if( textLoading == null ){
				//部隊配置待ちタイム切れ
				if( waitTime.checkWaitTime() ){
					// If loading is still going when the wait ends, a loading indicator is created
					// once; textLoading stays set afterwards, so this branch is not taken again.
					if( textLoading == null )textLoading = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
				}
			}
		}
		else if( state == STATE_WAIT_SCENE_OUT ){					//≒≒202≒≒シーンアウト待ち
			// Before the scene changes, all music fades out and the title music is cleared.
			if( waitTime.checkWaitTime() ){
				//サウンド停止
				if( GlobalData.Get().soundManager != null ){
					GlobalData.Get().soundManager.stopDownBgmField(0.5f);
					GlobalData.Get().soundManager.stopDownBgm(0.5f);
					GlobalData.Get().soundManager.clearTitleBgm();
				}
				if(nextSceneName != null){
					// gameSpeed and fieldFlag are reset before the next scene loads; a null scene
					// name quits the application instead.
					GlobalData.Get().gameSpeed = 1;
					GlobalData.Get().fieldFlag = false;
					SceneTransition.LoadLevel(nextSceneName);
				}
				else {
					Application.Quit();
				}
			}
		}
		else if( state == STATE_VS_PLAYER_WAIT_1 ){					//203	対人戦闘待ち
			//相手のユニットを作り、接続する
			vsOpponentIndex = 0;
			// The opponent list is rebuilt from the fixed ids on each entry, shuffled, and the
			// index starts at 0.
			vsOpponentList = new List<string>();
			vsOpponentList.Add("802");
			vsOpponentList.Add("907");
			vsOpponentList.Add("1133");
			vsOpponentList.Add("1160");
			vsOpponentList.Add("1184");
			vsOpponentList.Add("1195");
			vsOpponentList.Add("1207");
			vsOpponentList.Add("1220");
			vsOpponentList.Add("1267");
			vsOpponentList.Add("1327");
			vsOpponentList.Add("1331");
			vsOpponentList.Add("1338");
			vsOpponentList.Add("1340");
			vsOpponentList.Add("1342");
			vsOpponentList.Add("1348");
			vsOpponentList.Add("1354");
			vsOpponentList.Add("1360");
			vsOpponentList.Add("1367");
			vsOpponentList.Add("1385");
			vsOpponentList.Add("1386");
			vsOpponentList.Add("1392");
			vsOpponentList.Add("1395");
			vsOpponentList.Add("1396");
			vsOpponentList.Add("1398");
			vsOpponentList.Add("1399");
			vsOpponentList.Add("1400");
			vsOpponentList.Add("1419");
			vsOpponentList.Add("1420");
			vsOpponentList.Add("1421");
			vsOpponentList.Add("1422");
			Util.Shuffle(vsOpponentList);
			
			// The versus connection is polled in the next state.
			setState(STATE_VS_PLAYER_WAIT_2);
		}
		else if( state == STATE_VS_PLAYER_WAIT_2 ){					//204	対人戦闘待ち-通信終了
			if( connectObject.checkFinish() ){
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ){
					// A successful connection goes on to loading battle units; a failure records
					// this state so a retry polls the connection again.
					setState(STATE_VS_WAIT_LOAD_BATTLE_UNIT);
				}
				else {
					setBackState(STATE_VS_PLAYER_WAIT_2);
					setState(STATE_CONNECT_ERROR);
				}
			}
		}
		else if( state == STATE_VS_PLAYER_DRAW ){					//205	対戦表示
			if(messageWindow.checkFinish()){
				setState(getBackState());
			}
		}
		else if( state == STATE_VS_SORTIE_WAIT ){					//206	対戦出撃リソース待ち
			//ロード待ち-実質、この処理は通常はパスさせて問題ない
			setState(STATE_VS_WAIT_LOAD_BATTLE_UNIT);
		}
		else if( state == STATE_VS_WAIT_LOAD_BATTLE_UNIT ){			//207	バトルユニット読み込み
			if( assetbundleLoadFlg ){
				for( int i=0;i<unitList.Count;i++ ){
					// Each unit's battle icon sprite is reset once the assets are loaded.
					unitList[i].getUiActiveBattleIcon().rsetIconSprite();
				}
				setState(getBackState());
			}
		}
		else if( state == STATE_VS_ACTION_WAIT ){					//208	対戦アクション交換待ち
		}
		else if( state == STATE_VS_WIN ){							//209	VSWIN用ウインドウ
			if(messageWindow.checkFinish()){
				// A versus win runs the map-event analysis with the wait state cleared, then the
				// end-of-unit check.
				mapEventWaitState = DefineData.MAP_EVENT_WAIT_STATE_NON;
				mapEventFinishState = STATE_UNIT_END_CHECK;
				setState(STATE_EVENT_MAP);
			}
		}
		else if( state == STATE_VS_BACK_SCENE ){					//210	対戦勝利がなかった場合
			if(messageWindow.checkFinish()){
				// When no versus win happened, the stage ends with stageFinish(0) once the message
				// closes.
				stageFinish(0);
			}
		}
		else if( state == STATE_RANKING_DRAW ){						//211	ランキング情報表示
			//１位表示（一位がいる場合と、いない場合で帰る例外がある）
			if(uiRankingDataWindow.checkFinish()){
				setState(getBackState());
			}
		}
		else if( state == STATE_WAIT_MAP_OBJECT_INFO_WINDOW ){		//212	マップオブジェクト情報
			//画面戻る施用
			if( mapObjectDetailWindow.CheckFinished() ){
				// The map object detail window is destroyed and cleared before returning.
				Destroy(mapObjectDetailWindow.gameObject);
				mapObjectDetailWindow = null;
				setState(getBackState());
			}
		}
		else if( state == STATE_WAIT_TIME ){						//213	時間待＝
			// STATE_WAIT_TIME goes to waitTimeNextState, while STATE_WAIT_TIME_2 goes to the
			// recorded back state.
			if(waitTime.checkWaitTime()){
				setState(waitTimeNextState);
			}
		}
		else if( state == STATE_WAIT_TIME_2 ){						//214	時間待＝戻る先決め
			if(waitTime.checkWaitTime()){
				setState(getBackState());
			}
		}
		else if( state == STATE_CONNECT_ERROR ){					//215	コネクトエラー
			//リトライするか、戻るか確認する
			if(selectWindow.checkFinish()){
				// Retry returns to the back state, which is the connection state recorded before
				// the error, so the request is sent again.
				if( selectWindow.getSelectButton() == 0 ){
					//リトライ
					setState(getBackState());
				}
				else {
					// Giving up stops the field music, closes both battle windows and goes to the
					// title after 0.4 seconds.
					soundManager.stopBgmField();
					//タイトルへ戻る
					uiActWindow.close();
					uiActiveBattleWindow.close();
					nextSceneName = "SceneTitle";
					setWaitTimeState(STATE_WAIT_SCENE_OUT,0.4f);
				}
			}
		}
		else if( state == STATE_QUEST_STATUS_NG ){					//216	クエストステータスエラー
			// The first-clear flag is reset whatever the quest status.
			GlobalData.Get().selectStageClearFlag = 0;
			
			// Status 1 shows the server text if there is any and then resets; status 2 shows the
			// text and then saves; status 3 and status 4 show fixed update messages.
			if( leavingQuestStatus == 1 ){
				if( UserLegionData.Get().questStatusText != null ){
					//クリエのメッセージウインドウを表示-実際の読み込みだと画面がマップ画面に切り替わる前に出てしまうので、タイムラグを発生させる
					messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
						UserLegionData.Get().questStatusText, 180,true );
					setBackState(STATE_QUEST_STATUS_NG_RESET);
					setState(STATE_WAIT_MESSAGE);
				}
				else {
					setState(STATE_QUEST_STATUS_NG_RESET);
				}
			}
			//中断データ保存メッセージ
			else if( leavingQuestStatus == 2 ){
				// The message height is one line per 19 characters plus one, so a 40-character
				// text gets 3 lines.
				if( UserLegionData.Get().questStatusText != null ){
					//クリエのメッセージウインドウを表示-実際の読み込みだと画面がマップ画面に切り替わる前に出てしまうので、タイムラグを発生させる
					messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
						UserLegionData.Get().questStatusText,
						MessageWindow.getHeight((UserLegionData.Get().questStatusText.Length/19)+1),true );
					setBackState(STATE_QUEST_STATUS_NG_SAVE);
					setState(STATE_WAIT_MESSAGE);
				}
				else {
					setState(STATE_QUEST_STATUS_NG_SAVE);
				}
			}
			//Masterデータ更新メッセージ
			else if( leavingQuestStatus == 3 ){
				// A master-data update returns to the title through the reset state without
				// saving.
				messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
					"データの更新があるため\nタイトル画面へ戻ります。\n\n※更新後、中断データから\n再開してください",
					MessageWindow.getHeight(5),true );
				setBackState(STATE_QUEST_STATUS_NG_RESET);
				setState(STATE_WAIT_MESSAGE);
			}
			//その他のデータ更新メッセージ
			else if( leavingQuestStatus == 4 ){
				// Any other update saves through STATE_QUEST_STATUS_NG_SAVE before going to the
				// title.
				messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
					"データの更新があるため\nタイトル画面へ戻ります。",
					MessageWindow.getHeight(2),true );
				setBackState(STATE_QUEST_STATUS_NG_SAVE);
				setState(STATE_WAIT_MESSAGE);
			}
		}
		else if( state == STATE_QUEST_STATUS_NG_RESET ){			//217	クエストステータスエラーメッセージ戻る
			//戻る演出に入る
			if( leavingQuestStatus == 3 ){
				// For status 3, master, asset bundle and save data are all marked for a version
				// update before going to the title; every other status deletes the interrupted
				// stage data and returns to quest select.
				DataVersionUpdateMasterData.Get.SetVersionUp(DataVersionUpdateMasterData.ID_PATTERN.MASTER_DATA_ID);
				DataVersionUpdateMasterData.Get.SetVersionUp(DataVersionUpdateMasterData.ID_PATTERN.ASSETBUNDLE_DATA_ID);
				DataVersionUpdateMasterData.Get.SetVersionUp(DataVersionUpdateMasterData.ID_PATTERN.SAVE_DATA_ID);
				nextSceneName = "SceneTitle";
			}
			else {
				UserSystemData.Get().deleteInterruptStageData();
				nextSceneName = "SceneQuestSelect";
			}
			setWaitTimeState(STATE_WAIT_SCENE_OUT,0.4f);
		}
		else if( state == STATE_QUEST_STATUS_NG_SAVE && connectObject.checkFinish() ){		//218	クエストステータスエラー保存(データ更新又はその他アプリによる割り込み)時にこちらに流れる
			// This state is handled only once the connection has finished; success with status 4
			// marks the three version updates and goes to the title, and any other success goes to
			// quest select.
			if( connectObject.getConnectResult() == 0 ){
				if( connectObject.getResultState() == 1 ){
					if( leavingQuestStatus == 4 ){
						DataVersionUpdateMasterData.Get.SetVersionUp(DataVersionUpdateMasterData.ID_PATTERN.MASTER_DATA_ID);
						DataVersionUpdateMasterData.Get.SetVersionUp(DataVersionUpdateMasterData.ID_PATTERN.ASSETBUNDLE_DATA_ID);
						DataVersionUpdateMasterData.Get.SetVersionUp(DataVersionUpdateMasterData.ID_PATTERN.SAVE_DATA_ID);
						nextSceneName = "SceneTitle";
					}
					else {
						nextSceneName = "SceneQuestSelect";
					}
					UserSystemData.Get().deleteInterruptStageData();
					setWaitTimeState(STATE_WAIT_SCENE_OUT,0.4f);
				}
				else {
					// Any failure sets state to -1 before calling setState, so setState is called
					// with a state different from the current one.
					state = -1;
					setState(STATE_QUEST_STATUS_NG_SAVE);
				}
			}
			else {
				state = -1;
				setState(STATE_QUEST_STATUS_NG_SAVE);
			}
		}

		// Each frame, a pending background AP payment is settled once its connection finishes,
		// whatever the state; the branches that return early skip this on that frame.
		if( payActFlag && connectObject.checkFinish() ){
			if(loadingObject != null){
				loadingObject.gameObject.SetActive(false);
			}
			// A successful payment resets payActConnectCounter to 0, a result the server rejects
			// sets it to 10, and a failed connection adds one.
			if( connectObject.getConnectResult() == 0 ){
				//取れても取れなくてもループを無視させる
				if( connectObject.getResultState() == 1 && UserLegionData.Get().checkQuestStatus() == 0 ){
					payActConnectCounter = 0;
				}
				else {
					payActConnectCounter = 10;
				}
			}
			else {
				payActConnectCounter++;
			}
			// payActFlag is cleared so the result is applied only once.
			payActFlag = false;
		}
		
		// The touch protect timer is cleared here on every frame, in addition to the check in
		// STATE_UNIT_INFO.
		if( unitTouchProtectTime != null && unitTouchProtectTime.checkWaitTime() ){
			unitTouchProtectTime = null;
		}
	}
}
