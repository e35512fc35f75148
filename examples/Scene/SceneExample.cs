// Example: does a Unity scene's part for the components no code creates (ScoreBoard, JavaInterop,
// Diver + WaterSplash, GradientBackground, BackgroundGradientScale, SelectableButton, the ads
// client), then the host runs the frame loop and reads its commands (see README).
using System.Collections.Generic;
using UnityEngine;
using Zaltabex.Lists;
using Zaltabex.Misc;
using Zaltabex.UI;

public static class SceneExample
{
	public static int Main(string[] args) => Host.Run(args, Place);

	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	public static void Place()
	{
		Transform ui = Add<UIRoot>("UI Root").transform;

		var board = Add<ScoreBoard>("ScoreBoard", ui);
		board.labels = new List<UILabel>();
		for (int i = 1; i <= 4; i++) board.labels.Add(Add<UILabel>("Line" + i, board.transform));

		Add<JavaInterop>("JavaInterop");

		var splash = Add<WaterSplash>("WaterSplash");
		splash.tag = Tags.WaterSplash.ToString();
		splash.BigSplash = Add<ParticleEmitter>("BigSplash", splash.transform);
		splash.SmallSplash = Add<ParticleEmitter>("SmallSplash", splash.transform);
		splash.Ripples = Add<ParticleEmitter>("Ripples", splash.transform);
		var diver = Add<DiveAnimation>("Diver");
		diver.legs = new GameObject("LegsPivot").transform;
		diver.head = new GameObject("HeadPivot").transform;
		diver.legs.parent = diver.head.parent = diver.transform;
		var d = diver.gameObject.AddComponent<Diver>();
		d.legsPivot = diver.legs;
		d.headPivot = diver.head;

		new GameObject("GradientBackground", typeof(MeshFilter), typeof(MeshRenderer), typeof(GradientBackground));
		var back = Add<UISprite>("BackgroundSprite", ui);
		back.spriteName = "gradient";
		back.gameObject.AddComponent<BackgroundGradientScale>();

		var button = Add<UISprite>("SelectableButton", ui);
		button.spriteName = "state_off";
		Add<UILabel>("Label", button.transform).text = "Mode";
		var sb = button.gameObject.AddComponent<SelectableButton>();
		sb.state_images_name = new List<string> { "state_off", "state_on", "state_auto" };
		sb.state_pressed_images_name = new List<string> { "state_off_pressed", "state_on_pressed", "state_auto_pressed" };
		sb.state_label_color = new List<Color> { Color.white, Color.green, Color.yellow };

		GoogleMobileAds.Android.MobileAdsClient.Instance.Initialize("ca-app-pub-0000000000000000~0000000000");
	}
}

// What the diver's animation clip would do: every 4 s of game time one dive legs first, then one
// head first, each from 3 m above the water (level -2) down to -3 and back up.
public class DiveAnimation : MonoBehaviour
{
	public Transform legs, head;

	void Update()
	{
		float t = Time.time % 4f, s = t % 2f;
		float y = s < 1f ? 3f - 6f * s : 6f * s - 9f;
		float legsOffset = t < 2f ? -1f : 1f;
		legs.localPosition = new Vector3(0f, y + legsOffset, 0f);
		head.localPosition = new Vector3(0f, y - legsOffset, 0f);
	}
}
