/*
 * Holds localized strings in static dictionaries that all instances share. Common and tutorial
 * texts are keyed by language and then text ID, and discipline texts by discipline, language, then
 * text ID. Initialize sets the current language and merges the common and tutorial packs,
 * AddLocalizationTexts merges one discipline's packs, and SetCurrentDisciplineID picks which
 * discipline the lookups prefer. The static GetString and GetTutorialString methods then resolve
 * IDs for the current language, and NextLocalization cycles that language through the languages
 * present in the common texts. Nothing is ever cleared, so repeated loads merge into the existing
 * data and a later text with the same ID wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityExtensions.NodeSystem;
using Zaltabex.Keepers;

namespace Zaltabex.Nodes
{
    /// <summary>
    /// parses localization file and extracts localization for given language
    /// </summary>
    public class LocalizationNode : NodeBase
    {
        /// <summary>
        /// Static so the static lookups can read it; Initialize must set it before any GetString
        /// call, since a null language key makes Dictionary.ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        private static string currentLanguage;
        /// <summary>
        /// May stay null; the lookups then skip the preferred-discipline step.
        /// </summary>
        private static string currentDisciplineID;

        private static Dictionary<string, Dictionary<string, Dictionary<string, string>>> texts = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        private static Dictionary<string, Dictionary<string, string>> commonTexts = new Dictionary<string, Dictionary<string, string>>();
        private static Dictionary<string, Dictionary<string, string>> tutorialTexts = new Dictionary<string, Dictionary<string, string>>();

        public LocalizationNode() { }

        internal void Initialize(LocalizationInfo[] commonLocalization, LocalizationPack[] tutorialLocalization, string currentLanguage)
        {
            LocalizationNode.currentLanguage = currentLanguage;

            // An empty common list loads no common texts; tutorial texts are still loaded below.
            if (commonLocalization == null || commonLocalization.Length == 0)
            {
                commonLocalization = new LocalizationInfo[0];
            }

            // Each pack adds to its language's dictionary; if two packs for "EN" define the same
            // text ID, the second pack's text is kept.
            for (int i = 0; i < commonLocalization.Length; i++)
            {
                LocalizationInfo currentPack = commonLocalization[i];

                if (!commonTexts.ContainsKey(currentPack.LocalizationID))
                {
                    commonTexts.Add(currentPack.LocalizationID, new Dictionary<string, string>());
                }

                foreach (LocalizationText text in currentPack.Texts)
                {
                    if (commonTexts[currentPack.LocalizationID].ContainsKey(text.TextID))
                    {
                        commonTexts[currentPack.LocalizationID][text.TextID] = text.Text;
                    }
                    else
                    {
                        commonTexts[currentPack.LocalizationID].Add(text.TextID, text.Text);
                    }
                }
            }

            if (tutorialLocalization == null || tutorialLocalization.Length == 0)
            {
                return;
            }

            // Tutorial packs are merged the same way as common packs, keyed by language and then
            // text ID.
            for (int i = 0; i < tutorialLocalization.Length; i++)
            {
                LocalizationPack currentPack = tutorialLocalization[i];
                
                if (!tutorialTexts.ContainsKey(currentPack.LocalizationID))
                {
                    tutorialTexts.Add(currentPack.LocalizationID, new Dictionary<string, string>());
                }
                
                foreach (LocalizationText text in currentPack.Texts)
                {
                    if (tutorialTexts[currentPack.LocalizationID].ContainsKey(text.TextID))
                    {
                        tutorialTexts[currentPack.LocalizationID][text.TextID] = text.Text;
                    }
                    else
                    {
                        tutorialTexts[currentPack.LocalizationID].Add(text.TextID, text.Text);
                    }
                }
            }
        }

        protected override void OnDebugGUI()
        {}

        protected override void OnFinalGUIStart()
        {}

        protected override void OnFinalGUIFinish()
        {}

        /// <summary>
        /// Changes only which discipline the lookups prefer; it neither loads nor checks any texts
        /// for that ID.
        /// </summary>
        internal void SetCurrentDisciplineID(string currentDisciplineID)
        {
            LocalizationNode.currentDisciplineID = currentDisciplineID;
        }

        internal void AddLocalizationTexts(LocalizationPack[] separatedLocalization, string disciplineID)
        {
            // The discipline entry is created on first use and reused on later calls, so packs
            // loaded at different times for one discipline accumulate.
            if (!texts.ContainsKey(disciplineID))
            {
                texts.Add(disciplineID, new Dictionary<string, Dictionary<string, string>>());
            }

            for (int packIndex = 0; packIndex < separatedLocalization.Length; packIndex++)
            {
                LocalizationPack currentPack = separatedLocalization[packIndex];
                
                if (!texts[disciplineID].ContainsKey(currentPack.LocalizationID))
                {
                    texts[disciplineID].Add(currentPack.LocalizationID, new Dictionary<string, string>());
                }

                foreach (LocalizationText text in currentPack.Texts)
                {
                    if (texts[disciplineID].ContainsKey(currentPack.LocalizationID))
                    {
                        // Indexer assignment adds new IDs and overwrites existing ones, so a
                        // repeated text ID keeps the last pack's text.
                        texts[disciplineID][currentPack.LocalizationID][text.TextID] = text.Text;
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("LocalizationID not found: " + currentPack.LocalizationID);
                    }
                }
            }
        }

        internal string NextLocalization()
        {
            // we don't store all possible locales for some languages, like 'en' and 'en_US', so the logic will be tricky
            // let's collect the list of all languages we have
            
            string[] allKeys = new string[commonTexts.Keys.Count];
            commonTexts.Keys.CopyTo(allKeys, 0);

            // and find next language starting from the current one (current do not need to be exact in the list)
            int index = new List<string>(allKeys).IndexOf(currentLanguage);
            // A language missing from the common keys gives index -1, which becomes the first key,
            // and the last key wraps to 0. If the keys enumerate as EN, DE, FR and the current
            // language is FR (index 2), the result is 0 and EN is returned. At least one common
            // language must be loaded, because allKeys[0] is read even when the array is empty.
            int nextIndex = index >= allKeys.Length - 1 ? 0 : index + 1;
            currentLanguage = allKeys[nextIndex];

            return currentLanguage;
        }

        internal static string GetString(string TextID)
        {
            // Lookup order is the common texts, then the current discipline, then every discipline
            // in dictionary order, all for the current language; the first match wins, so a common
            // text hides a discipline text with the same ID.
            if (commonTexts.ContainsKey(currentLanguage) && commonTexts[currentLanguage].ContainsKey(TextID))
            {
                return commonTexts[currentLanguage][TextID];
            }
            else if (currentDisciplineID != null && texts.ContainsKey(currentDisciplineID) && texts[currentDisciplineID].ContainsKey(currentLanguage) && texts[currentDisciplineID][currentLanguage].ContainsKey(TextID))
            {
                return texts[currentDisciplineID][currentLanguage][TextID];
            }
            else
            {
                foreach (string key in texts.Keys)
                {
                    if (texts[key].ContainsKey(currentLanguage) && texts[key][currentLanguage].ContainsKey(TextID))
                    {
                        return texts[key][currentLanguage][TextID];
                    }
                }
            }

            UnityEngine.Debug.LogWarning(string.Format("localization text not found for {0} in language {1}, discipline {2}", TextID, currentLanguage, currentDisciplineID));
            return TextID + ": TEXT_NOT_FOUND"; // notify we fail, and will not return NULL
        }

        /// <summary>
        /// Unlike the one-argument overload, this searches one source chosen by common and never
        /// falls through to other disciplines; with common false and no current discipline, it
        /// always reports the text as not found.
        /// </summary>
        internal static string GetString(string TextID, bool common)
        {
            string result = null;

            if (common)
            {
                if (commonTexts.ContainsKey(currentLanguage) && commonTexts[currentLanguage].ContainsKey(TextID))
                {
                    result = commonTexts[currentLanguage][TextID];
                }
            }
            else if (currentDisciplineID != null && texts.ContainsKey(currentDisciplineID) && texts[currentDisciplineID].ContainsKey(currentLanguage) && texts[currentDisciplineID][currentLanguage].ContainsKey(TextID))
            {
                result = texts[currentDisciplineID][currentLanguage][TextID];
            }

            if (result != null)
            {
                return result;
            }

            UnityEngine.Debug.LogWarning(string.Format("localization text not found for {0} in language {1}, discipline {2}", TextID, currentLanguage, currentDisciplineID));
            return TextID + ": TEXT_NOT_FOUND"; // notify we fail, and will not return NULL
        }

        internal static string GetTutorialString(string textID)
        {
            // Tutorial texts are tried first and then the common texts of the same language;
            // discipline texts are not consulted.
            if (tutorialTexts.ContainsKey(currentLanguage) && tutorialTexts[currentLanguage].ContainsKey(textID))
            {
                return tutorialTexts[currentLanguage][textID];
            }
            else
            {
                // we are out of luck, let's try to find in common texts
                if (commonTexts.ContainsKey(currentLanguage) && commonTexts[currentLanguage].ContainsKey(textID))
                {
                    return commonTexts[currentLanguage][textID];
                }
            }

            UnityEngine.Debug.LogWarning(string.Format("localization text not found for {0} in language {1}, discipline {2}", textID, currentLanguage, currentDisciplineID));
            return textID + ": TEXT_NOT_FOUND"; // notify we fail, and will not return NULL
        }
    }
}
