/// <summary>
/// 出撃ユニットの定数
/// </summary>
public class SortieUnitData
{
	public const int HAND_MAX = DefineData.ITEM_MAX_HAVE;
}
