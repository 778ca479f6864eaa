/// <summary>
/// クラスＩＤ（ClassMasterData の CLASS_ID を番号で呼ぶ名前）
/// </summary>
public class ClassData
{
	/// <summary>
	/// Each constant equals its ClassMasterData class ID at compile time, so the value comes from
	/// ClassMasterData, not from the digits in the name.
	/// </summary>
	public const int CLASS_TYPE_1030 = ClassMasterData.CLASS_ID_GUNNER;
	public const int CLASS_TYPE_1032 = ClassMasterData.CLASS_ID_GUNSLINGER;
	public const int CLASS_TYPE_1040 = ClassMasterData.CLASS_ID_WIZARD;
	public const int CLASS_TYPE_1080 = ClassMasterData.CLASS_ID_HEAVY_ARMOR;
	public const int CLASS_TYPE_2000 = ClassMasterData.CLASS_ID_ORC;
	public const int CLASS_TYPE_2060 = ClassMasterData.CLASS_ID_REISS;
	public const int CLASS_TYPE_2120 = ClassMasterData.CLASS_ID_ZILANT;
}
