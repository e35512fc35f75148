/*
 * Applies a newly chosen language to the main menu: the language button picks the sprites for that
 * ID, then the tutorial and title labels are refilled from the localization lookup.
 */
using UnityEngine;
using Zaltabex.Nodes;

namespace Zaltabex.UI
{
    public class MainMenu : MonoBehaviour
    {
        public GameObject disciplinesParent;

        public GameObject bannersParent;

        public LocalizationButton localizationButton;

        public ButtonListener tutorialButton;

        public UILabel tutorialLabel;

        public UILabel titleLabel;

        /// <summary>
        /// Updates the localization.
        /// </summary>
        /// <param name="newLocalizationID">The new localization identifier.</param>
        public void UpdateLocalization(string newLocalizationID)
        {
            // If no localization entry matches the ID, the button keeps its current sprites.
            localizationButton.UpdateLocalization(newLocalizationID);

            tutorialLabel.text = LocalizationNode.GetString("tutorial", true);
            titleLabel.text = LocalizationNode.GetString("choose_discipline", true);
        }
    }
}
