/// <summary>
/// シーズンイベント（ランキング）の報酬種類
/// </summary>
public class SeasonEventData
{
	public enum RankingItemType
	{
		WEAPON		= 1,
		ITEM		= 2,
		CURRENCY	= 3,
	}
}
