/// <summary>
/// Holds the single effect id 1002 for the lower background group.
/// </summary>
public class EffectBackgroundLower {
	public const int PUNISHER_CRITICAL	= 1002;
}
