using static Zaltabex.Core.Engine;
using Zaltabex.Keepers;
using Zaltabex.Lists;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zaltabex.Nodes;

namespace Zaltabex.UI
{

    /// <summary>
    /// The class that updates the panel with the library of animations
    /// </summary>
    [ExecuteInEditMode]
    public class LibraryUI : MonoBehaviour 
    {
        /// <summary>
        /// The cell width width
        /// </summary>
        public float cellWidth = 200;

        /// <summary>
        /// The cell height
        /// </summary>
        public float cellHeight = 80;

        /// <summary>
        /// The draggable panel
        /// </summary>
        public PaddedDraggablePanel draggablePanel;

        /// <summary>
        /// The parent container of the panel
        /// </summary>
        public GameObject libraryParent;

        /// <summary>
        /// The parent transform of the panel
        /// </summary>
        public Transform libraryParentTransform;

        /// <summary>
        /// The collection of library blocks currently weing used by the object
        /// </summary>
        public List<LibraryBlock> libraryBlocks;

        /// <summary>
        /// The delegate function tied to the click event
        /// </summary>
        private Action<string> click;

        /// <summary>
        /// The library that needs to be shown in the panel at the moment
        /// </summary>
        private SortedDictionary<string, List<AnimationData>> library;

        /// <summary>
        /// The index of the children being currently evaluated when constructing the Panel
        /// </summary>
        private int currentIndex;

        /// <summary>
        /// Indicates whether it will use groups or not when constructing the Panel
        /// </summary>
        private bool useGroups;

        /// <summary>
        /// Indicates whether it will use localization when displaying the animation names in the Panel
        /// </summary>
        private bool useLocalization = true;

        /// <summary>
        /// Collection that stores the names that have been used - used to filter out repeated animations
        /// </summary>
        private List<string> usedNames = new List<string>();

        /// <summary>
        /// The last library block that clicked upon
        /// </summary>
        private LibraryBlock lastLibraryBlock;

        /// <summary>
        /// Set which method will be called upon every click on an specific library block
        /// </summary>
        /// <param name="action">A method that accepts one string as a parameter</param>
        public void SetClickCallback(Action<string> action) 
        {
            // The callback receives the animation ID of the clicked block; CreateChildren invokes
            // it without a null check, so it must be set before any block is clicked.
            this.click = action;
        }

        /// <summary>
        /// Updates the library.
        /// </summary>
        /// <param name="newAnimations">The new animations to be placed into the library.</param>
        /// <param name="useGroups">if set to <c>true</c> then it will separate the animations using groups.</param>
        /// <param name="startpose">The starting pose ID, used to filter out the impossible combinations</param>
        public void UpdateLibrary(AnimationData[] newAnimations, bool useGroups, int? startpose)
        {
            // Stored before CreateChildren runs, because CreateChildren reads it to decide whether
            // group header rows are added.
            this.useGroups = useGroups;
            // Old blocks are removed before the library is rebuilt, so the panel never shows
            // blocks from the previous set.
            DestroyChildren();
            RepopulateLibrary(newAnimations, startpose);
            CreateChildren(null);
        }

        /// <summary>
        /// Validates if a new animation can be added to the animation queue
        /// </summary>
        /// <param name="newAnimations">The entire collection of new animations.</param>
        /// <param name="newAnimation">The desired new animation to be added.</param>
        /// <param name="startpose">The animation Starting pose.</param>
        private bool ValidateNewAnimation(AnimationData[] newAnimations, AnimationData newAnimation, int? startpose)
        {
            // A null entry is rejected here, so it is never grouped or shown.
            if (newAnimation == null)
                return false;
            
            // Without a start pose nothing is filtered and every animation is accepted.
            if (!startpose.HasValue)
                return true;

            // An animation that starts in the requested pose can follow directly.
            if (newAnimation.startPose == startpose && startpose.HasValue)
                return true;

            // Otherwise it is accepted only if some secondary animation leads from the start pose
            // to this animation's start pose. For example, with start pose 2 and an animation
            // starting at 5, a secondary animation with startPose 2 and endPose 5 makes it valid.
            AnimationData matcher = Array.Find(newAnimations, a => a.secondary == true && a.startPose == startpose && a.endPose == newAnimation.startPose);
            return (matcher != null);
        }
        

        /// <summary>
        /// Repopulates the library with a new set of animations
        /// </summary>
        /// <param name="newAnimations">The new animations to be placed into the library.</param>
        /// <param name="startpose">The starting pose ID, used to filter out the impossible combinations</param>
        public void RepopulateLibrary(AnimationData[] newAnimations, int? startpose)
        {
            // A SortedDictionary keeps the groups in key order, so groups are always laid out
            // sorted by group key, not in input order.
            library = new SortedDictionary<string, List<AnimationData>>();
            // usedNames must be cleared on each rebuild, or names from the previous library would
            // hide animations in the new one.
            this.usedNames.Clear();
            foreach (AnimationData animation in newAnimations)
            {
                // Duplicates are detected by displayed name, so two different IDs that localize to
                // the same text keep only the first one met.
                string animationName = animation.animationID;
                if (this.useLocalization)
                    animationName = LocalizationNode.GetString(animation.animationID);

                // The name is recorded only after validation passes, so a rejected animation does
                // not block a later valid one with the same name.
                if (ValidateNewAnimation(newAnimations, animation, startpose) && !this.usedNames.Contains(animationName)) {
                    
                    this.usedNames.Add(animationName);
                    
                    // The group key is the raw group value; localization is applied only when the
                    // header is drawn.
                    if (library.ContainsKey(animation.group))
                    {
                        library[animation.group].Add(animation);
                    }
                    else
                    {
                        library.Add(animation.group, new List<AnimationData>() { animation });
                    }
                }
            }
        }

        /// <summary>
        /// Creates the panel by instantiating gameObjects and drag them around so that it all fits in the panel part
        /// </summary>
        public void CreateChildren(string name)
        {
            // Nothing is built until RepopulateLibrary has run at least once.
            if (library == null)
                return;

            // currentIndex counts both group headers and animation rows, so it is the vertical
            // slot of the next row.
            currentIndex = 0;
            libraryBlocks = new List<LibraryBlock>();

            // Grouping?
            foreach (var group in library.Keys)
            {
                // predict this group visibility
                bool groupVisible = false;
                foreach (var animation in library[group])
                {
                    // Secondary animations are stored in the library for validation but never get
                    // a row.
                    if (animation.secondary == true)
                    {
                        continue;
                    }
                    // The filter is a case-insensitive substring match on the localized name, even
                    // when useLocalization is off.
                    if (string.IsNullOrEmpty(name) || (LocalizationNode.GetString(animation.animationID).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        groupVisible = true;
                        // One matching animation is enough to show the group, so the header is
                        // never drawn for an empty group.
                        break;
                    }
                }

                // should we continue?
                if (!groupVisible)
                    continue;

                // populate children
                if (useGroups)
                {
                    // create group object
                    var groupObject = NGUITools.AddChild(libraryParent, SharedResources.libraryGroup);
                    // The zero-padded index prefix, for example "00000003 Jumps", makes child
                    // names sort in layout order.
                    groupObject.name = currentIndex.ToString("D8") + " " + group;

                    // update group text
                    string localizedGroupName = group;
                    if (this.useLocalization)
                        localizedGroupName = LocalizationNode.GetString(group);

                	// A missing translation falls back to the raw group key instead of showing the
                	// "TEXT_NOT_FOUND" marker.
                	groupObject.GetComponentInChildren<UILabel>().text = localizedGroupName == "TEXT_NOT_FOUND" ? group : localizedGroupName;

                    // align and update index
                    Transform trans = groupObject.transform;
                    // Rows stack downward by one cell height each; slot 3 with cellHeight 80 sits
                    // at y = -240.
                    trans.localPosition = new Vector3(0, -cellHeight * currentIndex, trans.localPosition.z);
                    currentIndex++;
                }

                // loop group
                foreach (AnimationData animation in library[group])
                {
                	if (animation.secondary == true)
                	{
                		continue;
                	}

                    // add object to panel
                    if (string.IsNullOrEmpty(name) || (LocalizationNode.GetString(animation.animationID).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        // The ID is copied into a local inside the loop so each click closure
                        // captures its own value.
                        string currentAnimationID = animation.animationID;
                    	var animationObject = NGUITools.AddChild(libraryParent, SharedResources.libraryBlock);
                        animationObject.name = currentIndex.ToString("D8") + " " + currentAnimationID;

                        // update text
                        string localizedName = currentAnimationID;
                        if (this.useLocalization)
                            localizedName = LocalizationNode.GetString(currentAnimationID);

                        // The label is moved to z = -2 in front of the block.
                        animationObject.GetComponentInChildren<UILabel>().transform.localPosition = new Vector3(0, 0, -2);
                        animationObject.GetComponentInChildren<UILabel>().text = localizedName == "TEXT_NOT_FOUND" ? currentAnimationID : localizedName;

                        // align and update index
                        Transform trans = animationObject.transform;
                        trans.localPosition = new Vector3(0, -cellHeight * currentIndex, trans.localPosition.z);

                        // set callback
                        LibraryBlock libraryBlock = animationObject.GetComponentInChildren<LibraryBlock>();
                        // Selection bookkeeping runs before the external callback, so the previous
                        // block is reset first.
                        libraryBlock.button.AddClickCallBack(() =>
                        {
                            OnLibraryBlockSelect(libraryBlock);
                            this.click(currentAnimationID);
                        });

                        // index is the row slot, which counts group headers too, so it is not a
                        // position within libraryBlocks.
                        libraryBlock.animationID = currentAnimationID;
                        libraryBlock.index = currentIndex;
                    	this.libraryBlocks.Add(libraryBlock);
                        
                        currentIndex++;
                    }
                }
            }

            // align the draggable panel to top
            this.draggablePanel.AlignTop();
        }

        /// <summary>
        /// Destroys the children objects from the parent container
        /// </summary>
        public void DestroyChildren()
        {
            // Children are disabled before Destroy because Destroy takes effect only at the end of
            // the frame; this keeps the old rows from showing or taking input while the new ones
            // are built in the same frame.
            foreach (Transform child in this.libraryParentTransform)
            {
                child.gameObject.SetActive(false);
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Filters the children by name, destroying and recreating the panel if necessary
        /// </summary>
        /// <param name="filter">The string filter.</param>
        public void FilterByName(string filter)
        {
            // An empty filter rebuilds the full list, the same as passing null.
            if (string.IsNullOrEmpty(filter))
            {
                DestroyChildren();
                CreateChildren(null);
                return;
            }

            DestroyChildren();
            CreateChildren(filter);
        }

        /// <summary>
        /// Selects a given library block.
        /// </summary>
        /// <param name="animationID">The animation identifier.</param>
        /// <param name="instant">if set to <c>true</c> then it will move instantly to the block, otherwise it will move slowly springing to it.</param>
        /// <returns></returns>
        public LibraryBlock SelectLibraryBlock(string animationID, bool instant)
        {
            if (string.IsNullOrEmpty(animationID))
            {
                Debug.Log("LibraryUI: animationID is null or empty");
                return null;
            }

            // Only the first block with a matching ID is selected.
            foreach (LibraryBlock tLibraryBlock in this.libraryBlocks) 
            {
                if (tLibraryBlock.animationID == animationID) {
                    // The block's own highlight is set before OnLibraryBlockSelect resets the
                    // previous block.
                    tLibraryBlock.Select();
                    this.OnLibraryBlockSelect(tLibraryBlock);
                    this.draggablePanel.ScrollToTarget(tLibraryBlock.transform, instant);
                    return tLibraryBlock;
                }
            }

            Debug.Log("LibraryUI: LibraryBlock with animationID \"" + animationID + "\" not found");
            return null;
        }

        /// <summary>
        /// Selects a given library block. The movement to it will not be instant.
        /// </summary>
        /// <param name="animationID">The animation identifier.</param>
        /// <returns></returns>
        public LibraryBlock SelectLibraryBlock(string animationID)
        {
            return SelectLibraryBlock(animationID, false);
        }

        /// <summary>
        /// Callback for the library block click
        /// </summary>
        /// <param name="libraryBlock">The library block</param>
        private void OnLibraryBlockSelect(LibraryBlock libraryBlock)
        {
            // Re-selecting the same block does not reset it.
            if (this.lastLibraryBlock != null && libraryBlock != this.lastLibraryBlock)
                this.lastLibraryBlock.Reset();

            this.lastLibraryBlock = libraryBlock;
        }
        
        /// <summary>
        /// Update this instance.
        /// </summary>
        void Update()
        {
            // The keypad toggle is available only in the editor.
            if (!Application.isEditor)
                return;
            
            // Events Switch
            if (Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                // Toggling localization changes displayed names; it rebuilds rows but does not
                // re-run the name-based duplicate filter.
                this.useLocalization = !this.useLocalization;
                this.DestroyChildren();
                this.CreateChildren(null);
            }
        }
    }
}
