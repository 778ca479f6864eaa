/*
 * Holds persuasion message lines for each integer id, loaded from a bundled comma-separated text
 * resource or from a downloaded master-data file. The static Get property creates the single
 * instance and runs Load once. LoadStorageData replaces the table from the stored file, which
 * LoadServerData writes. getLines indexes the table by id and by one of the MESSAGE_ constants.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class UnitLinesPersuasionData
{
	/// <summary>
	/// These constants are positions in an id's line list: in the stored-data path, 0–2 hold
	/// text_active_1..3 and 3–5 hold text_passive_1..3. In the bundled path the position follows
	/// column order.
	/// </summary>
	public const int MESSAGE_TALKING_01 = 0;
	public const int MESSAGE_TALKING_02 = 1;
	public const int MESSAGE_TALKING_03 = 2;
	public const int MESSAGE_TALKED_01 = 3;
	public const int MESSAGE_TALKED_02 = 4;
	public const int MESSAGE_TALKED_03 = 5;
	private const string MST_DATA_NAME = "MstDataUnitLinesPersuasionData";

	// インスタンス
	private static UnitLinesPersuasionData instance;
	
	/// <summary>
	/// Null until Load or LoadStorageData fills it; Load leaves it null when the develop state is
	/// NORESOURCES.
	/// </summary>
	private Dictionary<int, List<string>> dic;
	
	//=========================================.
	// コンストラクタ
	//=========================================.
	public UnitLinesPersuasionData()
	{
	}
	//=========================================.
	// インスタンス取得
	//=========================================.
	public static UnitLinesPersuasionData Get
	{
		get {
			if( instance == null )
			{
				instance = new UnitLinesPersuasionData();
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

		TextAsset textAsset = (TextAsset)Resources.Load( "Data/" + "textUnitPersuasion" );

		StringReader sr = new StringReader( textAsset.text );
		string lineStr;
		string access = string.Empty;
		// The first empty line ends reading; later rows are not loaded.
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
			// Column 0 is the id; columns 1 onward become lines with "@" replaced by a newline, so
			// a row needs seven columns for all six constants to be valid.
			for( int i=1; i < values.Length; i++ )
			{
				lines.Add( values[i].Replace( "@", "\n" ) );
			}

			// A duplicate id or a non-numeric id throws out of Load, as nothing here catches it.
			dic.Add( int.Parse(values[0]), lines );
		}
		
		sr.Close();
	}

	// ダウンロード後データの読み込み
	public bool LoadStorageData() {
		try
		{
			string line = MasterDataFileName.loadMasterDataFile( MasterDataFileName.MASTER_PERSUASION_MESSAGE );
			if( line == null ) {
				return false;
			}

			Dictionary<string, object> values = ConvertDictionary.GetDict( line, false );
			if( dic == null ) {
				dic = new Dictionary<int, List<string>>();
			}
			else {
				// Clearing first makes the stored data replace everything loaded before.
				dic.Clear();
			}
			
			foreach( KeyValuePair<string, object> jsonData in values )
			{
				Dictionary<string,object> hash = (Dictionary<string,object>)jsonData.Value;

				// Each entry must carry string fields id and all six texts; a missing key throws
				// KeyNotFoundException, which the catch turns into false.
				int key = int.Parse((string)hash["id"]);
				List<string> lines = new List<string>();
				lines.Add( ((string)hash["text_active_1"]).Replace( "@", "\n" ) );
				lines.Add( ((string)hash["text_active_2"]).Replace( "@", "\n" ) );
				lines.Add( ((string)hash["text_active_3"]).Replace( "@", "\n" ) );
				lines.Add( ((string)hash["text_passive_1"]).Replace( "@", "\n" ) );
				lines.Add( ((string)hash["text_passive_2"]).Replace( "@", "\n" ) );
				lines.Add( ((string)hash["text_passive_3"]).Replace( "@", "\n" ) );
				dic.Add( key, lines );
			}		
		
		}
		catch( System.Exception e)
		{
			Debug.Log("Error:" + this.GetType().FullName + ":" + e);
			return false;
		}

		return true;
	}

	// サーバー通信直後のデータ読み込み
	public void LoadServerData( Dictionary<string, object> values ) {
		// Saves the serialized values only; call LoadStorageData to rebuild dic from them.
		MasterDataFileName.saveMasterDataFile( MasterDataFileName.MASTER_PERSUASION_MESSAGE, ConvertDictionary.GetLine(values) );
	}

	//=========================================.
	// 会話データ取得
	//=========================================.
	public string getLines( int _id, int _index )
	{
		// Throws for an unknown id or an index outside the row, e.g. MESSAGE_TALKED_03 (5) on a
		// row with only three lines.
		return dic[_id][_index];
	}
		
}
