/*
 * End-to-end tests that start the scene example through Game and check its screen report, its log
 * and its data folder. Do sends commands, Show returns the screen lines and Quit returns the log.
 * A Game given an earlier run's DataDir sees what that run stored. A second class places the same
 * scene in process to check meshes, widget sizes and label colours that the screen report does not
 * give, and it resets the host before and after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;
using Xunit;
using Zaltabex.UI;

namespace Zaltabex.Tests
{
	/// <summary>The components the scene example places, driven through its exe.</summary>
	public class SceneExampleTests
	{
		/// <summary>
		/// Prefix of the log lines that the gallery picker's Java calls leave; tests append the
		/// method and its argument.
		/// </summary>
		const string Picker = "android: com.welrovel.galleryPicker.MainActivity.";

		/// <summary>
		/// Game takes a data folder, a proxy and the scene name; here the name is always "Scene".
		/// </summary>
		static Game Scene(string dataDir = null, string proxy = null) => new Game(dataDir, proxy, "Scene");

		[Fact]
		public void ScoreBoard_FetchesUpperCasesAndKeepsTheTable()
		{
			string root = Directory.CreateTempSubdirectory("scores").FullName;
			Directory.CreateDirectory(Path.Combine(root, "scores.example"));
			File.WriteAllText(Path.Combine(root, "scores.example", "scoreboard.txt"), "alice 120\nbob 95\n");
			// The stub server serves files from folders named after hosts, so scoreboard.txt
			// answers for scores.example; port 0 takes any free port, which is then read back.
			var server = WebServer.Start(root, 0);
			string data;
			using (Game first = Scene(proxy: "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port))
			{
				data = first.DataDir;
				// Waiting 0.1 s lets the fetch finish; each line is shown upper-cased, one line
				// per label.
				string[] screen = first.Do("wait 0.1").Show();
				Assert.Equal("ALICE 120", Game.Shown(screen, "label", "ScoreBoard/Line1"));
				Assert.Equal("BOB 95", Game.Shown(screen, "label", "ScoreBoard/Line2"));
				first.Quit();
			}
			server.Stop();
			using Game second = Scene(data); // the score server is away now
			string[] atOnce = second.Show();
			Assert.Equal("ALICE 120", Game.Shown(atOnce, "label", "ScoreBoard/Line1"));
			Assert.Equal("BOB 95", Game.Shown(atOnce, "label", "ScoreBoard/Line2"));
			second.Quit();
		}

		[Fact]
		public void JavaInterop_PicksKeepsThePathAndPlaysIt()
		{
			string data, log;
			using (Game first = Scene())
			{
				data = first.DataDir;
				Assert.Contains("button: Choose media file", first.Show());
				// The click asks the picker to take a video; the send command delivers the chosen
				// path to the JavaInterop object as the reply from the Java side.
				log = first.Do("click Choose media file", "send JavaInterop JavaMessage /tmp/clip.mp4").Quit();
			}
			Assert.Contains(Picker + "TakeAVideo()", log);
			using Game second = Scene(data);
			Assert.Contains("button: Play: /tmp/clip.mp4", second.Show());
			Assert.Contains(Picker + "PlayVideo(/tmp/clip.mp4)", second.Do("click Play: /tmp/clip.mp4").Quit());
		}

		[Fact]
		public void AdsAppIdReachesTheJavaBridge()
		{
			using Game game = Scene();
			// The app id configured for ads must reach the bridge's initialize call during the
			// run.
			Assert.Contains("android: com.google.android.gms.ads.MobileAds.initialize(com.unity3d.player.UnityPlayer, ca-app-pub-0000000000000000~0000000000)",
				game.Quit());
		}

		[Fact]
		public void OneSplashPerEntry_BigLegsFirst_SmallHeadFirst()
		{
			using Game game = Scene();
			// one cycle of the example's animation: a legs-first dive, then a head-first one
			string[] emits = game.Do("wait 4").Quit().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("ParticleEmitter")).ToArray();
			// Per entry the emitters fire big, small, then ripples: 25, 10, 3 for the legs-first
			// dive and 2, 2, 1 for the head-first one.
			Assert.Equal(new[]
			{
				"ParticleEmitter BigSplash: Emit(25)", "ParticleEmitter SmallSplash: Emit(10)", "ParticleEmitter Ripples: Emit(3)",
				"ParticleEmitter BigSplash: Emit(2)", "ParticleEmitter SmallSplash: Emit(2)", "ParticleEmitter Ripples: Emit(1)",
			}, emits);
		}

		[Fact]
		public void SelectableButton_ClicksCycleItsStates()
		{
			using Game game = Scene();
			// Clicks cycle off, on, auto and back to off.
			Assert.Equal("state_off", Game.Shown(game.Show(), "sprite", "SelectableButton"));
			Assert.Equal("state_on", Game.Shown(game.Do("click SelectableButton").Show(), "sprite", "SelectableButton"));
			Assert.Equal("state_auto", Game.Shown(game.Do("click SelectableButton").Show(), "sprite", "SelectableButton"));
			Assert.Equal("state_off", Game.Shown(game.Do("click SelectableButton").Show(), "sprite", "SelectableButton"));
			game.Quit();
		}
	}

	[CollectionDefinition("SceneInProcess", DisableParallelization = true)]
	public class SceneInProcess { }

	/// <summary>In process, for what `show` does not report: meshes, widget sizes and label colours.</summary>
	[Collection("SceneInProcess")]
	public class SceneExampleInProcessTests
	{
		/// <summary>
		/// Places the scene on a reset host with a fresh data folder; the finally blocks reset
		/// again, so nothing is left over for the next test.
		/// </summary>
		static void Place()
		{
			PlayerLoopHost.Reset();
			PlayerLoopHost.SetDataPath(Directory.CreateTempSubdirectory("scene").FullName);
			SceneExample.Place();
			UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectsOfType<ScoreBoard>()[0]); // no request from here
			PlayerLoopHost.RunFrame();
		}

		[Fact]
		public void SelectableButton_WrappingBackGivesTheFirstStatesLabelColour()
		{
			try
			{
				Place();
				GameObject button = UnityEngine.Object.FindObjectsOfType<SelectableButton>()[0].gameObject;
				for (int click = 0; click < 3; click++) button.SendMessage("OnClick");
				// Three clicks bring the button back to its first state, and the label takes that
				// state's colour, white.
				Assert.Equal(Color.white, button.GetComponentInChildren<UILabel>().color);
			}
			finally { PlayerLoopHost.Reset(); }
		}

		[Fact]
		public void GradientQuadIsBuilt_BackgroundFollowsTheScreen()
		{
			try
			{
				Place();
				Mesh quad = UnityEngine.Object.FindObjectsOfType<GradientBackground>()[0].GetComponent<MeshFilter>().mesh;
				// Four vertices and two triangles sharing vertices 1 and 2; the first two vertices
				// are blue and the last two white.
				Assert.Equal(4, quad.vertices.Length);
				Assert.Equal(new[] { 0, 1, 2, 1, 3, 2 }, quad.triangles);
				Assert.Equal(new[] { Color.blue, Color.blue, Color.white, Color.white }, quad.colors);
				UISprite back = UnityEngine.Object.FindObjectsOfType<BackgroundGradientScale>()[0].GetComponent<UISprite>();
				// The background sprite spans the full screen width and half its height.
				Assert.Equal((Screen.width, Screen.height / 2), (back.width, back.height));
			}
			finally { PlayerLoopHost.Reset(); }
		}
	}
}
