/// <summary>
/// Names the battle animations used by the token sequences as aliases of BattleUnitObject state
/// IDs.
/// </summary>
public class BattleUnitAnimation {
	public const int ANIMATION_ID_WAIT				= BattleUnitObject.STATE_WAIT;
	public const int ANIMATION_ID_WALK				= BattleUnitObject.STATE_RUN;
	public const int ANIMATION_ID_ATTACK			= BattleUnitObject.STATE_ATTACK_1;
	public const int ANIMATION_ID_ATTACK_CRITICAL	= BattleUnitObject.STATE_ATTACK_2;
	/// <summary>
	/// AVOID and GUARD share STATE_GUARD, so a dodge plays the guard animation.
	/// </summary>
	public const int ANIMATION_ID_AVOID				= BattleUnitObject.STATE_GUARD;
	public const int ANIMATION_ID_GUARD				= BattleUnitObject.STATE_GUARD;
	public const int ANIMATION_ID_BLOW				= BattleUnitObject.STATE_DAMAGE;
	public const int ANIMATION_ID_MOVE_ESCAPE		= BattleUnitObject.STATE_JUMP;
	public const int ANIMATION_ID_MOVE_BACK			= BattleUnitObject.STATE_BACKDASH;
}
