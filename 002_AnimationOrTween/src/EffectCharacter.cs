/// <summary>
/// Holds two character effect ids for guard: 1000 and 1001.
/// </summary>
public class EffectCharacter {
	public const int GUARD			= 1000;
	public const int GUARD_CRITICAL	= 1001;
}
