/*
 * Drives a Game through scripted commands to test video recording, the player and the gallery,
 * then checks the screen dump, the quit log and the saved preferences. Native callbacks are
 * imitated by `send` commands to the player object. Each test makes real files in a temporary
 * folder, so deleting one makes its gallery entry count as missing. Helpers open a discipline,
 * record a video and read the gallery entries back from playerprefs.json, which every test does
 * only after Quit.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Zaltabex.Tests
{
	/// <summary>
	/// The video player and gallery, opened from the pedia screen; the native
	/// side is played by `send`, the player's buttons by their handlers.
	/// </summary>
	public class VideoJobsTests
	{
		const string Player = "VideoPlayer(Clone)";
		/// <summary>
		/// Prefix of logged native calls; the method name and its arguments are appended to it in
		/// the asserts.
		/// </summary>
		const string Java = "android: com.welrovel.galleryPicker.MainActivity.";
		const string Gallery = "Root/Gallery/GalleryPanel/Categories";

		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own folder.
		/// </summary>
		readonly string videos = Directory.CreateTempSubdirectory("videos").FullName;

		string Video(string name)
		{
			// Returns the full path, which the tests compare with the stored videoPath.
			string path = Path.Combine(videos, name);
			File.WriteAllText(path, "video");
			return path;
		}

		/// <summary>Opens the N-th discipline past its first-time tutorial.</summary>
		static Game Open(Game game, int discipline)
		{
			// The first click lands in the tutorial and BackButton leaves it, so the second click
			// opens the discipline itself.
			string button = $"click DisciplineButton(Clone)[{discipline}]";
			return game.Do(button, "wait 1", "click BackButton", "wait 0.5", button, "wait 1");
		}

		/// <summary>Records a video of the opened discipline and goes back to it.</summary>
		static Game Record(Game game, string path)
		{
			// JavaMessage hands the recorded path to the player, and JavaCanceled then closes it.
			return game.Do("click RecordButton", "wait 0.3", $"send {Player} JavaMessage {path}", "wait 0.5", $"send {Player} JavaCanceled -", "wait 0.5");
		}

		static JsonElement[] GalleryEntries(Game game)
		{
			// galleryData holds JSON as a string, so it is parsed a second time to reach
			// itemsList.
			string prefs = File.ReadAllText(Path.Combine(game.DataDir, "playerprefs.json"));
			string gallery = JsonDocument.Parse(prefs).RootElement.GetProperty("galleryData").GetString();
			return JsonDocument.Parse(gallery).RootElement.GetProperty("itemsList").EnumerateArray().ToArray();
		}

		static string[] Categories(string[] screen)
		{
			// Keeps category header labels and takes the text after the first ": ", so
			// "…CategoryLabel(Clone): Platform" gives "Platform".
			return screen.Where(l => l.Contains("CategoryLabel(Clone)")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
		}

		[Fact]
		public void Record_MakesAGalleryEntryAndPlaysIt()
		{
			string path = Video("dive.mp4");
			using Game game = Open(new Game(), 1);
			// Without JavaCanceled the player stays open, so Show captures it.
			game.Do("click 00000001 forward_dive", "click AddBlock", "click RecordButton", "wait 0.3", $"send {Player} JavaMessage {path}", "wait 0.5");
			string[] player = game.Show();
			string log = game.Quit();
			Assert.Contains(Java + "OpenCamera()", log);
			Assert.Contains("MediaPlayerCtrl: Load " + path, log);
			Assert.Equal("Forward dive", Game.Shown(player, "label", "Moves/MoveItem(Clone)/MoveName"));
			Assert.Equal("640x360", Game.Shown(player, "texture", "Player/Video"));
			JsonElement entry = Assert.Single(GalleryEntries(game));
			Assert.Equal("Platform", entry.GetProperty("categoryId").GetString());
			Assert.Equal("forward_dive", entry.GetProperty("queue").GetString());
			Assert.Equal(path, entry.GetProperty("videoPath").GetString());
		}

		[Fact]
		public void Gallery_ShowsCategoriesFiltersAndDeletesMissingVideos()
		{
			string springboard = Video("springboard.mp4"), platform = Video("platform.mp4");
			using Game game = Record(Open(new Game(), 2), springboard);
			// Goes back to the list and records the second video in discipline 1.
			Record(Open(game.Do("click BackButton", "wait 0.5"), 1), platform);
			// With its file gone, the springboard entry is missing and the gallery asks to delete
			// it when it is clicked.
			File.Delete(springboard);
			string[] current = game.Do("click GalleryButton", "wait 0.5").Show();
			string[] all = game.Do("click CategoryPopup", "click View all", "wait 0.2").Show();
			string[] one = game.Do("click CategoryPopup", "click Springboard", "wait 0.2", "click GalleryItem(Clone)", $"send {Player} AlertNo", "wait 0.2").Show();
			string[] deleted = game.Do("click GalleryItem(Clone)", $"send {Player} AlertYes", "wait 0.2").Show();
			string log = game.Quit();
			Assert.Equal(new[] { "Platform" }, Categories(current));
			Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d$", Game.Shown(current, "label", "Platform/New Game Object/GalleryItem(Clone)/Date"));
			Assert.Equal(new[] { "Springboard", "Platform" }, Categories(all));
			Assert.Equal(new[] { "Springboard" }, Categories(one));
			Assert.Contains(Java + "ShowAlert(The video file is gone. Delete it?, Yes, No)", log);
			Assert.Equal(new[] { "Platform" }, Categories(deleted));
			Assert.Equal(new[] { platform }, GalleryEntries(game).Select(e => e.GetProperty("videoPath").GetString()));
		}

		[Fact]
		public void Gallery_DeletingTheLastMissingVideo_LeavesNoCategory()
		{
			string path = Video("gone.mp4");
			using Game game = Record(Open(new Game(), 1), path);
			File.Delete(path);
			// The only entry is removed, so no category label is left.
			string[] none = game.Do("click GalleryButton", "wait 0.5", "click GalleryItem(Clone)", $"send {Player} AlertYes", "wait 0.2").Show();
			game.Quit();
			Assert.Empty(Categories(none));
			Assert.Empty(GalleryEntries(game));
		}

		[Fact]
		public void Player_PlaysSeeksListsMovesAndDeletes()
		{
			string path = Video("dive.mp4");
			using Game game = Open(new Game().Do("click LanguageButton"), 1);
			game.Do("click 00000001 forward_dive", "click AddBlock", "click 00000001 armstand_dive", "click AddBlock", "click RecordButton", "wait 0.3");
			// The pause, play and seek positions that these controls produce are checked in the
			// log below.
			game.Do($"send {Player} JavaMessage {path}", "wait 2", $"send {Player} Play", "wait 1", $"send {Player} Pause",
				"drag TouchArea 0 250", "drag Slider 10 0", "click PanelHider", "wait 1", $"send {Player} Publish", $"send {Player} RecordSimilar");
			string[] player = game.Show();
			string[] pedia = game.Do("click Player/BackButton", "wait 0.3").Show();
			// Deleting from the player removes the only entry, so the gallery and the prefs end up
			// empty.
			string[] gallery = game.Do("click GalleryButton", "wait 0.3", "click GalleryItem(Clone)", "wait 0.3", $"send {Player} Delete", "wait 0.3").Show();
			string log = game.Quit();
			Assert.Contains("MediaPlayerCtrl: Pause at 1000 ms", log);
			Assert.Contains("MediaPlayerCtrl: Play at 1000 ms", log);
			Assert.Contains("MediaPlayerCtrl: Pause at 2033 ms", log);
			Assert.Contains("MediaPlayerCtrl: Seek to 4500 ms", log);
			Assert.Contains(Java + "UploadToYoutube(" + path + ")", log);
			Assert.Contains(Java + "TakeAVideo()", log);
			Assert.Equal(new[] { "Vorwaertssprung", "Handstandsprung" },
				player.Where(l => l.Contains("MoveItem(Clone)/MoveName")).Select(l => l.Substring(l.IndexOf(": ") + 2)));
			Assert.Empty(Categories(gallery));
			Assert.Empty(GalleryEntries(game));
			Assert.NotNull(Game.Shown(pedia, "sprite", "PediaUI(Clone)/Toolbar/PlayButton"));
			Assert.DoesNotContain(pedia, l => l.Contains(Player + "/Root/"));
		}

		[Fact]
		public void ShowInGame_OpensTheVideosDisciplineWithItsQueueOrMove()
		{
			string platform = Video("platform.mp4"), springboard = Video("springboard.mp4");
			using Game game = Open(new Game(), 1);
			Record(game.Do("click 00000001 forward_dive", "click AddBlock", "click 00000002 twist_dive", "click AddBlock"), platform);
			game.Do("click 00000000 forward_dive", "click 00000000 forward_dive/Bin", "wait 0.2");
			string[] queue = game.Do("click GalleryButton", "wait 0.3", "click GalleryItem(Clone)", "wait 0.3", $"send {Player} ShowInGame", "wait 1.5").Show();
			// Selects front_somersault without queueing it, so this video stores one move and no
			// queue.
			Record(Open(game.Do("click BackButton", "wait 0.5"), 2).Do("click 00000004 front_somersault", "wait 0.2"), springboard);
			game.Do("click BackButton", "wait 0.5");
			// ShowInGame is started from discipline 1, so it must switch to springboard and select
			// the move.
			string[] move = Open(game, 1).Do("click GalleryButton", "wait 0.3", "click CategoryPopup", "click Springboard", "wait 0.2",
				"click GalleryItem(Clone)", "wait 0.3", $"send {Player} ShowInGame", "wait 1.5").Show();
			Assert.Equal(new[] { "00000000 forward_dive", "00000001 twist_dive" },
				queue.Where(l => l.StartsWith("sprite ") && l.Contains("QueueGrid/0")).Select(l => l.Split('/')[^1].Split(':')[0]));
			Assert.Equal("block_selected", Game.Shown(move, "sprite", "LibraryGrid/00000004 front_somersault"));
		}
	}
}
