/// <summary>
/// 取得物の定数.
/// </summary>
public class DefineSet
{
	// 取得物の種類 (DefineData.ITEM_TYPE_* と同じ値)
	public enum GET_TYPE
	{
		WEAPON = DefineData.ITEM_TYPE_WEAPON,
		ITEM = DefineData.ITEM_TYPE_ITEM,
		COIN = DefineData.ITEM_TYPE_COIN,
	}
}
