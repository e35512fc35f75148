using UnityEngine;

namespace Zaltabex.UI
{

    /// <summary>
    /// The individual object class falling under the queue category
    /// </summary>
    [ExecuteInEditMode]
    public class QueueBlock : MonoBehaviour
    {

        /// <summary>
        /// The target sprite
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
        /// The delete button listener
        /// </summary>
        public ButtonListener deleteButton;

        /// <summary>
        /// Label coloured with the block state; found from children if left unassigned.
        /// </summary>
        public UILabel label;
        
        /// <summary>
        /// The animation ID
        /// </summary>
        [HideInInspector]
        public string animationID;
        
        /// <summary>
        /// The index of this object in the queue
        /// </summary>
        [HideInInspector]
        public int index;

        /// <summary>
        /// Indicates whether it is currently selected or not,
        /// by being selected it means it has been pressed for delete
        /// </summary>
        [HideInInspector]
        public bool selected;

        /// <summary>
        /// Indicates whether it is currently playing in the camera or not
        /// </summary>
        [HideInInspector]
        public bool playing;
        
        /// <summary>
        /// The delete button game object
        /// </summary>
        GameObject deleteButtonGameObject;

        /// <summary>
        /// Indicates whether the delete button should pop out up not
        /// </summary>
        bool showBin;

        /// <summary>
        /// The normal color of that sprite
        /// </summary>
        public Color normalColor = Color.white;

        /// <summary>
        /// The normal color of the label associated with the sprite
        /// </summary>
        public Color normalColorLabel = Color.black;


        /// <summary>
        /// Shadow (effect) colour of the label in the normal state.
        /// </summary>
        public Color normalColorLabelShadow = Color.white;

        /// <summary>
        /// The deleting color of that sprite
        /// </summary>
        public Color deleteColor = Color.red;

        /// <summary>
        /// The label color when this object has been selected for deletion
        /// </summary>
        public Color deleteColorLabel = Color.black;

        /// <summary>
        /// Shadow colour of the label while selected for deletion.
        /// </summary>
        public Color deleteColorLabelShadow = Color.white;

        /// <summary>
        /// The playing color of that sprite
        /// </summary>
        public Color playingColor = Color.green;

        /// <summary>
        /// The playing color of that label
        /// </summary>
        public Color playingColorLabel = Color.black;

        /// <summary>
        /// Shadow colour of the label while playing.
        /// </summary>
        public Color playingColorLabelShadow = Color.white;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Start()
        {
            // Missing references are filled from children so prefabs work without wiring.
            if (target == null)
                target = GetComponentInChildren<UISprite>();

            if (label == null)
                label = GetComponentInChildren<UILabel>();

            // deleteButton must be assigned, or this throws.
            deleteButtonGameObject = deleteButton.gameObject;
        }

        /// <summary>
        /// Called when this game object gets enabled.
        /// </summary>
        void OnEnable()
        {
            if (target == null)
                target = GetComponentInChildren<UISprite>();

            if (label == null)
                label = GetComponentInChildren<UILabel>();

            // Set again here because OnEnable runs before Start, and UpdateImage needs it.
            deleteButtonGameObject = deleteButton.gameObject;
            UpdateImage();
        }

        /// <summary>
        /// Called when the user touches or clicks upon this particular object
        /// </summary>
        /// <param name="isDown">The boolean variable that determines whether the button is down or not</param>
        void OnPress(bool isDown)
        {
            target.spriteName = isDown ? pressedSprite : normalSprite;
            target.MakePixelPerfect();
        }

        /// <summary>
        /// Updates the color and the delete button state of this GameObject to match it current state
        /// </summary>
        public void UpdateImage()
        {
            // Selection takes priority over playing, so a playing block marked for deletion shows
            // the delete colours.
            if (selected)
            {
                target.color = deleteColor;
                label.color = deleteColorLabel;
                label.effectColor = deleteColorLabelShadow;
                // Only the block that was pressed shows the bin; blocks selected after it are only
                // tinted.
                deleteButtonGameObject.SetActive(showBin);
            }
            else if (playing)
            {
                target.color = playingColor;
                label.color = playingColorLabel;
                label.effectColor = playingColorLabelShadow;
                deleteButtonGameObject.SetActive(false);
            }
            else
            {
                target.color = normalColor;
                label.color = normalColorLabel;
                label.effectColor = normalColorLabelShadow;
                deleteButtonGameObject.SetActive(false);
            }

            // Applied after every state change so the sprite size matches.
            target.MakePixelPerfect();
        }

        /// <summary>
        /// Selects this QueueBlock.
        /// </summary>
        /// <param name="showBin">if set to <c>true</c> it will also show the delete button.</param>
        public void Select(bool showBin)
        {
            // showBin is set before UpdateImage reads it.
            this.showBin = showBin;
            selected = true;
            UpdateImage();
        }

        /// <summary>
        /// Deselects this QueueBlock.
        /// </summary>
        public void Deselect()
        {
            // Deselect clears selection but keeps the playing state.
            this.showBin = false;
            selected = false;
            UpdateImage();
        }
        
        /// <summary>
        /// Plays this QueueBlock.
        /// </summary>
        public void Play()
        {
            playing = true;
            UpdateImage();
        }

        /// <summary>
        /// Stops this QueueBlock.
        /// </summary>
        public void Stop()
        {
            playing = false;
            UpdateImage();
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset() 
        {
            // Reset clears selection and playing together.
            this.showBin = false;
            this.selected = false;
            this.playing = false;
            this.UpdateImage();
        }
    }
}
