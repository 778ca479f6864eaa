/// <summary>
/// IDLE has the value of BattleUnitObject.STATE_WAIT, so the two compare equal.
/// </summary>
public class SpineManager {
	public const int IDLE = BattleUnitObject.STATE_WAIT;
}
