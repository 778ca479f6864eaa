/*
 * Holds the hunt master table, grouped by class id, and draws hunt results from it. Rows come from
 * a bundled comma-separated text asset when Get is first accessed. LoadStorageData can later
 * refill the same dictionary from a saved master file, which LoadServerData writes. Hunt averages
 * the levels of up to three of the player's units, keeps the rows whose level band holds that
 * average, narrows them with HuntUnlockMasterData.FilterUnlock and makes a weighted draw, falling
 * back to the group under key -1. LotHaveWeapon then draws a weapon id from the chosen row's own
 * weights.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.IO.Compression;
using System;

public class HuntMasterData
{
	/// <summary>
	/// One hunt row: minValue and maxValue bound the level average it applies to, and -1 leaves
	/// that side open; rate is its draw weight; haveWeaponRate and haveWeaponId are read as
	/// parallel lists.
	/// </summary>
	public class Data
	{
		public int id;
		public int classId;
		public int minValue;
		public int maxValue;
		public int rate;
		public int getUnitId;
		public List<int> haveWeaponRate;
		public List<int> haveWeaponId;
	}
	
	/// <summary>
	/// Returns null when the candidate list is empty or every rate is zero, because Random.Range(0,
	/// 0) gives 0 and subtracting zero rates never drops below zero.
	/// </summary>
	public HuntMasterData.Data    Hunt( int classId , int charmValue )
	{
		List<UnitData> unit_list = UserLegionData.Get().getUnitList();
			
		// Sorts the returned list in place, highest level first, so the loop below takes the top
		// levels among units for which CheckHuntingUnit returns false.
		unit_list.Sort( (UnitData a,UnitData b ) => { return b.level.Value - a.level.Value; } );
		
		int num = 0;
		int total = 0;
		for( int i = 0 ;i<unit_list.Count && num < 3;i++ )
		{
			if( !unit_list[i].CheckHuntingUnit() )
			{
				total  +=  unit_list[i].level.Value;
				num++;
			}
		}

		// Integer division truncates, e.g. levels 30, 28 and 25 give 83 / 3 = 27; num is zero when
		// no unit qualifies, and the average is then taken as zero.
		int avg = num > 0 ? total / num : 0;
		int weightAll = 0;

		List<HuntMasterData.Data> lotteryList = new List<HuntMasterData.Data>();

		if( dic.ContainsKey( classId ) == true )
		{
			foreach( HuntMasterData.Data data in dic[ classId ] )
			{
				// A row matches when minValue <= avg <= maxValue, with -1 skipping that bound; avg
				// 27 matches min 20 / max -1 but not min 30 / max 40.
				if(data.minValue <= avg || data.minValue == -1)
				{
					if(data.maxValue >= avg || data.maxValue == -1)
					{
						lotteryList.Add(data);
					}
				}
			}
		}

		if(lotteryList.Count > 0)
		{
			//フィルター(解放データでフィルター)
			lotteryList = HuntUnlockMasterData.Get.FilterUnlock(lotteryList);
			foreach(HuntMasterData.Data data in lotteryList)
			{
				weightAll += data.rate;
			}
		}

		//指定適正レベルになかったらdefaultから探す
		if(lotteryList.Count == 0)
		{
			// Reached both when no row fits the band and when FilterUnlock removed every match;
			// the -1 group must exist or the indexer throws KeyNotFoundException, and its rows are
			// unlock-filtered but not level-filtered.
			lotteryList = dic[-1];
			weightAll = 0;
			//フィルター(解放データでフィルター)
			lotteryList = HuntUnlockMasterData.Get.FilterUnlock(lotteryList);

			foreach(HuntMasterData.Data data in lotteryList)
			{
				weightAll += data.rate;
			}
		}

		HuntMasterData.Data nowData = null;
		// Unity's integer Range excludes the maximum, so weight is 0 to weightAll-1, and each row
		// wins with probability rate/weightAll; with rates 10, 30, 60 and weight 35 the value goes
		// 25 then -5, picking the second row.
		int weight = UnityEngine.Random.Range( 0 , weightAll );

		foreach( HuntMasterData.Data data in lotteryList )
		{
			weight -= data.rate;
			if( weight < 0 )
			{
				nowData = data; 
				break;
			}
		}

		return nowData;
	}

	/// <summary>
	/// Maps the class of each awarded unit to the rate of the first unlocked row giving it; later
	/// rows of that class are skipped and no level band applies. The -1 group is used when classId
	/// is absent or all its rows are filtered out.
	/// </summary>
	public Dictionary<int,int> getHoutClassList( int classId )
	{
		List<HuntMasterData.Data> lotteryList = new List<HuntMasterData.Data>();
		Dictionary< int , int >houtClassDic = new Dictionary<int, int>();

		if( dic.ContainsKey( classId ) == true )
		{
			//フィルター(解放データでフィルター)
			lotteryList = HuntUnlockMasterData.Get.FilterUnlock( dic[classId] );

			foreach(HuntMasterData.Data data in lotteryList)
			{
				int unitId = data.getUnitId;

				int jobId = UnitMasterData.Get(unitId).classId;
				//すでに入ってたら次
				if(houtClassDic.ContainsKey(jobId) == true)
				{
					continue;
				}
				else
				{
					houtClassDic.Add(jobId,data.rate);
				}
			}
		}

		//指定適正レベルになかったらdefaultから探す
		if(lotteryList.Count == 0)
		{
			//フィルター(解放データでフィルター)
			lotteryList = HuntUnlockMasterData.Get.FilterUnlock(dic[-1]);

			foreach(HuntMasterData.Data data in lotteryList)
			{
				int unitId = data.getUnitId;
				int jobId = UnitMasterData.Get(unitId).classId;
				//すでに入ってたら次
				if(houtClassDic.ContainsKey(jobId) == true)
				{
					continue;
				}
				else
				{
					houtClassDic.Add(jobId,data.rate);
				}
			}
		}

		return houtClassDic;
	}
	
	/// <summary>
	/// Returns the first -1 row in load order, or null when that group is missing or empty, without
	/// unlock filtering.
	/// </summary>
	public HuntMasterData.Data GetDefaultFirstData()
	{
		if( !dic.ContainsKey( -1 ) )
		{
			return null;
		}
		
		if( dic[ -1 ].Count == 0 )
		{
			return null;
		}

		return dic[ -1 ][ 0 ];
	}
	/// <summary>
	/// Picks by running total: rates 20, 0, 80 with weight 50 give totals 20, 20, 100, returning
	/// the third id. With no rates or all-zero rates the loop returns nothing and the first id, or
	/// -1 when there are no ids, is used; haveWeaponId needs at least as many entries as
	/// haveWeaponRate.
	/// </summary>
	public int LotHaveWeapon( HuntMasterData.Data _data )
	{
		
		int weightAll = 0;
		for( int i = 0; i < _data.haveWeaponRate.Count; i++ )
		{
			weightAll +=  _data.haveWeaponRate[ i ];
		}

		
		int weight = UnityEngine.Random.Range( 0 , weightAll );
		int w = 0;

		int defaultValue = -1;
		
		for( int i = 0; i < _data.haveWeaponRate.Count; i++ )
		{
			w += _data.haveWeaponRate[ i ];
			
			if( weight < w )
			{
				return _data.haveWeaponId[ i ];
			}
		}
		
	
		if( defaultValue < 0 
		   && _data.haveWeaponId.Count > 0 )
		{
			defaultValue = _data.haveWeaponId[ 0 ] ;
		}
		
		return  defaultValue; 
	}

	#region FILE_READ_系
	private const string DATA_FILE_NAME = "huntData";
	private const string MST_DATA_NAME = "MstDataHuntData";
	private const int DEFAULT_HUNT_CLASS_ID = (-1);
	public static HuntMasterData Get
	{
		get{
			if ( instance == null )
			{
			    instance = new HuntMasterData();
				instance.Load();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Reading stops at the first empty line, and rows join their class group in file order, the
	/// order the draws walk; with ReadOff or no asset the dictionary stays empty.
	/// </summary>
	void Load()
	{
		dic = new Dictionary< int , List< HuntMasterData.Data > >();
		
		//開発用本番用データ読み込みがオフだったら読み込み防止.
		if ( GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.ReadOff )
		{
			return;
		}

		TextAsset textAsset = AssetBundleManager.instance.LoadResource<TextAsset>( "Data" , HuntMasterData.DATA_FILE_NAME , ".txt" );

		if ( textAsset == null )
		{
			return;
		}
		
		StringReader reader = new StringReader( textAsset.text );
		string buf;
		while ( ( buf = reader.ReadLine() ) != null )
		{
			if ( buf.Length == 0 )
			{ break; }

			string[] values=buf.Split( ',' );
			HuntMasterData.Data data = CreateData( values );

			if( dic.ContainsKey( data.classId ) == false )
			{
				dic.Add( data.classId , new List<HuntMasterData.Data>() );
			}
			dic[ data.classId ].Add( data );
		}
		reader.Close();
	}
	
	/// <summary>
	/// Clears and refills the table; returns false when no file is stored or a row fails to parse,
	/// leaving the rows added before the failure in place.
	/// </summary>
	public bool LoadStorageData()
	{
		try
		{
			string line = MasterDataFileName.loadMasterDataFile( MasterDataFileName.MASTER_HUNT );
			
			if ( line == null )
			{
				return false;
			}
			Dictionary<string, object> jsonDict = ConvertDictionary.GetDict( line, false );

			
			if(dic == null)
			{
				dic = new Dictionary<int, List<Data>>();	
			}
			else
			{
				dic.Clear();
			}
			
			foreach( KeyValuePair<string, object> pair in jsonDict )
			{
				Dictionary<string, object> obj = (Dictionary<string, object> )pair.Value;
				HuntMasterData.Data data = new HuntMasterData.Data();
				
				data.id				    = int.Parse( (string)obj[ "id" ] );
				data.classId		    = int.Parse( (string)obj[ "class_id" ] );
				data.minValue			= int.Parse( (string)obj[ "min_value" ] );
				data.maxValue			= int.Parse( (string)obj[ "max_value" ] );
				data.rate				= int.Parse( (string)obj[ "rate" ] );
				data.getUnitId			= int.Parse( (string)obj[ "get_unit_id" ] );
				data.haveWeaponRate     = new List<int>();
				data.haveWeaponId       = new List<int>();
				
				// Weapon pairs are optional here and rates and ids are added separately, so the
				// two lists can differ in length.
				if ( obj.ContainsKey( "have_weapon_rate_1" ) == true )
				{
					data.haveWeaponRate.Add( int.Parse( (string)obj[ "have_weapon_rate_1" ] ) );
				}
				
				data.haveWeaponId       = new List<int>();
				
				if ( obj.ContainsKey( "have_weapon_id_1" ) == true )
				{
					data.haveWeaponId.Add( int.Parse( (string)obj[ "have_weapon_id_1" ] ) );
				}

				if ( obj.ContainsKey( "have_weapon_rate_2" ) == true )
				{
					data.haveWeaponRate.Add( int.Parse( (string)obj[ "have_weapon_rate_2" ] ) );
				}
				
				if ( obj.ContainsKey( "have_weapon_id_2" ) == true )
				{
					data.haveWeaponId.Add( int.Parse( (string)obj[ "have_weapon_id_2" ] ) );
				}

				if ( obj.ContainsKey( "have_weapon_rate_3" ) == true )
				{
					data.haveWeaponRate.Add( int.Parse( (string)obj[ "have_weapon_rate_3" ] ) );
				}
				
				if ( obj.ContainsKey( "have_weapon_id_3" ) == true )
				{
					data.haveWeaponId.Add( int.Parse( (string)obj[ "have_weapon_id_3" ] ) );
				}
				


				if( dic.ContainsKey( data.classId ) == false )
				{
					dic.Add( data.classId , new List<HuntMasterData.Data>() );
				}
				
				dic[ data.classId ].Add( data );
			}
		}
		catch( System.Exception e )
		{
			Debug.Log( "Error:" + this.GetType().FullName + ":" + e );
			return false;
		}
		return true;
	}
	
	public void LoadServerData( Dictionary<string, object> values )
	{
		MasterDataFileName.saveMasterDataFile( MasterDataFileName.MASTER_HUNT, ConvertDictionary.GetLine( values ) );
	}
	
	/// <summary>
	/// Expects at least twelve integer columns: id, class id, min, max, rate, unit id, then three
	/// rate/id pairs; fewer columns throw IndexOutOfRangeException, and extra ones are ignored.
	/// </summary>
	private HuntMasterData.Data CreateData( string[] values )
	{
		HuntMasterData.Data data = new HuntMasterData.Data();
		int cnt = 0;
		
		data.id = int.Parse( values[ cnt++ ] );
		data.classId = int.Parse( values[ cnt++ ] );
		data.minValue = int.Parse( values[ cnt++ ] );
		data.maxValue = int.Parse( values[ cnt++ ] );
		data.rate = int.Parse( values[ cnt++ ] );
		data.getUnitId = int.Parse( values[ cnt++ ] );
		data.haveWeaponRate = new List<int>();
		data.haveWeaponId = new List<int>();
		
		data.haveWeaponRate.Add( int.Parse( values[ cnt++ ] ) );
		data.haveWeaponId.Add( int.Parse( values[ cnt++ ] ) );
		data.haveWeaponRate.Add( int.Parse( values[ cnt++ ] ) );
		data.haveWeaponId.Add( int.Parse( values[ cnt++ ] ) );
		data.haveWeaponRate.Add( int.Parse( values[ cnt++ ] ) );
		data.haveWeaponId.Add( int.Parse( values[ cnt++ ] ) );

		return data;
	}
	
	#endregion
	private static HuntMasterData instance;
	private Dictionary< int , List< HuntMasterData.Data > > dic;
}
