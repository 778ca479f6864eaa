/// <summary>
/// NGUI パネルの表示の定数.
/// </summary>
public class UIPanelManager
{
	public enum Depth
	{
		UNIT_STATUS = 10,
	}
}
