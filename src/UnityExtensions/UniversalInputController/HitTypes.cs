namespace UnityExtensions.UniversalInputController {
	/// <summary>
	/// Contains all neccessary screenhit types.
	/// </summary>
	public enum HitTypes : byte {
		/// <summary>
		/// Values 0 to 2 match Unity's mouse button indices, so keep them in that order.
		/// </summary>
		MouseLeft		= 0,
		MouseRight		= 1,
		MouseMiddle		= 2,
		MouseLocked		= 3,
		MouseScrollWheel		= 100,
		Touch			= 255
	}
}
