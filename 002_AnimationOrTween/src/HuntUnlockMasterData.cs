/*
 * Keeps hunt unlock rows keyed by id, decides from quest clear state which are open, and remembers
 * in PlayerPrefs which unlocked classes the player has seen. A row is open when its type is 0, or
 * when the main (type 1) or side (type 2) section named by unlockConditional is cleared.
 * GetUnlockClassList turns open rows into class ids, and FilterUnlock narrows HuntMasterData rows
 * by them. NewHuntUnlockNum compares open rows with the seen list, and HuntUnlockFlgUpdateSave
 * marks them all seen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System;

public class HuntUnlockMasterData
{
	public class Data
	{
		public int id;
		public int classId;
		public int unlockType;//0:解放条件なし 1:本編クリアで解放 2:外伝クリアで解放
		public int unlockConditional;
		public string unlockMessage;//画面に表示するメッセージ
	}

	#region FILE_READ_系
	private const string DATA_FILE_NAME = "huntUnlock";
	private const string SAVE_LABEL_HUNT_UNLOCK = "HUNT_UNLOCK_SAVE_DATA";//Hunt解放済み
	private const string SAVE_VERSION_HUNT_UNLOCK = "1";
	private const string MST_DATA_NAME = "MstDataHuntUnlock";
	public static HuntUnlockMasterData Get
	{
		get{
			if ( instance == null )
			{
			    instance = new HuntUnlockMasterData();
				instance.Load();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// The seen list loads before the ReadOff check, so it is read even when no rows are; dic.Add
	/// throws ArgumentException on a repeated id, and reading stops at the first empty line.
	/// </summary>
	void Load()
	{
		dic = new Dictionary< int , HuntUnlockMasterData.Data >();
		
		//解放状態チェック
		HuntUnlockFlgLoad ();

		//開発用本番用データ読み込みがオフだったら読み込み防止.
		if ( GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.ReadOff )
		{
			return;
		}

		TextAsset textAsset = AssetBundleManager.instance.LoadResource<TextAsset>( "Data" , HuntUnlockMasterData.DATA_FILE_NAME , ".txt" );
		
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
			HuntUnlockMasterData.Data data = CreateData( values );
			
			dic.Add( data.id , data );
		}
		reader.Close();
	}
	
	/// <summary>
	/// Clears and refills the rows, returning false when no file is stored or a row fails to parse;
	/// the message is taken as stored, without CreateData's '@' handling.
	/// </summary>
	public bool LoadStorageData()
	{
		try
		{
			string line = MasterDataFileName.loadMasterDataFile( MasterDataFileName.MASTER_HUNT_UNLOCK );
			
			if ( line == null )
			{
				return false;
			}
			Dictionary<string, object> jsonDict = ConvertDictionary.GetDict( line, false );

			
			if(dic == null)
			{
				dic = new Dictionary<int, Data>();	
			}
			else
			{
				dic.Clear();
			}
			
			foreach( KeyValuePair<string, object> pair in jsonDict )
			{
				Dictionary<string, object> obj = (Dictionary<string, object> )pair.Value;
				HuntUnlockMasterData.Data data = new HuntUnlockMasterData.Data();
				
				data.id					= int.Parse( (string)obj[ "id" ] );
				data.classId			= int.Parse( (string)obj[ "class_id" ] );
				data.unlockType			= int.Parse( (string)obj[ "unlock_type" ] );
				data.unlockConditional	= int.Parse( (string)obj[ "unlock_conditional" ] );
				data.unlockMessage		= (string)obj[ "unlock_message" ];
				
				dic.Add( data.id , data );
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
		MasterDataFileName.saveMasterDataFile( MasterDataFileName.MASTER_HUNT_UNLOCK, ConvertDictionary.GetLine( values ) );
	}
	
	/// <summary>
	/// '@' in the fifth column marks line breaks: "A@B" becomes "A\nB\n", then the last newline is
	/// trimmed to "A\nB"; an empty column yields an empty string.
	/// </summary>
	private HuntUnlockMasterData.Data CreateData( string[] values )
	{
		HuntUnlockMasterData.Data data = new HuntUnlockMasterData.Data();
		int cnt = 0;
		
		data.id = int.Parse( values[ cnt++ ] );
		data.classId = int.Parse( values[ cnt++ ] );
		data.unlockType = int.Parse( values[ cnt++ ] );
		data.unlockConditional = int.Parse( values[ cnt++ ] );
		string[] splitMessages = values[ cnt++ ].Split('@');

		data.unlockMessage = string.Empty;
		foreach( string str in splitMessages )
		{
			data.unlockMessage += str + "\n";
		}
		if( data.unlockMessage.Length > 0 )
		{
			data.unlockMessage = data.unlockMessage.Substring( 0, data.unlockMessage.Length - 1 );
		}

		return data;
	}
	
	#endregion

	//ハンティング解放チェックFLGロード
	private void HuntUnlockFlgLoad()
	{
		// The key resolves to HUNT_UNLOCK_SAVE_DATA_1, holding "num" and CLASS_ID_0 onward;
		// missing keys read as 0, and ids are appended to the current list.
		string inData = SAVE_LABEL_HUNT_UNLOCK + "_" + SAVE_VERSION_HUNT_UNLOCK;

		string hunt_load = PlayerPrefs.GetString(inData);

		if (!string.IsNullOrEmpty (hunt_load)) {
			JSONObject json = new JSONObject (hunt_load);
			int num = Util.getIntJsonData (json, "num", 0);
			for (int i = 0; i < num; i++) {
				unlockViewFlg.Add(Util.getIntJsonData (json, "CLASS_ID_"+i, 0));
			}
		} else {
			unlockViewFlg.Clear();
		}
	}

	//ハンティング解放チェックFLG保存
	public void HuntUnlockFlgSave()
	{
		// Overwrites that key with the whole list in order, in the layout HuntUnlockFlgLoad reads.
		JSONObject hunt_json = new JSONObject();

		string inData = SAVE_LABEL_HUNT_UNLOCK + "_" + SAVE_VERSION_HUNT_UNLOCK;
		int num = unlockViewFlg.Count;
		hunt_json.AddField ("num", num);
		for(int i =0;i<num;i++)
		{
			hunt_json.AddField("CLASS_ID_"+i,unlockViewFlg[i]);
		}
		
		PlayerPrefs.SetString(inData, hunt_json.print());
	}

	//ハンティング解放チェックFLGクリア
	public void HuntUnlockFlgClear()
	{
		unlockViewFlg.Clear();
		HuntUnlockFlgSave ();
	}

	//全ハンティング解放チェックFLG更新
	public void HuntUnlockFlgUpdateSave()
	{
		// Records the class of every open row, type 0 included, so NewHuntUnlockNum returns
		// nothing until the open set changes.
		unlockViewFlg.Clear();

		List<Data> unlockList = GetUnlockDataList();
		foreach(Data data in unlockList)
		{
			unlockViewFlg.Add(data.classId);
		}

		HuntUnlockFlgSave ();
	}

	//新規解放数を取得
	public List<Data> NewHuntUnlockNum()
	{
		// Returns rows, not a count: open rows of type 1 or 2 whose class is not yet in the seen
		// list.
		List<Data> newUnlockList = new List<Data>();
		List<Data> unlockList = GetUnlockDataList();
		foreach(Data data in unlockList)
		{
			if(data.unlockType == 0)
			{
				continue;
			}
			if(!unlockViewFlg.Contains(data.classId))
			{
				newUnlockList.Add(data);
			}
		}
		return newUnlockList;
	}


	//解放リスト取得
	public List<Data> GetUnlockDataList()
	{
		List<Data> returnList = new List<Data>();

		// Any unlockType other than 0, 1 or 2 is never added; GetUnlockClassList applies the same
		// test.
		foreach(Data data in dic.Values)
		{
			if(data.unlockType == 0)
			{
				returnList.Add(data);
				continue;
			}
			else if(data.unlockType == 1)
			{
				QuestPlayData.QuestMainSectionSaveData mData = QuestPlayData.Get.GetMainSection(data.unlockConditional);
				if(mData.clearFlg)
				{
					returnList.Add(data);
					continue;
				}
			}
			else if(data.unlockType == 2)
			{
				QuestPlayData.QuestSubSectionSaveData sData = QuestPlayData.Get.GetSubSection(data.unlockConditional);
				if(sData.clearFlg)
				{
					returnList.Add(data);
					continue;
				}
			}
		}
		return returnList;
	}

	//解放リストに含まれるClassを取得
	public List<int> GetUnlockClassList()
	{
		List<int> classIds = new List<int>();

		// A class is added once per open row, so it can repeat; FilterUnlock only tests
		// membership.
		foreach(Data data in dic.Values)
		{
			if(data.unlockType == 0)
			{
				classIds.Add(data.classId);
				continue;
			}
			else if(data.unlockType == 1)
			{
				QuestPlayData.QuestMainSectionSaveData mData = QuestPlayData.Get.GetMainSection(data.unlockConditional);
				if(mData.clearFlg)
				{
					classIds.Add(data.classId);
					continue;
				}
			}
			else if(data.unlockType == 2)
			{
				QuestPlayData.QuestSubSectionSaveData sData = QuestPlayData.Get.GetSubSection(data.unlockConditional);
				if(sData.clearFlg)
				{
					classIds.Add(data.classId);
					continue;
				}
			}
		}
		return classIds;
	}

	//ハンティングリストを解放データでフィルターしたものを返す
	public List<HuntMasterData.Data> FilterUnlock(List<HuntMasterData.Data> list)
	{
		// Recomputes open classes on every call and keeps input order; a row passes when the class
		// of the unit it awards, looked up by getUnitId, is open, not its own classId.
		List<HuntMasterData.Data> filterList = new List<HuntMasterData.Data>();

		List<int> unlockClsassIds = GetUnlockClassList();

		foreach(HuntMasterData.Data data in list)
		{
			UnitMasterData.Data unitData = UnitMasterData.Get(data.getUnitId);

			if(unlockClsassIds.Contains(unitData.classId))
			{
				filterList.Add(data);
			}
		}
		return filterList;
	}


	private static HuntUnlockMasterData instance;
	private Dictionary< int , HuntUnlockMasterData.Data > dic;

	private List<int> unlockViewFlg = new List<int>();//新しいハンティング解放情報把握済みFLGリスト ※classId管理
}
