/// <summary>
/// Values the map screens share: the layer of the map's info labels.
/// </summary>
public class MapGlobal
{
	public enum LAYER
	{
		// 地形・タイトルの文字のレイヤー
		COST_INFO = 10,
	}
}
