/*
 * Holds compile-time constants: the selected pedia list value and a textures URL.
 */
using Zaltabex.Lists;

namespace Zaltabex.Core
{
	public class CurrentlySelectedPedia
	{
		public const PediasList Value = PediasList.Divingpedia;
		public const string TexturesReplacerURL = 
		"http://textures.example/textures";
	}
}
