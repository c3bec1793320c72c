namespace AnimationOrTween
{
	/// <summary>
	/// Direction that tween should play.
	/// </summary>

	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1, }

	/// <summary>
	/// What to do with the collider when tween finishes.
	/// </summary>

	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1, }
	
	/// <summary>
	/// Whether the collider gets enabled when the animation begins to play.
	/// </summary>
	
	public enum EnableCondition { DoNothing = 0, EnableThenPlay }
}
