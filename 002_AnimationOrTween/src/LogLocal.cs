/// <summary>
/// 出納帳に記録する取得・使用の種類.
/// </summary>
public class LogLocal
{
	public const int GET_ITEM_PROV_ENTER_HUNT = 8;		// 魔物探索で取得
	public const int USE_ITEM_BOX_PROV_ENTER_HUNT = 9;	// 魔物探索で使用
}
