/// <summary>
/// 売却物の種類
/// </summary>
public class eSaleType
{
	public const int WEAPON	= 1;
	public const int ITEM	= 2;
}
