using UnityEngine;

/// <summary>
/// A generic item record: a type, an id and a count.
/// </summary>
public class ItemData
{
	public const int ITEM_NON		= 0;
	public const int TYPE_NON		= 0;
	public const int TYPE_WEAPON	= 1;
	public const int TYPE_ITEM		= 2;

	// 種類（type の値）
	public class ItemType
	{
		public const int WEAPON	= 1;
		public const int ITEM	= 2;
	}

	// 種類（type の値）のうちゲーム内アイテム
	public class ItemKey
	{
		public const int gameItem = 2;
	}

	// ゲーム内アイテムのＩＤ（QUEST_TICKET: the hunt's ticket, ItemMasterData.SampleItem.HUNT_TICKET, that the hunt screen counts）
	public enum GameItem
	{
		QUEST_TICKET = 11,
	}

	// 入手場所（出納帳の getType）
	public class AcquisitionPlace
	{
		public const int SHOP = 3;
	}

	public	int			type;
	public 	int			id;
	public  int			number;
    public  bool        selectFlag;
}
