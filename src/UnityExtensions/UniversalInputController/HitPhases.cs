namespace UnityExtensions.UniversalInputController {
	/// <summary>
	/// Life phase of a hit: the frame it starts, the frames it is held, the frame it ends.
	/// </summary>
	public enum HitPhases : byte {
		Begin,
		Hold,
		End
	}
}
