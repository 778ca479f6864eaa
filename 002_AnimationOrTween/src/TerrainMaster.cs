/// <summary>
/// 地形効果の表示に使う地形オブジェクトの種類
/// </summary>
public class TerrainMaster
{
	/// <summary>
	/// Each type takes its value from a MapObject type id, so the two compare directly.
	/// </summary>
	public enum TYPE
	{
		HEALING2	= MapObject.TYPE_ID_MAGICCIRCLE,
		GUARD_ALL	= MapObject.TYPE_ID_MAGICCIRCLE_GUARD,
	}
}
