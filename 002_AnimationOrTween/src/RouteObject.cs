using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Route search of one tile, the move counterpart of AttackRangeObject. search floods from the
/// unit's tile; each tile keeps the move power left on reaching it (movePower, the start tile
/// holds move + 1, so a reachable tile holds 1 or more), the step count (moveNumber) and the tile
/// it came from (befor), so getMoveList gives the route back to the start. From each tile where
/// the unit may stop, the attack and heal ranges are searched.
/// </summary>
public class RouteObject
{
	// 敵のいるマスも通り抜けて探す(AIの追跡用)
	public static bool enemyOverAreaflag = false;
	
	public int movePower;
	public int moveNumber;
	public MapChipObject befor;
	
	private List<List<MapChipObject>> map;
	private int targetPosX;
	private int targetPosY;
	private bool searchFlag;
	
	public RouteObject()
	{
		clear();
	}
	
	/// <summary>
	/// _searchDir 0 marks the start tile; otherwise it holds the bit of the direction just taken
	/// (1 up, 2 down, 4 left, 8 right), and the next step does not turn back. With _overFlag the
	/// flood goes on past the move power (movePower 0 or less), so a far target still has a route.
	/// </summary>
	public void search( UnitObject _targetUnit, int _move, int _attackRange, int _healRange, int _attribute, bool _overFlag, int _searchDir, MapChipObject _befor, int _moveNumber = 0 )
	{
		MapChipObject mapChip = map[targetPosX][targetPosY];
		UnitObject unitObject = mapChip.getUnitObject();
		int power = _move + 1;
		
		if( _searchDir != 0 )
		{
			int cost = mapChip.getMoveCost( _targetUnit.getParamMoveType() );
			if( cost <= 0 )
			{
				return;
			}
			MapObject mapObject = mapChip.getMapObject();
			if( mapObject != null && !mapObject.moveFlag )
			{
				return;
			}
			// 敵のいるマスは通れない
			if( unitObject != null && unitObject.attribute != _attribute && !enemyOverAreaflag )
			{
				return;
			}
			power = _move - cost;
			if( power <= 0 && !_overFlag )
			{
				return;
			}
			// A tile already reached with at least as much power left adds nothing.
			if( searchFlag && power <= movePower )
			{
				return;
			}
		}
		
		searchFlag = true;
		movePower = power;
		moveNumber = _moveNumber;
		befor = _befor;
		
		if( GlobalData.Get().gameManager.moveRangeMax < power )
		{
			GlobalData.Get().gameManager.moveRangeMax = power;
		}
		
		// 止まれるマスから攻撃・回復範囲
		if( 0 < power && ( unitObject == null || unitObject == _targetUnit ) )
		{
			mapChip.attackRangeObject.search( _targetUnit, _attackRange, _healRange, _attribute, 0 );
		}
		
		if( _searchDir != 2 && GlobalData.Get().mapMovePossible_y < targetPosY )
		{
			map[targetPosX][targetPosY-1].routeObject.search( _targetUnit, power, _attackRange, _healRange, _attribute, _overFlag, 1, mapChip, _moveNumber + 1 );
		}
		if( _searchDir != 1 && targetPosY < GlobalData.Get().mapMovePossible_h - 1 )
		{
			map[targetPosX][targetPosY+1].routeObject.search( _targetUnit, power, _attackRange, _healRange, _attribute, _overFlag, 2, mapChip, _moveNumber + 1 );
		}
		if( _searchDir != 8 && GlobalData.Get().mapMovePossible_x < targetPosX )
		{
			map[targetPosX-1][targetPosY].routeObject.search( _targetUnit, power, _attackRange, _healRange, _attribute, _overFlag, 4, mapChip, _moveNumber + 1 );
		}
		if( _searchDir != 4 && targetPosX < GlobalData.Get().mapMovePossible_w - 1 )
		{
			map[targetPosX+1][targetPosY].routeObject.search( _targetUnit, power, _attackRange, _healRange, _attribute, _overFlag, 8, mapChip, _moveNumber + 1 );
		}
	}
	
	/// <summary>
	/// Reached this turn, with move power left on arrival.
	/// </summary>
	public bool chechActive()
	{
		return searchFlag && 0 < movePower;
	}
	
	public int getMovePower()
	{
		return movePower;
	}
	
	/// <summary>
	/// Adds this tile, then the tiles back to the start: the target comes first, the start last.
	/// </summary>
	public void getMoveList( List<MapChipObject> _list )
	{
		_list.Add( map[targetPosX][targetPosY] );
		if( befor != null )
		{
			befor.routeObject.getMoveList( _list );
		}
	}
	
	public void clear()
	{
		searchFlag = false;
		movePower = -1;
		moveNumber = 0;
		befor = null;
	}
	
	public void setMapChipObject( List<List<MapChipObject>> _map, int _targetPosX, int _targetPosY )
	{
		map = _map;
		targetPosX = _targetPosX;
		targetPosY = _targetPosY;
	}
}
