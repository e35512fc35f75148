/*
 * Serializable language packs that pair a LocalizationID with TextID and Text entries.
 */
using UnityEngine;

namespace Zaltabex.Keepers{
	[System.Serializable]
	public class LocalizationPack{
		public string LocalizationID;
		public LocalizationText[] Texts;
	}
	[System.Serializable]
	public class LocalizationText{
		public string TextID;
		public string Text;
	}
}
