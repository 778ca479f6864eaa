/// <summary>
/// 選択ウィンドウの種類. 値はウィンドウの高さとして渡る.
/// </summary>
public class SelectWindowButtonColors
{
	public const int RED = SelectWindow.DEFAULT_WINDOW_HEIGHT;
}
