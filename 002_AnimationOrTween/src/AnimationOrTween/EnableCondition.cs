namespace AnimationOrTween
{
	/// <summary>
	/// What to do when the target game object gets enabled.
	/// </summary>
	public enum EnableCondition
	{
		/// <summary>
		/// Zero is the default, so an unset value does nothing on enable.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
