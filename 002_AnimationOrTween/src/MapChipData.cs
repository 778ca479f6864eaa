/*
 * A singleton that readData refills from a chip set's text asset and that then answers lookups by
 * chip ID. The file's second line gives the set's large and small moss chip IDs and its water
 * object and splash IDs. Each later line is one chip row, with the chip ID first and flag and
 * terrain columns after it. A negative ID, used for a tile without a chip, gets 0 (or -1 for the
 * background) without a lookup. Methods taking a chip set ID answer only for the set last read.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The map chip set of the stage: which chips are drawn, their terrain (move cost per move type,
/// defence, avoid, walking effect, battle background) and the set's moss and water objects. It is
/// read from Data/mapChipData_(chip set id).txt.
/// </summary>
public class MapChipData
{
	/// <summary>
	/// Column indexes into a chip row, where column 0 is the chip ID.
	/// </summary>
	private const int COLUMN_DRAW = 1;
	private const int COLUMN_DRAW_SCREEN_LEFT = 2;
	private const int COLUMN_DRAW_SCREEN_RIGHT = 3;
	private const int COLUMN_WATER = 4;
	private const int COLUMN_EFFECT = 5;
	private const int COLUMN_DEFENCE = 6;
	private const int COLUMN_AVOID = 7;
	private const int COLUMN_BATTLE_BG_ID = 8;
	/// <summary>
	/// Move costs start here, one column per move type, so move type 2 reads column 11.
	/// </summary>
	private const int COLUMN_MOVE_COST = 9;
	
	private static MapChipData instance = null;
	public static MapChipData Instance {
		get {
			if( instance == null ){
				instance = new MapChipData();
			}
			return instance;
		}
	}
	
	public string mapChipImageId;
	private int battleBgId;
	private int kokeBigId;
	private int kokeSmallId;
	private int waterObjectId;
	private int waterSplashId;
	private Dictionary<int, int[]> chipList = new Dictionary<int, int[]>();
	
	public void readData( string _mapChipImageId, int _battleBgId )
	{
		mapChipImageId = _mapChipImageId;
		battleBgId = _battleBgId;
		chipList.Clear();
		
		// The asset is used without a null check, so the set's file must exist.
		TextAsset data = AssetBundleManager.instance.LoadResource<TextAsset>( "Data", "mapChipData_" + _mapChipImageId, ".txt" );
		StringReader reader = new StringReader( data.text );
		
		// 1行目は見出し、2行目がチップセットの苔と水
		reader.ReadLine();
		// The second line needs at least four values.
		int[] setData = parseLine( reader.ReadLine() );
		kokeBigId = setData[0];
		kokeSmallId = setData[1];
		waterObjectId = setData[2];
		waterSplashId = setData[3];
		
		// 3行目は見出し、以降チップ１つに１行
		reader.ReadLine();
		string line;
		while( ( line = reader.ReadLine() ) != null ){
			// Blank lines are skipped, so rows after one are still read.
			if( line.Trim().Length == 0 ){
				continue;
			}
			int[] chip = parseLine( line );
			// A repeated chip ID keeps the last row.
			chipList[chip[0]] = chip;
		}
	}
	
	private int[] parseLine( string _line )
	{
		string[] list = _line.Split( ',' );
		int[] result = new int[list.Length];
		for( int i = 0; i < list.Length; i++ ){
			// Fields are trimmed before parsing, so spaces around commas are allowed; any
			// non-integer throws FormatException.
			result[i] = int.Parse( list[i].Trim() );
		}
		return result;
	}
	
	public int getMapChipBattleBgId()
	{
		return battleBgId;
	}
	
	public bool checkDrawMapChip( int _mapChipId )
	{
		// Every chip ID asked about must have a row, or the lookup throws KeyNotFoundException.
		return chipList[_mapChipId][COLUMN_DRAW] == 1;
	}
	
	public bool checkDrawMapChipScreenLeft( int _mapChipId )
	{
		return chipList[_mapChipId][COLUMN_DRAW_SCREEN_LEFT] == 1;
	}
	
	public bool checkDrawMapChipScreenRight( int _mapChipId )
	{
		return chipList[_mapChipId][COLUMN_DRAW_SCREEN_RIGHT] == 1;
	}
	
	public bool checkKokeObject( string _mapChipImageId )
	{
		// A moss ID below 0 means the set has no such moss. A different chip set, or both IDs
		// below 0, gives false.
		return _mapChipImageId == mapChipImageId && ( 0 <= kokeBigId || 0 <= kokeSmallId );
	}
	
	public bool checkKokeBigId( int _mapChipId )
	{
		return _mapChipId == kokeBigId;
	}
	
	public bool checkKokeSmallId( int _mapChipId )
	{
		return _mapChipId == kokeSmallId;
	}
	
	public int getWaterObjectId( string _mapChipImageId )
	{
		// For a different chip set the water object is 0, while the splash below is -1.
		if( _mapChipImageId != mapChipImageId ){
			return 0;
		}
		return waterObjectId;
	}
	
	public int getWaterSplashId_1( string _mapChipImageId )
	{
		if( _mapChipImageId != mapChipImageId ){
			return -1;
		}
		return waterSplashId;
	}
	
	//----------------------------------------------------------
	// 地形　チップの無いところ(-1)は入れない
	
	public int getMoveCost( int _mapChipId, int _moveType )
	{
		if( _mapChipId < 0 ){
			return 0;
		}
		return chipList[_mapChipId][COLUMN_MOVE_COST + _moveType];
	}
	
	/// <summary>
	/// A unit that crosses water (flying, or by skill) takes no terrain value from a water chip.
	/// </summary>
	public int getTerrainDefence( int _mapChipId, bool _waterMove )
	{
		// A water chip gives 0 defence only to units that move over water; other units get the
		// column value.
		if( _mapChipId < 0 || ( _waterMove && chipList[_mapChipId][COLUMN_WATER] == 1 ) ){
			return 0;
		}
		return chipList[_mapChipId][COLUMN_DEFENCE];
	}
	
	public int getTerrainAvoid( int _mapChipId, bool _waterMove )
	{
		if( _mapChipId < 0 || ( _waterMove && chipList[_mapChipId][COLUMN_WATER] == 1 ) ){
			return 0;
		}
		return chipList[_mapChipId][COLUMN_AVOID];
	}
	
	public int getTerrainEffect( int _mapChipId )
	{
		if( _mapChipId < 0 ){
			return 0;
		}
		return chipList[_mapChipId][COLUMN_EFFECT];
	}
	
	public int getBattleBgId( int _mapChipId )
	{
		if( _mapChipId < 0 ){
			return -1;
		}
		return chipList[_mapChipId][COLUMN_BATTLE_BG_ID];
	}
}
