/*
 * Keeps the item shop catalogue as a lazily built singleton keyed by product id. Get loads the
 * comma-separated "itemShop" text asset once, and LoadServerData can then replace the whole
 * catalogue in place from server rows. ShopItemData is a separate plain record with item, price,
 * count and selection fields.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class ShopData
{
	// 商品の種類（itemType）
	public class ItemType
	{
		public const int VALUE_WEAPON	= 1;
		public const int VALUE_ITEM		= 2;
	}

	private static ShopData instance;
	
	public class Data {
		public int id;
		public int unlockId;
		public int itemType;
		public int itemId;
		public int priceType;
		public int price;
	}
	
	private Dictionary<int, Data> dic;
	
	public static ShopData Get() {
		if(instance == null) {
			instance = new ShopData();
			instance.Load();
		}
		return instance;
	}
	
	private void Load()
	{
		dic = new Dictionary<int, Data>();

		// A missing asset leaves the catalogue empty but non-null, so GetItemShopList returns an
		// empty list.
		TextAsset dataResouces = AssetBundleManager.instance.LoadResource<TextAsset>("Data", "itemShop", ".txt");
		if( dataResouces == null ) return;
		
		TextReader reader = new StringReader(dataResouces.text);
		string line;
		while((line = reader.ReadLine()) != null) {
			// Reading stops at the first empty line, and a repeated id makes Add throw and ends
			// the load.
			if(line.Length == 0) break;
			string[] values = line.Split(',');
			Data data = CreateData(values);
			dic.Add(data.id, data);
		}
		reader.Close();
	}

	public void LoadServerData(Dictionary<string, object> values)
	{
		if( dic == null ) dic = new Dictionary<int, Data>();
		else			  dic.Clear();

		foreach (var pair in values) {
				Dictionary<string, object> data = (Dictionary<string, object>)pair.Value;
				
				Data shopData = new Data();
				shopData.id = int.Parse((string)data["id"]);
				// Server rows carry no unlock field, so unlockId is always 0 on this path.
				shopData.unlockId=0;
				shopData.itemType = int.Parse((string)data["item_type"]);
				shopData.itemId = int.Parse((string)data["item_id"]);
				shopData.priceType = int.Parse((string)data["price_type"]);
				shopData.price = int.Parse((string)data["price"]);
				dic.Add(shopData.id, shopData);
		}
	}
	
	/// <summary>
	/// Expects six columns in order: id, unlock id, item type, item id, price type, price.
	/// </summary>
	private Data CreateData(string[] values)
	{
		int idx = 0;
		return new Data {
			id = int.Parse(values[idx++]),
			unlockId = int.Parse(values[idx++]),
			itemType = int.Parse(values[idx++]),
			itemId = int.Parse(values[idx++]),
			priceType = int.Parse(values[idx++]),
			price = int.Parse(values[idx++]),
		};		
	}
		
	/// <summary>
	/// Returns a fresh list in dictionary enumeration order with no sorting. The Data objects
	/// themselves are shared with the catalogue.
	/// </summary>
	public List<Data> GetItemShopList()
	{
		List<Data> list = new List<Data>(dic.Values);
		return list;
	}
}

public class ShopItemData
{
	public int itemType;
	public int itemId;
	public int priceType;
	public int price;
	public int itemNumber;
	public bool selectFlag;

	
	public ShopItemData(){

	}
}
