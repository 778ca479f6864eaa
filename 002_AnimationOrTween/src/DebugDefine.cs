/// <summary>
/// 開発用の設定.
/// </summary>
public class DebugDefine
{
	// 接続先 (1:社内開発 2:ステージング 10:確認 11:ステージング 12:本番)
	public const int POST_URL_FLAG_RELEASE = 12;
	public static int postUrlFlag = POST_URL_FLAG_RELEASE;

	// サーバーと通信するか
	public static bool connectFlag = true;
}
