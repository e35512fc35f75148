using UnityEngine;

namespace Zaltabex.UI
{
    /// <summary>
    /// The main screen UI holding the toolbar, library, queue and saves
    /// </summary>
    public class PediaUI : MonoBehaviour
    {
        /// <summary>
        /// The toolbar anchor
        /// </summary>
        public UIAnchor toolbarAnchor;

        /// <summary>
        /// The play button listener
        /// </summary>
        public ButtonListener playButton;

        /// <summary>
        /// The time scale button
        /// </summary>
        public TimeScaleButton timeScaleButton;

        /// <summary>
        /// The time scale button listener
        /// </summary>
        public ButtonListener timeScaleButtonListener;

        /// <summary>
        /// The pause button listener
        /// </summary>
        public ButtonListener pauseButton;

        /// <summary>
        /// The back button listener
        /// </summary>
        public ButtonListener backButton;

        /// <summary>
        /// The queue game object
        /// </summary>
        public GameObject queue;

        /// <summary>
        /// The saves game object
        /// </summary>
        public GameObject saves;

        /// <summary>
        /// The button to library game object
        /// </summary>
        public GameObject buttonToLibrary;

        /// <summary>
        /// The button to saves game object
        /// </summary>
        public GameObject buttonToSaves;

        /// <summary>
        /// The panel switcher game object
        /// </summary>
        public GameObject panelSwitcherGO;

        /// <summary>
        /// The panel switcher
        /// </summary>
        public PanelSwitcher panelSwitcher;

        /// <summary>
        /// The library panel
        /// </summary>
        public UIPanel libraryPanel;

        /// <summary>
        /// The library UI
        /// </summary>
        public LibraryUI libraryUI;

        /// <summary>
        /// The search
        /// </summary>
        public Search search;

        /// <summary>
        /// The queue UI
        /// </summary>
        public QueueUI queueUI;

        /// <summary>
        /// The saves UI
        /// </summary>
        public SavesUI savesUI;

        /// <summary>
        /// The tutorial UI
        /// </summary>
        public TutorialUI tutorialUI;

        /// <summary>
        /// The library background sprite
        /// </summary>
        public UISprite libraryBackground;

        /// <summary>
        /// The library background transform
        /// </summary>
        public Transform libraryBackgroundTransform;

        /// <summary>
        /// The search transform
        /// </summary>
        public Transform searchTr;

        /// <summary>
        /// The hide button transform
        /// </summary>
        public Transform hideButton;

        /// <summary>
        /// The camera
        /// </summary>
        public Camera cam;

        /// <summary>
        /// The video viewer toolbar game object
        /// </summary>
        public GameObject videoViewerToolbar;

        /// <summary>
        /// The video viewer toolbar transform
        /// </summary>
        public Transform videoViewerToolbarTransform;

        /// <summary>
        /// The record button listener
        /// </summary>
        public ButtonListener recordButton;

        /// <summary>
        /// The gallery button listener
        /// </summary>
        public ButtonListener galleryButton;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Start()
        {
            // Localization is applied before the queue clip range is computed at startup.
            UpdateLocalization();
            queueUI.UpdatePanel();
        }

        /// <summary>
        /// Updates the localization.
        /// </summary>
        public void UpdateLocalization()
        {
            // Only the queue and saves labels are refreshed here.
            queueUI.UpdateLocalization();
            savesUI.UpdateLocalization();
        }

        /// <summary>
        /// Switches the queue on.
        /// </summary>
        public void SwitchQueueOn()
        {
            queue.SetActive(true);
            saves.SetActive(true);
            panelSwitcherGO.SetActive(true);
        }

        /// <summary>
        /// Switches the queue off.
        /// </summary>
        public void SwitchQueueOff()
        {
            queue.SetActive(false);
            saves.SetActive(false);
            panelSwitcherGO.SetActive(false);
        }

        /// <summary>
        /// Switches the video player toolbar.
        /// </summary>
        /// <param name="on">The requested state.</param>
        public void SwitchVideoPlayer(bool on)
        {
            videoViewerToolbar.SetActive(on);
        }

        /// <summary>
        /// Enables or disables the colliders below a parent, except for one
        /// </summary>
        /// <param name="value">if set to <c>true</c> the colliders are enabled.</param>
        /// <param name="exclusion">The collider left untouched.</param>
        /// <param name="parent">The parent game object.</param>
        public void SetActive(bool value, Collider exclusion, GameObject parent)
        {
            // Includes colliders on the parent itself and on inactive-state children that are
            // active now; inactive children are skipped by GetComponentsInChildren.
            Collider[] colliders = parent.GetComponentsInChildren<Collider>();
            foreach (Collider collider in colliders)
            {
                // A null exclusion matches no collider, so every collider is changed.
                if (collider != exclusion)
                    collider.enabled = value;
            }
        }

        /// <summary>
        /// Enables or disables the colliders of this object, except for one
        /// </summary>
        /// <param name="value">if set to <c>true</c> the colliders are enabled.</param>
        /// <param name="exclusion">The collider left untouched.</param>
        public void SetActive(bool value, Collider exclusion)
        {
            // Applies to this object's own hierarchy.
            SetActive(value, exclusion, gameObject);
        }

        /// <summary>
        /// Enables or disables the colliders of this object
        /// </summary>
        /// <param name="value">if set to <c>true</c> the colliders are enabled.</param>
        public void SetActive(bool value)
        {
            SetActive(value, null, gameObject);
        }
    }
}
