using System.Collections.Generic;

namespace Zaltabex.Core
{
    /// <summary>
    /// Everything kept between launches: SaveLoadNode reads and writes it to PlayerPrefs,
    /// DataStorageNode holds it while the game runs.
    /// </summary>
    public struct GameData
    {
        public string localizationID;
        public bool tutorialPlayed;
        public bool facebookInstalled;
        // discipline tag -> the queue left unsaved there
        public Dictionary<string, string[]> unsavedGamesPerDiscipline;
        // discipline tag -> save name -> saved queue
        public Dictionary<string, Dictionary<string, string[]>> savedGamesPerDiscipline;
    }
}
