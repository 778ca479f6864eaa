/// <summary>
/// 共通の判定.
/// </summary>
public class LegionUtil
{
	/// <summary>
	/// 人間のクラスか (2000番台は魔物)
	/// </summary>
	public static bool checkClassHuman(int _classId)
	{
		return !(2000 <= _classId && _classId < 3000);
	}
}
