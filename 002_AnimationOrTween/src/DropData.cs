/// <summary>
/// ドロップ・報酬の種類
/// </summary>
public class DropData
{
	/// <summary>
	/// Values 0 to 4 match DefineData.ITEM_TYPE_*; TYPE_EXP, 5, has no counterpart there.
	/// </summary>
	public const int TYPE_NONE		= 0;
	public const int TYPE_WEAPON	= 1;
	public const int TYPE_ITEM		= 2;
	public const int TYPE_COIN		= 3;
	public const int TYPE_GOLD		= 4;
	public const int TYPE_EXP		= 5;
}
