/*
 * Serializable settings for one language: its ID, button sprite names, font mode and texts.
 */
using UnityEngine;

namespace Zaltabex.Keepers{
	[System.Serializable]
	public class LocalizationInfo{
		public string LocalizationID;
		public string localizationButtonNormal;
		public string localizationButtonPressed;
		public bool UseDynamicFont;
		public LocalizationText[] Texts;
	}
}
