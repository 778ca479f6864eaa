/*
 * Handles the player's unit commands and UI button callbacks on the battle map, and decides when a
 * stage is won or lost. Most handlers only store targets or flags in shared fields and then call
 * setBackState and setState, so the state that runs next does the real work. setBackState comes
 * first so that cancel and back buttons can return through getBackState. Candidate lists such as
 * changeItemTargetList, healTargetList and persuasionUnitList are built before a command runs, and
 * here only their counts decide whether a selection step is skipped. checkWinCondition and
 * checkLoseCondition read the condition fields that clearWinLoseCondition resets, along with flags
 * the handlers set, such as winConditionTalkFlag and winStepFlag. The other helpers find units by
 * id, order the action queue, pan the map panel to a tile and collect units within a tile range.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;



public partial class GameManager : MonoBehaviour {

	/// <summary>
	/// Saves the current state as the back target so that cancelling the exchange returns here.
	/// With a single adjacent partner from changeItemList, the selection step is skipped and index
	/// 0 is used, so the list must hold at least one entry.
	/// </summary>
	public void unitCommandItemChange(){
		setBackState( state );

		if( 2 <= changeItemTargetList.Count ){
			setState( STATE_ITEM_CHANGE_SELECT_UNIT );
		}
		else{
			changeItemTarget = changeItemTargetList[0];
			setState( STATE_ITEM_CHANGE );
			
		}
	}

	/// <summary>
	/// Starts the conversation held in talkAdvId. When it finishes, the flow returns to
	/// STATE_UNIT_END, which ends the acting unit's turn.
	/// </summary>
	public void unitCommandTalk(){

		setBackState( STATE_UNIT_END );
		
		advId = talkAdvId;
		
		// Every unit drops its talk event for this conversation id, so no unit offers the same
		// talk again.
		for( int i=0; i<unitList.Count; i++ ){
			unitList[i].deleteTalkEvent(advId);
		}

		// The talk win condition is met when a talk target is configured and either no specific
		// talker is required (id below zero) or the acting unit is that talker.
		if( 0 <= winConditionTalkTargetMapUnitId ){
			if( winConditionTalkUnitId < 0 || actionUnit.checkUnitId(winConditionTalkUnitId) ){
				winConditionTalkFlag = true;
			}
		}
		setState( STATE_EVENT_ADV_LOAD );
		

	}

	public void unitCommandPersuasion(){
		
		setBackState( state );
		
		// With exactly one candidate the persuasion window opens at once; otherwise a target has
		// to be chosen first.
		if( persuasionUnitList.Count == 1 ){
			setState( STATE_EVENT_PERSUASION_WINDOW );
		}
		else{
			setState( STATE_EVENT_PERSUASION_SELECT_TARGET );
		}

	}


	public void unitCommandExamine(){

		// The examined event is taken off the wait-turn list before it fires.
		deleteTriggerEventWaitTurn( examineTriggerEventId );
		
		triggerEventId = examineTriggerEventId;
		
		// The loop ends only when exeTriggerEvent returns true or triggerEventId drops below zero;
		// nothing in the loop body changes triggerEventId itself. On true, the back state is set
		// to STATE_UNIT_END, and STATE_TRIGGER_EVENT is also set while an event id is still
		// pending, so that event runs before the turn ends.
		while( 0 <= triggerEventId ){
			if( exeTriggerEvent( triggerEventId ) ){
				setBackState( STATE_UNIT_END );

				if( 0 <= triggerEventId ){
					setBackState( STATE_TRIGGER_EVENT );
				}
				return;
			}			
		}
		// Reached when the event chain ends without exeTriggerEvent returning true, so the turn
		// ends here.
		setState( STATE_UNIT_END );

	}


	/// <summary>
	/// Sets up a heal with result type ITEM_RESULT_USE_HEAL_1. A single target skips selection and
	/// goes straight to STATE_UNIT_CANE_SELECT with attackTargetUnit already set.
	/// </summary>
	public void unitCommandHeal(){
		setBackState( state );

		itemResultType = DefineData.ITEM_RESULT_USE_HEAL_1;

		if( healTargetList.Count == 1 ){
			attackTargetUnit = healTargetList[0];
			setState( STATE_UNIT_CANE_SELECT );
		}
		else{
			setState( STATE_UNIT_HEAL_SELECT );
		}
	}

	/// <summary>
	/// Takes one of two paths: a pending call trigger event (id zero or more) runs like
	/// unitCommandExamine; otherwise the conversation attached to the acting unit's current map
	/// chip starts.
	/// </summary>
	public void unitCommandCall(){

		if( 0 <= callTriggerEventId ){

			deleteTriggerEventWaitTurnCall( callTriggerEventId );

			triggerEventId = callTriggerEventId;
			
			while( 0 <= triggerEventId ){
				if( exeTriggerEvent( triggerEventId ) ){
					setBackState( STATE_UNIT_END );
					if( 0 <= triggerEventId ){
						setBackState( STATE_TRIGGER_EVENT );
					}
					return;
				}			
			}

			// If the trigger chain ran out without taking over the flow and the command menu is
			// still the current state, the turn ends here.
			if( state == STATE_COMMAND_ATTACK ){
				setState( STATE_UNIT_END );
			}
		}
		else{
			int mapChipCallAdvEventId = actionUnit.getNowMapChip().mapChipCallAdvEventId;
			// Clears this call event id from every chip in the movable area, so the conversation
			// cannot be started again from another chip that carries it. These loops treat
			// mapMovePossible_w and _h as exclusive upper coordinates.
			for( int x=GlobalData.Get().mapMovePossible_x; x<GlobalData.Get().mapMovePossible_w; x++ ){
				for( int y=GlobalData.Get().mapMovePossible_y; y<GlobalData.Get().mapMovePossible_h; y++ ){

					if( mapChipCallAdvEventId == map[x][y].mapChipCallAdvEventId ){
						map[x][y].mapChipCallAdvEventId = -1;
					}
				}
			}
			advId = mapChipCallAdvEventId;
			setState( STATE_EVENT_ADV_LOAD );
		}

		// Only reached when no trigger event took over, because the early returns skip it.
		setBackState( STATE_UNIT_END );
	}

	/// <summary>
	/// Opens the chest on chestOnMapChipObect, which must be set before the call and is cleared at
	/// the end.
	/// </summary>
	public void unitCommandChest(){

		treasureUnit = actionUnit;
		// The chest id is taken for the drop and then set to -1 on the chip, so the same chest
		// cannot be opened twice.
		dropItemTreasureId = chestOnMapChipObect.getChestId();
		chestOnMapChipObect.setChestId( -1 );
		waitAnimationObject = chestOnMapChipObect.getMapObject();
		waitAnimationObject.openChest(true);

		actionUnit.openChest();
		
		setBackState( STATE_UNIT_END );

		int openChestCallTriggerEventId = -1;

		// Finds the first open-chest trigger whose map id matches this chest's map object. When
		// the trigger names a unit (unitId zero or more), the opener must also be that unit. The
		// entry is removed so it fires only once, and the break right after RemoveAt keeps the
		// loop from skipping an index.
		if( openChestTriggerEventList != null ){
			for( int i=0; i<openChestTriggerEventList.Count; i++ ){
				if( 0 <= openChestTriggerEventList[i].unitId ){
					if( !actionUnit.checkUnitId( openChestTriggerEventList[i].unitId ) ){
						continue;
					}
				}
				if( openChestTriggerEventList[i].mapId == chestOnMapChipObect.getMapObject().mapObjectId ){
					openChestCallTriggerEventId = openChestTriggerEventList[i].eventId;
					openChestTriggerEventList.RemoveAt( i );
					break;
				}
			}
		}

		// When a trigger matched, STATE_TRIGGER_EVENT becomes the back state, so the event runs
		// after the chest-opening state.
		if( 0 <= openChestCallTriggerEventId ){
			triggerEventId = openChestCallTriggerEventId;
			setBackState( STATE_TRIGGER_EVENT );
			

		}
		chestOnMapChipObect = null;

		
		setState( STATE_UNIT_OPEN_CHEST );
	}

	public void unitCommandActionOrder(){

		setState( STATE_COMMAND_ACTION_ORDER );
	}

	public void unitCommandOrderDown(){

		// Places the acting unit just after orderUnitNext. unitListSort_1 spaces action order
		// values two apart, so adding 1 lands between neighbours. For example, with values 0, 2
		// and 4, moving behind the unit at 2 gives 3, which unitListSort_2 then sorts between 2
		// and 4.
		actionUnit.setActionOrderValue( orderUnitNext.getActionOrderValue() + 1 );
		setState( STATE_COMMAND_ORDER_CHANGE );
	}

	public void unitCommandOrderLast(){

		actionUnit.setActionOrderValue( orderUnitLast.getActionOrderValue() + STATE_EVENT_PERSUASION_SUCCESS );
		setState( STATE_COMMAND_ORDER_CHANGE );
	}

	public void unitCommandStep(){

		setBackState( state );

		setState( STATE_EVENT_DIALOG_STAGE_CONTINUE_1 );

	}




	public void uiWeaponChangeDecition( int _weaponId ){

		// Clearing battleHealFlag makes the battle that loads next an attack, not a heal.
		battleHealFlag = false;
		setState( STATE_BATTLE_LOADING );
	}


	/// <summary>
	/// Backs out of weapon selection. In STATE_UNIT_WEAPON_SELECT it restores both units' facing
	/// and returns to the saved back state. In any other state it only clears the target's attack
	/// flag and still loads the battle after a 0.3 second wait.
	/// </summary>
	public void uiWeaponChangeCancel(){

		if( state == STATE_UNIT_WEAPON_SELECT ){

			actionUnit.setDirectionDefault();
			attackTargetUnit.setDirectionDefault();
	
			int next_state = getBackState();

			// When the back state is unit input, the move is undone: the map pans back to the
			// start tile over one second, cancelMove is called, and the unit is set to wait active
			// again so it can be moved anew.
			if( next_state == STATE_INPUT_UNIT ){
				MapChipObject startMapChipObj = actionUnit.getStartMapChip();
				if( startMapChipObj != null ){
					setMapMove( startMapChipObj.posX, startMapChipObj.posY, 1.0f );
					actionUnit.cancelMove();
				}				

				actionUnit.setState( UnitObject.STATE_WAIT_ACTIVE );

			}
			else if( next_state == STATE_COMMAND_ATTACK ){
				MapChipObject startMapChipObj = actionUnit.getStartMapChip();
				// Redraws the acting unit's range area before returning to the attack command
				// menu.
				areaDrawUnit();
			}
	
			setState ( next_state );

		}
		else{

			attackTargetUnit.attackFlag = false;
			battleHealFlag = false;
			setWaitTimeState( STATE_BATTLE_LOADING, 0.3f );
		}
	}

	public void uiHealDecition(){

		// Before loading a heal, the equipped heal weapon is checked against the tile distance
		// between healer and target. If that distance is out of range, nextHealWeapon switches the
		// unit's heal weapon for it.
		int mapChipDistance = MapUtil.getMapChipDistance( actionUnit, attackTargetUnit );
		
		if( !actionUnit.checkEquipHealRange( mapChipDistance ) ){
			actionUnit.nextHealWeapon(	mapChipDistance, false );
		}

		battleHealFlag = true;
		setState( STATE_BATTLE_LOADING );
	}

	public void unitCommandMedical(){

		// Follows the same flow as unitCommandHeal, but with ITEM_RESULT_USE_HEAL_2,
		// itemResultValue reset to zero and medicalTargetList as the candidates.
		setBackState( state );

		itemResultType = DefineData.ITEM_RESULT_USE_HEAL_2;
		itemResultValue = 0;

		if( medicalTargetList.Count == 1 ){
			attackTargetUnit = medicalTargetList[0];
			setState( STATE_UNIT_CANE_SELECT );
		}
		else{
			setState( STATE_UNIT_HEAL_SELECT );
		}


	}

	public void uiHealCancel(){

		// Undoes the heal setup the way uiWeaponChangeCancel does for unit input, including the
		// pan back to the start tile, then returns to the back state.
		actionUnit.setDirectionDefault();
		attackTargetUnit.setDirectionDefault();

		int next_state = getBackState();
		if( next_state == GameManager.STATE_INPUT_UNIT ){
			MapChipObject startMapChipObj = actionUnit.getStartMapChip();
			if( startMapChipObj != null ){
				setMapMove( startMapChipObj.posX, startMapChipObj.posY, 1.0f );
				actionUnit.cancelMove();
			}
			actionUnit.setState( UnitObject.STATE_WAIT_ACTIVE );
		}

		setState ( next_state );
	}

	public void uiStatusInfoButton( UnitObject _unitObject ){
		setBackState( state );

		// The detail window gets true only when the current state is 3. The state is saved first
		// so that statusBackButton can return to it.
		if( state == 3 ){
			uiUnitDetailInfoWindow.setUnitObject( _unitObject, true );
		}
		else{
			uiUnitDetailInfoWindow.setUnitObject( _unitObject, false );
		}

		setState( STATE_UNIT_INFO_DETAIL );
	}

	public void statusBackButton(){
		setState( getBackState() );
	}

	public void otherUnitInfoBackButton(){
		// In state 4 the info window closes without a state change: the selected map object's
		// flash is set off, the selection is cleared and the cancel button is shown again. In any
		// other state, all chip flashes are cleared and the flow moves to STATE_UNIT_INFO_BACK.
		if( state == 4 ){
			if( selectMapObject != null ){
				selectMapObject.setActiveFlash( 4, 0f );
				selectMapObject = null;
			}
			if( uiUnitInfoWindow != null ){
				uiUnitInfoWindow.close();
			}
			cancelButton.setActive(true);
		}
		else{
			offFlashMapChipAll();			
			setState( STATE_UNIT_INFO_BACK );
			if( uiUnitInfoWindow != null ){
				uiUnitInfoWindow.close();
			}
		}
	}

	public void uiUnitEquipWeaponDecition(){

		setBackState( state );

		setState( STATE_UNIT_EQUIP_WEAPON_INFO );


	}

	public void uiPersuasionDecition(){

		// Goes to the gold-use connection state when the window's gold option is on; otherwise
		// persuasion starts directly.
		if( uiPersuasionWindow.getGoldUseFlag() ){
			setState( STATE_CONNECT_PERSUATION_GOLD_USE );
		}
		else{
			setState( STATE_EVENT_PERSUASION_START );
		}
	}

	public void uiPersuasionCancel(){
		
		actionUnit.setDirectionDefault();
		persuasionUnit.setDirectionDefault();
		setState( getBackState() );
	}

	public void uiUnitItemWindowUseHealItem( UnitObject _target, int _value ){

		// Unlike uiUnitItemWindowUseItemConfirm, this sets no itemResultType or back state, so it
		// uses whatever values were set earlier.
		itemResultTargetUnit = _target;
		itemResultValue = _value;


		setState( STATE_UNIT_ITEM_EFFECT );

	}

	public void uiUnitItemWindowUseItemConfirm( UnitObject _target, int _itemType, int _itemValue ){
		itemResultTargetUnit = _target;
		itemResultType = _itemType;
		itemResultValue = _itemValue;

		setBackState( state );
		setState( STATE_UNIT_ITEM_EFFECT );
	}

	public void uiSortiePrepareMapSet(){
		setBackState( state );
		// State 4 is the same numeric state that otherUnitInfoBackButton checks.
		setState( 4 );
	}






	public void uiGameoverWindowResurrectionButton(){
		// Picks one of two continue dialogs depending on whether getChargeMoneyHand returns less
		// than 1.
		if( UserLegionData.Get().getChargeMoneyHand() < 1 ){
			setState( STATE_CONTIUNE_DIALOG_2 );
		}
		else{
			setState( STATE_CONTIUNE_DIALOG_1 );
		}
	}

	public void uiGameOverWindowContinueButton(){
		setState( STATE_GAMEOVER_CONTINUE_DIALOG );
	}

	public void uiGameOverWindowGiveupButton(){
		setState( STATE_GAMEOVER_GIVEUP_DIALOG );
	}



	public void uiSelectNextStageWindowNextButton(){
		// Setting winStepFlag meets the step win condition in checkWinCondition. Clear state 3
		// marks this next-stage choice, and the go-home handler uses 4.
		winStepFlag = true;
		GlobalData.Get().selectStageClearFlag = 3;

		//ランキングステージ
		stageClearState = 3;

		// On a ranking stage, the next stage is drawn by a weighted lottery over the
		// rankingNextStageData of the map object under the acting unit.
		if( 0 != GlobalData.Get().rankingStageType ){
			if( actionUnit != null && actionUnit.getNowMapChip() != null ){
				MapObject mapObj = actionUnit.getNowMapChip().getMapObject();
				if( mapObj != null && mapObj.rankingNextStageData != null ){
					if( 0 < mapObj.rankingNextStageData.Count ){
						int lotValueSum = 0;
						for( int i=0; i<mapObj.rankingNextStageData.Count; i++ ){
							lotValueSum += mapObj.rankingNextStageData[i].lotValue;
						}
						// Each entry owns a span as wide as its lotValue. With lotValues 2 and 3
						// the sum is 5; a draw of 3 is not below 2 but is below 5, so index 1 is
						// chosen. If no running sum exceeds the draw, the index stays -1 and
						// neither the next stage nor the level changes.
						int lotValueInt = GlobalData.Get().getRandom( 0, lotValueSum );
						int lotValueWork = 0;
						int lotValueSetIndex = -1;
						for( int i=0; i<mapObj.rankingNextStageData.Count; i++ ){
							lotValueWork += mapObj.rankingNextStageData[i].lotValue;
							if( lotValueInt < lotValueWork ){
								lotValueSetIndex = i;
								break;
							}
						}
						if( 0 <= lotValueSetIndex ){
							continueStageNextStageId = mapObj.rankingNextStageData[lotValueSetIndex].stageId;
							rankingStageUnitLevel += mapObj.rankingNextStageData[lotValueSetIndex].addLevel;
						}
					}
				}

			}
			// The clear counter goes up on every ranking stage, even when no map object data was
			// found.
			rankingClearStageCounter++;
		}
		setState( STATE_UNIT_END );
	}

	public void uiSelectNextStageWindowGohomeButton(){
		// Sets the same win step flag as the next-stage button, but with clear state 4, and saves
		// the temporary items through addTempItemSave before the turn ends.
		winStepFlag = true;
		GlobalData.Get().selectStageClearFlag = 4;

		//ランキングステージ
		stageClearState = 4;


		UserLegionData.Get().addTempItemSave();
		
		setState( STATE_UNIT_END );
	}

	public void uiSelectNextStageWindowCancelButton(){
		setState( getBackState() );
	}


	
	/// <summary>
	/// Unlike getMapUnitIdObject and getUnitIdObject, these two private finders also return dead
	/// units. Each returns the first match or null.
	/// </summary>
	private UnitObject getUnitObjectTargetMapUnitId( int _id ) {

		UnitObject unit = null;
		
		for(int i=0;i<unitList.Count;i++){
			if(unitList[i].getMapUnitId() == _id){
				unit = unitList[i];
				break;
			}
		}
		
		return unit;
	}
	
	private UnitObject getUnitObjectTargetUnitId( int _id ) {
		
		UnitObject unit = null;
		
		for(int i=0;i<unitList.Count;i++){
			if(unitList[i].checkUnitId(_id)){
				unit = unitList[i];
				break;
			}
		}
		
		return unit;
	}


	/// <summary>
	/// Sorts units by MySortUnitList.behaviorOrder, then numbers the living ones in that order.
	/// Action order values are spaced two apart (0, 2, 4, ...) so a unit can be slotted between two
	/// neighbours with an odd value. Dead units keep their previous orderIndex and value.
	/// </summary>
	private void unitListSort_1(){
		
		MySortUnitList sortUnitList = new MySortUnitList();		
		unitList.Sort(new System.Comparison<UnitObject>(sortUnitList.behaviorOrder));
		
		int counter = 0;
		for(int i=0;i<unitList.Count;i++){
			if(unitList[i].checkDead() == false){
				unitList[i].orderIndex = counter;
				unitList[i].setActionOrderValue( counter * 2 );
				counter++;
			}
		}
	}



	/// <summary>
	/// Re-sorts by action order value after such an insert and renumbers orderIndex for living
	/// units only, leaving the values unchanged. The comparator subtracts the two values, which
	/// gives ascending order.
	/// </summary>
	private void unitListSort_2(){

		unitList.Sort(delegate(UnitObject a, UnitObject b) {
			return a.getActionOrderValue() - b.getActionOrderValue();
		});
		
		int counter = 0;
		for(int i=0;i<unitList.Count;i++){
			if(unitList[i].checkDead() == false){
				unitList[i].orderIndex = counter;
				counter++;
			}
		}
	}
	
	/// <summary>
	/// Pans the map panel so the given tile lands at the base position. The tile x adds
	/// MAP_CHIP_SIZE per tile and the tile y subtracts it, because map rows run opposite to panel
	/// y; both results then pass through getMapX and getMapY. mapMoveFlag stays true until the
	/// tween's OnFinish calls mapMoveFinish.
	/// </summary>
	private void setMapMove( int _posX, int _posY, float _time ){
		
		mapMoveFlag = true;
		
		float setX,setY;
		
		setX = GlobalData.Get().mapBaseX + ( _posX * DefineData.MAP_CHIP_SIZE );
		setY = GlobalData.Get().mapBaseY - ( _posY * DefineData.MAP_CHIP_SIZE );
		
		setX = GlobalData.Get().getMapX( setX );
		setY = GlobalData.Get().getMapY( setY	);
		
		MyTween tweenObj = MyTween.Add( panelMap, _time, 0f, MyTween.Loop.ONCE ).Move( new Vector3( setX, setY, panelMap.transform.localPosition.z ) );
		tweenObj.OnFinish = mapMoveFinish;
	}

	/// <summary>
	/// Performs the same pan, but takes offsets in panel units and adds both to the base, with no
	/// tile scaling and no y flip.
	/// </summary>
	private void setMapMove_2( float _posX, float _posY, float _time ){
		
		mapMoveFlag = true;
		
		float setX,setY;
		
		setX = GlobalData.Get().mapBaseX + ( _posX );
		setY = GlobalData.Get().mapBaseY + ( _posY );
		
		setX = GlobalData.Get().getMapX( setX );
		setY = GlobalData.Get().getMapY( setY	);
		
		MyTween tweenObj = MyTween.Add( panelMap, _time, 0f, MyTween.Loop.ONCE ).Move( new Vector3( setX, setY, panelMap.transform.localPosition.z ) );
		tweenObj.OnFinish = mapMoveFinish;
	}



	/// <summary>
	/// Places the panel at a tile at once, without a tween, and leaves mapMoveFlag as it is.
	/// </summary>
	private void setMapXY( int _posX, int _posY ){

		
		float setX,setY;
		
		setX = GlobalData.Get().mapBaseX + ( _posX * DefineData.MAP_CHIP_SIZE );
		setY = GlobalData.Get().mapBaseY - ( _posY * DefineData.MAP_CHIP_SIZE );
		
		setX = GlobalData.Get().getMapX( setX );
		setY = GlobalData.Get().getMapY( setY	);

		Util.set_xy( panelMap, setX, setY );

	}


	/// <summary>
	/// Does nothing for a unit that is not on a map chip.
	/// </summary>
	private void goUnitCamera( UnitObject _unit ){

		MapChipObject mapChipObj = _unit.getNowMapChip();
		
		if( mapChipObj != null ){
			setMapMove( mapChipObj.posX, mapChipObj.posY, 1.0f );
		}
		
	}


	
	private void mapMoveFinish(){
		mapMoveFlag = false;
	}





	/// <summary>
	/// x and y are used as map indexes without a range check, so they must be valid.
	/// </summary>
	public MapChipObject getMapChip( int _x, int _y ){
		return map[_x][_y];
	}
	
	/// <summary>
	/// Returns the first living unit with this map unit id, or null; dead units with the same id
	/// are passed over.
	/// </summary>
	public UnitObject getMapUnitIdObject( int _id ){
		
		for( int i=0; i<unitList.Count; i++ ){
			
			if( unitList[i].getMapUnitId() == _id && !unitList[i].checkDead() ){
				return unitList[i];
			}
		}
		return null;
	}

	public UnitObject getUnitIdObject( int _id ){
		
		for( int i=0; i<unitList.Count; i++ ){
			
			if( unitList[i].checkUnitId( _id ) && !unitList[i].checkDead() ){
				return unitList[i];
			}
		}
		return null;
	}

	public MapObject getMapObjectMapId( int _id ){
		
		for( int i=0; i<mapObjectList.Count; i++ ){
			
			if( mapObjectList[i].getMapObjectId() == _id ){
				return mapObjectList[i];
			}
		}
		return null;
	}





	/// <summary>
	/// Scans from the end for any living enemy that is not an object. Returns true when none is
	/// found, including when unitList is empty.
	/// </summary>
	public bool checkEnemyAnnihilation(){
		bool flag = true;

		for(int i=unitList.Count-1; 0 <= i; i-- ){
			if( unitList[i].checkDead() == false && 
			    unitList[i].attribute == UnitObject.ATTRIBUTE_ENEMY && !unitList[i].checkObject() ){
				flag = false;
				break;
			}
		}

		return flag;

	}
	

	/// <summary>
	/// Each configured condition can only clear flag, so the stage is won only when every
	/// configured condition is met at once. checkFlag stays true when no condition is configured.
	/// In that case, or when winConditionEnemyAllDeadFlag is set, wiping out all enemies is
	/// required.
	/// </summary>
	private bool checkWinCondition(){

		// The debug shortcut also needs a debug build and a non-release post URL flag, besides
		// debugWinFlag.
		if( debugWinFlag && Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE ){
			return true;
		}

		bool flag = true;

		bool checkFlag = true;

		// Target condition: every listed map unit must be dead or absent, so one living target
		// blocks the win.
		if( winConditionsTarget != null && 0 < winConditionsTarget.Count ){
			
			for( int i=0; i<winConditionsTarget.Count; i++ ){		
				UnitObject targetUnit = getMapUnitIdObject( winConditionsTarget[i] );
				if( targetUnit != null && !targetUnit.checkDead() ){
					flag = false;
				}				
			}

			checkFlag = false;
		}

		// Arrival condition: each entry is a rectangle w by h tiles wide starting at x, y, and one
		// matching unit in any rectangle meets it. An id below zero or at least 999 accepts any
		// living ally; otherwise only the unit with that map unit id counts.
		if( winConditionsArrive != null && 0 < winConditionsArrive.Count ){
			bool win_flag = false;
			for( int i=0; i<winConditionsArrive.Count; i++ ){
				int x = winConditionsArrive[i].x;
				int y = winConditionsArrive[i].y;
				int w = winConditionsArrive[i].w;
				int h = winConditionsArrive[i].h;
				
				for( int _x=x; _x<x+w; _x++ ){
					for( int _y=y; _y<y+h; _y++ ){
						
						UnitObject unit = map[_x][_y].getUnitObject();
						
						if( unit != null && !unit.checkDead() ){							
							if( winConditionsArrive[i].id < 0 || 999 <= winConditionsArrive[i].id ){
								if( unit.attribute == UnitObject.ATTRIBUTE_ALLY ){
									
									win_flag = true;
									// This break leaves only the y loop. The check below then
									// leaves the x loop, and win_flag stays true through later
									// entries.
									break;
								}
							}
							if( unit.getMapUnitId() == winConditionsArrive[i].id ){
								win_flag = true;
								break;
							}
						}
					}
					
					if( win_flag ){
						break;
					}
				}
			}
			if( !win_flag ){
				flag = false;
			}
			checkFlag = false;
		}

		if( winConditionStep ){
			if( winStepFlag ){

			}
			else{
				flag = false;
			}
			checkFlag = false;
		}



		// Item condition: each index pairs winConditionItemCounter with winConditionItemMax, and
		// every counter must reach its max.
		if( winConditionItemId != null && 0 < winConditionItemId.Count ){
			
			for( int i=0; i<winConditionItemId.Count; i++ ){
				if( winConditionItemCounter[i] < winConditionItemMax[i] ){
					flag = false;
				}
			}

			checkFlag = false;
		}

		if( 0 <= winConditionTalkTargetMapUnitId ){
			if( winConditionTalkFlag ){

			}
			else{
				flag = false;
			}

			checkFlag = false;
		}

		// Versus points: while player 1 is below the target, the win needs all enemies gone; once
		// the target is reached, player 1 must not trail player 2. For example, with target 10, 1P
		// at 12 and 2P at 8 wins, but 1P at 12 and 2P at 13 does not.
		if( 0 < vsWinPoint ){
			if( vsWinPoint1P < vsWinPoint ){//制圧
				if( !checkEnemyAnnihilation() ){
					flag = false;
				}
			}
			else if( vsWinPoint1P < vsWinPoint2P ){
				flag = false;
			}

			checkFlag = false;
		}

		if( checkFlag || winConditionEnemyAllDeadFlag ){
			if( !checkEnemyAnnihilation() ){
				flag = false;
			}
		}


		return flag;
	}

	private bool checkLoseCondition(){

		// Every lose check runs even after an earlier one has set flag, so gameOverSayId ends with
		// the id of the last matching check.
		bool flag = false;

		// A listed map unit that is dead, or cannot be found alive, loses the stage.
		if( loseConditionsTarget != null && 0 < loseConditionsTarget.Count ){
			for( int i=0; i<loseConditionsTarget.Count; i++ ){
				UnitObject targetUnit = getMapUnitIdObject( loseConditionsTarget[i] );
				if( targetUnit == null || targetUnit.checkDead() ){
					flag = true;
					gameOverSayId = 1;//win_lose_condition_target;
					break;
				}				
			}
		}

		if( loseConditionsTarget_2 != null && 0 < loseConditionsTarget_2.Count ){
			//id_typeがunitIdの人物が自軍にいなければlose

			for( int i=0; i<loseConditionsTarget_2.Count; i++ ){
				bool isCheck = false;

				//リストから探す
				for( int j=0; j<unitList.Count; j++ ){					
					if( unitList[j].attribute == UnitObject.ATTRIBUTE_ALLY && 
				       unitList[j].checkUnitId( loseConditionsTarget_2[i] ) &&
				       !unitList[j].checkDead() ){

						isCheck = true;
						break;

					}
				}
				
				if( !isCheck ){
					flag = true;
					gameOverSayId = 1;//win_lose_condition_target;
					break;
				}
			}
		}


				
		// Enemy arrival: a negative id means any living enemy in the rectangle; otherwise only the
		// unit with that map unit id counts. The break leaves only the y loop, so scanning
		// continues.
		if( loseConditionsArrive != null && 0 < loseConditionsArrive.Count ){
			for( int i=0; i<loseConditionsArrive.Count; i++ ){
				int x = loseConditionsArrive[i].x;
				int y = loseConditionsArrive[i].y;
				int w = loseConditionsArrive[i].w;
				int h = loseConditionsArrive[i].h;
				
				for( int _x=x; _x<x+w; _x++ ){
					for( int _y=y; _y<y+h; _y++ ){
						
						UnitObject unit = map[_x][_y].getUnitObject();
						
						if( unit != null && !unit.checkDead() ){
							if( loseConditionsArrive[i].id < 0 ){
								if( unit.attribute == UnitObject.ATTRIBUTE_ENEMY ){
									flag = true;
									gameOverSayId = 2;//win_lose_condition_enemy_arrive;
									break;
								}
							}
							
							if( unit.getMapUnitId() == loseConditionsArrive[i].id ){
								flag = true;
								gameOverSayId = 2;//win_lose_condition_enemy_arrive;
								break;
							}
						}
					}
				}
			}
		}

		// When this rule is on, the death of any fellow unit in deadUnitList loses the stage.
		if( loseConditionOneDeadFlag && deadUnitList != null ){
			for( int i=0; i<deadUnitList.Count; i++ ){
				if( deadUnitList[i].fellowFlag ){
					flag = true;
					gameOverSayId = 0;
					break;
				}
			}
		}


		// Versus loss: player 2 has reached the target points and leads player 1.
		if( 0 < vsWinPoint &&
		   vsWinPoint <= vsWinPoint2P &&
		   vsWinPoint1P < vsWinPoint2P ){
			flag = true;
			gameOverSayId = -1;
		}


		//味方はspare以外の死んでなくグロウする子が０なら、負け
		//loseというよりは終わり
		if( !flag ){
			int cnt = 0;
			for( int i=0; i<unitList.Count; i++ ){
				if( unitList[i].growFlag && !unitList[i].checkDead() ){
					cnt++;
				}
			}
			if( cnt <= 0 ){
				flag = true;
				gameOverSayId = -1;
			}
		}

		
		return flag;
	}





	/// <summary>
	/// Resets every win and lose condition before new ones are loaded. Null-checked lists are
	/// cleared in place, the two text lists are released, turn limits go to -1 and
	/// systemResurrectionFlag goes back to true. The three item lists are cleared without a null
	/// check, so they must already exist.
	/// </summary>
	private void clearWinLoseCondition(){
		if( winConditionsTarget != null ){
			winConditionsTarget.Clear();
		}
		if( loseConditionsTarget != null ){
			loseConditionsTarget.Clear();
		}
		if( loseConditionsTarget_2 != null ){
			loseConditionsTarget_2.Clear();
		}
		if( winConditionsArrive != null ){
			winConditionsArrive.Clear();
		}
		if( loseConditionsArrive != null ){
			loseConditionsArrive.Clear();
		}
		winConditionsTurn = -1;
		loseConditionsTurn = -1;
		debugWinFlag = false;

		winConditionItemId.Clear();
		winConditionItemCounter.Clear();
		winConditionItemMax.Clear();


		winConditionEnemyAllDeadFlag = false;
		loseConditionOneDeadFlag = false;

		systemResurrectionFlag = true;

		if( winConditionText != null ){
			winConditionText.Clear();
			winConditionText = null;
		}
		if( loseConditionText != null ){
			loseConditionText.Clear();
			loseConditionText = null;
		}


		winConditionTalkTargetMapUnitId = -1;
		winConditionTalkUnitId = -1;
		winConditionTalkFlag = false;

		winConditionStep = false;
		winStepFlag = false;

		loseConditionOneDeadFlag = false;
	}



	private void createBattleWindowText(){
		string str1, str2, str3, str4;
		// The ally-side labels (positive x, negative y) show the acting unit for heals and ally
		// attacks. For enemy attacks the roles swap, so the ally side still shows the target.
		if( battleHealFlag || actionUnit.attribute == UnitObject.ATTRIBUTE_ALLY ){
			str1 = actionUnit.getParamName();
			str3 = "" + actionUnit.getParamLevel();//""サイズが変わるとずれる
			str2 = attackTargetUnit.getParamName();
			str4 = "" + attackTargetUnit.getParamLevel();
		}
		else{
			str1 = attackTargetUnit.getParamName();
			str3 = "" + attackTargetUnit.getParamLevel();//""サイズが変わるとずれる
			str2 = actionUnit.getParamName();
			str4 = "" + actionUnit.getParamLevel();
		}
		
		battleAllyUnitName = NGUILabel.CreateObject( GlobalData.Get().uiPanelBattleLayer, str1, 160.0f, -170.0f, 1 );
		battleAllyUnitLevel = NGUILabel.CreateObject( GlobalData.Get().uiPanelBattleLayer, str3, 230.0f, -170.0f, 0 );
		
		battleEnemyUnitName = NGUILabel.CreateObject( GlobalData.Get().uiPanelBattleLayer, str2, -180.0f, 191.0f, 0 );
		battleEnemyUnitLevel = NGUILabel.CreateObject( GlobalData.Get().uiPanelBattleLayer, str4, -220.0f, 191.0f, 0 );
		
		battleAllyUnitName.setFontSize( GameManager.STATE_ENEMY_AI_ATTACK );
		battleAllyUnitLevel.setFontSize( GameManager.STATE_ENEMY_AI_ATTACK );
		battleEnemyUnitName.setFontSize( GameManager.STATE_ENEMY_AI_ATTACK );
		battleEnemyUnitLevel.setFontSize( GameManager.STATE_ENEMY_AI_ATTACK );
		
		battleAllyUnitLevel.setFontColor(1);
		battleEnemyUnitLevel.setFontColor(1);
		
		
		battleAllyUnitName.setEffectOutline( Color.white );
		battleAllyUnitLevel.setEffectOutline( Color.black );
		battleEnemyUnitName.setEffectOutline( Color.white );
		battleEnemyUnitLevel.setEffectOutline( Color.black );
		
		
		// The labels start fully transparent and fade in, all with the same 0.3 values.
		battleAllyUnitName.setAlpha( 0.0f );
		battleAllyUnitLevel.setAlpha( 0.0f );
		battleEnemyUnitName.setAlpha( 0.0f );
		battleEnemyUnitLevel.setAlpha( 0.0f );
		
		battleAllyUnitName.fadeIn(0.3f,0.3f);
		battleAllyUnitLevel.fadeIn(0.3f,0.3f);
		battleEnemyUnitName.fadeIn(0.3f,0.3f);
		battleEnemyUnitLevel.fadeIn(0.3f,0.3f);
	}



	/// <summary>
	/// Collects units within _range tile steps of _target's chip that pass checkAttribute against
	/// the target's own attribute and _checkType. The start tile itself is never checked.
	/// </summary>
	public List<UnitObject> searchRangeUnitList( UnitObject _target, int _range, int _checkType ){
		List<UnitObject> addRangeUnitList = new List<UnitObject>();
		searchRangeUnitList_2( addRangeUnitList, _target.getNowMapChip(), _range, _target.attribute, _checkType, -1 );
		
		return addRangeUnitList;
		
	}
	
	/// <summary>
	/// Walks outward by recursion. Codes 0 to 3 are up, right, down and left, and -1 is the start,
	/// which tries all four. A path may go straight and may turn once clockwise, into 4 (right
	/// after up), 5 (down after right), 6 (left after down) or 7 (up after left); after turning it
	/// only continues straight.
	/// </summary>
	public void searchRangeUnitList_2( List<UnitObject> _rList, MapChipObject _target, int _range, int _attribute, int _checkType, int _dir ){
		
		if( _target == null ){
			return;
		}
		
		// range is the number of steps left after this one. With _range 1 only the four neighbours
		// are checked. With _range 2 from (5,5), the up step reaches (5,4), and from there the
		// walk reaches (5,3) and (6,4).
		int range = _range - 1;
		
		int x = _target.posX;
		int y = _target.posY;

		int dir = _dir;

		if( dir == -1 || dir == 0 || dir == 7 || dir == 3 ){
			// The walk stays above the mapMovePossible_x and _y minimums and below _w and _h.
			if(GlobalData.Get().mapMovePossible_y < y){
				MapChipObject checkMapChip = map[x][ y-1 ];
				UnitObject unit = checkMapChip.getUnitObject();
				// Object units and units already in the list are not added, but the walk still
				// passes through their tiles.
				if( ( unit != null ) && 
				   ( unit.checkAttribute( _attribute, _checkType ) )  && 
					( unit.checkObject() == false ) &&
					( _rList.Contains( unit ) == false ) ){	
					_rList.Add( unit );
				}
				if( 0 < range ){
					if( dir < 0 ){
						dir = 0;
					}
					else if( dir == 3 ){
						dir = 7;
					}
					searchRangeUnitList_2( _rList, checkMapChip, range, _attribute, _checkType, dir );
				}
			}
		}

		dir = _dir;
		if( dir == -1 || dir == 1 || dir == 4 || dir == 0 ){
			if(x < GlobalData.Get().mapMovePossible_w-1){
				MapChipObject checkMapChip = map[x+1][ y ];
				UnitObject unit = checkMapChip.getUnitObject();
				if( ( unit != null ) && 
				   ( unit.checkAttribute( _attribute, _checkType ) )  && 
				   ( unit.checkObject() == false ) &&
				   ( _rList.Contains( unit ) == false ) ){	
					_rList.Add( unit );
				}
				if( 0 < range ){
					if( dir < 0 ){
						dir = 1;
					}
					else if( dir == 0 ){
						dir = 4;
					}
					searchRangeUnitList_2( _rList, checkMapChip, range, _attribute, _checkType, dir );
				}
			}
		}
		
		dir = _dir;
		if( dir == -1 || dir == 2 || dir == 5 || dir == 1 ){
			if(y < GlobalData.Get().mapMovePossible_h-1){
				MapChipObject checkMapChip = map[x][ y+1 ];
				UnitObject unit = checkMapChip.getUnitObject();
				if( ( unit != null ) && 
				   ( unit.checkAttribute( _attribute, _checkType ) )  && 
				   ( unit.checkObject() == false ) &&
				   ( _rList.Contains( unit ) == false ) ){	
					_rList.Add( unit );
				}
				if( 0 < range ){
					if( dir < 0 ){
						dir = 2;
					}
					else if( dir == 1 ){
						dir = 5;
					}
					searchRangeUnitList_2( _rList, checkMapChip, range, _attribute, _checkType, dir );
				}
			}
		}

		dir = _dir;
		if( dir == -1 || dir == 3 || dir == 6 || dir == 2 ){
			if(GlobalData.Get().mapMovePossible_x < x){
				MapChipObject checkMapChip = map[x-1][ y ];
				UnitObject unit = checkMapChip.getUnitObject();
				if( ( unit != null ) && 
				   ( unit.checkAttribute( _attribute, _checkType ) )  && 
				   ( unit.checkObject() == false ) &&
				   ( _rList.Contains( unit ) == false ) ){	
					_rList.Add( unit );
				}
				if( 0 < range ){
					if( dir < 0 ){
						dir = 3;
					}
					else if( dir == 2 ){
						dir = 6;
					}
					searchRangeUnitList_2( _rList, checkMapChip, range, _attribute, _checkType, dir );
				}
			}
		}
	}


	/// <summary>
	/// Rebuilds changeItemTargetList with the fellow units on the four adjacent tiles, in the order
	/// up, down, left, right. The list stays empty when _target is not a fellow, and once created
	/// it is reused rather than replaced.
	/// </summary>
	public void changeItemList( UnitObject _target ){
		if( changeItemTargetList == null ){
			changeItemTargetList = new List<UnitObject>();
		}
		else{
			changeItemTargetList.Clear();
		}

		if( _target.fellowFlag == false ){
			return;
		}

		int x = _target.getNowMapChip().posX;
		int y = _target.getNowMapChip().posY;

		if(GlobalData.Get().mapMovePossible_y < y){
			UnitObject unit = map[x][ y-1 ].getUnitObject();

			if( unit != null ){
				if( unit.fellowFlag ){
					changeItemTargetList.Add( unit );
				}
			}
		}
		
		if(y < GlobalData.Get().mapMovePossible_h-1){
			UnitObject unit = map[x][ y+1 ].getUnitObject();
			if( unit != null ){
				if( unit.fellowFlag ){
					changeItemTargetList.Add( unit );
				}
			}
		}

		if(GlobalData.Get().mapMovePossible_x < x){
			UnitObject unit = map[x-1][ y ].getUnitObject();
			if( unit != null ){
				if( unit.fellowFlag ){
					changeItemTargetList.Add( unit );
				}
			}
		}
		
		if(x < GlobalData.Get().mapMovePossible_w-1){
			UnitObject unit = map[x+1][ y ].getUnitObject();
			if( unit != null ){
				if( unit.fellowFlag ){
					changeItemTargetList.Add( unit );
				}
			}
		}
	}




	/// <summary>
	/// All icons are removed in one pass before any are drawn in a second; dead units are left
	/// alone in both passes.
	/// </summary>
	public void drawSkillAll(){
		for(int i=0;i<unitList.Count;i++){
			if( !unitList[i].checkDead() ){
				unitList[i].deleteParamIcon();
			}
		}
		
		for(int i=0;i<unitList.Count;i++){
			if( !unitList[i].checkDead() ){
				unitList[i].drawSkillParamIcon();
			}
		}
	}


	public void noDrawSkillAll(){
		
		for(int i=0;i<unitList.Count;i++){
			if( !unitList[i].checkDead() ){
				unitList[i].deleteParamIcon();
			}
		}
	}


	//ゲーム再開時に使う
	public void setAnimeSpeedAllUnit(){
		// Allows calls before unitList exists; dead units keep their current speed.
		if( unitList != null ){
			for(int i=0;i<unitList.Count;i++){
				if( !unitList[i].checkDead() ){
					unitList[i].setAnimeSpeed( GlobalData.Get().gameSpeed );
				}
			}
		}
	}




}
