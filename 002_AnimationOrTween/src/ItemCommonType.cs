/// <summary>
/// 武器・アイテム共通の種類
/// </summary>
public enum ItemCommonType
{
	NONE	= 0,
	WEAPON	= 1,
	ITEM	= 2,
}
