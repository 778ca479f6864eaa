/// <summary>
/// 文字色 (NGUILabel.COLOR_*).
/// </summary>
public class FontColor
{
	public const int White = NGUILabel.COLOR_WHITE;
}
