namespace AnimationOrTween
{
	/// <summary>
	/// Deactivation condition.
	/// </summary>
	public enum DisableCondition
	{
		/// <summary>
		/// Uses the same -1, 0 and 1 numbering as Direction for reverse, none and forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
