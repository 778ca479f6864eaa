/// <summary>
/// 宝箱・ドロップの中身
/// </summary>
public class TreasureData
{
	public int itemType;
	public int itemId;
	public int getNumber;
}
