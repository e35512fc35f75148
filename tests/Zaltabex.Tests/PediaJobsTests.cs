/*
 * Each test starts the game as its own process through Game, drives it with host commands (click,
 * wait, type, swipe, pinch, drag, send), and asserts on the "kind path: value" lines that Show
 * returns. A new Game gets a fresh temporary data folder, so tests do not see each other's saves.
 * A second Game built on the first one's DataDir is how a test checks what survives a restart. The
 * waits between commands give timed steps such as loading and clips time to finish before the next
 * Show. Blocks and CameraDistance turn those screen lines into block names or a distance.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Zaltabex.Tests
{
	/// <summary>
	/// The pedia's jobs, each through the README's start and host commands.
	/// </summary>
	public class PediaJobsTests
	{
		/// <summary>
		/// Path prefixes under which Blocks looks for block labels; if the UI hierarchy is renamed
		/// these must follow, or Blocks returns empty arrays and the library and queue asserts
		/// fail.
		/// </summary>
		const string Library = "PediaUI(Clone)/SidePanel/Library/LibraryPanel/LibraryGrid";
		const string Queue = "PediaUI(Clone)/Queue/QueuePanel/QueueGrid";

		/// <summary>Opens the first discipline (Platform) past its first-time tutorial.</summary>
		static Game OpenPlatform(Game game)
		{
			// The first click opens the level with its tutorial, BackButton leaves it, and the
			// second click gives the screen the tests use. The wait 1 and wait 0.5 let the level
			// load and the menu return before the next click lands.
			return game.Do("click DisciplineButton(Clone)", "wait 1", "click BackButton", "wait 0.5", "click DisciplineButton(Clone)", "wait 1");
		}

		static string[] Blocks(string[] screen, string parent)
		{
			// Keeps label lines under parent + "/" in screen order, drops group headers and the
			// AddBlock button, and returns the text after ": ". For example, "label
			// X/LibraryGrid/Y: Forward dive" gives "Forward dive".
			return screen.Where(l => l.StartsWith("label ") && l.Contains(parent + "/") && !l.Contains("GroupLabel") && !l.Contains("AddBlock"))
				.Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
		}

		static float CameraDistance(string[] screen)
		{
			string pos = Game.Shown(screen, "camera", "SceneCamera");
			// The camera value reads "pos (x, y, z) rot (...)". Substring(5) skips "pos (" and
			// stops at the first ')', so "pos (-17.41, 9.56, -59.03) rot ..." gives -17.41, 9.56,
			// -59.03.
			float[] v = pos.Substring(5, pos.IndexOf(')') - 5).Split(", ").Select(float.Parse).ToArray();
			// This is the distance from the point (0, 1, 0). For the start pose above it is
			// sqrt(17.41² + 8.56² + 59.03²), about 62.14.
			return (float)Math.Sqrt(v[0] * v[0] + (v[1] - 1) * (v[1] - 1) + v[2] * v[2]);
		}

		[Fact]
		public void Start_ShowsTheMainMenuInTheSavedLanguage()
		{
			using Game first = new Game();
			// Quit waits for the first process to exit, so the second game reads only what the
			// first one left in the shared data folder.
			first.Do("click LanguageButton").Quit();

			using Game game = new Game(first.DataDir);
			string[] menu = game.Show();
			Assert.Equal("Disziplin waehlen", Game.Shown(menu, "label", "MainMenu(Clone)/Title"));
			Assert.Equal("Anleitung", Game.Shown(menu, "label", "TutorialButton/TutorialLabel"));
			// One click from a fresh start gives German, and the restarted game must still show it
			// in the title, the tutorial label and the flag sprite.
			Assert.Equal("flag_de", Game.Shown(menu, "sprite", "MainMenu(Clone)/LanguageButton"));
			// the cliff is not shown in this build
			Assert.Equal(new[] { "discipline_platform", "discipline_springboard" },
				menu.Where(l => l.Contains("DisciplineButton(Clone)/UISprite")).Select(l => l.Substring(l.IndexOf(": ") + 2)));
		}

		[Fact]
		public void LanguageButton_CyclesTheLanguagesAndKeepsTheChoice()
		{
			using Game game = new Game();
			// The clicks go German, English, then German again. The restarted game shows that last
			// choice in the AddBlock label.
			string[] german = game.Do("click LanguageButton").Show();
			string[] english = game.Do("click LanguageButton").Show();
			game.Do("click LanguageButton").Quit();
			Assert.Equal("flag_de", Game.Shown(german, "sprite", "LanguageButton"));
			Assert.Equal("Disziplin waehlen", Game.Shown(german, "label", "Title"));
			Assert.Equal("flag_en", Game.Shown(english, "sprite", "LanguageButton"));
			Assert.Equal("Tutorial", Game.Shown(english, "label", "TutorialLabel"));

			using Game again = new Game(game.DataDir);
			Assert.Equal("Sprung waehlen", Game.Shown(again.Do("click DisciplineButton(Clone)", "wait 1").Show(), "label", "AddBlock/AddLabel"));
		}

		[Fact]
		public void DisciplineButton_LoadsTheLevelWithItsLibrary()
		{
			using Game game = new Game();
			// wait 0.1 catches the loading screen mid-load; the further wait 1 is past it, where
			// the loading label is gone.
			string[] loading = game.Do("click DisciplineButton(Clone)", "wait 0.1").Show();
			string[] pedia = game.Do("wait 1").Show();
			Assert.StartsWith("Loading", Game.Shown(loading, "label", "LoadingScreen(Clone)/LoadingLabel"));
			Assert.Null(Game.Shown(pedia, "label", "LoadingLabel"));
			// This is an exact string, so any change to the start camera pose or to how the host
			// prints it breaks this assert.
			Assert.Equal("pos (-17.41, 9.56, -59.03) rot (15.00, 30.00, 0.00)", Game.Shown(pedia, "camera", "SceneCamera"));
			// grouped, and only what can start from the global start pose
			Assert.Equal("Standing", Game.Shown(pedia, "label", "00000000 group_standing/GroupLabel"));
			Assert.Equal(new[] { "Forward dive" }, Blocks(pedia, Library));
		}

		[Fact]
		public void LibraryBlock_PlaysTheMoveAndPlayRepeatsIt()
		{
			using Game game = OpenPlatform(new Game());
			// After 0.5 seconds the clip time reads 0.5. Two more seconds are past its end, when
			// neither the animation nor the pause sprite is shown.
			string[] playing = game.Do("click 00000001 forward_dive", "wait 0.5").Show();
			string[] finished = game.Do("wait 2").Show();
			string[] again = game.Do("click PlayButton", "wait 0.2").Show();
			Assert.StartsWith("forward_dive time 0.5", Game.Shown(playing, "animation", "Actor(Clone)"));
			Assert.Equal("pause", Game.Shown(playing, "sprite", "Toolbar/PauseButton"));
			Assert.Null(Game.Shown(finished, "animation", "Actor(Clone)"));
			Assert.Null(Game.Shown(finished, "sprite", "Toolbar/PauseButton"));
			Assert.StartsWith("forward_dive", Game.Shown(again, "animation", "Actor(Clone)"));
		}

		[Fact]
		public void DisciplineWithoutQueue_PlaysAMoveWithNoQueueStripOrSaves()
		{
			using Game game = new Game();
			// The longer waits (1.5, then 3.5) give this discipline's load and its clip time to
			// finish.
			game.Do("click DisciplineButton(Clone)[2]", "wait 1.5", "click BackButton", "wait 0.5", "click DisciplineButton(Clone)[2]", "wait 1.5");
			string[] finished = game.Do("click 00000002 inward_dive", "wait 3.5").Show();
			string log = game.Quit();
			Assert.Null(Game.Shown(finished, "sprite", "Toolbar/PauseButton"));
			Assert.DoesNotContain(finished, l => l.Contains("PediaUI(Clone)/Queue/") || l.Contains("SavesTab") || l.Contains("SidePanel/Saves/"));
			// Quit returns everything printed, including the "[" lines that Show leaves out, so
			// this also catches exceptions that were only logged.
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void PauseResumeAndSpeed_ChangeThePlayingClip()
		{
			using Game game = OpenPlatform(new Game());
			// Pausing shows speed 0.00, and Play restores 1.00. One SpeedButton click from 1.00
			// gives 0.80 and the sprite speed_80.
			string[] paused = game.Do("click 00000001 forward_dive", "wait 0.2", "click PauseButton", "wait 0.2").Show();
			string[] resumed = game.Do("click PlayButton", "wait 0.2").Show();
			string[] slower = game.Do("click SpeedButton", "wait 0.1").Show();
			Assert.EndsWith("speed 0.00", Game.Shown(paused, "animation", "Actor(Clone)"));
			Assert.EndsWith("speed 1.00", Game.Shown(resumed, "animation", "Actor(Clone)"));
			Assert.EndsWith("speed 0.80", Game.Shown(slower, "animation", "Actor(Clone)"));
			Assert.Equal("speed_80", Game.Shown(slower, "sprite", "SpeedButton"));
		}

		[Fact]
		public void Search_FiltersTheLibraryAndClearEmptiesIt()
		{
			using Game game = OpenPlatform(new Game());
			// Forward dive is queued first, so the library holds only blocks that can follow it.
			// The upper-case "TWIST" still finds "Twist dive". Clearing brings back the same three
			// blocks seen in the queue test.
			game.Do("click 00000001 forward_dive", "click AddBlock", "wait 0.2");
			string[] found = game.Do("type SearchInput TWIST", "wait 0.1").Show();
			string[] cleared = game.Do("click ClearSearchButton", "wait 0.1").Show();
			Assert.Equal(new[] { "Twist dive" }, Blocks(found, Library));
			Assert.Equal("clear", Game.Shown(found, "sprite", "ClearSearchButton"));
			Assert.Equal(new[] { "Armstand dive", "Twist dive", "Back dive" }, Blocks(cleared, Library));
			Assert.Null(Game.Shown(cleared, "sprite", "ClearSearchButton"));
		}

		[Fact]
		public void Queue_ConnectsFiltersPlaysAndCuts()
		{
			using Game game = OpenPlatform(new Game());
			// With Forward dive queued, the library offers Armstand, Twist and Back. With Armstand
			// queued after it, only Forward dive is offered. Play then shows the handstand clip
			// between the two. Binning the armstand item cuts the queue back to Forward dive.
			// Queuing Twist leaves the library empty. Binning the first item empties the whole
			// queue, Twist included, and the library falls back to Forward dive.
			string[] one = game.Do("click 00000001 forward_dive", "click AddBlock", "wait 0.2").Show();
			// armstand starts where the handstand connector ends
			string[] two = game.Do("click 00000001 armstand_dive", "click AddBlock", "wait 0.2").Show();
			string[] connector = game.Do("click PlayButton", "wait 2.2").Show();
			string[] cut = game.Do("click 00000002 armstand_dive", "click 00000002 armstand_dive/Bin", "wait 0.2").Show();
			string[] last = game.Do("click 00000002 twist_dive", "click AddBlock", "wait 0.2").Show();
			string[] empty = game.Do("click 00000000 forward_dive", "click 00000000 forward_dive/Bin", "wait 0.2").Show();
			Assert.Equal(new[] { "Armstand dive", "Twist dive", "Back dive" }, Blocks(one, Library));
			Assert.Equal(new[] { "Forward dive", "Armstand dive" }, Blocks(two, Queue));
			Assert.NotNull(Game.Shown(two, "label", "00000002 armstand_dive/Label"));
			Assert.Equal(new[] { "Forward dive" }, Blocks(two, Library));
			Assert.StartsWith("handstand", Game.Shown(connector, "animation", "Actor(Clone)"));
			Assert.Equal(new[] { "Forward dive" }, Blocks(cut, Queue));
			// nothing can follow the twist
			Assert.Empty(Blocks(last, Library));
			Assert.Empty(Blocks(empty, Queue));
			Assert.Equal(new[] { "Forward dive" }, Blocks(empty, Library));
		}

		[Fact]
		public void Saves_SaveLoadAndDeleteQueues()
		{
			using Game game = OpenPlatform(new Game());
			// The first type names a save "first". The second, with an empty name, makes a dated
			// save that sorts after it. The queue is then emptied, the dated save loaded and
			// deleted, so a restart lists only "first".
			game.Do("click 00000001 forward_dive", "click AddBlock", "click SavesTab", "type SaveNameInput first", "type SaveNameInput ", "wait 0.2");
			string[] saves = game.Show();
			string dated = Blocks(saves, "SavesGrid")[1];
			game.Do("click 00000000 forward_dive", "click 00000000 forward_dive/Bin", "click 00000001 " + dated, "click LoadButton", "wait 0.2");
			string[] loaded = game.Show();
			game.Do("click DeleteButton", "wait 0.2").Quit();
			Assert.Equal("first", Blocks(saves, "SavesGrid")[0]);
			Assert.Matches(@"^Save \d\d:\d\d:\d\d \d\d-\d\d-\d{4}$", dated);
			Assert.Equal(new[] { "Forward dive" }, Blocks(loaded, Queue));

			using Game again = OpenPlatform(new Game(game.DataDir));
			Assert.Equal(new[] { "first" }, Blocks(again.Do("click SavesTab").Show(), "SavesGrid"));
		}

		[Fact]
		public void BackButton_KeepsTheUnsavedQueue()
		{
			using Game game = OpenPlatform(new Game());
			// The queue was never saved, yet it is back after leaving and reopening the
			// discipline. The menu title is English in a fresh game.
			string[] menu = game.Do("click 00000001 forward_dive", "click AddBlock", "wait 0.2", "click BackButton", "wait 0.5").Show();
			string[] pedia = game.Do("click DisciplineButton(Clone)", "wait 1").Show();
			Assert.Equal("Choose a discipline", Game.Shown(menu, "label", "Title"));
			Assert.Equal(new[] { "Forward dive" }, Blocks(pedia, Queue));
		}

		[Fact]
		public void SwipeAndPinch_MoveTheCameraWithinItsLimits()
		{
			using Game game = OpenPlatform(new Game());
			string before = Game.Shown(game.Show(), "camera", "SceneCamera");
			// One horizontal swipe of 600 pixels turns the yaw from 30 to 100.31. Two upward
			// swipes stop the pitch at 80.
			string[] turned = game.Do("swipe 300 300 900 300").Show();
			string[] up = game.Do("swipe 300 700 300 100", "swipe 300 700 300 100").Show();
			// Pinching from 100 to 400 moves the camera nearer and the reverse moves it away. The
			// extra pinches make sure each limit is reached. Only the ratio far / near is checked,
			// to two decimal places.
			string[] near = game.Do("pinch 640 360 100 400", "pinch 640 360 100 400").Show();
			string[] far = game.Do("pinch 640 360 400 100", "pinch 640 360 400 100", "pinch 640 360 400 100").Show();
			Assert.EndsWith("rot (15.00, 100.31, 0.00)", Game.Shown(turned, "camera", "SceneCamera"));
			Assert.NotEqual(before, Game.Shown(turned, "camera", "SceneCamera"));
			Assert.Contains("rot (80.00,", Game.Shown(up, "camera", "SceneCamera"));
			// zoomed in and out to the limits: distances 2 and 10
			Assert.Equal(5, CameraDistance(far) / CameraDistance(near), 2);
		}

		[Fact]
		public void HideButton_HidesTheLibraryAndTheViewFollows()
		{
			using Game game = OpenPlatform(new Game());
			string shown = Game.Shown(game.Show(), "camera", "SceneCamera");
			// Each click or drag of HideButton must move the camera. The comparison is between the
			// whole camera strings.
			string hidden = Game.Shown(game.Do("click HideButton", "wait 0.5").Show(), "camera", "SceneCamera");
			string back = Game.Shown(game.Do("click HideButton", "wait 0.5").Show(), "camera", "SceneCamera");
			string dragged = Game.Shown(game.Do("drag HideButton 120 0", "wait 0.5").Show(), "camera", "SceneCamera");
			// hidden while the pedia screen is away (the recorder, cancelled), the panel still comes back
			string afterRecorder = Game.Shown(game.Do("click RecordButton", "wait 0.3", "send VideoPlayer(Clone) JavaCanceled -", "wait 0.5", "click HideButton", "wait 0.5").Show(), "camera", "SceneCamera");
			Assert.NotEqual(shown, hidden);
			Assert.NotEqual(hidden, back);
			Assert.NotEqual(back, dragged);
			Assert.Equal(back, afterRecorder);
		}

		[Fact]
		public void Tabs_SwitchBetweenLibraryAndSaves()
		{
			using Game game = OpenPlatform(new Game());
			string[] saves = game.Do("click SavesTab").Show();
			string[] library = game.Do("click LibraryTab").Show();
			// The active and inactive sprites swap between the two tabs on each switch.
			Assert.Equal("tab_active", Game.Shown(saves, "sprite", "PanelSwitcher/SavesTab"));
			Assert.Equal("tab_inactive", Game.Shown(saves, "sprite", "PanelSwitcher/LibraryTab"));
			Assert.Equal("tab_active", Game.Shown(library, "sprite", "PanelSwitcher/LibraryTab"));
			Assert.Equal("tab_inactive", Game.Shown(library, "sprite", "PanelSwitcher/SavesTab"));
		}

		[Fact]
		public void Tutorial_HighlightsEachControlAndWaitsForIt()
		{
			using Game game = new Game();
			// Opening and leaving a discipline first means the tutorial is started from
			// TutorialButton. The wait 0.3 after each step gives it time to move its highlight on.
			// The wait 2.5 lets the forward dive clip end before AddBlock.
			game.Do("click DisciplineButton(Clone)", "wait 1", "click BackButton", "wait 0.5", "click TutorialButton", "wait 1");
			Assert.Equal("Welcome! Tap to begin", Game.Shown(game.Show(), "label", "Tutorial/CenterLabel"));
			string[] steps =
			{
				"click Darkness", "click 00000001 forward_dive", "wait 2.5", "click AddBlock", "click 00000004 back_dive",
				"click AddBlock", "click PlayButton", "click SpeedButton", "click PauseButton", "click 00000001 back_dive",
				"click UICamera/Bin", "click SavesTab", "click SaveButton",
			};
			foreach (string step in steps)
				game.Do(step, "wait 0.3");
			string[] save = game.Show();
			Assert.Equal("Tap your save", Game.Shown(save, "label", "Tutorial/ArrowLabel"));
			// The save's name is dated and not known in advance, so NameUnder takes the first
			// sprite object under UICamera as the item to tap.
			game.Do("click " + Game.NameUnder(save, "sprite", "UICamera"), "wait 0.3", "click LoadButton", "wait 0.3", "click DeleteButton", "wait 0.3");
			Assert.Equal("Swipe to turn the camera", Game.Shown(game.Show(), "label", "Tutorial/TopLabel"));
			game.Do("swipe 300 300 900 300", "wait 0.3");
			Assert.Equal("Pinch to zoom", Game.Shown(game.Show(), "label", "Tutorial/TopLabel"));
			game.Do("pinch 640 360 100 400", "wait 0.3", "click RecordButton", "wait 0.3");
			string[] gallery = game.Show();
			string[] finish = game.Do("click GalleryButton", "wait 0.3").Show();
			string[] done = game.Do("click Darkness", "wait 0.3").Show();
			string log = game.Quit();
			Assert.Equal("Open the gallery", Game.Shown(gallery, "label", "Tutorial/ArrowLabel"));
			Assert.Equal("Well done! Tap to finish", Game.Shown(finish, "label", "Tutorial/CenterLabel"));
			Assert.DoesNotContain(done, l => l.Contains("PediaUI(Clone)/Tutorial/"));
			// The flag is read from playerprefs.json after Quit, once the process has ended.
			Assert.Contains("\"TutorialCompleted\": \"Y\"", File.ReadAllText(Path.Combine(game.DataDir, "playerprefs.json")));
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void Quit_SavesQueueLanguageAndTutorialFlag()
		{
			using Game game = new Game();
			// One LanguageButton click gives German. "click Darkness" closes the first-time
			// tutorial. After the restart, the queued block shows as "Vorwaertssprung" and no
			// tutorial overlay appears.
			game.Do("click LanguageButton", "click DisciplineButton(Clone)", "wait 1", "click Darkness", "click 00000001 forward_dive", "click AddBlock", "wait 0.2").Quit();

			using Game again = new Game(game.DataDir);
			string[] pedia = again.Do("click DisciplineButton(Clone)", "wait 1").Show();
			Assert.Equal(new[] { "Vorwaertssprung" }, Blocks(pedia, Queue));
			Assert.DoesNotContain(pedia, l => l.Contains("Tutorial/Darkness"));
		}
	}
}
