/// <summary>
/// ランキングステージの種類（GlobalData.rankingStageType）
/// </summary>
public class RankingStageType
{
	public const int NONE		= 0;
}
