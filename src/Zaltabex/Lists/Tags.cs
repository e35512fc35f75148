namespace Zaltabex.Lists
{
	/// <summary>
	/// Scene tags; the names are compared as strings (Tags.X.ToString()) with GameObject.tag.
	/// </summary>
	public enum Tags
	{
		StaticGeometrySingleRoot,
		CameraAIM,
		WaterSplash
	}
}
