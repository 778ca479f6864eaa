/*
 * Holds message lines for each integer id, loaded either from a bundled comma-separated text
 * resource or from a downloaded master-data file. The static Get property creates the single
 * instance on first access and runs Load once. LoadStorageData can later replace the whole table
 * from the stored file, whose text LoadServerData writes. getLines reads the shared dictionary by
 * id and position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class UnitLinesLevelUpData
{
	private const string MST_DATA_NAME = "MstDataUnitLinesLevelUpData";

	// インスタンス
	private static UnitLinesLevelUpData instance;
	
	/// <summary>
	/// Maps an id to its ordered lines; stays null if Load returns early on NORESOURCES, in which
	/// case getLines throws.
	/// </summary>
	private Dictionary<int, List<string>> dic;
	
	//=========================================.
	// コンストラクタ
	//=========================================.
	public UnitLinesLevelUpData()
	{
	}
	//=========================================.
	// インスタンス取得
	//=========================================.
	public static UnitLinesLevelUpData Get
	{
		get {
			if( instance == null )
			{
				instance = new UnitLinesLevelUpData();
				instance.Load();
			}
			return instance;
		}
	}
	//=========================================.
	// マスターデータ読み込み
	//=========================================.
	public void Load()
	{
		if( GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.NORESOURCES ) {
			return;
		}

		dic = new Dictionary<int, List<string>>();

		TextAsset textAsset = (TextAsset)Resources.Load( "Data/" + "textUnitLevelUp" );

		StringReader sr = new StringReader( textAsset.text );
		string lineStr;
		string access = string.Empty;
		// Reading stops at the first empty line, so rows after a blank line are ignored.
		while ((lineStr=sr.ReadLine()) != null)
		{
			//空の行が来たらループを抜ける
			if( lineStr == null || lineStr.Length == 0 )
			{
				break;
			}
			
			//値ごとに分割する
			string[] values = lineStr.Split (',');
			List<string> lines = new List<string>();
			// Column 0 is the id and each later column becomes one line with "@" turned into a
			// newline, e.g. "5,Hi@there,Lost" gives key 5 with ["Hi\nthere", "Lost"].
			for( int i=1; i < values.Length; i++ )
			{
				lines.Add( values[i].Replace( "@", "\n" ) );
			}

			// int.Parse throws on a non-numeric first column, and Add throws on a repeated id;
			// Load does not catch either.
			dic.Add( int.Parse(values[0]), lines );
		}
		
		sr.Close();
	}

	// ダウンロード後データの読み込み
	public bool LoadStorageData() {
		try
		{
			string line = MasterDataFileName.loadMasterDataFile( MasterDataFileName.MASTER_LEVELUP_MESSAGE );
			if( line == null ) {
				return false;
			}

			Dictionary<string, object> values = ConvertDictionary.GetDict( line, false );
			if( dic == null ) {
				dic = new Dictionary<int, List<string>>();
			}
			else {
				// Clearing first makes the stored file replace the bundled rows rather than merge
				// with them.
				dic.Clear();
			}
			
			foreach( KeyValuePair<string, object> jsonData in values )
			{
				Dictionary<string,object> hash = (Dictionary<string,object>)jsonData.Value;

				int key = int.Parse((string)hash["id"]);
				List<string> lines = new List<string>();
				// Position 0 is the level-up text and position 1 the battle-lose text.
				lines.Add( ((string)hash["text_levelup"]).Replace( "@", "\n" ) );
				lines.Add( ((string)hash["text_battlelose"]).Replace( "@", "\n" ) );
				dic.Add( key, lines );
			}		
		
		}
		catch( System.Exception e)
		{
			// Any missing field, bad cast or parse error ends here with false, leaving dic cleared
			// and possibly part filled.
			Debug.Log("Error:" + this.GetType().FullName + ":" + e);
			return false;
		}

		return true;
	}

	// サーバー通信直後のデータ読み込み
	public void LoadServerData( Dictionary<string, object> values ) {
		// Only writes the file; dic changes when LoadStorageData runs next.
		MasterDataFileName.saveMasterDataFile( MasterDataFileName.MASTER_LEVELUP_MESSAGE, ConvertDictionary.GetLine(values) );
	}

	//=========================================.
	// 会話データ取得
	//=========================================.
	public string getLines( int _id, int _index )
	{
		return dic[_id][_index];
	}
		
}
