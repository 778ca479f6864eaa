/// <summary>
/// Maps two effect kinds onto BattleEffectObject effect ids.
/// </summary>
public class EffectCreate {
	public const int EFFECT_KIND_CHARACTOR	= BattleEffectObject.EFF_GUARD;
	public const int EFFECT_KIND_LOWER		= BattleEffectObject.EFF_DASHSMOKE;
}
