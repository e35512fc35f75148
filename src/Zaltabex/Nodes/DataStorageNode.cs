/*
 * Keeps settings and main menu state in the GameData object given to Initialize, and every
 * property and method reads or writes its fields directly. Initialize must run first, since all
 * members dereference gameData and the language setter also checks localizationsList. Unsaved
 * queues are stored per discipline tag. Saved games use a two-level lookup from discipline tag to
 * game name to the stored queue of strings.
 */
using System;
using System.Collections.Generic;
using UnityExtensions.NodeSystem;
using Zaltabex.Core;

namespace Zaltabex.Nodes
{
    /// <summary>
    /// wrapper class for GameData; stores data related to changes made in settings and main menu screens
    /// </summary>
    public class DataStorageNode : NodeBase
    {
        private GameData gameData;
        /// <summary>
        /// Allowed language IDs; the LocalizationID setter accepts a value only if it appears here
        /// exactly, using case-sensitive string equality.
        /// </summary>
        internal string[] localizationsList;

        private const string defaulLocalization = "EN";

        public DataStorageNode() { }

        internal void Initialize(string[] localizationsList, GameData initGameData)
        {
            this.localizationsList = localizationsList;
            gameData = initGameData;
        }

        internal string LocalizationID
        {
            get
            {
                return gameData.localizationID;
            }
            // An unknown ID is logged and ignored, so the previous language stays; with the list {
            // "EN", "DE" }, setting "en" changes nothing.
            set
            {
                if (Array.Exists(localizationsList, x => x == value))
                {
                    gameData.localizationID = value;
                }
                else
                {
                    UnityEngine.Debug.LogError(string.Format("attempt to set unidentified language: {0}", value));
                }
            }
        }

        internal bool TutorialCompletedFlag
        {
            get { return gameData.tutorialPlayed; }
            set { gameData.tutorialPlayed = value; }
        }

        internal bool FacebookInstalledFlag
        {
            get { return gameData.facebookInstalled; }
            set { gameData.facebookInstalled = value; }
        }

        // current disciplines, their count may change
        internal string[] GetUnsavedQueue(string disciplineTag)
        { 
            // A discipline with no entry yields a new empty array rather than null, and reading
            // never adds an entry to the dictionary.
            return gameData.unsavedGamesPerDiscipline.ContainsKey(disciplineTag) ? gameData.unsavedGamesPerDiscipline[disciplineTag] : new string[0];
        }

        internal void SetUnsavedQueue(string disciplineTag, string[] queue)
        {
            // Adds the discipline on first use and replaces the whole queue afterwards; the array
            // is stored as passed, not merged with the old one.
            if (gameData.unsavedGamesPerDiscipline.ContainsKey(disciplineTag))
            {
                gameData.unsavedGamesPerDiscipline[disciplineTag] = queue;
            }
            else
            {
                gameData.unsavedGamesPerDiscipline.Add(disciplineTag, queue);
            }
        }

        // all games of all disciplines previously designed, discipline tag is needed at 2 levels in dictionary
        internal string[] GetListOfSavedGames(string disciplineTag)
        {
            // The discipline tag must already exist in savedGamesPerDiscipline, or the indexer
            // throws KeyNotFoundException; sizing the array from Count lets CopyTo fill it exactly
            // with the game names.
            string[] array = new string[gameData.savedGamesPerDiscipline[disciplineTag].Count];
            gameData.savedGamesPerDiscipline[disciplineTag].Keys.CopyTo(array, 0);
            return array;
        }

        internal string[] GetSavedGame(string disciplineTag, string gameName)
        {
            return gameData.savedGamesPerDiscipline[disciplineTag][gameName];
        }

        /// <summary>
        /// Removing a name that is not present leaves the inner dictionary unchanged without an
        /// error, but the discipline tag itself must exist.
        /// </summary>
        internal void DeleteSavedGame(string disciplineTag, string gameName)
        {
            gameData.savedGamesPerDiscipline[disciplineTag].Remove(gameName);
        }

        internal void SaveGame(string disciplineTag, string gameName, string[] gameQueue)
        {
            // Saving under an existing name overwrites that game's queue, so names stay unique
            // within a discipline.
            if (gameData.savedGamesPerDiscipline[disciplineTag].ContainsKey(gameName))
            {
                gameData.savedGamesPerDiscipline[disciplineTag][gameName] = gameQueue;
            }
            else
            {
                gameData.savedGamesPerDiscipline[disciplineTag].Add(gameName, gameQueue);
            }
        }

        internal GameData GameData
        {
            get { return gameData; }
        }

        protected override void OnDebugGUI()
        {
        }

        protected override void OnFinalGUIStart()
        {
        }

        protected override void OnFinalGUIFinish()
        {
        }
    }
}
