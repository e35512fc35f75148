using static Zaltabex.Core.Engine;
using UnityEngine;

namespace Zaltabex.UI
{
    /// <summary>
    /// The MonoBehaviour class that makes the language selection possible
    /// </summary>
    public class LocalizationButton : MonoBehaviour
    {
        /// <summary>
        /// The target sprite to be changed
        /// </summary>
        public UISprite target;
        
        /// <summary>
        /// The normal (inactive) sprite
        /// </summary>
        public string normalSprite;
        
        /// <summary>
        /// The pressed (active) sprite
        /// </summary>
        public string pressedSprite;
        
        /// <summary>
        /// The button listener
        /// </summary>
        public ButtonListener button;

        /// <summary>
        /// Updates the localization.
        /// </summary>
        /// <param name="newLocalizationID">The new localization identifier.</param>
        public void UpdateLocalization(string newLocalizationID)
        {
            // Every localization with a matching ID is applied in turn, so the last match wins; if
            // there is no match, the sprites stay unchanged.
            var localizations = LocalizationResources.Localizations;
            foreach (var localization in localizations)
            {
                if (localization.LocalizationID == newLocalizationID)
                {
                    normalSprite = localization.localizationButtonNormal;
                    pressedSprite = localization.localizationButtonPressed;

                    target.spriteName = normalSprite;
                    // MakePixelPerfect resizes the sprite to the new image, because sprites for
                    // different languages can differ in size.
                    target.MakePixelPerfect();
                }
            }
        }
        
        /// <summary>
        /// Called when the button is pressed
        /// </summary>
        /// <param name="isDown">A boolean variable that indicates whether the button is down or not</param>
        void OnPress(bool isDown)
        {
            // Uses the sprite names from the last UpdateLocalization, so a language change takes
            // effect on the next press.
            target.spriteName = isDown ? pressedSprite : normalSprite;
            target.MakePixelPerfect();
        }
    }
}
