namespace Zaltabex.Lists
{
	/// <summary>
	/// The pedia editions built from this code.
	/// </summary>
	public enum PediasList
	{
		Divingpedia
	}
}
