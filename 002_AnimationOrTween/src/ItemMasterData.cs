/*
 * Keeps the item master table in a lazily loaded singleton and offers static helpers for item
 * display. Rows come from a bundled comma-separated text file or, through LoadStorageData, from a
 * JSON file that LoadServerData saves, and Get looks them up by id. The remaining static methods
 * build rarity and skill strings and load icon, background and frame sprites.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテムデータ
/// </summary>
public class ItemMasterData
{
	public const int TYPE_WEAPON	= 1;
	public const int TYPE_ITEM		= 2;

	/// <summary>
	/// 入手物の種類（手持ち・ストレージの type）
	/// </summary>
	public class ItemType
	{
		public const int ARM			= 1;
		public const int HUNT_TICKET	= 2;
		public const int UNIT			= 6;
	}

	/// <summary>
	/// 種類（進化・転職の素材）
	/// </summary>
	public enum KIND
	{
		NON		= 0,
		WEAPON	= 1,
		ITEM	= 2,
	}

	/// <summary>
	/// 決まったアイテムのＩＤ
	/// </summary>
	public class SampleItem
	{
		public const int HUNT_TICKET = 11;
	}

	/// <summary>
	/// A struct, so every lookup hands out a copy, and changing a returned row does not change the
	/// table.
	/// </summary>
	public struct Data
	{
		public int id;
		public string name;
		public string info;
		public int imageId;
		public int rare;
		public int maxUseCounter;
		public int price;
		public int resultType;
		public int resultValue;
	}

	const string MST_DATA_NAME = "MstDataItem";

	/// <summary>
	/// インスタンス
	/// </summary>
	static ItemMasterData instance;

	/// <summary>
	/// データ一覧
	/// </summary>
	Dictionary<int, Data> dic;
	/// <summary>
	/// The last row Get found; Get returns it again when asked for an unknown id, or a default Data
	/// if no id has been found yet.
	/// </summary>
	Data beforData;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public ItemMasterData()
	{

	}

	/// <summary>
	/// インスタンスを取得.
	/// </summary>
	/// <value>The instance.</value>
	public static ItemMasterData Instance
	{
		get
		{
			// Load runs only through this property; an instance made with the public constructor
			// has no table until LoadStorageData builds one.
			if( instance == null )
			{
				instance = new ItemMasterData();
				instance.Load();
			}
			return instance;
		}
	}

	/// <summary>
	/// 読み込む.
	/// </summary>
	private void Load()
	{
		dic = new Dictionary<int, Data>();
		// In SERVER mode the table stays empty until LoadStorageData fills it.
		if( GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.SERVER )
		{
			return;
		}
		TextAsset data = AssetBundleManager.instance.LoadResource<TextAsset>("Data", "ItemData", ".txt", true);
		if( data == null )
		{
			return;
		}

		StringReader reader = new StringReader(data.text);
		string str;
		while ((str = reader.ReadLine()) != null)
		{
			// A blank line ends reading and later rows are ignored; a repeated id makes Add throw.
			if(str.Length == 0) break;
			
			string[] values = str.Split(',');
			Data setData = CreateData(values);
			dic.Add(setData.id, setData);
		}
		reader.Close();
	}

	/// <summary>
	/// 保存データから読み込み.
	/// </summary>
	/// <returns><c>true</c>, if set data from json was loaded, <c>false</c> otherwise.</returns>
	public bool LoadStorageData()
	{
		try
		{
			// JSONファイルの読み込み
			string jsonStr = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_ITEM);
			// A missing file returns false before the table is cleared, keeping the old rows.
			if( jsonStr == null ) return false;
			Dictionary<string, object> values = ConvertDictionary.GetDict( jsonStr );

			// リスト作成
			if( dic == null )
			{
				dic = new Dictionary<int, Data>();
			}
			else
			{
				dic.Clear();
			}
			foreach( KeyValuePair<string, object> item in values )
			{
				Dictionary<string, object> value = (Dictionary<string, object>)item.Value;
				
				Data setData;
				setData = new Data();
				setData.id = int.Parse((string)value["id"]);
				setData.name = (string)value["_name"];
				// An @ in the info text becomes a line break, both here and in CreateData.
				setData.info = ((string)value["_info"]).Replace("@", "\n");
				// JSON keys carry a leading underscore, and the image id comes from _garaphicId.
				setData.imageId = int.Parse((string)value["_garaphicId"]);
				setData.rare = int.Parse((string)value["_rare"]);
				setData.maxUseCounter = int.Parse((string)value["_maxUseCount"]);
				setData.price = int.Parse((string)value["_price"]);
				setData.resultType = int.Parse((string)value["_resultType"]);
				setData.resultValue = int.Parse((string)value["_resultValue"]);
				
				dic.Add(setData.id, setData);
			}
		}
		catch ( Exception e )
		{
			Debug.Log( "Error:" + GetType().FullName + ":" + e );
			return false;
		}

		return true;
	}

	/// <summary>
	/// サーバデータをセットする.
	/// </summary>
	/// <param name="values">Values.</param>
	public void LoadServerData( Dictionary<string, object> values )
	{
		MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_ITEM, ConvertDictionary.GetLine( values ) );
	}

	/// <summary>
	/// データ作成.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="values">Values.</param>
	private Data CreateData(string[] values)
	{
		// Columns in order: id, name, info, imageId, rare, maxUseCounter, price, resultType,
		// resultValue; fewer than nine fields throws.
		int i = 0;
		Data retData;
		retData = new Data();
		retData.id = int.Parse( values[i++] );
		retData.name = values[i++];
		retData.info = values[i++].Replace("@", "\n");
		retData.imageId = int.Parse( values[i++] );
		retData.rare = int.Parse( values[i++] );
		retData.maxUseCounter = int.Parse( values[i++] );
		retData.price = int.Parse( values[i++] );
		retData.resultType = int.Parse( values[i++] );
		retData.resultValue = int.Parse( values[i++] );
		return retData;
	}

	/// <summary>
	/// 該当データを取得.
	/// </summary>
	/// <returns>The get.</returns>
	/// <param name="id">Identifier.</param>
	public static Data Get(int id)
	{
		if(Instance.dic.ContainsKey(id))
		{
			Instance.beforData = Instance.dic[id];
		}
		else
		{
			Debug.Log("ItemMasterData Error:id=" + id + "がみつかりませんでした");
		}
		return Instance.beforData;
	}

	/// <summary>
	/// レア度の星文字列を返す.
	/// </summary>
	/// <returns>The rare string.</returns>
	/// <param name="_reae">Rare.</param>
	public static String getReaeString( int _reae )
	{
		string s = "★";
		// At least one star is always returned; rare 3 gives ★★★, and 0 or below still gives one.
		for( int i=1; i<_reae; i++ )
		{
			s+="★";
		}
		
		return s;
	}

	/// <summary>
	/// 武器のスキル欄.
	/// </summary>
	/// <returns>The skill string.</returns>
	/// <param name="mstWeaponData">Mst weapon data.</param>
	public static String getSkillString( WeaponMasterData.Data mstWeaponData ){
		string skillStr = string.Empty;
		// One mark per skill slot, filled for an id above zero; skill ids 5, 0, 2, 0 give ◆◇◆◇.
		if( mstWeaponData.skillId_1 > 0 ) {
			skillStr += "◆";
		} else {
			skillStr += "◇";
		}
		
		if( mstWeaponData.skillId_2 > 0 ) {
			skillStr += "◆";
		} else {
			skillStr += "◇";
		}
		
		if( mstWeaponData.skillId_3 > 0 ) {
			skillStr += "◆";
		} else {
			skillStr += "◇";
		}
		
		if( mstWeaponData.skillId_4 > 0 ) {
			skillStr += "◆";
		} else {
			skillStr += "◇";
		}
		return skillStr;
	}

	/// <summary>
	/// 件数を返す.
	/// </summary>
	/// <value>The length.</value>
	public static int Length
	{
		get
		{
			return Instance.dic.Count;
		}
	}

	/// <summary>
	/// 一覧を返す.
	/// </summary>
	/// <value>The chara list.</value>
	public static Dictionary<int, Data> getItemList
	{
		get
		{
			return Instance.dic;
		}
	}

	/// <summary>
	/// アイテムのアイコンスプライトを返す
	/// </summary>
	/// <returns></returns>
	public static Sprite GetIconSprite(int spriteId)
	{
		// The id is zero-padded to four digits, so 7 loads 0007 with the .png extension from
		// Sprites/ItemIcon/.
		Sprite spr = AssetBundleManager.instance.LoadResourceFromFileName<Sprite>("Sprites/ItemIcon/", string.Format("{0:D4}", spriteId), ".png");
		return spr;
	}
	
	public static Sprite GetIconBgSprite(ItemMasterData.Data data) {
		Sprite tmpSpr = null;
		// Loads the background named by WEAPON_EFFECT_TYPE_NON from Resources, the same one
		// GetIconNormalBgSprite returns.
		tmpSpr = UnityEngine.Resources.Load<Sprite> ("Sprites/IconBg/" + DefineData.WEAPON_EFFECT_TYPE_BG_NAME_LIST [DefineData.WEAPON_EFFECT_TYPE_NON]);

		return tmpSpr;
	}
	
	/// <summary>
	/// アイコンの背景スプライトを返す
	/// </summary>
	/// <returns></returns>
	public static Sprite GetIconNormalBgSprite() {
		Sprite tmpSpr = null;
		tmpSpr = UnityEngine.Resources.Load<Sprite> ("Sprites/IconBg/" + DefineData.WEAPON_EFFECT_TYPE_BG_NAME_LIST [DefineData.WEAPON_EFFECT_TYPE_NON]);
		
		return tmpSpr;
	}
	
	public static Sprite GetIconFrameSprite(int rare) {
		string tmpPath = "Sprites/IconFrame/rare_" + rare;
		
		// For rare 4 this loads every sprite under Sprites/IconFrame/rare_4; the first is
		// returned, or null if there is none.
		Sprite[] tmpSpr = UnityEngine.Resources.LoadAll<Sprite> (tmpPath);

		if (tmpSpr.Length > 0) {
			return tmpSpr[0];
		} else {
			return null;
		}
	}
}
