using System;
using UnityEngine;
using Zaltabex.Keepers;
using Zaltabex.Lists;
using Zaltabex.Misc;
using Zaltabex.UI;

namespace Zaltabex.Core
{
	/// <summary>
	/// The game's start: does what the Unity scene would. It makes the Engine object with its
	/// keepers filled from the data in Resources, builds the prefabs they point at and registers
	/// each discipline's level for Application.LoadLevelAdditive.
	/// </summary>
	public static class SceneStart
	{
		[RuntimeInitializeOnLoadMethod]
		public static void Load()
		{
			GameObject engineGO = new GameObject("Engine");
			engineGO.SetActive(false);
			Engine engine = engineGO.AddComponent<Engine>();
			engine.LocalizationListKeeper = engineGO.AddComponent<LocalizationListKeeper>();
			engine.SeparatedKeeper = engineGO.AddComponent<SeparatedKeeper>();
			engine.SharedKeeper = engineGO.AddComponent<SharedKeeper>();
			Fill("LocalizationListKeeper", engine.LocalizationListKeeper);
			Fill("SeparatedKeeper", engine.SeparatedKeeper);

			// prefab originals live under an inactive holder, so only their clones run
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			SceneViews.Build(prefabs, engine.SharedKeeper, engine.SeparatedKeeper);

			Transform actor = SceneViews.Actor(prefabs);
			foreach (Discipline discipline in engine.SeparatedKeeper.disciplines)
			{
				discipline.button.atlas = engine.SharedKeeper.mainMenuReferenceAtlas;
				discipline.ActorPrefab = actor;
				foreach (AnimationData data in discipline.animations)
					data.animation = new AnimationClip { name = data.animationID };
				string tag = discipline.disciplineTag;
				Application.Levels[discipline.EnvironmentSceneName] = () => BuildLevel(discipline.EnvironmentSceneName, tag);
			}
			engineGO.SetActive(true);
		}

		internal static void Fill(string resource, object target)
		{
			JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>(resource).text, target);
		}

		/// <summary>
		/// The plainest level: a tagged root holding the actor's place, the camera's aim and the
		/// water splash with its three emitters.
		/// </summary>
		static void BuildLevel(string name, string disciplineTag)
		{
			GameObject root = new GameObject(name) { tag = Tags.StaticGeometrySingleRoot.ToString() };
			SceneViews.Child(root, "ActorPlace").tag = disciplineTag;
			GameObject aim = SceneViews.Child(root, "CameraAim");
			aim.tag = Tags.CameraAIM.ToString();
			aim.transform.localPosition = new Vector3(0, 1, 0);
			GameObject splashGO = SceneViews.Child(root, "WaterSplash");
			splashGO.tag = Tags.WaterSplash.ToString();
			WaterSplash splash = splashGO.AddComponent<WaterSplash>();
			splash.BigSplash = SceneViews.Child(splashGO, "BigSplash").AddComponent<ParticleEmitter>();
			splash.SmallSplash = SceneViews.Child(splashGO, "SmallSplash").AddComponent<ParticleEmitter>();
			splash.Ripples = SceneViews.Child(splashGO, "Ripples").AddComponent<ParticleEmitter>();
		}
	}
}
