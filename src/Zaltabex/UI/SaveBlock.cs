using Zaltabex.Nodes;
using UnityEngine;

namespace Zaltabex.UI
{
    /// <summary>
    /// The individual object falling into the saves category
    /// </summary>
    [ExecuteInEditMode]
    public class SaveBlock : MonoBehaviour 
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
        /// The selected (highlighted) sprite
        /// </summary>
        public string selectedSprite;

        /// <summary>
        /// The button listener
        /// </summary>
        public ButtonListener button;
        
        /// <summary>
        /// A boolean variable that determine whether this element has been selected or not
        /// </summary>
        [HideInInspector]
        public bool selected;
        
        /// <summary>
        /// This variable contains the name of the saved file associated with this block
        /// </summary>
        [HideInInspector]
        public string savename;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Awake()
        {
            // Resolved in Awake so OnEnable, which runs right after, has a target.
            if (this.target == null)
                this.target = GetComponentInChildren<UISprite>();
        }

        /// <summary>
        /// Called when this object gets enabled
        /// </summary>
        void OnEnable()
        {
            this.target.MakePixelPerfect();
        }

        /// <summary>
        /// Updates the sprite reference in accordance to its state
        /// </summary>
        public void UpdateImage()
        {
            // The pressed sprite is not used here; only the selected and normal sprites are shown.
            this.target.spriteName = this.selected ? selectedSprite : normalSprite;
            target.MakePixelPerfect();
        }

        /// <summary>
        /// Called when the button is up
        /// </summary>
        private void OnClick()
        {
            // Clicking only selects; deselection is done through Reset.
            this.Select();
        }

        /// <summary>
        /// Selects this instance.
        /// </summary>
        public void Select()
        {
            this.selected = true;
            this.UpdateImage();
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset() 
        {
            this.selected = false;
            this.UpdateImage();
        }
    }
}
