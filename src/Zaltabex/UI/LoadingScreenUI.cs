using Zaltabex.Nodes;
using UnityEngine;

namespace Zaltabex.UI
{
    /// <summary>
    /// Loading screen objecr responsible for the loading screen overlay
    /// </summary>
    /// <seealso cref="UnityEngine.MonoBehaviour" />
    public class LoadingScreenUI : MonoBehaviour {
        /// <summary>
        /// Label to be updated
        /// </summary>
        public UILabel label;

        /// <summary>
        /// The text
        /// </summary>
        string text;

        /// <summary>
        /// The dot count
        /// </summary>
        int count;
        
        /// <summary>
        /// Time between updates
        /// </summary>
        public float repeatRate = 0.4f;
        
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Start()
        {
            // The loading text is read once at start, so a language change afterward does not
            // update it.
            this.text = LocalizationNode.GetString("loading");
            // Starts at once, then repeats every repeatRate seconds; changing repeatRate after
            // Start has no effect.
            InvokeRepeating("UpdateLabel", 0, repeatRate);
        }

        /// <summary>
        /// Updates the label.
        /// </summary>
        private void UpdateLabel()
        {
            // Dots cycle from 0 to 3, then back to 0: "loading", then "loading.", "loading..",
            // "loading...".
            this.label.text = this.text;
            for (int i = 0; i < this.count; i++)
                this.label.text += ".";

            if (this.count < 3)
                this.count += 1;
            else
                this.count = 0;
        }
    }
}
