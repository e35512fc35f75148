/*
 * Serializable settings for one tutorial step, with its localization key and flags.
 */
using System;
using UnityEngine;
namespace Zaltabex.UI
{
	[Serializable]
	public class TutorialStep
	{
		public string localizationID;

		public StepType type;

		public bool usesQueue;

		public bool usesVideoPlayer;
	}
}
