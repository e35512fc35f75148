/*
 * Component holding per-build settings: a code name, analytics and social app keys, a video player
 * reference, and Discipline entries. Each Discipline has its own button sprite, scene name, actor
 * prefab, camera setup, animations and localized texts. Each AnimationData links a clip to its ID,
 * start and end pose numbers, group and flags.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Zaltabex.Keepers{
	public class SeparatedKeeper : MonoBehaviour {
		public string codeName;
		public Discipline[] disciplines;
		public NativePluginController videoPlayer;
		public string FlurryAppKeyAndroid;
		public string FlurryAppKeyiOS;
		public string FacebookAppId;
		public bool useGroups;
		public List<string> includedLocalizationIDs;
		public int tutorialDisciplineIndex;
		public LocalizationPack[] tutorialTexts;
	}

	[System.Serializable]
	public class Discipline{
		public bool showInBuild=true;
		public string disciplineTag;
		public DisciplineButton button;
		public string EnvironmentSceneName;
		public Transform ActorPrefab;
		/// <summary>
		/// Field initializers give new entries these camera defaults, and serialized values replace
		/// them.
		/// </summary>
		public Vector3 cameraAngle=new Vector3(15,30,0);
		public float cameraDistance=5;
		public float minCameraDistance=1;
		public float maxCameraDistance=10;
		public AnimationData[] animations;
		public bool AnimationsCanBeQueued;
		public bool QueueStartPoseEnabled;
		public int QueueStartPose;
		public List<int> finalPoses;
		public LocalizationPack[] Localizations;
		public List<string> tutorialAnimationIDs;
	}

	[System.Serializable]
	public class DisciplineButton{
		public UIAtlas atlas;
		public string spriteName;
	}

	[System.Serializable]
	public class AnimationData{
		public string animationID;
		public AnimationClip animation;
		public int startPose;
		public int endPose;
		public string group;
		public bool secondary;
		public int complex;
	}
}
