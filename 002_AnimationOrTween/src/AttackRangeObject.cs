/*
 * Each map tile owns one of these, and search floods attack and heal reach outward from a unit
 * across neighbouring tiles, marking the tiles within attack range and the tiles that can receive
 * healing. setMapChipObject must give every instance the shared grid and its own coordinates
 * before any search. clear must run on every tile before a new search, because the flags and best
 * ranges left by one flood would prune the next. chechAttackRange and chechHealRange then combine
 * these marks with the tile's current flash type.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackRangeObject
{
	/// <summary>
	/// Largest remaining attack and heal range with which the flood has reached this tile; a later
	/// arrival carrying no more of either is cut off.
	/// </summary>
	public int attackRangePower = 0;
	public int healRangePower = 0;
	
	private List<List<MapChipObject>> map;
	private int targetPosX;
	private int targetPosY;
	private bool searchAttackFlag;
	private bool searchHealFlag;
	private bool searchHealFlag_2;
	private int attackRangeMax;
	private int attackRangeMin;
	private int healRangeMax;
	private int healRangeMin;
	private bool upFlag;
	private bool downFlag;
	private bool leftFlag;
	private bool rightFlag;
	private int attribute;
	public bool searchFlag;
	
	public AttackRangeObject()
	{
		attackRangePower = 0;
		healRangePower = 0;
	}

	public void search( UnitObject _targetUnit, int _attacRange, int _healRange, int _attribute, int _searchDir )
	{
		if( _attacRange <= 0 && _healRange <= 0 )
		{
			return;
		}
		
		attribute = _attribute;
		
		int attacRange = 0;
		int healRange = 0;
		
		attackRangeMax = GlobalData.Get().activeUnitAttackRangeMax;
		attackRangeMin = GlobalData.Get().activeUnitAttackRangeMin;
		
		healRangeMax = GlobalData.Get().activeUnitHealRangeMax;
		healRangeMin = GlobalData.Get().activeUnitHealRangeMin;
		
		if( _searchDir == 0 )
		{
			attacRange = _attacRange;
			healRange = _healRange;
		}
		else
		{
			// Remaining range drops by one per step but not on the first step from the origin, so
			// this equals steps taken minus one. Example: a first call passing attackRangeMax 3
			// with attackRangeMin 2 gives a tile two steps out 2, so 1, and 1 <= 1 <= 3 marks it;
			// one step out gives 0 and fails.
			int searchAttacRange = attackRangeMax - _attacRange;
			
			MapObject mapObject = map[targetPosX][targetPosY].getMapObject();
			UnitObject unitObject = map[targetPosX][targetPosY].getUnitObject();
			
			if( attackRangeMin - 1 <= searchAttacRange && searchAttacRange <= attackRangeMax )
			{
				// 敵ユニットが存在
				// マップオブジェクトが存在しない
				// マップオブジェクトが存在し且つ移動できるならば範囲
				if( unitObject != null || mapObject == null || mapObject.moveFlag )
				{
					searchAttackFlag = true;
				}
			}
			
			int searchHealRange = healRangeMax - _healRange;
			
			if( healRangeMin - 1 <= searchHealRange && searchHealRange <= healRangeMax )
			{
				if( mapObject != null && !mapObject.moveFlag )
				{
					// 移動できないマップオブジェクトが地点にあった時は回復フラグしない
				}
				else
				{
					// 何も無いので入る
					if( unitObject == null )
					{
						searchHealFlag = true;
					}
					// 同じ勢力
					// ターゲットユニットと違う
					// 移動中でない
					else if( unitObject.attribute == _attribute && _targetUnit != unitObject && !unitObject.checkObject() )
					{
						// HPが減っている場合
						if( unitObject.getParamHpNow() < unitObject.getParamHpMax() || unitObject.checkMedical() )
						{
							searchHealFlag_2 = true;
						}
					}
				}
			}
			
			// A tile already reached with at least as much of both ranges has nothing new to
			// spread.
			if( searchFlag && _attacRange <= attackRangePower && _healRange <= healRangePower )
			{
				return;
			}
			else
			{
				if( attackRangePower < _attacRange )
				{
					attackRangePower = _attacRange;
				}
				if( healRangePower < _healRange )
				{
					healRangePower = _healRange;
				}
			}
			
			// Tiles holding _targetUnit pass the ranges on undiminished, so a unit covering
			// several tiles measures reach from its whole footprint; such a tile spreads only
			// once.
			if( _targetUnit == null || _targetUnit != map[targetPosX][targetPosY].getUnitObject() )
			{
				attacRange = _attacRange - 1;
				healRange = _healRange - 1;
			}
			else
			{
				if( searchFlag )
				{
					return;
				}
				else
				{
					attacRange = _attacRange;
					healRange = _healRange;
				}
			}
		}
		
		// Set before recursing, so other paths that reach this tile meet the pruning check above.
		searchFlag = true;
		
		// Bits 1, 2, 4 and 8 block up, down, left and right. Each call into a neighbour sets the
		// bit pointing back, so the bits accumulate and a path never reverses on either axis. The
		// mapMovePossible bounds clip the spread.
		if( ( _searchDir & 1 ) == 0 && GlobalData.Get().mapMovePossible_y < targetPosY )
		{
			map[targetPosX][targetPosY-1].attackRangeObject.search( _targetUnit, attacRange, healRange, _attribute, _searchDir | 2 );
		}
		if( ( _searchDir & 2 ) == 0 && targetPosY < GlobalData.Get().mapMovePossible_h - 1 )
		{
			map[targetPosX][targetPosY+1].attackRangeObject.search( _targetUnit, attacRange, healRange, _attribute, _searchDir | 1 );
		}
		if( ( _searchDir & 4) == 0 && GlobalData.Get().mapMovePossible_x < targetPosX )
		{
			map[targetPosX-1][targetPosY].attackRangeObject.search( _targetUnit, attacRange, healRange, _attribute, _searchDir | 8 );
		}
		if( ( _searchDir & 8 ) == 0 && targetPosX < GlobalData.Get().mapMovePossible_w - 1 )
		{
			map[targetPosX+1][targetPosY].attackRangeObject.search( _targetUnit, attacRange, healRange, _attribute, _searchDir | 4 );
		}
	}

	public bool chechAttackRange()
	{
		// -1 and 1 match FLASH_TYPE_NON and FLASH_TYPE_ATTACK, so a tile showing any other flash
		// is never reported as attack range.
		if( map[targetPosX][targetPosY].getActiveFlashType() == -1 || map[targetPosX][targetPosY].getActiveFlashType() == 1 )
		{
			if( searchAttackFlag )
			{
				return true;
			}
		}
		return false;
	}
	
	public bool chechHealRange()
	{
		// An injured ally counts as heal range whatever flash the tile shows; an empty tile needs
		// the same flash test as attack.
		if( searchHealFlag_2 )
		{
			return true;
		}
		
		if( map[targetPosX][targetPosY].getActiveFlashType() == -1 || map[targetPosX][targetPosY].getActiveFlashType() == 1 )
		{
			if( searchHealFlag )
			{
				return true;
			}
		}
		
		return false;
	}

	public void clear()
	{
		attackRangePower = 0;
		healRangePower = 0;
		
		searchFlag = false;
		
		searchAttackFlag = false;
		searchHealFlag = false;
		searchHealFlag_2 = false;
		upFlag = false;
		downFlag = false;
		leftFlag = false;
		rightFlag = false;
	}
	
	public void setMapChipObject( List<List<MapChipObject>> _map, int _targetPosX, int _targetPosY )
	{
		map = _map;
		targetPosX = _targetPosX;
		targetPosY = _targetPosY;
	}
	
	public void getMoveList( List<MapChipObject> _list )
	{
		_list.Add( getMapChip() );
	}
	
	public MapChipObject getMapChip()
	{
		return map[targetPosX][targetPosY];
	}
}
