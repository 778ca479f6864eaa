using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One tile of the map. It holds what stands on the tile (unit, map object, trap, treasure), the
/// tile's events, its chip sprites (the topmost one gives the terrain), the flash and the tap.
/// </summary>
public class MapChipObject : MonoBehaviour
{
	public delegate void MapChipTouch( int _x, int _y );
	public MapChipTouch mapChipTouch;
	
	public int posX;
	public int posY;
	public float x;
	public float y;
	
	public RouteObject routeObject;
	public AttackRangeObject attackRangeObject;
	
	public int mapChipAdvEventId = -1;
	public int mapChipAdvUnitId = -1;
	public int mapChipCallAdvEventId = -1;
	public int mapChipTriggerEventId_1 = -1;
	public int mapChipTriggerEventUnitId_1 = -1;
	public int mapChipTriggerEventId_2 = -1;
	public int mapChipTriggerEventUnitId_2 = -1;
	
	private UnitObject unitObject;
	private MapObject mapObject;
	private TrapObject trapObject;
	private int treasureId = DefineData.TREASURE_ID_NON;
	
	private List<MapChipSprite> mapChipSpriteList;
	private bool drawMapChipFlag;
	
	private MapChipFlashSprite flashSprite;
	private int activeFlashType = MapChipFlashSprite.FLASH_TYPE_NON;
	
	private BoxCollider2D boxCollider;
	
	public MapChipObject()
	{
	}
	
	private void Init( float _x, float _y, int _posX, int _posY )
	{
		x = _x;
		y = _y;
		posX = _posX;
		posY = _posY;
		mapChipSpriteList = new List<MapChipSprite>();
		boxCollider = (BoxCollider2D)this.gameObject.GetComponent( typeof(BoxCollider2D) );
		MyEventListener.Get( this.gameObject ).onClick = onTouch;
	}
	
	static public MapChipObject CreateObject( GameObject _parent, float _x, float _y, int _posX, int _posY )
	{
		// z -5: in front of the map's drag area at rest (-2), behind it while a drag holds it in front (-7).
		GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/MapChip/MapChipObject" ), new Vector3( _x, _y, -5 ), _parent.transform.localRotation );
		
		Vector3 position = obj.transform.localPosition;
		Quaternion rotation = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = position;
		obj.transform.localRotation = rotation;
		obj.transform.localScale = scale;
		
		MapChipObject mapChipObject = (MapChipObject)obj.GetComponent( "MapChipObject" );
		mapChipObject.Init( _x, _y, _posX, _posY );
		return mapChipObject;
	}
	
	private void onTouch( GameObject _go )
	{
		if( mapChipTouch != null )
		{
			mapChipTouch( posX, posY );
		}
	}
	
	public void setActiveCollider( bool _active )
	{
		boxCollider.enabled = _active;
	}
	
	public void setFlashSprite( MapChipFlashSprite _flashSprite )
	{
		flashSprite = _flashSprite;
	}
	
	public void setActiveFlash( int _type, float _time )
	{
		activeFlashType = _type;
		flashSprite.setActive( _type, _time );
	}
	
	public int getActiveFlashType()
	{
		return activeFlashType;
	}
	
	//----------------------------------------------------------
	// 乗っているもの
	
	public void setUnitObject( UnitObject _unitObject )
	{
		unitObject = _unitObject;
	}
	
	public UnitObject getUnitObject()
	{
		return unitObject;
	}
	
	public void setMapObject( MapObject _mapObject )
	{
		mapObject = _mapObject;
	}
	
	public MapObject getMapObject()
	{
		return mapObject;
	}
	
	public void setTrapObject( TrapObject _trapObject )
	{
		trapObject = _trapObject;
		trapObject.mapPosX = posX;
		trapObject.mapPosY = posY;
	}
	
	public TrapObject getTrapObject()
	{
		return trapObject;
	}
	
	public void deleteTrapObject()
	{
		trapObject = null;
	}
	
	public bool checkTrap()
	{
		return trapObject != null;
	}
	
	/// <summary>
	/// A closed chest stands on the tile. What it holds is kept on the chest object itself, where
	/// the suspend data reads and restores it.
	/// </summary>
	public bool checkChest()
	{
		return mapObject != null && mapObject.checkChest() && !mapObject.openDoorFlag;
	}
	
	public void setChestId( int _id )
	{
		mapObject.treasureId = _id;
	}
	
	public int getChestId()
	{
		return mapObject.treasureId;
	}
	
	public void setChestType( int _type )
	{
		mapObject.chestType = _type;
	}
	
	public int getChestType()
	{
		return mapObject.chestType;
	}
	
	public void setTreasureId( int _id )
	{
		treasureId = _id;
	}
	
	public int getTreasureId()
	{
		return treasureId;
	}
	
	//----------------------------------------------------------
	// 地形
	
	public bool checkHealing()
	{
		return mapObject != null && mapObject.onSpecialEffectType == MapObject.ON_SPECIAL_EFFECT_TYPE_HEAL;
	}
	
	public bool checkGuard()
	{
		return mapObject != null && mapObject.onSpecialEffectType == MapObject.ON_SPECIAL_EFFECT_TYPE_GUARD;
	}
	
	public bool checkRepair()
	{
		return mapObject != null && mapObject.onSpecialEffectType == MapObject.ON_SPECIAL_EFFECT_TYPE_REPAIR;
	}
	
	/// <summary>
	/// The terrain is the one of the topmost chip sprite; a tile with no chip has cost 0, so no
	/// unit can enter it.
	/// </summary>
	private int getTopMapChipId()
	{
		if( mapChipSpriteList.Count == 0 )
		{
			return -1;
		}
		return mapChipSpriteList[mapChipSpriteList.Count - 1].mapChipId;
	}
	
	public bool checkMapChipId( int _mapChipId )
	{
		return getTopMapChipId() == _mapChipId;
	}
	
	public int getMoveCost( int _moveType )
	{
		return MapChipData.Instance.getMoveCost( getTopMapChipId(), _moveType );
	}
	
	public int getTerrainDefence( bool _waterMove )
	{
		return MapChipData.Instance.getTerrainDefence( getTopMapChipId(), _waterMove );
	}
	
	public int getTerrainAvoid( bool _waterMove )
	{
		return MapChipData.Instance.getTerrainAvoid( getTopMapChipId(), _waterMove );
	}
	
	public int getTerrainEffect()
	{
		return MapChipData.Instance.getTerrainEffect( getTopMapChipId() );
	}
	
	public int getBattleBgId()
	{
		return MapChipData.Instance.getBattleBgId( getTopMapChipId() );
	}
	
	//----------------------------------------------------------
	// マップチップの画像
	
	public void setMapChipSprite( MapChipSprite _mapChipSprite )
	{
		mapChipSpriteList.Add( _mapChipSprite );
		if( MapChipData.Instance.checkDrawMapChip( _mapChipSprite.mapChipId ) )
		{
			drawMapChipFlag = true;
		}
	}
	
	/// <summary>
	/// A chip laid on top by a map event: it changes the terrain, not the drawn ground.
	/// </summary>
	public void setMapChipSprite_2( MapChipSprite _mapChipSprite )
	{
		mapChipSpriteList.Add( _mapChipSprite );
	}
	
	public MapChipSprite deleteMapChipSprite()
	{
		if( mapChipSpriteList.Count == 0 )
		{
			return null;
		}
		MapChipSprite mapChipSprite = mapChipSpriteList[mapChipSpriteList.Count - 1];
		mapChipSpriteList.RemoveAt( mapChipSpriteList.Count - 1 );
		return mapChipSprite;
	}
	
	public int getMapChipLastOrder()
	{
		int order = 0;
		for( int i = 0; i < mapChipSpriteList.Count; i++ )
		{
			if( order < mapChipSpriteList[i].order )
			{
				order = mapChipSpriteList[i].order;
			}
		}
		return order;
	}
	
	public List<MapChipSprite> getMapChipSpriteList()
	{
		return mapChipSpriteList;
	}
	
	/// <summary>
	/// True once a drawn chip covers the tile; a tile of undrawn chips (water) shows what lies
	/// under it.
	/// </summary>
	public bool checkDrawMapChip()
	{
		return drawMapChipFlag;
	}
	
	public void delete()
	{
		for( int i = 0; i < mapChipSpriteList.Count; i++ )
		{
			Destroy( mapChipSpriteList[i].gameObject );
		}
		mapChipSpriteList.Clear();
		if( flashSprite != null )
		{
			Destroy( flashSprite.gameObject );
		}
		Destroy( gameObject );
	}
}
