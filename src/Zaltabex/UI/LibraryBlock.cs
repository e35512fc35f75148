/*
 * Shows one of two sprite names on target, depending on selected; a click selects the block and
 * Reset deselects it. animationID and index are hidden values stored for other code.
 */
using UnityEngine;

namespace Zaltabex.UI
{
    [ExecuteInEditMode]
    public class LibraryBlock : MonoBehaviour
    {
        public UISprite target;

        public string normalSprite;
        public string pressedSprite;
        public string selectedSprite;

        public ButtonListener button;

        [HideInInspector]
        public string animationID;

        [HideInInspector]
        public int index;

        [HideInInspector]
        public bool selected;

        /// <summary>
        /// Fills target and button from child components when they are not assigned in the
        /// inspector.
        /// </summary>
        void Start()
        {
            if (target == null)
            {
                target = GetComponentInChildren<UISprite>();
            }
            if (button == null)
            {
                button = GetComponentInChildren<ButtonListener>();
            }
        }

        void OnEnable()
        {
            // OnEnable runs before Start, so an unassigned target is looked up here too.
            if (target == null)
            {
                target = GetComponentInChildren<UISprite>();
            }
            // MakePixelPerfect sizes the sprite to its native pixel size.
            target.MakePixelPerfect();
        }

        public void UpdateImage()
        {
            target.spriteName = selected ? selectedSprite : normalSprite;
            target.MakePixelPerfect();
        }

        void OnClick()
        {
            // A click only selects this block, so other blocks must be cleared through their
            // Reset.
            Select();
        }

        public void Select()
        {
            selected = true;
            UpdateImage();
        }

        /// <summary>
        /// Unity also calls a MonoBehaviour's Reset when the component is added or reset in the
        /// editor.
        /// </summary>
        public void Reset()
        {
            selected = false;
            UpdateImage();
        }
    }
}
