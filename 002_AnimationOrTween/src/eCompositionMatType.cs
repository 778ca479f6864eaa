/// <summary>
/// 合成素材の種類
/// </summary>
public enum eCompositionMatType
{
	Weapon	= 1,
	Item	= 2,
}
