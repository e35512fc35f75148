using UnityEngine;

using System.Linq;
using System.Collections.Generic;
using System;

using UnityExtensions;
using UnityExtensions.NodeSystem;

using Zaltabex.Core;
using Zaltabex.Keepers;

namespace Zaltabex.Nodes
{
	/// <summary>
	/// Keeps language, tutorial, Facebook flags and per-discipline queues in PlayerPrefs. Keys are
	/// templates filled in with the discipline and save name, e.g. "Tennis_SavedGames".
	/// </summary>
	public class SaveLoadNode : NodeBase
	{
		/// <summary>
		/// Decides which disciplines are loaded and saved; keys for disciplines not in the list are
		/// ignored on load and lost on save.
		/// </summary>
		private string[] disciplinesList;	// has to be set in initialize to know where to look for PlayerPrefs
		
		// const's for access
		private const string replace_discipline		= "{discipline}";
		private const string replace_saveGameName	= "{savegame}";
		
		private const string key__localizationID		= "LocaleID";
		private const string key__tutorialPlayedFlag	= "TutorialCompleted";
		
		private const string key__unsavedQueue			= "{discipline}_UnsavedQueue";
		private const string key__savedGamesList		= "{discipline}_SavedGames";
		private const string key__savedGameContent		= "{discipline}_{savegame}";
		
		
		private const string key__galleryData			= "galleryData";
		
		private const string key__facebookIntalled		= "FacebookInstalled";
		
		private const string defaulLocalization			= "EN";
		
		#region GameData access functions
			
		internal void Initialize(string[] disciplinesList)
		{
			this.disciplinesList = disciplinesList;
		}
				
		// only load queues inside discipline is that are valid for each discipline
		internal GameData LoadAllData()
		{
			// GameData is assigned field by field; every field has to be set before it is
			// returned.
			GameData gameData;
			
			// local language
			gameData.localizationID = (PlayerPrefs.HasKey(key__localizationID))? PlayerPrefs.GetString(key__localizationID) :  defaulLocalization;
			
			// tutorial state
			gameData.tutorialPlayed = (PlayerPrefs.HasKey(key__tutorialPlayedFlag)) && PlayerPrefs.GetString(key__tutorialPlayedFlag) == "Y";
			
			// facebook
			gameData.facebookInstalled = (PlayerPrefs.HasKey(key__facebookIntalled)) && PlayerPrefs.GetString(key__facebookIntalled) == "Y";
			
			gameData.savedGamesPerDiscipline = new Dictionary<string, Dictionary<string, string[]>>();
			
			gameData.unsavedGamesPerDiscipline = new Dictionary<string, string[]>();
						
			// go through all disciplines
			for(int i = 0; i < disciplinesList.Length; i++)
			{
				string discipline = disciplinesList[i];
				
				// step 1. load back unsaved queue for that discipline if exists
				gameData.unsavedGamesPerDiscipline.Add(discipline, new string[0]);
				
				string unsavedKeyComposed = key__unsavedQueue.Replace(replace_discipline, discipline);
				
				// has to have key
				if(PlayerPrefs.HasKey(unsavedKeyComposed))
				{
					gameData.unsavedGamesPerDiscipline[discipline] = StringToQueue(PlayerPrefs.GetString(unsavedKeyComposed));
				}
				
				// step 2. load all saved games for that discipline if exists
				gameData.savedGamesPerDiscipline.Add(discipline, new Dictionary<string, string[]>());
				
				string listKeyComposed = key__savedGamesList.Replace(replace_discipline, discipline);

				if(PlayerPrefs.HasKey(listKeyComposed))
				{
					string[] pregames = StringToQueue(PlayerPrefs.GetString(listKeyComposed));
					
					foreach(string pg in pregames)
					{
						string gamesContentKeyComposed = key__savedGameContent.Replace(replace_discipline, discipline).Replace(replace_saveGameName, pg);
						
						// Names in the list that have no content key are dropped.
						if(PlayerPrefs.HasKey(gamesContentKeyComposed))
						{
							gameData.savedGamesPerDiscipline[discipline].Add(pg, StringToQueue(PlayerPrefs.GetString(gamesContentKeyComposed)));
						}
					}
				}
			}

			return gameData;
		}
		
		internal void SaveAllData(GameData gameData)
		{
			// DeleteAll below would remove the gallery data too, so it is read first and written
			// back.
			string galleryData = PlayerPrefs.GetString(key__galleryData);
			
			// Wipes everything so that deleted saves and emptied queues leave no keys; all other
			// values are written again below.
			PlayerPrefs.DeleteAll ();
			
			PlayerPrefs.SetString(key__galleryData, galleryData);
			
			PlayerPrefs.SetString(key__localizationID, gameData.localizationID);
			PlayerPrefs.SetString(key__tutorialPlayedFlag, (gameData.tutorialPlayed)? "Y" : "N");
			PlayerPrefs.SetString(key__facebookIntalled, (gameData.facebookInstalled)? "Y" : "N");
			
			// go through all disciplines
			for(int i = 0; i < disciplinesList.Length; i++)
			{
				string discipline = disciplinesList[i];
				
				// step 1. save the unsaved game for that discipline if must
				if(gameData.unsavedGamesPerDiscipline.ContainsKey(discipline) && gameData.unsavedGamesPerDiscipline[discipline] != null && gameData.unsavedGamesPerDiscipline[discipline].Length > 0)
				{
					string unsavedKeyComposed = key__unsavedQueue.Replace(replace_discipline, discipline);
					
					PlayerPrefs.SetString(unsavedKeyComposed, QueueToString(gameData.unsavedGamesPerDiscipline[discipline]));
				}
				
				// step 2. save all games including the ones we are playing
				if(gameData.savedGamesPerDiscipline.ContainsKey(discipline) && gameData.savedGamesPerDiscipline[discipline] != null && gameData.savedGamesPerDiscipline[discipline].Count > 0)
				{
					string[] saves = new string[gameData.savedGamesPerDiscipline[discipline].Count];
					
					// save games which has to exist
					int playerprefCounter = 0;
					
					foreach(KeyValuePair<string, string[]> game in gameData.savedGamesPerDiscipline[discipline])
					{
						// store only games that have been saved there
						if(game.Value.Length > 0)
						{
							string gamesContentKeyComposed = key__savedGameContent.Replace(replace_discipline, discipline).Replace(replace_saveGameName, game.Key);
					
							PlayerPrefs.SetString(gamesContentKeyComposed, QueueToString(game.Value));
						}
						
						saves[playerprefCounter++] = game.Key;
					}
					
					// finally save the list
					string listKeyComposed = key__savedGamesList.Replace(replace_discipline, discipline);
					
					PlayerPrefs.SetString(listKeyComposed, QueueToString(saves));
				}
			}
		}

		// converts a queue and a saved game names arrays into a single string that can be stored as playerprefs string
		private string QueueToString(string[] queue)
		{
			// Uses '|' as the separator, so an ID or save name containing '|' splits into several
			// entries when loaded.
			return string.Join("|", queue);
		}
		
		// reverses the queue to array and pregames to array conversion
		private string[] StringToQueue(string queue)
		{
			// An empty stored string splits into a single empty entry, not an empty array.
			return queue.Split('|');
		}
			
		#endregion
		
		
		protected override void OnDebugGUI ()
		{
		
		}
		
		protected override void OnFinalGUIStart ()
		{
			
		}
		
		protected override void OnFinalGUIFinish ()
		{
			
		}
	}
}
