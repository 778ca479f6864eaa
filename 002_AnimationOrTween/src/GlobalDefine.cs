/// <summary>
/// 共通の定数.
/// </summary>
public class GlobalDefine
{
	// ゲームモード (GlobalData.gameModeType)
	public class GameModeType
	{
		public const int REINFORCEMENT = 2;		// 援軍
	}

	// ユニット一覧の並び
	public class SortType
	{
		public const int SORT_POS = 0;
	}
}
