using UnityEngine;
using System.Collections.Generic;

public partial class GameManager : MonoBehaviour
{
#if GAMEMANAGER_REPEATS
	private List<UnitObject> unitList;
	private List<List<MapChipObject>> map;
	public GameObject[] mapLayerPanel;
	public UiActiveBattleWindow uiActiveBattleWindow;
#endif

	/// <summary>
	/// Returns true when the acting unit can hit any tile of the target's footprint from where it
	/// stands now, without moving. Same attribute, a null unit or a unit that cannot attack gives
	/// false.
	/// </summary>
	private bool checkNoMoveAttack(UnitObject _actionUnit, UnitObject _targetUnit)
	{
		if( _actionUnit == null || _targetUnit == null )
		{
			return false;
		}
		
		// 属性チェック
		if( _actionUnit.attribute == _targetUnit.attribute )
		{
			return false;
		}
		
		// 攻撃できない
		if( !_actionUnit.checkAttackTarget() )
		{
			return false;
		}
		
		int attacRangeMin = _actionUnit.getAttackRangeMin();
		int attacRangeMax = _actionUnit.getAttackRangeMax();
		int actionUnit_x = _actionUnit.getNowMapChip().posX;
		int actionUnit_y = _actionUnit.getNowMapChip().posY;
		int x = _targetUnit.getNowMapChip().posX;
		int y = _targetUnit.getNowMapChip().posY;
		int w = _targetUnit.sizeWidth;
		int h = _targetUnit.sizeHeight;
		
		// A unit may cover w by h tiles, so every covered tile is tested and the nearest one
		// decides. Example: actor at (2,2), range 1..1, a 2x2 target at (3,1) covers (3,2), at
		// distance 1, so it is in reach.
		for( int i = x; i < x + w; i++ )
		{
			for( int j = y; j < y + h; j++ )
			{
				// Manhattan distance, so reach is a diamond on the grid, not a circle.
				int distance = Mathf.Abs( i - actionUnit_x ) + Mathf.Abs( j - actionUnit_y );
				
				if( attacRangeMin <= distance && distance <= attacRangeMax )
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Picks a random tile in the w by h area that has no unit, no map object and a positive move
	/// cost for move type 0. If none qualifies it falls back to the corner (_x, _y) even when that
	/// tile is occupied, so callers must cope with a blocked result.
	/// </summary>
	private Vector2 getUnitRandomPosition( int _x, int _y, int _w, int _h )
	{
		int moveType = 0;
		List<Vector2> usePosition = new List<Vector2>();
		
		for( int i = _x; i < _x + _w; i++ )
		{
			for( int j = _y; j < _y + _h; j++ )
			{
				// The area is not clipped to the map here; the caller must keep it inside the grid
				// or the index throws.
				if( map[i][j].getUnitObject() == null && map[i][j].getMapObject() == null && 0 < map[i][j].getMoveCost( moveType ) )
				{
					Vector2 position = new Vector2( i, j );
					
					usePosition.Add( position );
				}
			}
		}
		
		int random = 0;
		
		if( 0 < usePosition.Count )
		{
			// The upper bound passed is Count, so getRandom must treat it as exclusive or the
			// index below overflows.
			random = GlobalData.Get().getRandom( 0, usePosition.Count );
		}
		else
		{
			Vector2 position = new Vector2( _x, _y );
			usePosition.Add( position );
		}
		
		return usePosition[random];
	}
	
	/// <summary>
	/// Same as getUnitRandomPosition, except that a map object is allowed and an existing trap
	/// blocks the tile.
	/// </summary>
	private Vector2 getTrapRandomPosition( int _x, int _y, int _w, int _h )
	{
		int moveType = 0;
		List<Vector2> usePosition = new List<Vector2>();
		
		for( int i = _x; i < _x + _w; i++ )
		{
			for( int j = _y; j < _y + _h; j++ )
			{
				if( map[i][j].getUnitObject() == null && map[i][j].getTrapObject() == null && 0 < map[i][j].getMoveCost( moveType ) )
				{
					Vector2 position = new Vector2( i, j );
					
					usePosition.Add( position );
				}
			}
		}
		
		int random = 0;
		
		if( 0 < usePosition.Count )
		{
			random = GlobalData.Get().getRandom( 0, usePosition.Count );
		}
		else
		{
			Vector2 position = new Vector2( _x, _y );
			usePosition.Add( position );
		}
		
		return usePosition[random];
	}
	
	/// <summary>
	/// Collects units on the four orthogonal neighbours, clipped to the movable area. A negative
	/// _attribute takes every unit; otherwise only units of that attribute are taken. Order is up,
	/// down, left, right.
	/// </summary>
	private List<UnitObject> getAdjacentUnitList( int _x, int _y,  int _attribute )
	{
		List<UnitObject> adjacentUnitList = new List<UnitObject>();
		
		int x = _x;
		int y = _y;
		
		UnitObject obj;
		
		if( GlobalData.Get().mapMovePossible_y < y )
		{
			obj = map[x][y-1].getUnitObject();
			if( obj != null )
			{
				if( obj.attribute == _attribute || _attribute < 0 )
				{
					adjacentUnitList.Add( obj );
				}
			}
		}
		if( y < GlobalData.Get().mapMovePossible_h - 1 )
		{
			obj = map[x][y+1].getUnitObject();
			if( obj != null )
			{
				if( obj.attribute == _attribute || _attribute < 0 )
				{
					adjacentUnitList.Add( obj );
				}
			}
		}
		if( GlobalData.Get().mapMovePossible_x < x )
		{
			obj = map[x-1][y].getUnitObject();
			if( obj != null )
			{
				if( obj.attribute == _attribute || _attribute < 0 )
				{
					adjacentUnitList.Add( obj );
				}
			}
		}
		if( x < GlobalData.Get().mapMovePossible_w - 1 )
		{
			obj = map[x+1][y].getUnitObject();
			if( obj != null )
			{
				if( obj.attribute == _attribute || _attribute < 0 )
				{
					adjacentUnitList.Add( obj );
				}
			}
		}
		
		return adjacentUnitList;
	}
	
	/// <summary>
	/// Lists every unit, allies included, that _targetUnit can strike from its current tile;
	/// checkNoMoveAttack filters out same-attribute units.
	/// </summary>
	private List<UnitObject> getWeaponRangeUnitList( UnitObject _targetUnit )
	{
		List<UnitObject> list = new List<UnitObject>();
		for( int i = 0; i < unitList.Count; i++ )
		{
			if( checkNoMoveAttack( _targetUnit, unitList[i] ) )
			{
				list.Add( unitList[i] );
			}
		}
		return list;
	}
	
	public class TutorialReservData
	{
		public int tutorialId;
		public int tutorialState;
		public int other;
		
		public TutorialReservData()
		{
		}
	}
	
	public class AdvEventData
	{
		public int advId;
		public int eventType;
		public int eventValue;
		
		public AdvEventData()
		{
		}
	}
	
	public class TriggerEventWaitTurn
	{
		public int triggerEventId;
		public int waiTurn;
		public TriggerEventWaitTurn()
		{
		}
	}
	
	public class TriggerEventExamineData
	{
		public int id;
		public int triggerEventId;
		public int examineCounter;
		public int x;
		public int y;
		public int w;
		public int h;
		public MapObject target;

		public TriggerEventExamineData()
		{
			target = null;
		}
	}
	
	public class AllyUnitInitPos
	{
		public int id;
		public int x;
		public int y;
		public int w;
		public int h;
	}

	public class RebornEnemyData
	{
	//条件用 =================================
		public int x;
		public int y;
		public int w;
		public int h;
		public int groupId;
	//データ用 =================================
		public int firstTurn;
		public int rebornTurn;
		public int loop;
		public int rebornCounter;
		public int nextReborn;
		public int id;//ID
		public bool doFlag;
		public UnitObject checkUnitObject;

		public RebornEnemyData()
		{
			checkUnitObject = null;
		}
	}
	
	public class ActionBeforEffect
	{
		public int type;
		public int valueType;
		public int value;
	}
	
	public class mapChipDamageData
	{
		public int mapChipId;
		public int damageType;
		public int damageValue;
	}
	
	public class mapWarpArea
	{
		public int id;
		public int a_posX;
		public int a_posY;
		public int b_posX;
		public int b_posY;
		public int warpType;
	}
	
	public class MapChipAddHistoryData
	{
		public int x;
		public int y;
		public int mapChipId;
	}
	
	private class mapWarpCounterTriggerData
	{
		public int id;
		public int counter;
		public int triggerId;
	}
	
	private struct AiWaitReleaseAreaData
	{
		public int id;
		public int x;
		public int y;
		public int w;
		public int h;
	}
	
	private struct ConditionsArriveData
	{
		public int id;
		public int x;
		public int y;
		public int w;
		public int h;
	}
	
	private struct triggerUnitEventData
	{
		public int unitId;
		public int eventId;
		public int mapId;
	}
	
	// 強制対戦の作成
	public void createUnitObjectVs( JSONObject _s )
	{
		// The unit is added to unitList before the dead check, so a dead unit still stays in the
		// list, in retreat state.
		UnitObject unitObject = UnitObject.CreateObjectInterrupt( mapLayerPanel[(int)GlobalData.MapObjectType.UNIT].gameObject, map, _s );
		unitList.Add( unitObject );
		
		if( unitObject.checkDead() )
		{
			unitObject.setState(UnitObject.STATE_RETREAT_END_2);
		}
		else
		{
			unitObject.updateAttackRange();
			
			UiActiveBattleIcon uiActiveBattleIcon = uiActiveBattleWindow.createIcon( unitObject, 0 );
			unitObject.setUiActiveBattleIcon( uiActiveBattleIcon );
			unitObject.setVsEnemy();
			unitObject.setState( UnitObject.STATE_SET_EFFECT );
		}
	}
}
