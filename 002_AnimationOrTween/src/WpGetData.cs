/// <summary>
/// 入手物の種類（武器・アイテム）
/// </summary>
public class WpGetData
{
	public const int MODE_WEAPON	= 1;
	public const int MODE_ITEM		= 2;
}
