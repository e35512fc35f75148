/*
 * Unit tests that pin the rules of the game's nodes and helper APIs, run in process against
 * PlayerLoopHost, which simulates frames, PlayerPrefs and a data folder. Each test class derives
 * from EngineTest, whose constructor resets that host and points it at a new temporary folder, so
 * a test starts without another test's objects, prefs or files. Tests build components with Node,
 * call Initialize with small hand-made data, then run frames with PlayerLoopHost.RunFrame or send
 * messages. They assert on returned values, on what the callbacks recorded, or on the files
 * written to disk. The host is reached only through static calls, so every class joins the one
 * "engine" collection and the classes run one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityExtensions.NodeSystem;
using UnityExtensions.UniversalInputController;
using Xunit;
using Zaltabex.Core;
using Zaltabex.Keepers;
using Zaltabex.Nodes;
using Zaltabex.TextureReplacer;
using Zaltabex.VideoPlayer;

namespace Zaltabex.Tests
{
	/// <summary>
	/// With parallelization off, every class tagged "engine" runs alone, because they all share the
	/// static PlayerLoopHost state that each constructor resets.
	/// </summary>
	[CollectionDefinition("engine", DisableParallelization = true)]
	public class EngineCollection { }

	/// <summary>Every rules test starts on a fresh engine and an empty data folder.</summary>
	[Collection("engine")]
	public abstract class EngineTest
	{
		/// <summary>
		/// Folder that this test's prefs file and written data go to; xUnit builds a new instance
		/// for each test, so each test gets its own folder.
		/// </summary>
		protected readonly string DataDir;

		/// <summary>
		/// Resets the host first, so earlier objects and prefs are dropped. Only then does it
		/// create the folder and point the data path at it, so later reads and writes land there.
		/// </summary>
		protected EngineTest()
		{
			PlayerLoopHost.Reset();
			DataDir = Directory.CreateTempSubdirectory("rules").FullName;
			PlayerLoopHost.SetDataPath(DataDir);
		}

		/// <summary>
		/// Creates a new GameObject named "n" for every call, so two nodes never share an object;
		/// Initialize is left to the caller.
		/// </summary>
		protected static T Node<T>() where T : Component => new GameObject("n").AddComponent<T>();
	}

	public class SaveLoadRules : EngineTest
	{
		/// <summary>
		/// Builds a GameData with only the fields these tests compare; the other fields keep their
		/// defaults.
		/// </summary>
		static GameData Data(string lang, bool tutorial, Dictionary<string, string[]> unsaved, Dictionary<string, Dictionary<string, string[]>> saved) =>
			new GameData { localizationID = lang, tutorialPlayed = tutorial, unsavedGamesPerDiscipline = unsaved, savedGamesPerDiscipline = saved };

		/// <summary>
		/// The discipline list given to Initialize decides which disciplines LoadAllData reports,
		/// as Load_IgnoresDisciplinesNotInTheList shows.
		/// </summary>
		static SaveLoadNode SaveLoad(params string[] disciplines)
		{
			SaveLoadNode node = Node<SaveLoadNode>();
			node.Initialize(disciplines);
			return node;
		}

		[Fact]
		public void SaveThenLoad_RoundTripsEverything_AndDropsWhatWasDeletedSinceTheLastSave()
		{
			SaveLoadNode node = SaveLoad("Tennis", "Golf");
			// The first save holds a saved game "gone" that the second save drops; the assertions
			// show it is not loaded back, so a save replaces what is stored rather than merging
			// with it.
			node.SaveAllData(Data("EN", false,
				new Dictionary<string, string[]> { ["Tennis"] = new[] { "old" } },
				new Dictionary<string, Dictionary<string, string[]>> { ["Tennis"] = new() { ["gone"] = new[] { "x" } } }));
			node.SaveAllData(Data("DE", true,
				new Dictionary<string, string[]> { ["Tennis"] = new[] { "a", "b" }, ["Golf"] = new string[0] },
				new Dictionary<string, Dictionary<string, string[]>>
				{
					["Tennis"] = new() { ["g1"] = new[] { "x", "y" }, ["g2"] = new[] { "z" } },
					["Golf"] = new() { ["putt"] = new[] { "p" } },
				}));

			// A second node, not the one that saved, so the data can only come from storage.
			GameData loaded = SaveLoad("Tennis", "Golf").LoadAllData();

			Assert.Equal("DE", loaded.localizationID);
			Assert.True(loaded.tutorialPlayed);
			Assert.Equal(new[] { "a", "b" }, loaded.unsavedGamesPerDiscipline["Tennis"]);
			// An empty array saved for Golf comes back as an empty entry, not as a missing key.
			Assert.Empty(loaded.unsavedGamesPerDiscipline["Golf"]);
			// Keys are sorted before comparing, since dictionary order is not part of the rule.
			Assert.Equal(new[] { "g1", "g2" }, loaded.savedGamesPerDiscipline["Tennis"].Keys.OrderBy(k => k));
			Assert.Equal(new[] { "x", "y" }, loaded.savedGamesPerDiscipline["Tennis"]["g1"]);
			Assert.Equal(new[] { "z" }, loaded.savedGamesPerDiscipline["Tennis"]["g2"]);
			Assert.Equal(new[] { "p" }, loaded.savedGamesPerDiscipline["Golf"]["putt"]);
		}

		[Fact]
		public void Load_WithNothingSaved_GivesDefaults()
		{
			// Nothing was saved in this fresh folder, so loading gives "EN", false flags and an
			// empty entry for each listed discipline rather than a missing key.
			GameData loaded = SaveLoad("Tennis").LoadAllData();

			Assert.Equal("EN", loaded.localizationID);
			Assert.False(loaded.tutorialPlayed);
			Assert.False(loaded.facebookInstalled);
			Assert.Empty(loaded.unsavedGamesPerDiscipline["Tennis"]);
			Assert.Empty(loaded.savedGamesPerDiscipline["Tennis"]);
		}

		[Fact]
		public void Save_KeepsTheGalleryData()
		{
			// The gallery keeps its own prefs key; setting it before the save checks that
			// SaveAllData leaves keys it does not own untouched.
			PlayerPrefs.SetString("galleryData", "{\"lastdid\":3}");

			SaveLoad("Tennis").SaveAllData(Data("EN", false, new(), new()));

			Assert.Equal("{\"lastdid\":3}", PlayerPrefs.GetString("galleryData"));
		}

		[Fact]
		public void Load_IgnoresDisciplinesNotInTheList()
		{
			// Data is saved for two disciplines but loaded by a node that lists only Tennis;
			// Golf's entries stay out of both dictionaries.
			SaveLoad("Tennis", "Golf").SaveAllData(Data("EN", false,
				new Dictionary<string, string[]> { ["Tennis"] = new[] { "a" }, ["Golf"] = new[] { "b" } },
				new Dictionary<string, Dictionary<string, string[]>> { ["Golf"] = new() { ["g"] = new[] { "c" } } }));

			GameData loaded = SaveLoad("Tennis").LoadAllData();

			Assert.Equal(new[] { "Tennis" }, loaded.unsavedGamesPerDiscipline.Keys);
			Assert.Equal(new[] { "Tennis" }, loaded.savedGamesPerDiscipline.Keys);
		}

		[Fact]
		public void Pause_PutsTheDataOnDisk_ForAPausedAppMayBeKilledWithoutQuit()
		{
			// Loads the start scene and runs two frames before looking up the active language
			// button; one click on it switches the language to DE, as the final assertion reads.
			SceneStart.Load();
			PlayerLoopHost.RunFrame();
			PlayerLoopHost.RunFrame();
			PlayerLoopHost.AllGameObjects().First(g => g.name == "LanguageButton" && g.activeInHierarchy).SendMessage("OnClick");

			// Only the pause message is sent, no quit, and the test then reads playerprefs.json
			// straight from the data folder, so the pause handler itself must have written the
			// pref to disk.
			UnityEngine.Object.FindObjectsOfType<Engine>()[0].gameObject.SendMessage("OnApplicationPause", true);

			var prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(DataDir, "playerprefs.json")));
			Assert.Equal("DE", prefs["LocaleID"]);
		}
	}

	public class NodeSystemRules : EngineTest
	{
		[Fact]
		public void ADuplicateController_IsRemoved_AndTheNodesAStateNeedsStay()
		{
			// Clears the static quitting flag before any node is asked for.
			NodesController.IsQuittingNodeSystem = false;
			DataStorageNode storage = NodesController.GetExistingNodeOrCreateNew<DataStorageNode>();
			PlayerLoopHost.RunFrame();
			// A second NodesController on its own object; the frame after it is where the
			// duplicate is expected to go.
			new GameObject("second").AddComponent<NodesController>();
			PlayerLoopHost.RunFrame();

			NodesController.SetStateAndCloseAllOptionalNodes(NodesControllerStates.MainMenuScreen);
			PlayerLoopHost.RunFrame();

			// Unity's bool conversion of an Object is false once it is destroyed, so this checks
			// that the state change kept the storage node alive.
			Assert.True(storage);
		}

		/// <summary>
		/// Counts each call; with leaves set it unsubscribes from inside its own handler, so the
		/// controller's subscriber list changes while the controller is handing out input.
		/// </summary>
		class Receiver : iUserInputReceiver
		{
			public byte UniversalInputSubscriberPriority { get; set; }
			public bool leaves;
			public int frames;
			/// <summary>
			/// Both entry points count the same way, so the counts do not depend on whether a frame
			/// had hits.
			/// </summary>
			public void HandleUserInputs(List<ScreenHit> ScreenHits, List<KeyboardHit> KeyboardHits) => HandleUserInputsNone();
			public void HandleUserInputsNone()
			{
				frames++;
				if (leaves) InputController.UnsubscribeMe(this);
			}
		}

		[Fact]
		public void AReceiverLeavingInItsHandler_StopsGettingInput_TheOthersKeepIt()
		{
			// Priorities 0 and 1 order the two receivers; the first one leaves during its first
			// call.
			Receiver first = new Receiver { UniversalInputSubscriberPriority = 0, leaves = true }, second = new Receiver { UniversalInputSubscriberPriority = 1 };
			InputController.SubscribeMe(first);
			InputController.SubscribeMe(second);

			PlayerLoopHost.RunFrame();
			PlayerLoopHost.RunFrame();

			// Over two frames the leaver is counted once and the other receiver twice, so leaving
			// neither skipped nor repeated a neighbour.
			Assert.Equal((1, 2), (first.frames, second.frames));
		}
	}

	public class QueueRules : EngineTest
	{
		// poses: 0 -> A, connector C01 to 1 -> B, connector E12 to 2 -> D
		static readonly AnimationData A = Anim("A", 0, 0), B = Anim("B", 1, 1), D = Anim("D", 2, 2);
		/// <summary>
		/// The two connectors are marked secondary; A, B and D start and end on the same pose.
		/// </summary>
		static readonly AnimationData C01 = Anim("C01", 0, 1, true), E12 = Anim("E12", 1, 2, true);
		/// <summary>
		/// Every queue is built from this list, and its order is the order the available list has
		/// after a full clear.
		/// </summary>
		static readonly AnimationData[] All = { A, B, D, C01, E12 };

		static AnimationData Anim(string id, int start, int end, bool secondary = false) =>
			new AnimationData { animationID = id, startPose = start, endPose = end, secondary = secondary };

		/// <summary>
		/// Each queue-changed callback appends the whole queue's ids, so tests can count events and
		/// see every intermediate queue.
		/// </summary>
		readonly List<string[]> changes = new List<string[]>();
		/// <summary>
		/// Holds only the latest list of moves that may follow; each callback overwrites it.
		/// </summary>
		string[] available;

		/// <summary>
		/// A null startPose lets the first move start on any pose; the saved ids are replayed by
		/// Initialize.
		/// </summary>
		QueueNode Queue(int? startPose, params string[] saved)
		{
			QueueNode node = Node<QueueNode>();
			node.Initialize(startPose, q => changes.Add(Ids(q)), a => available = Ids(a), All, saved);
			return node;
		}

		static string[] Ids(AnimationData[] a) => a.Select(x => x.animationID).ToArray();

		[Fact]
		public void Add_InsertsTheConnectorOnlyWhereThePosesDiffer()
		{
			QueueNode node = Queue(null);

			// A follows A directly because both sit on pose 0, while B starts on pose 1, so C01
			// goes in before it; each add raises one event carrying the whole queue.
			node.AddAnimationToEndOfQueue("A");
			node.AddAnimationToEndOfQueue("A");
			node.AddAnimationToEndOfQueue("B");

			Assert.Equal(new[] { new[] { "A" }, new[] { "A", "A" }, new[] { "A", "A", "C01", "B" } }, changes);
		}

		[Theory]
		[InlineData("D")]       // no connector from pose 0 to pose 2
		[InlineData("nothing")] // not a move at all
		public void Add_WithoutAWayIn_IsRefused_QueueUnchangedAndNoEvent(string id)
		{
			// The queue ends on pose 0 and no connector leads from 0 to 2, while an unknown id has
			// no data at all; either way the queue stays unchanged and no event fires.
			QueueNode node = Queue(null, "A");

			node.AddAnimationToEndOfQueue(id);

			Assert.Equal(new[] { "A" }, node.QueueStrings);
			Assert.Empty(changes);
		}

		[Theory]
		[InlineData(0, "B", "C01|B")]
		[InlineData(0, "D", "")]
		[InlineData(null, "D", "D")]
		public void GlobalStartPose_AppliesToTheFirstMove(int? startPose, string id, string expected)
		{
			// With start pose 0, B needs C01 first, giving "C01|B", and D is refused, giving "";
			// with no start pose, D goes in on its own.
			QueueNode node = Queue(startPose);

			node.AddAnimationToEndOfQueue(id);

			Assert.Equal(expected, string.Join("|", node.QueueStrings));
		}

		[Fact]
		public void ClearFromIndex_CutsThere_TakingALeadingConnectorAlong_AndZeroClearsAll()
		{
			QueueNode node = Queue(null, "A", "A", "B", "B");
			// Replaying A, A, B, B also inserts C01, so the saved list of moves rebuilds the full
			// queue.
			Assert.Equal(new[] { "A", "A", "C01", "B", "B" }, node.QueueStrings);

			// Index 4 removes the last B. Index 3 points at the first B and takes the C01 before
			// it, leaving A, A. Index 0 empties the queue, and each cut raises one event.
			node.ClearQueueFromIndex(4);
			node.ClearQueueFromIndex(3);
			node.ClearQueueFromIndex(0);

			Assert.Equal(new[] { new[] { "A", "A", "C01", "B" }, new[] { "A", "A" }, new string[0] }, changes);
		}

		[Fact]
		public void AvailableNext_IsExactlyWhatCanFollow()
		{
			QueueNode node = Queue(null);

			node.AddAnimationToEndOfQueue("A");
			// After A the list holds A, B, C01 and E12 but not D; after B it holds B, D and E12.
			Assert.Equal(new[] { "A", "B", "C01", "E12" }, available.OrderBy(x => x));
			node.AddAnimationToEndOfQueue("B");
			Assert.Equal(new[] { "B", "D", "E12" }, available.OrderBy(x => x));
			node.ClearQueueFromIndex(0);
			// Emptying a queue that has no start pose restores the whole list in its original,
			// unsorted order.
			Assert.Equal(Ids(All), available);

			// A queue with start pose 1, once emptied, offers what can follow pose 1 rather than
			// the whole list.
			QueueNode fromPose = Queue(1, "B");
			fromPose.ClearQueueFromIndex(0);
			Assert.Equal(new[] { "B", "D", "E12" }, available.OrderBy(x => x));
		}

		[Fact]
		public void Initialize_WithASavedQueue_StopsAtTheFirstMoveThatCannotBeAdded_Silently()
		{
			// The replay stops at D, which cannot follow pose 0, so the last A is dropped too, and
			// the replay raises no event.
			QueueNode node = Queue(null, "A", "D", "A");

			Assert.Equal(new[] { "A" }, node.QueueStrings);
			Assert.Empty(changes);
		}

		[Fact]
		public void PrimaryOnly_LeavesOutConnectors()
		{
			// Start pose 0 puts C01 before B, and E12 joins B's end pose 1 to D's start pose 2;
			// the primary-only list leaves out both secondary entries.
			QueueNode node = Queue(0, "B", "D");

			Assert.Equal(new[] { "C01", "B", "E12", "D" }, node.QueueStrings);
			Assert.Equal(new[] { "B", "D" }, node.QueueStringsPrimaryOnly);
		}
	}

	public class AnimationGraphRules : EngineTest
	{
		static AnimationData Anim(string id, int start, int end, bool secondary = false) =>
			new AnimationData { animationID = id, startPose = start, endPose = end, secondary = secondary };

		[Fact]
		public void Packs_LinkAtTheFirstMovesEndPose_AndSkipWhatNothingCanFollow()
		{
			AnimationGraphNode node = Node<AnimationGraphNode>();
			// P01 primary 0 -> 1; connectors S12 to 2 (where P22 starts) and S13 to 3 (nothing starts there)
			node.Initialize(new[] { Anim("P01", 0, 1), Anim("S12", 1, 2, true), Anim("S13", 1, 3, true), Anim("P22", 2, 2) }, null);
			static string[] Ids(List<AnimationPack> packs) => packs.Select(p => string.Join(">", p.animations.Select(a => a.animationID))).ToArray();

			// Packs from true pair P01 with each connector starting at its end pose 1, S13
			// included. Packs from false pair a connector with the primary that starts at its end,
			// so S13 gets none: nothing starts at pose 3.
			Assert.Equal(new[] { "P01>S12", "P01>S13" }, Ids(node.GetAnimationPacks(true)));
			Assert.Equal(new[] { "S12>P22" }, Ids(node.GetAnimationPacks(false)));
		}
	}

	public class DataStorageRules : EngineTest
	{
		/// <summary>
		/// The field initializer runs once for each test instance, so every test has its own node.
		/// </summary>
		readonly DataStorageNode node = Node<DataStorageNode>();

		public DataStorageRules()
		{
			// Only EN and DE are accepted as localization ids; the data starts with one unsaved
			// move and an empty saved map for Tennis.
			node.Initialize(new[] { "EN", "DE" }, new GameData
			{
				localizationID = "EN",
				unsavedGamesPerDiscipline = new Dictionary<string, string[]> { ["Tennis"] = new[] { "a" } },
				savedGamesPerDiscipline = new Dictionary<string, Dictionary<string, string[]>> { ["Tennis"] = new() },
			});
		}

		[Fact]
		public void SavedGames_AddOverwriteListGetDelete()
		{
			node.SaveGame("Tennis", "g1", new[] { "a" });
			node.SaveGame("Tennis", "g2", new[] { "b" });
			// Saving g1 again replaces its content instead of adding a third entry.
			node.SaveGame("Tennis", "g1", new[] { "c", "d" });

			Assert.Equal(new[] { "g1", "g2" }, node.GetListOfSavedGames("Tennis").OrderBy(x => x));
			Assert.Equal(new[] { "c", "d" }, node.GetSavedGame("Tennis", "g1"));

			node.DeleteSavedGame("Tennis", "g1");
			Assert.Equal(new[] { "g2" }, node.GetListOfSavedGames("Tennis"));
		}

		[Fact]
		public void UnsavedQueue_SetReplacesOrAdds_UnknownDisciplineGivesEmpty()
		{
			// Golf was absent from the initial data, so setting it adds the discipline; Chess was
			// never set and returns an empty array.
			node.SetUnsavedQueue("Tennis", new[] { "b", "c" });
			node.SetUnsavedQueue("Golf", new[] { "p" });

			Assert.Equal(new[] { "b", "c" }, node.GetUnsavedQueue("Tennis"));
			Assert.Equal(new[] { "p" }, node.GetUnsavedQueue("Golf"));
			Assert.Empty(node.GetUnsavedQueue("Chess"));
		}

		[Fact]
		public void LocalizationID_RefusesAnIdNotInTheList()
		{
			// DE is in the list and is taken; XX is not, so that assignment is ignored and DE
			// stays.
			node.LocalizationID = "DE";
			node.LocalizationID = "XX";

			Assert.Equal("DE", node.LocalizationID);
		}
	}

	public class LocalizationRules : EngineTest
	{
		// the node's tables are static and never emptied: every test uses ids of its own
		readonly string lang = "L" + Guid.NewGuid().ToString("N");
		readonly LocalizationNode node = Node<LocalizationNode>();

		/// <summary>
		/// Reads alternating id and text arguments; an odd last id is dropped by the integer
		/// division, so 5 arguments give 2 texts.
		/// </summary>
		static LocalizationText[] Texts(params string[] idTextPairs) =>
			Enumerable.Range(0, idTextPairs.Length / 2).Select(i => new LocalizationText { TextID = idTextPairs[2 * i], Text = idTextPairs[2 * i + 1] }).ToArray();

		LocalizationInfo Common(params string[] pairs) => new LocalizationInfo { LocalizationID = lang, Texts = Texts(pairs) };
		LocalizationPack[] Pack(params string[] pairs) => new[] { new LocalizationPack { LocalizationID = lang, Texts = Texts(pairs) } };

		[Fact]
		public void GetString_LooksInCommon_ThenCurrentDiscipline_ThenAnyDiscipline_ElseMarksTheMiss()
		{
			string other = "D" + Guid.NewGuid().ToString("N"), current = "D" + Guid.NewGuid().ToString("N");
			// t1 is found in the common texts ahead of both disciplines; t2 is in both
			// disciplines, and the current one wins. t3 is only in the other discipline and is
			// still found, while t4 is nowhere and comes back as the id plus ": TEXT_NOT_FOUND".
			node.Initialize(new[] { Common("t1", "common") }, null, lang);
			node.AddLocalizationTexts(Pack("t1", "other1", "t2", "other2", "t3", "other3"), other);
			node.AddLocalizationTexts(Pack("t1", "current1", "t2", "current2"), current);
			node.SetCurrentDisciplineID(current);

			Assert.Equal("common", LocalizationNode.GetString("t1"));
			Assert.Equal("current2", LocalizationNode.GetString("t2"));
			Assert.Equal("other3", LocalizationNode.GetString("t3"));
			Assert.Equal("t4: TEXT_NOT_FOUND", LocalizationNode.GetString("t4"));
		}

		[Fact]
		public void GetString_OfADisciplineWithNoTexts_MarksTheMiss()
		{
			node.Initialize(new[] { Common("t1", "common") }, null, lang);
			node.SetCurrentDisciplineID("D" + Guid.NewGuid().ToString("N"));

			// With false as the second argument, t1 is reported missing even though the common
			// texts hold it, because the current discipline has no texts.
			Assert.Equal("t1: TEXT_NOT_FOUND", LocalizationNode.GetString("t1", false));
		}

		[Fact]
		public void GetTutorialString_FallsBackToCommonTextsOnly()
		{
			string discipline = "D" + Guid.NewGuid().ToString("N");
			// The second Initialize argument carries the tutorial texts, and only t1 has one.
			node.Initialize(new[] { Common("t1", "common1", "t2", "common2") }, Pack("t1", "tutorial1"), lang);
			node.AddLocalizationTexts(Pack("t3", "discipline3"), discipline);
			node.SetCurrentDisciplineID(discipline);

			// t1 comes from the tutorial texts and t2 from the common texts; t3 exists only in the
			// discipline texts, which tutorial lookups never read.
			Assert.Equal("tutorial1", LocalizationNode.GetTutorialString("t1"));
			Assert.Equal("common2", LocalizationNode.GetTutorialString("t2"));
			Assert.Equal("t3: TEXT_NOT_FOUND", LocalizationNode.GetTutorialString("t3"));
		}

		[Fact]
		public void NextLocalization_StepsThroughLanguages_AndWrapsToTheFirst()
		{
			string second = lang + "b";
			node.Initialize(new[] { Common("t", "x"), new LocalizationInfo { LocalizationID = second, Texts = Texts("t", "y") } }, null, lang);
			// The private static commonTexts table is read by reflection to learn its first key.
			// It is never emptied, so that key can come from an earlier test, and the wrap target
			// is taken from the table instead of assumed to be lang.
			var table = (IDictionary)typeof(LocalizationNode).GetField("commonTexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			string first = table.Keys.Cast<string>().First();

			// The current language is lang, so the first step gives second; the step after the
			// last key wraps to the table's first key.
			Assert.Equal(second, node.NextLocalization());
			Assert.Equal(first, node.NextLocalization());
		}

		[Fact]
		public void PlayerAPI_GetLocalization_LocalizesEachPartOfAQueue()
		{
			string discipline = "D" + Guid.NewGuid().ToString("N");
			node.Initialize(new[] { Common("menu", "Menu") }, null, lang);
			node.AddLocalizationTexts(Pack("flip", "Flip", "twist", "Twist"), discipline);
			node.SetCurrentDisciplineID(discipline);

			// The ids joined by | are looked up one by one and rejoined in the same order, repeats
			// included.
			Assert.Equal("Flip|Twist|Flip", PlayerAPI.GetLocalization("flip|twist|flip"));
		}
	}

	public class TextureReplacerEntityRules : EngineTest
	{
		[Fact]
		public void FromString_ParsesFourOrFiveFields_IdIgnoringCase()
		{
			// Fields are timestamp, id, URL, click link and an optional cache name. The id matches
			// the enum ignoring case, an empty click link stays "" and a missing fifth field gives
			// null.
			TexturesReplacerEntity four = TexturesReplacerEntity.FromString("12,MainMenuBanner,http://h/a.png,http://click");
			TexturesReplacerEntity five = TexturesReplacerEntity.FromString("34,levelbillboard,http://h/b.jpg,,cached.jpg");

			Assert.Equal((12, TextureReplacerID.MainMenuBanner, "http://h/a.png", "http://click", (string)null),
				(four.serverTimeStamp, four.textureID, four.textureURL, four.clickLink, four.cacheName));
			Assert.Equal((34, TextureReplacerID.LevelBillboard, "http://h/b.jpg", "", "cached.jpg"),
				(five.serverTimeStamp, five.textureID, five.textureURL, five.clickLink, five.cacheName));
		}

		[Theory]
		[InlineData("")]
		[InlineData("1,MainMenuBanner,http://h/a.png")]
		[InlineData("1,MainMenuBanner,http://h/a.png,c,d,e")]
		[InlineData("x,MainMenuBanner,http://h/a.png,c")]
		[InlineData("1,Nowhere,http://h/a.png,c")]
		public void FromString_RejectsMalformedLines(string line)
		{
			// Each line is refused with null: empty, three fields, six fields, a non-numeric
			// timestamp and an id that is no TextureReplacerID.
			Assert.Null(TexturesReplacerEntity.FromString(line));
		}

		[Fact]
		public void GenerateCacheName_KeepsTheExtension_AndToStringRoundTrips()
		{
			TexturesReplacerEntity e = TexturesReplacerEntity.FromString("7,LevelBillboard,http://h/img/banner.png,http://go");
			e.GenerateCacheName();
			string first = e.cacheName;
			// Each call makes a new name that ends in the URL's extension; ToString writes all
			// five fields, so FromString reads back the same values.
			e.GenerateCacheName();

			Assert.EndsWith(".png", e.cacheName);
			Assert.NotEqual(first, e.cacheName);
			TexturesReplacerEntity back = TexturesReplacerEntity.FromString(e.ToString());
			Assert.Equal((7, TextureReplacerID.LevelBillboard, "http://h/img/banner.png", "http://go", e.cacheName),
				(back.serverTimeStamp, back.textureID, back.textureURL, back.clickLink, back.cacheName));
		}
	}

	public class GalleryRules : EngineTest
	{
		/// <summary>
		/// A small file inside this test's data folder, so the gallery sees the video as existing.
		/// </summary>
		readonly string video;

		public GalleryRules()
		{
			// Clears the gallery's static caches before anything else, as they outlive
			// PlayerLoopHost.Reset.
			ForgetGallery();
			video = Path.Combine(DataDir, "clip.mp4");
			File.WriteAllText(video, "video");
			// The video player node supplies the category "Platform" and the queue a|b that
			// makeGIDO records, as the assertions show.
			Node<VideoPlayerNode>().Initialize(() => { }, "Platform", new[] { "a", "b" }, (d, q) => { }, () => { });
		}

		// GalleryApi caches the saved JSON in statics; forgetting them makes it read PlayerPrefs again
		static void ForgetGallery()
		{
			foreach (string field in new[] { "_jsonObj", "_itemsList" })
				typeof(GalleryApi).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		// as after a restart: prefs read back from the file, gallery caches empty
		GalleryItemDO[] Reload()
		{
			// Resetting the host and pointing it at the same folder reads the prefs back from the
			// file; clearing the caches then forces the gallery to parse them again.
			PlayerLoopHost.Reset();
			PlayerLoopHost.SetDataPath(DataDir);
			ForgetGallery();
			BetterList<GalleryItemDO> items = GalleryApi.getVideoItemsList();
			// The list's buffer can be longer than its size, so only the first size items are real
			// entries.
			return items.buffer.Take(items.size).ToArray();
		}

		[Fact]
		public void NewEntry_KeepsIdDisciplineQueueAndPath_AcrossAReload_IdsIncrease()
		{
			GalleryItemDO first = GalleryApi.makeGIDO(video);
			GalleryItemDO second = GalleryApi.makeGIDO(video);

			GalleryItemDO[] items = Reload();

			// Ids are one apart, in the order the entries were made.
			Assert.Equal(new[] { first.id, first.id + 1 }, new[] { first.id, second.id });
			Assert.Equal(new[] { first.id, second.id }, items.Select(i => i.id));
			Assert.All(items, i => Assert.Equal(("Platform", "a|b", video, true), (i.categoryId, i.queue, i.videoPath, i.videoExist)));
		}

		[Fact]
		public void VideoExistFalse_MarksTheEntryMissing()
		{
			GalleryApi.makeGIDO(video);

			// The entry is found by its video path and marked missing, and the mark survives the
			// reload.
			GalleryApi.VideoExist(video, false);

			Assert.False(Assert.Single(Reload()).videoExist);
		}

		[Fact]
		public void DeleteItem_RemovesOnlyThatEntry()
		{
			GalleryItemDO kept = GalleryApi.makeGIDO(video);
			GalleryItemDO deleted = GalleryApi.makeGIDO(video);

			// Only the entry passed in goes; the other keeps its id after the reload.
			GalleryApi.deleteItem(deleted);

			Assert.Equal(new[] { kept.id }, Reload().Select(i => i.id));
		}
	}

	public class AlertRules : EngineTest
	{
		[Theory]
		[InlineData(0, "yes")]
		[InlineData(1, "no")]
		public void ReceiveResult_RunsTheMatchingActionOnce(int result, string expected)
		{
			List<string> ran = new List<string>();
			// Result 0 runs the first action and 1 the second; the second ReceiveResult runs
			// nothing, so each alert is answered once.
			AlertApi.ShowAlert("Delete?", "Yes", "No", () => ran.Add("yes"), () => ran.Add("no"));

			AlertApi.ReceiveResult(result);
			AlertApi.ReceiveResult(result);

			Assert.Equal(new[] { expected }, ran);
		}
	}
}
