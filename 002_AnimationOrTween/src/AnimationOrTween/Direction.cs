namespace AnimationOrTween
{
	/// <summary>
	/// What animation playback direction will be used when play the animation.
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// The sign of each value matches the direction it names. Toggle is zero.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
