using UnityEngine;

/// <summary>
/// A trap laid on a map tile by a map event: its kind, what it does when a unit steps on it and
/// the tile it lies on (mapPosX, mapPosY, set when the tile takes it).
/// </summary>
public class TrapObject
{
	public const int TRAP_TYPE_EXPLOSION = 0;
	public const int TRAP_TYPE_POISON = 1;
	public const int TRAP_TYPE_DARK = 2;
	public const int TRAP_TYPE_STAN = 3;
	
	public int trapType;
	public int mapId;
	public int onType;
	public int explosionDamage;
	public int poisonDamage;
	public int poisonTurn;
	public int darkDownHit;
	public int darkTurn;
	public int stanTurn;
	public int triggerEventId = -1;
	public int mapPosX;
	public int mapPosY;
	
	public MapChipObject getMapChipObject()
	{
		return GlobalData.Get().gameManager.getMapChip( mapPosX, mapPosY );
	}
	
	public JSONObject getInterruptData()
	{
		JSONObject s = new JSONObject();
		s.AddField( "trapType", trapType );
		s.AddField( "mapId", mapId );
		s.AddField( "onType", onType );
		s.AddField( "explosionDamage", explosionDamage );
		s.AddField( "poisonDamage", poisonDamage );
		s.AddField( "poisonTurn", poisonTurn );
		s.AddField( "darkDownHit", darkDownHit );
		s.AddField( "darkTurn", darkTurn );
		s.AddField( "stanTurn", stanTurn );
		s.AddField( "triggerEventId", triggerEventId );
		s.AddField( "mapPosX", mapPosX );
		s.AddField( "mapPosY", mapPosY );
		return s;
	}
	
	public void setInterruptData( JSONObject _s )
	{
		trapType = Util.getIntJsonData( _s, "trapType" );
		mapId = Util.getIntJsonData( _s, "mapId" );
		onType = Util.getIntJsonData( _s, "onType" );
		explosionDamage = Util.getIntJsonData( _s, "explosionDamage" );
		poisonDamage = Util.getIntJsonData( _s, "poisonDamage" );
		poisonTurn = Util.getIntJsonData( _s, "poisonTurn" );
		darkDownHit = Util.getIntJsonData( _s, "darkDownHit" );
		darkTurn = Util.getIntJsonData( _s, "darkTurn" );
		stanTurn = Util.getIntJsonData( _s, "stanTurn" );
		triggerEventId = Util.getIntJsonData( _s, "triggerEventId", -1 );
		mapPosX = Util.getIntJsonData( _s, "mapPosX" );
		mapPosY = Util.getIntJsonData( _s, "mapPosY" );
	}
}
