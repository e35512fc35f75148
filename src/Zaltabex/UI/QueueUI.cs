using System;
using System.Collections.Generic;
using System.Linq;
using static Zaltabex.Core.Engine;
using Zaltabex.Keepers;
using Zaltabex.Lists;
using Zaltabex.Nodes;
using UnityEngine;

namespace Zaltabex.UI
{

    /// <summary>
    /// Queue UI class
    /// </summary>
    [ExecuteInEditMode]
    public class QueueUI : MonoBehaviour
    {
        /// <summary>
        /// The bottom add QueueBlock transform
        /// </summary>
        public Transform addBlock;

        /// <summary>
        /// The bottom add QueueBlock button
        /// </summary>
        public ButtonListener addBlockButton;

        /// <summary>
        /// The bottom add QueueBlock label
        /// </summary>
        public UILabel addBlockLabel;

        /// <summary>
        /// The bottom add QueueBlock sprite
        /// </summary>
        public UISprite addBlockSprite;

        /// <summary>
        /// The queue parent game object
        /// </summary>
        public GameObject queueParent;

        /// <summary>
        /// The queue parent transform
        /// </summary>
        public Transform queueParentTransform;

        /// <summary>
        /// The queue draggable panel
        /// </summary>
        public PaddedDraggablePanel draggablePanel;

        /// <summary>
        /// The UI panel
        /// </summary>
        public UIPanel uiPanel;

        /// <summary>
        /// The UI camera
        /// </summary>
        public Camera uiCamera;
        
        /// <summary>
        /// The block size width
        /// </summary>
        public float cellWidth = 260;

        /// <summary>
        /// The block height
        /// </summary>
        public float cellHeight = 100;

        /// <summary>
        /// The padding when the add button is into existence
        /// </summary>
        public float addButtonOnPadding;

        /// <summary>
        /// The padding when the add button does not exist
        /// </summary>
        public float addButtonOffPadding;

        /// <summary>
        /// The queue as a collection of queueblocks
        /// </summary>
        [HideInInspector]
        public List<QueueBlock> queue;

        /// <summary>
        /// The last end pose ID
        /// </summary>
        [HideInInspector]
        public int? lastEndPose;

        /// <summary>
        /// The global pose ID
        /// </summary>
        [HideInInspector]
        public int? globalStartPose;

        /// <summary>
        /// The ui root object
        /// </summary>
        UIRoot root;
        
        /// <summary>
        /// The rectangle
        /// </summary>
        Rect rect;

        /// <summary>
        /// The last QueueBlock pressed
        /// </summary>
        QueueBlock lastPressed;

        /// <summary>
        /// The delete callback
        /// </summary>
        Action<int> delete;

        /// <summary>
        /// Array of animations
        /// </summary>
        AnimationData[] animations;

        /// <summary>
        /// Indicates whether something in the queue has been selected
        /// </summary>
        bool selected;

        /// <summary>
        /// The secondary animations count
        /// </summary>
        int secondaryCount;

        /// <summary>
        /// The non-secondary animations count
        /// </summary>
        int nonSecondaryCount;

        /// <summary>
        /// The index of the element being filled
        /// </summary>
        int currentIndex;
        
        /// <summary>
        /// Indicates whether it will use localization when displaying the animation names in the Panel
        /// </summary>
        private bool useLocalization = true;

        /// <summary>
        /// Updates the panel, recalculating the distance values
        /// </summary>
        public void UpdatePanel()
        {
            // Clip width follows the screen in UI units; height is fixed at 125.
            rect = new Rect();

            if (uiCamera == null)
                uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

            root = NGUITools.FindInParents<UIRoot>(gameObject);

            var scalar = 1f;
            // Without a camera, the clip range is left unchanged.
            if (uiCamera != null)
            {
                rect = uiCamera.pixelRect;

                if (root != null)
                    scalar = root.pixelSizeAdjustment;
            }
            else
            {
                return;
            }

            var width = rect.width;
            var height = rect.height;

            if (scalar != 1f && height > 1f)
            {
                // Converts pixel width to UI units. For example, 1920 by 1080 pixels with
                // activeHeight 720 gives width 1280.
                var factor = root.activeHeight / height;
                width *= factor;
            }

            // The clip range's x and y are its centre, so the clip is centred on x = 0.
            uiPanel.clipRange = new Vector4(0, 0, width, 125);
        }

        /// <summary>
        /// Updates the localization.
        /// </summary>
        public void UpdateLocalization()
        {
        		// Restores the default add prompt.
        		this.addBlockLabel.text = LocalizationNode.GetString("choose_element", true);
        }

        /// <summary>
        /// Sets the delete call back to a new method which will be called when a queueblock invokes a deletion
        /// </summary>
        /// <param name="callback">The callback method, which must have an int parameter</param>
        public void SetDeleteCallBack(Action<int> callback)
        {
            delete = callback;
        }

        /// <summary>
        /// Updates the animation information to the one passed in the parameter
        /// </summary>
        /// <param name="animation">The animation ID</param>
        public void UpdateAddBlock(string animation) {
        		string localizedAnimation = LocalizationNode.GetString(animation);
            // A missing translation shows the raw ID.
            addBlockLabel.text = localizedAnimation == "TEXT_NOT_FOUND" ? animation : localizedAnimation;
            addBlockSprite.enabled = true;
            // The padding grows while the add sprite is visible, so the last block is not hidden
            // behind it.
            draggablePanel.padding.x = addButtonOnPadding;
        }

        /// <summary>
        /// Resets the add block status
        /// </summary>
        public void ResetAddBlock()
        {
            UpdateLocalization();
            this.addBlockSprite.enabled = false;
            this.draggablePanel.padding.x = addButtonOffPadding;
        }

        /// <summary>
        /// Disables the add block.
        /// </summary>
        public void DisableAddBlock()
        {
        	this.addBlockLabel.text = LocalizationNode.GetString("impossible_to_add", true);
        	this.addBlockSprite.enabled = false;
            this.draggablePanel.padding.x = addButtonOffPadding;
        }

        /// <summary>
        /// Resets the queue status. Therefore, there will be no object that is playing
        /// </summary>
        public void ResetAnimationStatus()
        {
            // Stops every block; selection state is left as it is.
            foreach (var block in this.queue)
            {
                block.Stop();
            }
        }

        /// <summary>
        /// Updates the animation status, e.g. if an object is playing and need to be highlighted
        /// </summary>
        /// <param name="queueIndex">The queue index.</param>
        /// <param name="newState">The new state.</param>
        public void UpdateAnimationStatus(int queueIndex, AnimationStates newState)
        {
            if (newState == AnimationStates.Playing)
            {
                // Matches on the animation index, which counts secondary animations too, so it is
                // not the list position.
                foreach (var block in this.queue.Where(block => block.index == queueIndex))
                {
                    block.Play();

                    // Auto-scroll is skipped while the user has a selection, so the view is not
                    // pulled away.
                    if (selected == false)
                    {
                        // The position in queue is mapped to 0..1. For example, block 2 of 5
                        // visible blocks gives 2/4 = 0.5; with one block, the division by zero is
                        // avoided by aligning right.
                        if (this.nonSecondaryCount > 1)
                            draggablePanel.AlignRelative((float)this.queue.IndexOf(block) / (this.nonSecondaryCount - 1), 0, 3f);
                        else
                            this.draggablePanel.AlignRight();
                    }
                    // Only the first matching block is changed.
                    break;
                }
            }
            else if (newState == AnimationStates.Finished)
            {
                foreach (var block in this.queue.Where(block => block.index == queueIndex))
                {
                    block.Stop();
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the queue
        /// </summary>
        public void Clear()
        {
            // An empty queue also resets lastEndPose to globalStartPose.
            UpdateQueue(new AnimationData[0]);
        }

        /// <summary>
        /// Updates the queue.
        /// </summary>
        /// <param name="newAnimations">The new animations.</param>
        public void UpdateQueue(AnimationData[] newAnimations)
        {
            // Store the animations before rebuilding, because CreateChildren reads them.
            this.animations = newAnimations;
            DestroyChildren();
            CreateChildren();
        }

        /// <summary>
        /// Destroys the children game objects from the parent in the panel, indicating that the queue will be rebuilt
        /// </summary>
        public void DestroyChildren()
        {
            foreach (Transform child in this.queueParentTransform)
            {
                // The add block lives under the same parent and must survive every rebuild.
                if (child != this.addBlock)
                {
                    // Disabled first so destroyed blocks stop showing and taking input before
                    // Destroy takes effect at frame end.
                    child.gameObject.SetActive(false);
                    Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Recreates the children
        /// </summary>
        public void CreateChildren()
        {
            queue = new List<QueueBlock>();

            currentIndex = 0;
            nonSecondaryCount = 0;
            secondaryCount = 0;

            // The visible count is needed up front to place blocks from the right.
            foreach (var animation in this.animations)
                if (!animation.secondary)
                    nonSecondaryCount++;

            foreach (AnimationData animation in animations)
            {
                QueueBlock queueBlock;

                // Secondary animations take an index but no block, so block indices match
                // positions in the animation array passed to the delete callback.
                if (animation.secondary)
                {
                    secondaryCount++;
                    currentIndex++;
                    continue;
                }

                string animationID = animation.animationID;
                GameObject item = NGUITools.AddChild(queueParent, SharedResources.queueBlock);
            	item.name = currentIndex.ToString("D8") + " " + animationID;

            	if (this.useLocalization)
                {
                	string animationText = LocalizationNode.GetString(animationID);
                	item.GetComponentInChildren<UILabel>().text = animationText == "TEXT_NOT_FOUND" ? animationID : animationText;
                }
            	else
            	{
                    item.GetComponentInChildren<UILabel>().text = animationID;
                }

                Transform trans = item.transform;
            	// Blocks are laid out leftward from the add block. For example, with 3 visible
            	// blocks and cellWidth 260, the first sits 780 left of the add block and the last
            	// 260 left.
            	trans.localPosition = new Vector3(addBlock.localPosition.x - cellWidth * (nonSecondaryCount - (currentIndex - secondaryCount)),
            	                                  0, item.transform.localPosition.z);

                queueBlock = item.GetComponent<QueueBlock>();
                queueBlock.animationID = animationID;
                queueBlock.index = currentIndex;
                // The delete callback receives the animation array index, which counts secondaries
                // too; it must be set before any delete is clicked.
                queueBlock.deleteButton.AddClickCallBack(() =>
                {
                    delete(queueBlock.index);
                    this.selected = false;
                });
                queueBlock.button.AddClickCallBack(() => SelectFrom(queueBlock));
                queue.Add(queueBlock);
                currentIndex++;
            }

            // The next addition must start from the last animation's end pose, including a
            // secondary one.
            if (animations.Length > 0)
                lastEndPose = animations[animations.Length - 1].endPose;
            else
                lastEndPose = globalStartPose;

            // The add block is reset after each rebuild, then the view springs to the right end.
            ResetAddBlock();
            draggablePanel.AlignRight();
        }

        /// <summary>
        /// Select animations from a particular animation queue block
        /// </summary>
        /// <param name="queueBlock">The queue block being clicked.</param>
        void SelectFrom(QueueBlock queueBlock)
        {
            // Pressing the same block again clears all selection.
            if (queueBlock == lastPressed)
            {
                foreach (var block in this.queue)
                {
                    block.Deselect();
                }

                this.lastPressed = null;
                this.selected = false;
                return;
            }

            this.lastPressed = queueBlock;
            this.selected = true;

            var isSelecting = false;

            // The pressed block and every block after it are marked; only the pressed one shows
            // the bin.
            foreach (var block in this.queue)
            {
                if (isSelecting)
                {
                    block.Select(false);
                    continue;
                }

                block.Deselect();

                if (block == queueBlock)
                {
                    isSelecting = true;
                    block.Select(true);
                }
            }
        }

        /// <summary>
        /// Deselects all animations
        /// </summary>
        public void Deselect()
        {
            foreach (var block in this.queue)
            {
                block.Reset();
            }
            // selected is not cleared here, so auto-scroll stays suppressed until a delete or
            // re-press.
            this.lastPressed = null;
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
            if (Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                this.useLocalization = !this.useLocalization;
                this.DestroyChildren();
                this.CreateChildren();
            }
        }
    }
}
