namespace Zaltabex.Lists
{
	/// <summary>
	/// State of the actor's animation player, reported with each change.
	/// </summary>
	public enum AnimationStates
	{
		Playing,
		Paused,
		Finished
	}
}
