namespace UnityExtensions.GUIHelpers
{
	/// <summary>
	/// Screen alignment for GUIDrawer.DrawGUIAligned.
	/// </summary>
	public enum OnGUIHorizontalAlign
	{
		left,
		middle,
		right
	}

	public enum OnGUIVerticalAlign
	{
		top,
		middle,
		bottom
	}
}
