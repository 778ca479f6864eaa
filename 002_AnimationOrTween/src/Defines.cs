/// <summary>
/// 表示の定数.
/// </summary>
public class Defines
{
	// エフェクトの表示順
	public const int ORDER_IN_LAYER_2 = 2;
}
