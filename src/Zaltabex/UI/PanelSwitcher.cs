using UnityEngine;

namespace Zaltabex.UI
{
    /// <summary>
    /// The panelswitcher class
    /// </summary>
    public class PanelSwitcher : MonoBehaviour
    {
        /// <summary>
        /// The button to library sprite
        /// </summary>
        public UISprite buttonToLibrarySprite;

        /// <summary>
        /// The button to saves sprite
        /// </summary>
        public UISprite buttonToSavesSprite;

        /// <summary>
        /// The active sprite
        /// </summary>
        public string activeSprite;

        /// <summary>
        /// The inactive sprite
        /// </summary>
        public string inactiveSprite;

        /// <summary>
        /// The library transform
        /// </summary>
        public Transform library;
        
        /// <summary>
        /// The saves transform
        /// </summary>
        public Transform saves;
        
        /// <summary>
        /// The button to library listener
        /// </summary>
        public ButtonListener buttonToLibrary;

        /// <summary>
        /// The button to saves listener
        /// </summary>
        public ButtonListener buttonToSaves;

        /// <summary>
        /// Initialise this instance.
        /// </summary>
        private void Start()
        {
            // Callbacks are added in Start, so the switch works only after this object has
            // started.
            this.buttonToSaves.AddClickCallBack( () => this.SwitchToSaves() );
            this.buttonToLibrary.AddClickCallBack( () => this.SwitchToLibrary() );
        }

        /// <summary>
        /// Switchs to saves panel.
        /// </summary>
        public void SwitchToSaves()
        {
            // The hidden panel is pushed 300 units right instead of being disabled, so both keep
            // their state.
            buttonToLibrarySprite.spriteName = inactiveSprite;
            library.localPosition = new Vector3(300, 0, library.localPosition.z);
            
            buttonToSavesSprite.spriteName = activeSprite;
            saves.localPosition = new Vector3(0f, 0, saves.localPosition.z);
        }
        
        /// <summary>
        /// Switches to Library panel.
        /// </summary>
        public void SwitchToLibrary()
        {
            // These two methods must stay mirror images, or both panels could end up visible at
            // once.
            buttonToLibrarySprite.spriteName = activeSprite;
            library.localPosition = new Vector3(0, 0, library.localPosition.z);

            buttonToSavesSprite.spriteName = inactiveSprite;
            saves.localPosition = new Vector3(300, 0, saves.localPosition.z);
        }
    }
}
