/*
 * Handles a unit's presentation, its stage-driven AI setup, and several per-unit lookups. Fade and
 * colour tweens are recorded in myTweenList so that clearMyTween can stop them together, and
 * defaultColor keeps the alpha that setDefaultColor_2 later restores. readStageDataAi follows a
 * chain of AI records: element 0 picks the effect, element 1 names the next record, and elements 2
 * and 3 carry arguments. Adjacent unit, chest and door searches look at the four grid neighbours
 * within the GlobalData movable bounds. getSkillIdList rebuilds both the base skill list and
 * extensionSkillList, which getHandSkillCount, getHandSkill and setSkillUnavailable then read as
 * one combined index range.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class UnitObject : MonoBehaviour
{
	public void setAlpha_2( float _a )
	{
		// Storing the alpha in defaultColor lets setDefaultColor_2 keep this transparency instead
		// of snapping back to opaque.
		defaultColor.a = _a;
		for( int i=0; i<spriteRendererList.Count; i++ )
		{
			Util.set_alpha( spriteRendererList[ i ], _a );
		}
		for( int i=0; i<charaSpriteRendererList.Count; i++ )
		{
			Util.set_alpha( charaSpriteRendererList[ i ], _a );
		}
		// Shadows are scaled by shadowAlpha, so with shadowAlpha 0.5 and _a 0.8 the shadows get
		// alpha 0.4.
		for( int i=0; i<shadowSpriteRendererList.Count; i++ )
		{
			Util.set_alpha( shadowSpriteRendererList[ i ], _a*shadowAlpha );
		}
	}

	/// <summary>
	/// Each body and character sprite tweens from white to the given colour over one second with no
	/// delay. Shadows are not tinted. The tweens go into myTweenList so clearMyTween can stop them.
	/// </summary>
	public void setColorTween_2( float _r, float _g, float _b )
	{
		for( int i=0; i<spriteRendererList.Count; i++ )
		{
			MyTween myTween = MyTween.Add( spriteRendererList[ i ].gameObject, 1f, 0f, MyTween.Loop.ONCE ).Color( new Color( 1,1,1 ), new Color(_r,_g,_b), null );
			myTweenList.Add( myTween );
		}
		for( int i=0; i<charaSpriteRendererList.Count; i++ )
		{
			MyTween myTween = MyTween.Add( charaSpriteRendererList[ i ].gameObject, 1f, 0f, MyTween.Loop.ONCE ).Color( new Color( 1,1,1 ), new Color(_r,_g,_b), null );
			myTweenList.Add( myTween );
		}
	}

	/// <summary>
	/// Writes defaultColor, including whatever alpha setAlpha_2 or fade_2 last stored, straight
	/// onto body and character sprites. Shadows are left untouched.
	/// </summary>
	public void setDefaultColor_2()
	{
		for( int i=0; i<spriteRendererList.Count; i++ )
		{
			spriteRendererList[ i ].color = defaultColor;
		}
		for( int i=0; i<charaSpriteRendererList.Count; i++ )
		{
			charaSpriteRendererList[ i ].color = defaultColor;
		}
	}

	public void fadeOut_2()
	{
		defaultColor.a = 0f;
		fade_2( 0.5f, 0f, 1f, 0f );
	}

	public void fadeIn_2()
	{
		defaultColor.a = 1f;
		fade_2( 0.5f, 0f, 0f, 1f );
	}

	/// <summary>
	/// The end alpha is stored in defaultColor before the tweens start, so a later
	/// setDefaultColor_2 matches the faded-to state. Every tween is recorded for clearMyTween.
	/// </summary>
	void fade_2( float _duration, float _delay, float _start, float _end )
	{
		defaultColor.a = _end;
		for( int i=0; i<spriteRendererList.Count; i++ )
		{
			MyTween myTween = MyTween.Add( spriteRendererList[ i ].gameObject, _duration, _delay, MyTween.Loop.ONCE ).Fade( _start, _end, null );
			myTweenList.Add( myTween );
		}
		for( int i=0; i<charaSpriteRendererList.Count; i++ )
		{
			MyTween myTween = MyTween.Add( charaSpriteRendererList[ i ].gameObject, _duration, _delay, MyTween.Loop.ONCE ).Fade( _start, _end, null );
			myTweenList.Add( myTween );
		}
		// Shadow fades are scaled by shadowAlpha. For example, fadeIn_2 with shadowAlpha 0.5
		// tweens the shadow from 0 to 0.5, not from 0 to 1.
		for( int i=0; i<shadowSpriteRendererList.Count; i++ )
		{
			MyTween myTween = MyTween.Add( shadowSpriteRendererList[ i ].gameObject, _duration, _delay, MyTween.Loop.ONCE ).Fade( _start*shadowAlpha, _end*shadowAlpha, null );
			myTweenList.Add( myTween );
		}
	}

	/// <summary>
	/// Over 0.3 seconds, squashes the whole unit horizontally to zero width while stretching it to
	/// twice its height. This tween is not added to myTweenList, so clearMyTween does not stop it.
	/// </summary>
	void warpOut()
	{
		MyTween.Add( gameObject, 0.3f, 0f, MyTween.Loop.ONCE ).Scale( new Vector3(0f,2f), null );
	}

	/// <summary>
	/// Starts from the squashed shape that warpOut ends on, then tweens back to normal scale over
	/// 0.3 seconds.
	/// </summary>
	void warpIn()
	{
		Util.set_scale( gameObject, 0f, 2f );
		MyTween.Add( gameObject, 0.3f, 0f, MyTween.Loop.ONCE ).Scale( new Vector3(1f,1f), null );
	}

	void fadeSpriteRenderer( float _duration, float _delay, float _start, float _end )
	{
		for( int i=0; i<spriteRendererList.Count; i++ )
		{
			MyTween myTween = MyTween.Add( spriteRendererList[ i ].gameObject, _duration, _delay, MyTween.Loop.ONCE ).Fade( _start, _end, null );
			myTweenList.Add( myTween );
		}
	}

	/// <summary>
	/// Entries can be null, so each is checked before Stop. Clearing afterwards keeps stopped
	/// tweens from being stopped again on the next call.
	/// </summary>
	void clearMyTween()
	{
		for( int i=0; i<myTweenList.Count; i++ )
		{
			if( myTweenList[ i ] != null )
			{
				myTweenList[ i ].Stop();
			}
		}
		myTweenList.Clear();
	}

	/// <summary>
	/// Must run before addShortEffectId, which assumes the list already exists.
	/// </summary>
	public void clearShortEffectList()
	{
		if( shortEffectList == null )
		{
			shortEffectList = new List<int>();
		}
		else
		{
			shortEffectList.Clear();
		}
	}

	public void addShortEffectId( int _id )
	{
		shortEffectList.Add( _id );
	}

	/// <summary>
	/// With no queued effects the unit goes straight to waiting. Otherwise playback restarts from
	/// the first queued id.
	/// </summary>
	public void startShortEffect()
	{
		if( shortEffectList == null || shortEffectList.Count == 0 )
		{
			setState( STATE_WAIT );
			return;
		}

		shortEffectIndex = 0;
		setState( STATE_SHORT_EFFECT );
	}

	/// <summary>
	/// Records whose id is negative or past the end of unitAiData are ignored, which also ends the
	/// chain. A record with magic number 0 stops without following its link. Unknown numbers apply
	/// nothing but still follow element 1.
	/// </summary>
	public void readStageDataAi( int _aiId )
	{
		if( GlobalData.Get().stageData == null )
			return;

		if( GlobalData.Get().stageData.unitAiData.Count <= _aiId || _aiId < 0 )
			return;

		int magicNumber = GlobalData.Get().stageData.unitAiData[ _aiId ][0];
		if( magicNumber == 0 )
		{
			return;
		}
		else if( magicNumber == 1 )
		{
			setAiState(0);
		}
		else if( magicNumber == 2 )
		{
			setAiState(1);
		}
		else if( magicNumber == 3 )
		{
			// Number 3 sets AI state 3 through setAiMoveTurn, using element 2 as the turn. Number
			// 11 does the same for state 2 and an area id.
			setAiMoveTurn( GlobalData.Get().stageData.unitAiData[ _aiId ][2] );
		}
		else if( magicNumber == 4 )
		{
			// Elements 2 and 3 are passed to the game manager as x and y to fetch the target map
			// chip.
			moveTargetMapChip = GlobalData.Get().gameManager.getMapChip( GlobalData.Get().stageData.unitAiData[ _aiId ][2], GlobalData.Get().stageData.unitAiData[ _aiId ][3] );
		}
		else if( magicNumber == 5 )
		{
			moveTargetUnitMapId = GlobalData.Get().stageData.unitAiData[ _aiId ][2];
		}
		else if( magicNumber == 16 )
		{
			moveTargetUnitId = GlobalData.Get().stageData.unitAiData[ _aiId ][2];
		}
		else if( magicNumber == 6 )
		{
			aiNearAttack = 0;
		}
		else if( magicNumber == 7 )
		{
			aiNearAttack = 1;
		}
		else if( magicNumber == 8 )
		{
			aiNearAttack = 2;
		}
		else if( magicNumber == 9 )
		{
			aiCounterAttack = 0;
		}
		else if( magicNumber == 10 )
		{
			aiCounterAttack = 1;
		}
		else if( magicNumber == 11 )
		{
			setAiMoveArea(GlobalData.Get().stageData.unitAiData[ _aiId ][2]);
		}
		else if( magicNumber == 12 )
		{
			aiHealParcent = GlobalData.Get().stageData.unitAiData[ _aiId ][2];
		}
		else if( magicNumber == 13 )
		{
			setAiAttackPriority(0);
		}
		else if( magicNumber == 14 )
		{
			setAiAttackPriority(1);
		}
		else if( magicNumber == 15 )
		{
			setAiAttackPriority(2);
		}
		else if( magicNumber == 17 )
		{
			// Numbers 18, 28 and 31 below also set a move target alongside the priority: 18 and 31
			// a map id, 28 a unit id.
			setAiState(4); // move or attack
		}
		else if( magicNumber == 18 )
		{
			setAiAttackPriority(3);
			moveTargetUnitMapId = GlobalData.Get().stageData.unitAiData[ _aiId ][2];
		}
		else if( magicNumber == 19 )
		{
			setAiAttackPriority(4);
		}
		else if( magicNumber == 20 )
		{
			setAiAttackPriority(5);
		}
		else if( magicNumber == 21 )
		{
			setAiAttackPriority(6);
		}
		else if( magicNumber == 22 )
		{
			setAiAttackPriority(7);
		}
		else if( magicNumber == 23 )
		{
			setAiAttackPriority(8);
		}
		else if( magicNumber == 24 )
		{
			// Each record with number 24 appends one (x, y) waypoint from elements 2 and 3, so a
			// chain of them builds the route in chain order.
			if( patrolRouteList == null )
			{
				patrolRouteList = new List<PatrolRouteData>();
			}
			PatrolRouteData patrolRouteData = new PatrolRouteData();
			patrolRouteData.x = GlobalData.Get().stageData.unitAiData[ _aiId ][2];
			patrolRouteData.y = GlobalData.Get().stageData.unitAiData[ _aiId ][3];
			patrolRouteList.Add( patrolRouteData );
		}
		else if( magicNumber == 25 )
		{
			// Number 25 empties the route and rewinds the index but keeps the list object.
			patrolRouteList.Clear();
			patrolRouteIndex = 0;
		}
		else if( magicNumber == 26 )
		{
			setSleep( true );
		}
		else if( magicNumber == 27 )
		{
			setPoison( true );
			poisonDamage = GlobalData.Get().stageData.unitAiData[ _aiId ][2];
			poisonTurn = GlobalData.Get().stageData.unitAiData[ _aiId ][3];
		}
		else if( magicNumber == 28 )
		{
			setAiAttackPriority(3);
			moveTargetUnitId = GlobalData.Get().stageData.unitAiData[ _aiId ][2];
		}
		else if( magicNumber == 29 )
		{
			// Element 2 acts as a boolean flag: zero gives false, and any other value gives true.
			// Number 30 below works the same way.
			if( GlobalData.Get().stageData.unitAiData[ _aiId ][2] == 0 )
			{
				setAiAttackTargetMoveAfterNear( false );
			}
			else
			{
				setAiAttackTargetMoveAfterNear( true );
			}
		}
		else if( magicNumber == 30 )
		{
			if( GlobalData.Get().stageData.unitAiData[ _aiId ][2] == 0 )
			{
				setAiAttackTargetShortRange( false );
			}
			else
			{
				setAiAttackTargetShortRange( true );
			}
		}
		else if( magicNumber == 31 )
		{
			setAiAttackPriority(9);
			moveTargetUnitMapId = GlobalData.Get().stageData.unitAiData[ _aiId ][2];
		}
		else if( magicNumber == 32 )
		{
			healSearchRange = GlobalData.Get().stageData.unitAiData[ _aiId ][2];
		}
		// Recursion follows element 1 to the next record. A negative or out-of-range link ends the
		// chain through the bounds check at the top.
		readStageDataAi( GlobalData.Get().stageData.unitAiData[ _aiId ][1] );
	}

	/// <summary>
	/// States 0, 2 and 3 all use move state 0, state 1 uses 1, and state 4 uses 2. Any other value
	/// changes aiState but leaves aiMoveState as it was.
	/// </summary>
	public void setAiState( int _state )
	{
		aiState = _state;

		//近い敵を攻撃
		if( aiState == 0 )
		{
			setAiMoveState( 0 );
		}
		//動かない
		else if( aiState == 1 )
		{
			setAiMoveState( 1 );
		}
		//目標位置に動く
		else if( aiState == 2 )
		{
			setAiMoveState( 0 );
		}
		//目標ターン
		else if( aiState == 3 )
		{
			setAiMoveState( 0 );
		}
		else if( aiState == 4 )
		{
			setAiMoveState( 2 );
		}
	}

	/// <summary>
	/// The state is set first because setAiState only touches aiState and aiMoveState, leaving the
	/// area id assigned afterwards intact.
	/// </summary>
	public void setAiMoveArea( int _id )
	{
		setAiState( 2 );
		aiMoveAreaId = _id;
	}

	public void setAiMoveTurn( int _turn )
	{
		setAiState( 3 );
		aiMoveTurn = _turn;
	}

	public void setAiMoveState( int _state )
	{
		aiMoveState = _state;
	}

	public void setAiNearAttack( int _aiNearAttack )
	{
		aiNearAttack = _aiNearAttack;
	}

	public void setAiCounterAttack( int _aiCounterAttack )
	{
		aiCounterAttack = _aiCounterAttack;
	}

	public void setAiAttackPriority( int _aiAttackPriority )
	{
		aiAttackPriority = _aiAttackPriority;
	}

	public void setAiAttackTargetMoveAfterNear( bool _flag )
	{
		aiAttackTargetMoveAfterNear = _flag;
	}

	public bool checkAiAttackTargetMoveAfterNear()
	{
		return aiAttackTargetMoveAfterNear;
	}

	public void setAiAttackTargetShortRange( bool _flag )
	{
		aiAttackTargetShortRange = _flag;
	}

	public bool checkAiAttackTargetShortRange()
	{
		return aiAttackTargetShortRange;
	}

	public bool checkMove()
	{
		return checkMoveFlag;
	}

	public bool checkWait()
	{
		if( state == STATE_WAIT )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Neighbours are checked in the order up (y-1), down (y+1), left (x-1), right (x+1). A lower
	/// bound of mapMovePossible_x or _y is exclusive for the current cell, and _w or _h minus one
	/// is the last usable index. For example, with mapMovePossible_y 3 and posY 3, the y-1 cell is
	/// skipped. A negative _attribute accepts a unit of any attribute.
	/// </summary>
	public List<UnitObject> getAdjacentUnitList( int _attribute )
	{
		List<UnitObject> list = new List<UnitObject>();
		int posX = nowMapChip.posX;
		int posY = nowMapChip.posY;
		UnitObject _unit = null;
		if( GlobalData.Get().mapMovePossible_y < posY )
		{
			_unit = map[ posX ][ posY-1 ].getUnitObject();
			if( ( _unit != null ) && ( _unit.attribute == _attribute || _attribute < 0 ) ) list.Add( _unit );
		}
		if( posY < GlobalData.Get().mapMovePossible_h-1 )
		{
			_unit = map[ posX ][ posY+1 ].getUnitObject();
			if( ( _unit != null ) && ( _unit.attribute == _attribute || _attribute < 0 ) ) list.Add( _unit );
		}
		if( GlobalData.Get().mapMovePossible_x < posX )
		{
			_unit = map[ posX-1 ][ posY ].getUnitObject();
			if( ( _unit != null ) && ( _unit.attribute == _attribute || _attribute < 0 ) ) list.Add( _unit );
		}
		if( posX < GlobalData.Get().mapMovePossible_w-1 )
		{
			_unit = map[ posX+1 ][ posY ].getUnitObject();
			if( ( _unit != null ) && ( _unit.attribute == _attribute || _attribute < 0 ) ) list.Add( _unit );
		}
		return list;
	}

	/// <summary>
	/// Uses the same neighbour order and bounds as getAdjacentUnitList, but returns the first chip
	/// holding a chest, or null when none does.
	/// </summary>
	public MapChipObject getAdjacentChest()
	{
		int posX = nowMapChip.posX;
		int posY = nowMapChip.posY;
		MapChipObject _mapChip = null;
		if( GlobalData.Get().mapMovePossible_y < posY )
		{
			_mapChip = map[ posX ][ posY-1 ];
			if( _mapChip.checkChest() ) return _mapChip;
		}
		if( posY < GlobalData.Get().mapMovePossible_h-1 )
		{
			_mapChip = map[ posX ][ posY+1 ];
			if( _mapChip.checkChest() ) return _mapChip;
		}
		if( GlobalData.Get().mapMovePossible_x < posX )
		{
			_mapChip = map[ posX-1 ][ posY ];
			if( _mapChip.checkChest() ) return _mapChip;
		}
		if( posX < GlobalData.Get().mapMovePossible_w-1 )
		{
			_mapChip = map[ posX+1 ][ posY ];
			if( _mapChip.checkChest() ) return _mapChip;
		}
		return null;
	}

	/// <summary>
	/// Cells without a map object are skipped. The first neighbouring object reporting a door is
	/// returned, and null is returned when there is none.
	/// </summary>
	public MapObject getAdjacentDoor()
	{
		int posX = nowMapChip.posX;
		int posY = nowMapChip.posY;
		MapObject _mapObject = null;
		if( GlobalData.Get().mapMovePossible_y < posY )
		{
			_mapObject = map[ posX ][ posY-1 ].getMapObject();
			if( _mapObject != null && _mapObject.checkDoor() ) return _mapObject;
		}
		if( posY < GlobalData.Get().mapMovePossible_h-1 )
		{
			_mapObject = map[ posX ][ posY+1 ].getMapObject();
			if( _mapObject != null && _mapObject.checkDoor() ) return _mapObject;
		}
		if( GlobalData.Get().mapMovePossible_x < posX )
		{
			_mapObject = map[ posX-1 ][ posY ].getMapObject();
			if( _mapObject != null && _mapObject.checkDoor() ) return _mapObject;
		}
		if( posX < GlobalData.Get().mapMovePossible_w-1 )
		{
			_mapObject = map[ posX+1 ][ posY ].getMapObject();
			if( _mapObject != null && _mapObject.checkDoor() ) return _mapObject;
		}
		return null;
	}

	public bool checkOpenChest()
	{
		if( checkSkillOpenKey() ) return true;
		return false;
	}

	public void openChest()
	{
		if( checkSkillOpenKey() ) return;
	}

	/// <summary>
	/// TalkEventData is filled field by field without new, so it is a value type and the list holds
	/// its own copy.
	/// </summary>
	public void setTalkEvent( int _unitId, int _targetUnitId, int _avdId )
	{
		if( talkEventDataList ==null )
		{
			talkEventDataList = new List<TalkEventData>();
		}
		TalkEventData talkEventData;
		talkEventData.allyUnitId = _unitId;
		talkEventData.targetUnitId = _targetUnitId;
		talkEventData.advId = _avdId;
		talkEventDataList.Add( talkEventData );
	}

	/// <summary>
	/// Entries are scanned in insertion order. A negative targetUnitId matches any _id, so such an
	/// entry wins over later specific ones. Returns -1 when nothing matches or no events were ever
	/// set.
	/// </summary>
	public int checkTalkEvent( int _id )
	{
		if( talkEventDataList != null )
		{
			for( int i=0; i<talkEventDataList.Count; ++i )
			{
				if( talkEventDataList[ i ].targetUnitId >= 0 )
				{
					if( talkEventDataList[ i ].targetUnitId != _id )
					{
						continue;
					}
				}
				return talkEventDataList[ i ].advId;
			}
		}
		return -1;
	}

	/// <summary>
	/// Removes only the first entry with this advId. Remove compares by value and so drops the
	/// first equal struct, which is that same entry.
	/// </summary>
	public void deleteTalkEvent( int _advId )
	{
		if( talkEventDataList != null )
		{
			for( int i=0; i<talkEventDataList.Count; ++i )
			{
				if( talkEventDataList[ i ].advId == _advId)
				{
					talkEventDataList.Remove( talkEventDataList[ i ] );
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns the list index of the first entry with this advId, or -1.
	/// </summary>
	int getTalkEventData( int _avdId )
	{
		if( talkEventDataList != null )
		{
			for( int i=0; i<talkEventDataList.Count; ++i )
			{
				if( talkEventDataList[ i ].advId == _avdId )
				{
					return i;
				}
			}
		}
		return -1;
	}

	public bool checkPersuasionEvent()
	{
		if( persuasionEventState == 1 ) return true;
		return false;
	}

	/// <summary>
	/// State 0 means no persuasion is pending and 1 means it is active. While active, further calls
	/// are ignored until deletePersuasionEvent resets the state to 0, and each accepted call
	/// restarts the counter at 0.
	/// </summary>
	public void setPersuasionEventParcent( int _par, int _counter, int _money )
	{
		if( persuasionEventState == 0 )
		{
			persuasionEventState = 1;
			persuasionEventParcent = _par;
			persuasionCounterMax = _counter;
			persuasionCounter = 0;
			persuationMoney = _money;
		}
	}

	public int getPersuasionEventParcent()
	{
		return persuasionEventParcent;
	}

	public int getPersuasionMoney()
	{
		return persuationMoney;
	}

	public void deletePersuasionEvent()
	{
		persuasionEventState = 0;
	}

	/// <summary>
	/// Returns null only when no route was ever built or the map is missing. Otherwise the route
	/// must hold an entry at patrolRouteIndex for the lookup to succeed.
	/// </summary>
	public MapChipObject getPatrolRoute()
	{
		MapChipObject mapChip = null;
		if( patrolRouteList != null && map != null )
		{
			mapChip = map[ patrolRouteList[ patrolRouteIndex ].x ][ patrolRouteList[ patrolRouteIndex ].y ];
		}
		return mapChip;
	}

	/// <summary>
	/// Advances and wraps around. With three waypoints, index 2 becomes 3, which is not below
	/// Count, so it resets to 0.
	/// </summary>
	public void setNextPatrolRoute()
	{
		if( patrolRouteList != null )
		{
			++patrolRouteIndex;
			if( patrolRouteList.Count <= patrolRouteIndex )
			{
				patrolRouteIndex = 0;
			}
		}
	}

	/// <summary>
	/// Non-positive entries are empty slots, so they never match, even when _skillId is 0.
	/// </summary>
	public bool checkSkillLearningSame( int _skillId )
	{
		for( int i=0; i<unitData.skillLearningList.Count; ++i )
		{
			if( 0 < unitData.skillLearningList[ i ] && unitData.skillLearningList[ i ] == _skillId )
				return true;
		}
		return false;
	}

	public int getSkillSlot()
	{
		return classMasterData.skillSlot;
	}

	/// <summary>
	/// Counts only positive entries against the class slot count. For example, with skillSlot 3 and
	/// entries [5, 0, 7, 9], the count reaches 3, so the slots are full.
	/// </summary>
	public bool checkSkillLearningOver()
	{
		int _count = 0;
		for( int i=0; i<unitData.skillLearningList.Count; ++i )
		{
			if( 0 < unitData.skillLearningList[ i ] )
			{
				++_count;
			}
		}
		if( getSkillSlot() <= _count )return true;
		return false;
	}

	/// <summary>
	/// The hand list is rebuilt with weapon skills included so that the new skill is usable
	/// immediately.
	/// </summary>
	public void skillLearning( int _skillId )
	{
		unitData.skillLearning( _skillId );
		updataSkillIdList( true );
	}

	public void updataSkillIdList( bool _weaponSkillFlag )
	{
		handSkillList = getSkillIdList( _weaponSkillFlag );
	}

	public List<int> getSkillIdList()
	{
		return handSkillList;
	}

	/// <summary>
	/// Builds a fresh id list and, as a side effect, rebuilds extensionSkillList. Units with a
	/// non-negative param unit id take learned skills, and others take the four stage skill ids.
	/// Positive weapon skill ids follow only when _weaponSkillFlag is set and a weapon is equipped.
	/// Only positive ids are added, in that order.
	/// </summary>
	public List<int> getSkillIdList( bool _weaponSkillFlag )
	{
		List<int> _skillIdList = new List<int>();
		if( extensionSkillList == null )
		{
			extensionSkillList = new List<SkillMasterData.Data>();
		}
		else
		{
			extensionSkillList.Clear();
		}

		if( 0 <= getParamUnitId() )
		{
			for( int i=0; i<unitData.skillLearningList.Count; ++i )
			{
				if( 0 < unitData.skillLearningList[ i ] )
				{
					_skillIdList.Add( unitData.skillLearningList[ i ] );
					setExtensionSkill( unitData.skillLearningList[ i ] );
				}
			}
		}
		else
		{
			if( 0 < stageUnitSkillId_1 )
			{
				_skillIdList.Add( stageUnitSkillId_1 );
				setExtensionSkill( stageUnitSkillId_1 );
			}
			if( 0 < stageUnitSkillId_2 )
			{
				_skillIdList.Add( stageUnitSkillId_2 );
				setExtensionSkill( stageUnitSkillId_2 );
			}
			if( 0 < stageUnitSkillId_3 )
			{
				_skillIdList.Add( stageUnitSkillId_3 );
				setExtensionSkill( stageUnitSkillId_3 );
			}
			if( 0 < stageUnitSkillId_4 )
			{
				_skillIdList.Add( stageUnitSkillId_4 );
				setExtensionSkill( stageUnitSkillId_4 );
			}
		}
		if( _weaponSkillFlag )
		{
			if( 0 <= equipWeaponId )
			{
				if( 0 < weaponMasterData.skillId_1 )
				{
					_skillIdList.Add( weaponMasterData.skillId_1 );
					setExtensionSkill( weaponMasterData.skillId_1 );
				}
				if( 0 < weaponMasterData.skillId_2 )
				{
					_skillIdList.Add( weaponMasterData.skillId_2 );
					setExtensionSkill( weaponMasterData.skillId_2 );
				}
				if( 0 < weaponMasterData.skillId_3 )
				{
					_skillIdList.Add( weaponMasterData.skillId_3 );
					setExtensionSkill( weaponMasterData.skillId_3 );
				}
				if( 0 < weaponMasterData.skillId_4 )
				{
					_skillIdList.Add( weaponMasterData.skillId_4 );
					setExtensionSkill( weaponMasterData.skillId_4 );
				}
			}
		}
		return _skillIdList;
	}

	/// <summary>
	/// Non-extension skills add nothing. An extension skill expands each non-negative param into an
	/// entry that keeps the extension's id, name and info but takes the type and param of the
	/// referenced skill.
	/// </summary>
	void setExtensionSkill( int _id )
	{
		SkillMasterData.Data _sk = SkillMasterData.Get( _id );
		if( _sk.type == SkillTypeDefine.SKILL_TYPE_EXTENSION_SKILL )
		{
			for( int i=0; i<_sk.param.Count; ++i )
			{
				if( 0 <= _sk.param[ i ] )
				{
					SkillMasterData.Data _skillMasterData = new SkillMasterData.Data();
					_skillMasterData.id = _sk.id;
					_skillMasterData.name = _sk.name;
					_skillMasterData.info = _sk.info;
					SkillMasterData.Data _skillParamData = SkillMasterData.Get( _sk.param[ i ] );
					_skillMasterData.type = _skillParamData.type;
					_skillMasterData.param = _skillParamData.param;
					extensionSkillList.Add( _skillMasterData );
				}
			}
		}
	}

	/// <summary>
	/// A unit marked skillUnavailable reports zero skills, which also makes getHandSkill
	/// unreachable through count-based loops.
	/// </summary>
	public int getHandSkillCount()
	{
		if( skillUnavailable )return 0;
		int _count = handSkillList.Count;
		if( extensionSkillList != null)
		{
			_count += extensionSkillList.Count;
		}
		return _count;
	}

	/// <summary>
	/// Indexes cover handSkillList first, then extensionSkillList. For example, with 3 hand skills
	/// and 2 extensions, index 4 resolves to extensionSkillList[1].
	/// </summary>
	public SkillMasterData.Data getHandSkill( int _index )
	{
		SkillMasterData.Data skillData;
		if( _index < handSkillList.Count )
		{
			skillData = SkillMasterData.Get( handSkillList[ _index ] );
		}
		else
		{
			skillData = extensionSkillList[ _index-handSkillList.Count ];
		}
		return skillData;
	}

	/// <summary>
	/// _reverseX is 1 when facing right and -1 otherwise. So the up icon sits at x = -5 *
	/// _reverseX, y 60, and the down icon at x = -25 * _reverseX, y 20. Each icon is created only
	/// once, and an existing icon is left unchanged.
	/// </summary>
	public void setParamIcon( bool _upFlag )
	{
		int _reverseX = -1;
		if( rightFlag ) _reverseX = 1;
		if( _upFlag )
		{
			if( paramIconUp == null )
			{
				paramIconUp = ParamIcon.CreateObject( gameObject, -5f * _reverseX, 60f, true );
				paramIconUp.setLayer( layerNumberNow + 31 );
				paramIconUp.rightFlag = rightFlag;
			}
		}
		else
		{
			if( paramIconDown == null )
			{
				paramIconDown = ParamIcon.CreateObject( gameObject, -25f * _reverseX, 20f, false );
				paramIconDown.setLayer( layerNumberNow + 30 );
				paramIconDown.rightFlag = rightFlag;
			}
		}
	}

	/// <summary>
	/// Repositions an icon only when the unit's facing differs from the icon's stored facing. The
	/// layer is refreshed every call so icons follow layerNumberNow, with the up icon kept one
	/// layer above the down icon.
	/// </summary>
	void setParamIconPosition()
	{
		int _reverseX = -1;
		if( rightFlag ) _reverseX = 1;
		if( paramIconUp != null )
		{
			if( paramIconUp.rightFlag != rightFlag )
			{
				paramIconUp.setPosition( -5f * _reverseX, 60f );
				paramIconUp.rightFlag = rightFlag;
			}
			paramIconUp.setLayer( layerNumberNow+31 );
		}
		if( paramIconDown != null )
		{
			if( paramIconDown.rightFlag != rightFlag )
			{
				paramIconDown.setPosition( -25f * _reverseX, 20f );
				paramIconDown.rightFlag = rightFlag;
			}
			paramIconDown.setLayer( layerNumberNow+30 );
		}
	}

	public void deleteParamIcon()
	{
		if( paramIconUp != null )
		{
			paramIconUp.destroy();
			paramIconUp = null;
		}
		if( paramIconDown != null )
		{
			paramIconDown.destroy();
			paramIconDown = null;
		}
	}

	/// <summary>
	/// Any earlier mark is destroyed first, so a unit carries at most one mark created here.
	/// </summary>
	public void setMarkIcon( int _id )
	{
		if( leaderMark != null )
		{
			Destroy( leaderMark.gameObject );
		}

		leaderMark = LeaderMark.CreateObject( gameObject, 0f, 106f, _id );
		setMarkIconPosition();
	}

	public void deleteMarkIcon()
	{
		if( leaderMark != null )
		{
			Destroy( leaderMark.gameObject );
			leaderMark = null;
		}
	}

	/// <summary>
	/// Mirrors the mark horizontally when the unit faces right, and places it on the same layer as
	/// the up param icon.
	/// </summary>
	public void setMarkIconPosition()
	{
		if( leaderMark != null )
		{
			leaderMark.setLayer( layerNumberNow+31 );
			if( rightFlag )
			{
				Util.set_scale( leaderMark.gameObject, -1f,1f );
			}
			else
			{
				Util.set_scale( leaderMark.gameObject, 1f,1f );
			}
		}
	}

	public void setMarkIconActive( bool _active )
	{
		if( leaderMark != null )
		{
			leaderMark.gameObject.SetActive( _active );
		}
	}

	/// <summary>
	/// Icons are placed on the units held in the two lists, not on this unit.
	/// </summary>
	public void drawSkillParamIcon()
	{
		for( int i=0; i<skillParamUnitListUp.Count; ++i )
		{
			skillParamUnitListUp[ i ].setParamIcon( true );
		}
		for( int i=0; i<skillParamUnitListDown.Count; ++i )
		{
			skillParamUnitListDown[ i ].setParamIcon( false );
		}
	}

	public void deleteSkillParamIcon()
	{
		for( int i=0; i<skillParamUnitListUp.Count; ++i )
		{
			skillParamUnitListUp[ i ].deleteParamIcon();
		}
		for( int i=0; i<skillParamUnitListDown.Count; ++i )
		{
			skillParamUnitListDown[ i ].deleteParamIcon();
		}
	}

	/// <summary>
	/// Without a game manager the scan still runs but marks no one. Because getHandSkillCount
	/// returns 0 for a unit already marked skillUnavailable, such a unit spreads no effect itself.
	/// </summary>
	public void setSkillUnavailable()
	{
		bool _write = false;
		if( GlobalData.Get().gameManager != null )
		{
			_write = true;
		}

		if( handSkillList == null )return;

		for( int i=0; i<getHandSkillCount(); ++i )
		{
			SkillMasterData.Data _sk = getHandSkill( i );
			if( _sk.type == SkillTypeDefine.SKILL_TYPE_AREA_ENEMY_UNAVAILABLE )
			{
				if( _write == true )
				{
					// param[0] is passed as the range to the game manager's search, and every unit
					// found is marked as unable to use skills.
					List<UnitObject> _list = GlobalData.Get().gameManager.searchRangeUnitList( this, _sk.param[ 0 ], 1 );
					for( int j=0; j<_list.Count; ++j )
					{
						_list[ j ].skillUnavailable = true;
					}
				}
			}
		}
	}
}
