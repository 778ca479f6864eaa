/// <summary>
/// ユニット選択アイコンのボタン表示 (UnitSelectIcon.BUTTON_TYPE_*).
/// </summary>
public class MyButtonState
{
	/// <summary>
	/// Each state takes the value of a UnitSelectIcon button type, so a state equals its matching
	/// type.
	/// </summary>
	public const int STATE_NON				= UnitSelectIcon.BUTTON_TYPE_NON;
	/// <summary>
	/// The check states share the class-change button values.
	/// </summary>
	public const int STATE_CHECK			= UnitSelectIcon.BUTTON_TYPE_CLASS_CHANGE;
	public const int STATE_CHECK_NON		= UnitSelectIcon.BUTTON_TYPE_NO_CLASS_CHANGE;
	public const int STATE_EVOLUTION		= UnitSelectIcon.BUTTON_TYPE_EVOLUTION;
	public const int STATE_EVOLUTION_NON	= UnitSelectIcon.BUTTON_TYPE_NO_EVOLUTION;
	/// <summary>
	/// The counter states share the equip button values.
	/// </summary>
	public const int STATE_COUNTER_ADD		= UnitSelectIcon.BUTTON_TYPE_EQUIP;
	public const int STATE_COUNTER_NON		= UnitSelectIcon.BUTTON_TYPE_NO_EQUIP;
	public const int STATE_REPAIR			= UnitSelectIcon.BUTTON_TYPE_REPAIR;
}
