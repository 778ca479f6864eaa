/*
 * Builds the movement, attack and heal overlays on the grid map and chooses the chips that units
 * move toward. Every scan walks map[x][y] over the playable rectangle, from mapMovePossible_x/_y
 * inclusive up to mapMovePossible_w/_h exclusive. A route search (routeObject.search) or range
 * search (attackRangeObject.search) started from a unit's current chip fills per-chip state such
 * as movePower, befor, moveNumber and the range flags. The drawing loops, mapChipMove and the
 * getNear*Position helpers then read that state, so a search must run before them.
 * offFlashMapChipAll and offFlashMapChipAll_2 reset that state between searches, and the active
 * unit's attack and heal ranges are also written into GlobalData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GameManager : MonoBehaviour {

	/// <summary>
	/// Turns colliders back on for every unit's chip and every map object's chip; the range-drawing
	/// methods call this last because offFlashMapChipAll switches off every collider in the
	/// playable area.
	/// </summary>
	public void setUnitMapChipCollider(){
		for(int i=0;i<this.unitList.Count;i++){
			this.unitList[i].setUnitMapChipCollider();
		}
		for(int i=0;i<this.mapObjectList.Count;i++){
			this.mapObjectList[i].getMapChipObject().setActiveCollider(true);
		}
	}

	/// <summary>
	/// Full reset of the playable area: flash type -1, collider off, and route and attack-range
	/// search data cleared on each chip. Note that _w and _h are used as exclusive end indices, not
	/// as widths.
	/// </summary>
	public void offFlashMapChipAll(){
		for(int x=GlobalData.Get().mapMovePossible_x;x<GlobalData.Get().mapMovePossible_w;x++){
			for(int y=GlobalData.Get().mapMovePossible_y;y<GlobalData.Get().mapMovePossible_h;y++){
				map[x][y].setActiveFlash(-1,0);
				map[x][y].setActiveCollider(false);
				map[x][y].routeObject.clear();
				map[x][y].attackRangeObject.clear();
			}
		}
	}
	/// <summary>
	/// Clears only the search data and leaves flashes and colliders as they are, so highlights
	/// already drawn stay visible while the next search starts from empty route state.
	/// </summary>
	public void offFlashMapChipAll_2(){
		for(int x=GlobalData.Get().mapMovePossible_x;x<GlobalData.Get().mapMovePossible_w;x++){
			for(int y=GlobalData.Get().mapMovePossible_y;y<GlobalData.Get().mapMovePossible_h;y++){
				map[x][y].routeObject.clear();
				map[x][y].attackRangeObject.clear();
			}
		}
	}

	private float getMapChipX(int _x,int _y){
		return this.map[_x][_y].transform.localPosition.x;
	}
	private float getMapChipY(int _x,int _y){
		return this.map[_x][_y].transform.localPosition.y;
	}

	/// <summary>
	/// Runs a route search for an AI unit. The static RouteObject.enemyOverAreaflag is raised when
	/// actionUnit (not _unit) has a target map id, a target unit id or a target chest. It is
	/// lowered again after the search so that later searches do not inherit it.
	/// </summary>
	private IEnumerator searchUnitRoute(UnitObject _unit){

		if(0 <= actionUnit.moveTargetUnitMapId){
			RouteObject.enemyOverAreaflag = true;
		}else if(0 <= actionUnit.moveTargetUnitId){
			RouteObject.enemyOverAreaflag = true;
		}
		if(actionUnit.targetChestMapChip != null){
			RouteObject.enemyOverAreaflag = true;
		}

		// Near-attack units, or an actionUnit in aiMoveState 2, search with a move budget of 0
		// instead of getParamMove(); both calls pass false for the attack and heal ranges.
		if(_unit.aiNearAttack == 1 || actionUnit.aiMoveState == 2){
			_unit.getNowMapChip().routeObject.search(_unit,0,0,0,_unit.attribute,true,0,null,0);
		}else{
			_unit.getNowMapChip().routeObject.search(_unit,_unit.getParamMove(),0,0,_unit.attribute,true,0,null,0);
		}

		RouteObject.enemyOverAreaflag = false;
		// Set before the yield, so the flag is already true when the coroutine first suspends.
		this.searchUnitRouteFlg = true;
		yield return null;
	}

	/// <summary>
	/// Draws the player-side overlay for _unit. When _resetFlashArea is true, the marked enemy
	/// areas are redrawn first. Flash type 1 is the code setMovePossibleEnemy paints, so each
	/// branch below that tests for type 1 picks the variant for a chip that is already inside an
	/// enemy area (8, 7, 6 instead of 3, 0, 1).
	/// </summary>
	private void setMovePossibleAlly(UnitObject _unit,bool _drawOnlyFlag, bool _resetFlashArea){
		if(_resetFlashArea){
			this.areaDrawUnit();
		}
		// Reset before the search. The second argument of every setActiveFlash below is
		// (moveRangeMax - movePower) * 0.05; for example, 5 and 3 give 0.1.
		this.moveRangeMax = 0;
		int tAttackRangeMax = _unit.getAttackRangeMax();
		int tAttackRangeMin = _unit.getAttackRangeMin();
		GlobalData.Get().activeUnitAttackRangeMax = tAttackRangeMax;
		GlobalData.Get().activeUnitAttackRangeMin = tAttackRangeMin;
		int tHealRangeMax = _unit.getHealRangeMax();
		int tHealRangeMin = _unit.getHealRangeMin();
		GlobalData.Get().activeUnitHealRangeMax = tHealRangeMax;
		GlobalData.Get().activeUnitHealRangeMin = tHealRangeMin;

		// The final false and zero arguments differ from searchUnitRoute's call; this search also
		// covers attack and heal ranges out to their maximums.
		_unit.getNowMapChip().routeObject.search(_unit,_unit.getParamMove(),tAttackRangeMax,tHealRangeMax,_unit.attribute,false,0,null,0);
		for(int x=GlobalData.Get().mapMovePossible_x;x<GlobalData.Get().mapMovePossible_w;x++){
			for(int y=GlobalData.Get().mapMovePossible_y;y<GlobalData.Get().mapMovePossible_h;y++){
				// The active unit's own chip gets its own flash code (3 or 8) and never a
				// collider.
				if(this.actionUnit != null && this.map[x][y].getUnitObject() == this.actionUnit){
					if(map[x][y].getActiveFlashType() == 1){
						this.map[x][y].setActiveFlash(8,(this.moveRangeMax - map[x][y].routeObject.getMovePower())*0.05f);
					}else{
						this.map[x][y].setActiveFlash(3,(this.moveRangeMax - map[x][y].routeObject.getMovePower())*0.05f);
					}
				}else{
					if(map[x][y].routeObject.chechActive()){
						if(map[x][y].getActiveFlashType() == 1){
							this.map[x][y].setActiveFlash(7,(this.moveRangeMax - map[x][y].routeObject.getMovePower())*0.05f);
						}else{
							this.map[x][y].setActiveFlash(0,(this.moveRangeMax - map[x][y].routeObject.getMovePower())*0.05f);
						}
						// Colliders go only on empty reachable chips, and only when this call is
						// not draw-only, so occupied chips cannot be picked as a destination here.
						if(!_drawOnlyFlag && this.map[x][y].getUnitObject() == null){
							this.map[x][y].setActiveCollider(true);
						}
					}
					// Runs after the movement check, so a chip that is both reachable and in
					// attack range ends with the attack flash as the last one set.
					if(map[x][y].attackRangeObject.chechAttackRange()){
						int tMovePower = map[x][y].routeObject.getMovePower();
						// Chips outside movement can carry a negative movePower. Clamping to 0
						// keeps the value from rising above moveRangeMax * 0.05; for example, with
						// moveRangeMax 0 and movePower -1 it gives 0 instead of 0.05.
						if(tMovePower < 0){tMovePower = 0;}
						if(map[x][y].getActiveFlashType() == 1){
							this.map[x][y].setActiveFlash(6,(this.moveRangeMax - tMovePower)*0.05f);
						}else{
							this.map[x][y].setActiveFlash(1,(this.moveRangeMax - tMovePower)*0.05f);
						}
					}
					// Checked last, so a heal-range chip ends with flash 2 whatever was set
					// before.
					if(map[x][y].attackRangeObject.chechHealRange()){
						this.map[x][y].setActiveFlash(2,(this.moveRangeMax - map[x][y].routeObject.getMovePower())*0.05f);
					}
				}
			}
		}
		this.setUnitMapChipCollider();
	}

	/// <summary>
	/// Draws an enemy-style area in which every reachable chip and every attack-range chip gets
	/// flash type 1. _drawOnlyFlag is not read. areaDrawUnit calls this with _checkUnitFlashArea
	/// false; passing true from there would call areaDrawUnit again without end.
	/// </summary>
	private void setMovePossibleEnemy(UnitObject _unit,bool _drawOnlyFlag, bool _checkUnitFlashArea){
		if(_checkUnitFlashArea){
			this.areaDrawUnit();
		}
		this.moveRangeMax = 0;
		int tAttackRangeMax = _unit.getAttackRangeMax();
		int tAttackRangeMin = _unit.getAttackRangeMin();
		GlobalData.Get().activeUnitAttackRangeMax = tAttackRangeMax;
		GlobalData.Get().activeUnitAttackRangeMin = tAttackRangeMin;
		int tHealRangeMax = _unit.getHealRangeMax();
		int tHealRangeMin = _unit.getHealRangeMin();
		GlobalData.Get().activeUnitHealRangeMax = tHealRangeMax;
		GlobalData.Get().activeUnitHealRangeMin = tHealRangeMin;

		_unit.getNowMapChip().routeObject.search(_unit,_unit.getParamMove(),tAttackRangeMax,tHealRangeMax,_unit.attribute,false,0,null,0);
		for(int x=GlobalData.Get().mapMovePossible_x;x<GlobalData.Get().mapMovePossible_w;x++){
			for(int y=GlobalData.Get().mapMovePossible_y;y<GlobalData.Get().mapMovePossible_h;y++){
				if(map[x][y].routeObject.chechActive()){
					this.map[x][y].setActiveFlash(1,(this.moveRangeMax - map[x][y].routeObject.getMovePower())*0.05f);
					if(this.map[x][y].getUnitObject() == this.actionUnit){
						this.map[x][y].setActiveFlash(1,(this.moveRangeMax - map[x][y].routeObject.getMovePower())*0.05f);
					}
				}
				if(map[x][y].attackRangeObject.chechAttackRange()){
					this.map[x][y].setActiveFlash(1,(this.moveRangeMax - map[x][y].routeObject.getMovePower())*0.05f);
					if(this.map[x][y].getUnitObject() == this.actionUnit){
						this.map[x][y].setActiveFlash(1,(this.moveRangeMax - map[x][y].routeObject.getMovePower())*0.05f);
					}
				}
			}
		}
		this.setUnitMapChipCollider();
	}

	/// <summary>
	/// Turns the route to (_x, _y) into waypoints on _targetUnit through addNextMapChip and returns
	/// whether the unit's move end chip matches the final target. getMoveList puts the destination
	/// at index 0 and the start at the last index, so the walk below runs from the end of the list
	/// toward index 0.
	/// </summary>
	private bool mapChipMove(UnitObject _targetUnit,int _x,int _y){
		bool tActive = true;

		//入力した座標の位置まで移動できるか調べる（できなかった場合、目的地を変更する）-----
		int tTargetX = _x;
		int tTargetY = _y;
		List<MapChipObject> tRouteList = new List<MapChipObject>();
		this.map[tTargetX][tTargetY].routeObject.getMoveList(tRouteList);
		// Only for routes longer than two chips: when every chip except the start that has
		// positive movePower is held by a unit with the same attribute, the destination is moved
		// to a free neighbour.
		if(2 < tRouteList.Count){
			bool tMovePossibleFlg = true;
			for(int i=0;i<tRouteList.Count-1;i++){
				if(0 < tRouteList[i].routeObject.getMovePower()){
					if(tRouteList[i].getUnitObject() == null || tRouteList[i].getUnitObject().attribute != _targetUnit.attribute){
						tMovePossibleFlg = false;
						break;
					}
				}
			}
			if(tMovePossibleFlg){
				MapChipObject tAroundMapChip = null;
				// Checks the four orthogonal neighbours of each route chip, staying inside the
				// playable rectangle. It keeps the empty chip with the smallest positive
				// movePower; on a tie the first one found stays.
				for(int i=0;i<tRouteList.Count-1;i++){
					//１つ上のマスをチェック-----------------------
					if(GlobalData.Get().mapMovePossible_y < tRouteList[i].posY){
						MapChipObject tAroundTargetChip = this.map[tRouteList[i].posX][tRouteList[i].posY-1];
						if(0 < tAroundTargetChip.routeObject.getMovePower() && tAroundTargetChip.getUnitObject() == null){
							if(tAroundMapChip == null || tAroundTargetChip.routeObject.getMovePower() < tAroundMapChip.routeObject.getMovePower()){
								tAroundMapChip = tAroundTargetChip;
							}
						}
					}

					//１つ下のマスをチェック-----------------------
					if(tRouteList[i].posY < (GlobalData.Get().mapMovePossible_h-1)){
						MapChipObject tAroundTargetChip = this.map[tRouteList[i].posX][tRouteList[i].posY+1];
						if(0 < tAroundTargetChip.routeObject.getMovePower() && tAroundTargetChip.getUnitObject() == null){
							if(tAroundMapChip == null || tAroundTargetChip.routeObject.getMovePower() < tAroundMapChip.routeObject.getMovePower()){
								tAroundMapChip = tAroundTargetChip;
							}
						}
					}
					//１つ左のマスをチェック-----------------------
					if(GlobalData.Get().mapMovePossible_x < tRouteList[i].posX){
						MapChipObject tAroundTargetChip = this.map[tRouteList[i].posX-1][tRouteList[i].posY];
						if(0 < tAroundTargetChip.routeObject.getMovePower() && tAroundTargetChip.getUnitObject() == null){
							if(tAroundMapChip == null || tAroundTargetChip.routeObject.getMovePower() < tAroundMapChip.routeObject.getMovePower()){
								tAroundMapChip = tAroundTargetChip;
							}
						}
					}
					//１つ右のマスをチェック-----------------------
					if(tRouteList[i].posX < (GlobalData.Get().mapMovePossible_w-1)){
						MapChipObject tAroundTargetChip = this.map[tRouteList[i].posX+1][tRouteList[i].posY];
						if(0 < tAroundTargetChip.routeObject.getMovePower() && tAroundTargetChip.getUnitObject() == null){
							if(tAroundMapChip == null || tAroundTargetChip.routeObject.getMovePower() < tAroundMapChip.routeObject.getMovePower()){
								tAroundMapChip = tAroundTargetChip;
							}
						}
					}
				}
				if(tAroundMapChip != null){
					tTargetX = tAroundMapChip.posX;
					tTargetY = tAroundMapChip.posY;
					tRouteList.Clear();
					// The route is rebuilt toward the new target, and tTargetX/tTargetY now hold
					// it for the final comparison.
					this.map[tTargetX][tTargetY].routeObject.getMoveList(tRouteList);
				}
			}
		}

		//２つ以上連続で移動できない道がある場合、直線移動でないと判定する（障害物が２マス分移動できないときは３マス以上遠くに行かないと回りこめないため）
		List<MapChipObject> tNotPossibleMapChipList = new List<MapChipObject>();
		// The most recent empty chip passed since the last waypoint. The beacon branches add it as
		// the stopping point when the walk ends on a chip that is occupied or blocked.
		MapChipObject tLastMovePossibleMapChip = null;
		// Axis state: 0 means not yet known, 1 means moving along x and 2 means moving along y. A
		// change of axis marks a corner, which becomes a waypoint. Example, assuming every chip
		// has positive movePower and no flash type 1: the list (3,4),(3,3),(3,2),(2,2) yields the
		// waypoints (3,2) at the turn and then (3,4) at the end.
		int tt = 0;
		int tRouteCount = tRouteList.Count-1;
		bool tCheckFlg = false;
		// With fewer than two chips there is no step to walk, so no waypoint is added and the
		// result depends only on getMoveEndMapChip.
		if(tRouteList.Count < 2){tCheckFlg = true;}
		while(!tCheckFlg){
			MapChipObject tTargetRouteMapChip = tRouteList[tRouteCount];
			MapChipObject tNextRouteMapChip = tRouteList[tRouteCount-1];
			// Reaching an empty chip releases the corners that were deferred because a unit stood
			// on them, since the path has now passed those units.
			if(tTargetRouteMapChip.getUnitObject() == null){
				if(0 <= tNotPossibleMapChipList.Count){
					for(int z=0;z<tNotPossibleMapChipList.Count;z++){//障害物を飛ばして移動ルートを通った場合、残っている障害物を回避できるかチェックに加える
						_targetUnit.addNextMapChip(tNotPossibleMapChipList[z]);
					}
					tNotPossibleMapChipList.Clear();
				}
				tLastMovePossibleMapChip = tTargetRouteMapChip;
			}
			if(tt == 0){
				if(tTargetRouteMapChip.posX != tNextRouteMapChip.posX){
					tt = 1;
				}else{
					tt = 2;
				}
			}else if(tt == 1){
				if(tTargetRouteMapChip.posY != tNextRouteMapChip.posY){
					// A corner that holds a unit cannot be a stopping waypoint, so it is deferred.
					// An empty corner becomes a waypoint at once and clears the beacon.
					if(tTargetRouteMapChip.getUnitObject() != null){
						tNotPossibleMapChipList.Add(tTargetRouteMapChip);
					}else{
						_targetUnit.addNextMapChip(tTargetRouteMapChip);
						tLastMovePossibleMapChip = null;
					}
					tt = 2;
				}
			}else{
				if(tTargetRouteMapChip.posX != tNextRouteMapChip.posX){
					if(tTargetRouteMapChip.getUnitObject() != null){
						tNotPossibleMapChipList.Add(tTargetRouteMapChip);
					}else{
						_targetUnit.addNextMapChip(tTargetRouteMapChip);
						tLastMovePossibleMapChip = null;
					}
					tt = 1;
				}
			}
			// The walk stops in front of a chip with flash type 1, and the unit is sent to the
			// last empty chip it passed.
			if(tNextRouteMapChip.getActiveFlashType() == 1){
				tCheckFlg = true;
				//ビーコンシステム
				if(tLastMovePossibleMapChip != null){
					_targetUnit.addNextMapChip(tLastMovePossibleMapChip);
					tLastMovePossibleMapChip = null;
				}
			}else if(tNextRouteMapChip.routeObject.movePower <= 0){
				if(tTargetRouteMapChip.getUnitObject() != null){
					tCheckFlg = true;
					//ビーコンシステム
					if(tLastMovePossibleMapChip != null){
						_targetUnit.addNextMapChip(tLastMovePossibleMapChip);
						tLastMovePossibleMapChip = null;
					}
				}else{
					tCheckFlg = true;
					if(0 <= tNotPossibleMapChipList.Count){
						for(int z=0;z<tNotPossibleMapChipList.Count;z++){//障害物を飛ばして移動ルートを通った場合、残っている障害物を回避できるかチェックに加える
							_targetUnit.addNextMapChip(tNotPossibleMapChipList[z]);
						}
						tNotPossibleMapChipList.Clear();
					}
					_targetUnit.addNextMapChip(tTargetRouteMapChip);
				}
			}else if(tRouteCount == 1){
				tCheckFlg = true;
				if(tNextRouteMapChip.getUnitObject() == null){
					if(0 <= tNotPossibleMapChipList.Count){
						for(int z=0;z<tNotPossibleMapChipList.Count;z++){//障害物を飛ばして移動ルートを通った場合、残っている障害物を回避できるかチェックに加える
							_targetUnit.addNextMapChip(tNotPossibleMapChipList[z]);
						}
						tNotPossibleMapChipList.Clear();
					}
					_targetUnit.addNextMapChip(tNextRouteMapChip);
				}else{
					//ビーコンシステム
					if(tLastMovePossibleMapChip != null){
						_targetUnit.addNextMapChip(tLastMovePossibleMapChip);
						tLastMovePossibleMapChip = null;
					}
				}
			}
			tRouteCount--;
		}
		tRouteList.Clear();

		MapChipObject tPossibleLastMapChip = _targetUnit.getMoveEndMapChip();
		// false when no end chip was set or when the end chip differs from the target, for example
		// when the walk stopped early at flash type 1 or at zero movePower.
		if(tPossibleLastMapChip == null || tPossibleLastMapChip.posX != tTargetX || tPossibleLastMapChip.posY != tTargetY){
			tActive = false;
		}else{
			tActive = true;
		}

		return tActive;
	}

	/// <summary>
	/// Runs an attack and heal range search from actionUnit's chip and rebuilds the attack, heal
	/// and medical target lists. Lists that already exist are cleared and reused rather than
	/// replaced. When _drawActive is false only the lists are filled, with no flashes or colliders.
	/// </summary>
	private void drawAttackRange(bool _drawActive){
		int tAttackRangeMax = actionUnit.getAttackRangeMax();
		int tAttackRangeMin = actionUnit.getAttackRangeMin();
		GlobalData.Get().activeUnitAttackRangeMax = tAttackRangeMax;
		GlobalData.Get().activeUnitAttackRangeMin = tAttackRangeMin;
		int tHealRangeMax = actionUnit.getHealRangeMax();
		int tHealRangeMin = actionUnit.getHealRangeMin();
		GlobalData.Get().activeUnitHealRangeMax = tHealRangeMax;
		GlobalData.Get().activeUnitHealRangeMin = tHealRangeMin;

		MapChipObject tNowMapChip = actionUnit.getNowMapChip();
		this.map[tNowMapChip.posX][tNowMapChip.posY].attackRangeObject.search(actionUnit,tAttackRangeMax,tHealRangeMax,actionUnit.attribute,0);
		if(this.attackTargetList != null){
			this.attackTargetList.Clear();
		}else{
			this.attackTargetList = new List<UnitObject>();
		}
		if(this.healTargetList != null){
			this.healTargetList.Clear();
		}else{
			this.healTargetList = new List<UnitObject>();
		}
		if(this.medicalTargetList != null){
			this.medicalTargetList.Clear();
		}else{
			this.medicalTargetList = new List<UnitObject>();
		}

		for(int x=GlobalData.Get().mapMovePossible_x;x<GlobalData.Get().mapMovePossible_w;x++){
			for(int y=GlobalData.Get().mapMovePossible_y;y<GlobalData.Get().mapMovePossible_h;y++){
				if(map[x][y].attackRangeObject.chechAttackRange()){
					// Only chips with no flash (-1) or flash 1 are considered. A unit there has
					// its chip flashed, but it is added as an attack target only when its
					// attribute differs from actionUnit's.
					if(map[x][y].getActiveFlashType() == -1 || map[x][y].getActiveFlashType() == 1){
						UnitObject tAttackTarget = map[x][y].getUnitObject();
						if(tAttackTarget != null){
							if(_drawActive){
								tAttackTarget.setMapChipFlash(1,0);
							}
							if(tAttackTarget != null && tAttackTarget.attribute != actionUnit.attribute){
								if(_drawActive){
									tAttackTarget.setUnitMapChipCollider();
								}
								attackTargetList.Add(tAttackTarget);
							}
						}else{
							if(_drawActive){
								map[x][y].setActiveFlash(1,0);
							}
						}
					}
				}
				if(map[x][y].attackRangeObject.chechHealRange()){
					if(_drawActive){
						map[x][y].setActiveFlash(2,0);
					}
					UnitObject tHealTarget = map[x][y].getUnitObject();
					// Same-attribute units qualify, and this includes actionUnit itself when its
					// own chip lies in heal range. A unit joins the heal list only below max HP,
					// and joins the medical list only when checkMedical() holds and the equipped
					// weapon type is 7.
					if(tHealTarget != null && tHealTarget.attribute == this.actionUnit.attribute){
						if(tHealTarget.getParamHpNow() < tHealTarget.getParamHpMax()){
							if(_drawActive){
								map[x][y].setActiveCollider(true);
							}
							healTargetList.Add(tHealTarget);
						}
						if(tHealTarget.checkMedical() && actionUnit.getEquipWeaponType() == 7){
							if(_drawActive){
								map[x][y].setActiveCollider(true);
							}
							medicalTargetList.Add(tHealTarget);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Places four strips over the map outside the playable rectangle. The strips are created once
	/// on mapLayerPanel[6] and rescaled and repositioned on every call. Each strip's thickness is
	/// the count of chips outside that side (left mapMovePossible_x, right mapChipNumber_w -
	/// mapMovePossible_w, top mapMovePossible_y, bottom mapChipNumber_h - mapMovePossible_h), and
	/// its length is the map size plus one.
	/// </summary>
	private void setMapChipAreaOutSprite(){
		int tMapLeftNum = GlobalData.Get().mapMovePossible_x;
		int tMapTopNum = GlobalData.Get().mapMovePossible_y;
		int tMapRightNum = GlobalData.Get().mapChipNumber_w - GlobalData.Get().mapMovePossible_w;
		int tMapBottomNum = GlobalData.Get().mapChipNumber_h - GlobalData.Get().mapMovePossible_h;

		if (mapChipAreaOutSprite_1 == null) {
			mapChipAreaOutSprite_1 = MapChipAreaOutSprite.CreateObject(mapLayerPanel[6],0,0);
		}
		Util.set_scale(mapChipAreaOutSprite_1.gameObject,tMapLeftNum,GlobalData.Get().mapChipNumber_h+1);
		// With two unplayable left columns the centre x is MAP_CHIP_SIZE/2 - 1. Y grows negative
		// downward, so the vertical centre is the negated half map height plus half a chip.
		Util.set_xy(mapChipAreaOutSprite_1.gameObject,(tMapLeftNum-1)*DefineData.MAP_CHIP_SIZE/2f-1,-GlobalData.Get().mapChipNumber_h*DefineData.MAP_CHIP_SIZE/2f + DefineData.MAP_CHIP_SIZE/2f);

		if (mapChipAreaOutSprite_2 == null) {
			mapChipAreaOutSprite_2 = MapChipAreaOutSprite.CreateObject(mapLayerPanel[6],0,0);
		}
		Util.set_scale(mapChipAreaOutSprite_2.gameObject,tMapRightNum,GlobalData.Get().mapChipNumber_h+1);
		Util.set_xy(mapChipAreaOutSprite_2.gameObject,(GlobalData.Get().mapChipNumber_w - tMapRightNum/2f)*DefineData.MAP_CHIP_SIZE - DefineData.MAP_CHIP_SIZE/2f + 1, -GlobalData.Get().mapChipNumber_h*DefineData.MAP_CHIP_SIZE/2f + DefineData.MAP_CHIP_SIZE/2f);
		// The right, top and bottom strips reuse the same sprite turned by 180, 270 and 90
		// degrees, so the top and bottom scales use the map width as their length.
		Util.setRotation(mapChipAreaOutSprite_2.gameObject,180);

		if (mapChipAreaOutSprite_3 == null) {
			mapChipAreaOutSprite_3 = MapChipAreaOutSprite.CreateObject(mapLayerPanel[6],0,0);
		}
		Util.set_scale(mapChipAreaOutSprite_3.gameObject,tMapTopNum,GlobalData.Get().mapChipNumber_w+1);
		Util.set_xy(mapChipAreaOutSprite_3.gameObject,(GlobalData.Get().mapChipNumber_w-1)*DefineData.MAP_CHIP_SIZE/2f,-((tMapTopNum-1)*DefineData.MAP_CHIP_SIZE)/2f + 1);
		Util.setRotation(mapChipAreaOutSprite_3.gameObject,270);

		if (mapChipAreaOutSprite_4 == null) {
			mapChipAreaOutSprite_4 = MapChipAreaOutSprite.CreateObject(mapLayerPanel[6],0,0);
		}
		Util.set_scale(mapChipAreaOutSprite_4.gameObject,tMapBottomNum,GlobalData.Get().mapChipNumber_w+1);
		Util.set_xy(mapChipAreaOutSprite_4.gameObject,(GlobalData.Get().mapChipNumber_w-1)*DefineData.MAP_CHIP_SIZE/2f,-(GlobalData.Get().mapChipNumber_h - tMapBottomNum/2f)*DefineData.MAP_CHIP_SIZE + DefineData.MAP_CHIP_SIZE/2f - 1);
		Util.setRotation(mapChipAreaOutSprite_4.gameObject,90);
	}

	/// <summary>
	/// Rebuilds the flash layer from scratch. Every living unit with areaDrawFlag has its area
	/// painted with flash 1 and is tinted (1, 0.5, 0.5); every other living unit gets its default
	/// colour. The final call keeps those flashes but clears the search data so the caller's next
	/// search starts clean.
	/// </summary>
	private void areaDrawUnit(){
		this.offFlashMapChipAll();
		for(int i=0;i<this.unitList.Count;i++){
			if(!this.unitList[i].checkDead()){
				if(this.unitList[i].areaDrawFlag){
					this.setMovePossibleEnemy(this.unitList[i],true,false);
					this.unitList[i].setColor(1,0.5f,0.5f);
				}else{
					this.unitList[i].setDefaultColor();
				}
			}
		}
		this.offFlashMapChipAll_2();
	}

	/// <summary>
	/// Returns (_x, _y) when its move cost for _moveType is positive, no unit stands on it, and any
	/// map object on it has moveFlag set. Otherwise it returns the closest chip meeting the same
	/// test within the playable area, or null when there is none.
	/// </summary>
	private MapChipObject serchSpaceMapChip(int _x,int _y, int _moveType=0){

		if(0 < this.map[_x][_y].getMoveCost(_moveType) && this.map[_x][_y].getUnitObject() == null){
			if(this.map[_x][_y].getMapObject() == null || this.map[_x][_y].getMapObject().moveFlag){
				return this.map[_x][_y];
			}
		}

		MapChipObject tTargetMapChip = null;
		int tDistance = 999;
		int tArroundDistanse = 0;
		for(int x=GlobalData.Get().mapMovePossible_x;x<GlobalData.Get().mapMovePossible_w;x++){
			for(int y=GlobalData.Get().mapMovePossible_y;y<GlobalData.Get().mapMovePossible_h;y++){
				if(0 < this.map[x][y].getMoveCost(_moveType) && this.map[x][y].getUnitObject() == null){
					if(this.map[x][y].getMapObject() == null || this.map[x][y].getMapObject().moveFlag){
						if(tTargetMapChip == null){
							tTargetMapChip = this.map[x][y];
							// Distance uses MapUtil.getMapChipDistance with 1x1 sizes on both
							// chips. Because the comparison below is strict, the first chip found
							// at a given distance stays chosen.
							tDistance = MapUtil.getMapChipDistance(this.map[_x][_y],1,1,this.map[x][y],1,1);
						}else{
							tArroundDistanse = MapUtil.getMapChipDistance(this.map[_x][_y],1,1,this.map[x][y],1,1);
							if(tArroundDistanse < tDistance){
								tDistance = tArroundDistanse;
								tTargetMapChip = this.map[x][y];
								if(tDistance == 1){
									// Leaves only the y loop; the remaining columns are still
									// scanned, but they can replace this chip only if strictly
									// closer.
									break;
								}
							}
						}
					}
				}
			}
		}

		return tTargetMapChip;
	}

	//行動決定-------------------------------------------------
	private MapChipObject getNearAttackPosition(UnitObject _actionUnit,UnitObject _targetUnit, int _weaponSelectType=0){
		// Returns null when there is no target or the target has no chip. The rest reads
		// routeObject data, so a route search for _actionUnit must have run first.
		if(_targetUnit == null){return null;}
		MapChipObject tTargetMapChip = _targetUnit.getNowMapChip();
		if(tTargetMapChip == null){return null;}

		int tTempMinRange = _actionUnit.getAttackRangeMin();
		int tTempMaxRange = _actionUnit.getAttackRangeMax();
		int tTargetMinRange = _targetUnit.getAttackRangeMin();
		int tTargetMaxRange = _targetUnit.getAttackRangeMax();
		// Weapon select type 1 switches to the short-weapon range.
		if(_weaponSelectType == 1){
			tTempMinRange = _actionUnit.getAttackRangeMinShort();
			tTempMaxRange = _actionUnit.getAttackRangeMaxShort();
		}
		int tAttackRangeMin = tTempMinRange;
		int tAttackRangeMax = tTempMaxRange;
		MapChipObject tExistAttackChip = null;

		// Scans a square box of radius max range around the target, clipped to the playable
		// rectangle, and keeps only chips whose Manhattan distance falls within the range.
		int tStartX = tTargetMapChip.posX - tAttackRangeMax;
		int tEndX = tTargetMapChip.posX + tAttackRangeMax;
		int tStartY = tTargetMapChip.posY - tAttackRangeMax;
		int tEndY = tTargetMapChip.posY + tAttackRangeMax;
		if(tStartX < GlobalData.Get().mapMovePossible_x){tStartX = GlobalData.Get().mapMovePossible_x;}
		if((GlobalData.Get().mapMovePossible_w-1) < tEndX){tEndX = GlobalData.Get().mapMovePossible_w-1;}
		if(tStartY < GlobalData.Get().mapMovePossible_y){tStartY = GlobalData.Get().mapMovePossible_y;}
		if((GlobalData.Get().mapMovePossible_h-1) < tEndY){tEndY = GlobalData.Get().mapMovePossible_h-1;}
		//自分の攻撃レンジと相手の攻撃レンジの範囲外の位置をチェックしているか（攻撃レンジの範囲内にいるキャラは電撃作戦の場合配慮しない）
		bool tTargetAttackRangeFlag = false;
		// Only one side is narrowed. Example: an attacker with range 1-3 against a target with 1-1
		// fails the first test (1 < 1) and passes the second (1 < 3), so this pass tries only
		// distances 2-3.
		if(0 < tTargetMinRange && tTempMinRange < tTargetMinRange){
			tTargetAttackRangeFlag = true;
			tAttackRangeMax = tTargetMinRange-1;
		}else if(0 < tTargetMaxRange && tTargetMaxRange < tTempMaxRange){
			tTargetAttackRangeFlag = true;
			tAttackRangeMin = tTargetMaxRange+1;
		}
		if(tTargetAttackRangeFlag){
			for(int x=tStartX;x<=tEndX;x++){
				for(int y=tStartY;y<=tEndY;y++){
					int tDistance = Mathf.Abs(x-tTargetMapChip.posX) + Mathf.Abs(y-tTargetMapChip.posY);
					if(tAttackRangeMin <= tDistance && tDistance <= tAttackRangeMax){
						// If actionUnit already stands on a qualifying chip it is returned at
						// once. Other candidates must have been reached by the route search (befor
						// set), be passable for the unit's move type, and be empty.
						if(this.map[x][y].getUnitObject() == _actionUnit){
							tExistAttackChip = this.map[x][y];
							return tExistAttackChip;
						}else if(this.map[x][y].routeObject.befor != null && 0 < this.map[x][y].getMoveCost(_actionUnit.getParamMoveType()) && this.map[x][y].getUnitObject() == null){
							if(tExistAttackChip == null){
								tExistAttackChip = this.map[x][y];
							}else if(tExistAttackChip.routeObject.movePower < this.map[x][y].routeObject.movePower){
								tExistAttackChip = this.map[x][y];
							}else if(tExistAttackChip.routeObject.movePower == this.map[x][y].routeObject.movePower && tExistAttackChip.routeObject.moveNumber <= this.map[x][y].routeObject.moveNumber){
								tExistAttackChip = this.map[x][y];
							}
						}
					}
				}
			}
		}
		// Fallback: when the narrowed pass found nothing, or was not tried, the unit's full range
		// is scanned with the same rules.
		if(tExistAttackChip == null){
			tAttackRangeMin = tTempMinRange;
			tAttackRangeMax = tTempMaxRange;
			for(int x=tStartX;x<=tEndX;x++){
				for(int y=tStartY;y<=tEndY;y++){
					int tDistance = Mathf.Abs(x-tTargetMapChip.posX) + Mathf.Abs(y-tTargetMapChip.posY);
					if(tAttackRangeMin <= tDistance && tDistance <= tAttackRangeMax){
						if(this.map[x][y].getUnitObject() == _actionUnit){
							tExistAttackChip = this.map[x][y];
							return tExistAttackChip;
						}else if(this.map[x][y].routeObject.befor != null && 0 < this.map[x][y].getMoveCost(_actionUnit.getParamMoveType()) && this.map[x][y].getUnitObject() == null){
							if(tExistAttackChip == null){
								tExistAttackChip = this.map[x][y];
							}else if(tExistAttackChip.routeObject.movePower < this.map[x][y].routeObject.movePower){
								tExistAttackChip = this.map[x][y];
							}else if(tExistAttackChip.routeObject.movePower == this.map[x][y].routeObject.movePower && tExistAttackChip.routeObject.moveNumber <= this.map[x][y].routeObject.moveNumber){
								tExistAttackChip = this.map[x][y];
							}
						}
					}
				}
			}
		}
		return tExistAttackChip;
	}

	/// <summary>
	/// Has no null check on _targetUnit; the target's current chip is passed on unchanged.
	/// </summary>
	private MapChipObject getNearHealPosition(UnitObject _actionUnit,UnitObject _targetUnit){
		MapChipObject tTargetMapChip = _targetUnit.getNowMapChip();
		return getNearHealPosition(_actionUnit,tTargetMapChip);
	}

	/// <summary>
	/// Finds a chip from which _actionUnit can heal the target chip. Its own chip is returned at
	/// once when in range; otherwise it takes the reached, passable, empty chip with the largest
	/// movePower, keeping the first on ties. It returns null when none qualifies.
	/// </summary>
	private MapChipObject getNearHealPosition(UnitObject _actionUnit,MapChipObject _targetMapChip){
		int tMinRange = _actionUnit.getHealRangeMin();
		int tMaxRange = _actionUnit.getHealRangeMax();
		MapChipObject tTargetMapChip = _targetMapChip;
		MapChipObject tExistMapChip = null;
		MapChipObject tNOExistMapChip = null;
		int tStartX = tTargetMapChip.posX - tMaxRange;
		int tEndX = tTargetMapChip.posX + tMaxRange;
		int tStartY = tTargetMapChip.posY - tMaxRange;
		int tEndY = tTargetMapChip.posY + tMaxRange;
		if(tStartX < GlobalData.Get().mapMovePossible_x){tStartX = GlobalData.Get().mapMovePossible_x;}
		if((GlobalData.Get().mapMovePossible_w-1) < tEndX){tEndX = GlobalData.Get().mapMovePossible_w-1;}
		if(tStartY < GlobalData.Get().mapMovePossible_y){tStartY = GlobalData.Get().mapMovePossible_y;}
		if((GlobalData.Get().mapMovePossible_h-1) < tEndY){tEndY = GlobalData.Get().mapMovePossible_h-1;}
		for(int x=tStartX;x<=tEndX;x++){
			for(int y=tStartY;y<=tEndY;y++){
				int tDistance = Mathf.Abs(x-tTargetMapChip.posX) + Mathf.Abs(y-tTargetMapChip.posY);
				if(tMinRange <= tDistance && tDistance <= tMaxRange){
					if(this.map[x][y].getUnitObject() == _actionUnit){
						tExistMapChip = this.map[x][y];
						return tExistMapChip;
					}else if(this.map[x][y].routeObject.befor != null){
						if(0 < this.map[x][y].getMoveCost(_actionUnit.getParamMoveType())){
							if(this.map[x][y].getUnitObject() == null){
								if(tExistMapChip == null){
									tExistMapChip = this.map[x][y];
								}else if(tExistMapChip.routeObject.movePower < this.map[x][y].routeObject.movePower){
									tExistMapChip = this.map[x][y];
								}
							}
						}else{
							if(this.map[x][y].getUnitObject() == null){
								if(tNOExistMapChip == null){
									tNOExistMapChip = this.map[x][y];
								}else if(tNOExistMapChip.routeObject.movePower < this.map[x][y].routeObject.movePower){
									tNOExistMapChip = this.map[x][y];
								}
							}
						}
					}
				}
			}
		}
		return tExistMapChip;
	}

	/// <summary>
	/// Walks the route list to the target unit's chip and returns the first chip in that order with
	/// no unit on it, or null when every chip is occupied or the list is empty.
	/// </summary>
	private MapChipObject getNearMovePosition(UnitObject _actionUnit,UnitObject _targetUnit){
		MapChipObject tMoveChip = null;
		List<MapChipObject> tMoveChipList = new List<MapChipObject>();
		_targetUnit.getNowMapChip().routeObject.getMoveList(tMoveChipList);
		for(int i=0;i<tMoveChipList.Count;i++){
			if(tMoveChipList[i].getUnitObject() == null){
				tMoveChip = tMoveChipList[i];
				break;
			}
		}
		return tMoveChip;
	}

	/// <summary>
	/// Looks only at the four orthogonal neighbours of _targetMapChip, since the 3x3 box is
	/// filtered to distance exactly 1. _actionUnit's own chip wins at once. Otherwise it picks the
	/// reached, passable chip with the largest movePower, keeping the first on ties. When
	/// _optionFlag is true the chip must also be empty.
	/// </summary>
	private MapChipObject getNearPosition(UnitObject _actionUnit,MapChipObject _targetMapChip, bool _optionFlag){
		int tMinRange = 1;
		int tMaxRange = 1;
		MapChipObject tTargetMapChip = _targetMapChip;
		MapChipObject tExistMapChip = null;
		int tStartX = tTargetMapChip.posX - tMaxRange;
		int tEndX = tTargetMapChip.posX + tMaxRange;
		int tStartY = tTargetMapChip.posY - tMaxRange;
		int tEndY = tTargetMapChip.posY + tMaxRange;
		if(tStartX < GlobalData.Get().mapMovePossible_x){tStartX = GlobalData.Get().mapMovePossible_x;}
		if((GlobalData.Get().mapMovePossible_w-1) < tEndX){tEndX = GlobalData.Get().mapMovePossible_w-1;}
		if(tStartY < GlobalData.Get().mapMovePossible_y){tStartY = GlobalData.Get().mapMovePossible_y;}
		if((GlobalData.Get().mapMovePossible_h-1) < tEndY){tEndY = GlobalData.Get().mapMovePossible_h-1;}
		for(int x=tStartX;x<=tEndX;x++){
			for(int y=tStartY;y<=tEndY;y++){
				int tDistance = Mathf.Abs(x-tTargetMapChip.posX) + Mathf.Abs(y-tTargetMapChip.posY);
				if(tMinRange <= tDistance && tDistance <= tMaxRange){
					if(this.map[x][y].getUnitObject() == _actionUnit){
						tExistMapChip = this.map[x][y];
						return tExistMapChip;
					}else if(this.map[x][y].routeObject.befor != null){
						if(_optionFlag){
							if(0 < this.map[x][y].getMoveCost(_actionUnit.getParamMoveType()) && this.map[x][y].getUnitObject() == null){
								if(tExistMapChip == null){
									tExistMapChip = this.map[x][y];
								}else if(tExistMapChip.routeObject.movePower < this.map[x][y].routeObject.movePower){
									tExistMapChip = this.map[x][y];
								}
							}
						}else{
							if(0 < this.map[x][y].getMoveCost(_actionUnit.getParamMoveType())){
								if(tExistMapChip == null){
									tExistMapChip = this.map[x][y];
								}else if(tExistMapChip.routeObject.movePower < this.map[x][y].routeObject.movePower){
									tExistMapChip = this.map[x][y];
								}
							}
						}
					}
				}
			}
		}
		return tExistMapChip;
	}
}
