/*
 * Slides a set of panels horizontally between recorded start positions and hidden positions
 * shifted right by offset. Dragging moves every panel by the drag's x delta, clamped between the
 * two positions. On release, the direction of the last delta chooses Hide or Show, which tween to
 * the end positions over 0.3 seconds, or snap there in the editor outside play mode. A click
 * toggles using hidden. While moving is true, Update reports this object's x to the hide callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltabex.UI
{
    [ExecuteInEditMode]
    public class HideButton : MonoBehaviour
    {
        /// <summary>
        /// The distance in local units between a panel's start position and its hidden position,
        /// measured to the right.
        /// </summary>
        public float offset = 300;
        public GameObject[] panels;

        [HideInInspector]
        public bool hidden;

        /// <summary>
        /// Set by a drag or by the start of Hide or Show. It is cleared on release or when a tween
        /// finishes.
        /// </summary>
        bool moving;

        Action<float> hideCallback;

        List<Vector3> startPositions;
        List<Vector3> hiddenPositions;
        List<Transform> panelsTr;
        /// <summary>
        /// Holds the direction of the most recent drag step that counted. It starts at zero, which
        /// a release treats as a Show.
        /// </summary>
        float lastDeltaX;

        void Start()
        {
            FillPositions();
        }

        void OnEnable()
        {
            // Recorded once: re-enabled while hidden or dragged, the panels keep their real origin.
            if (startPositions == null)
                FillPositions();
        }

        /// <summary>
        /// Records the current local positions as start positions. For example, a panel at x 10
        /// with offset 300 gets a hidden x of 310.
        /// </summary>
        void FillPositions()
        {
            startPositions = new List<Vector3>(panels.Length);
            hiddenPositions = new List<Vector3>(panels.Length);
            panelsTr = new List<Transform>(panels.Length);
            foreach (GameObject panel in panels)
            {
                Vector3 start = panel.transform.localPosition;
                startPositions.Add(start);
                hiddenPositions.Add(start + Vector3.right * offset);
                panelsTr.Add(panel.transform);
            }
        }

        public void SetOnHideCallback(Action<float> callback)
        {
            hideCallback = callback;
        }

        void Update()
        {
            if (moving)
            {
                // The callback is invoked without a null check, so SetOnHideCallback must be
                // called before any drag, Hide or Show.
                hideCallback(transform.localPosition.x);
            }
        }

        void OnPress(bool isDown)
        {
            if (!isDown)
            {
                moving = false;
                for (int i = 0; i < panels.Length; i++)
                {
                    // A last drag step to the right, such as +2, hides the panels, and a step to
                    // the left or no step at all shows them. This runs for every panel, and each
                    // call restarts the tweens of all panels.
                    if (lastDeltaX > 0)
                    {
                        Hide();
                    }
                    else
                    {
                        Show();
                    }

                    // Snaps any panel that is beyond either end back onto that end and sets hidden
                    // to match.
                    if (panelsTr[i].localPosition.x > hiddenPositions[i].x)
                    {
                        panelsTr[i].localPosition = hiddenPositions[i];
                        hidden = true;
                    }
                    else if (panelsTr[i].localPosition.x < startPositions[i].x)
                    {
                        panelsTr[i].localPosition = startPositions[i];
                        hidden = false;
                    }
                }
            }
        }

        void OnDrag(Vector2 delta)
        {
            // Near-zero deltas are ignored, so lastDeltaX keeps the last real direction.
            if (Mathf.Abs(delta.x) > Mathf.Epsilon)
            {
                moving = true;
                lastDeltaX = delta.x;

                for (int i = 0; i < panels.Length; i++)
                {
                    // Clamps the new position to the range. For example, with start 10 and hidden
                    // 310, a panel at 305 dragged by +8 would reach 313, so it stops at 310 and
                    // hidden becomes true.
                    Vector3 pos = panelsTr[i].localPosition + Vector3.right * delta.x;
                    if (pos.x > hiddenPositions[i].x)
                    {
                        pos = hiddenPositions[i];
                        hidden = true;
                    }

                    if (pos.x < startPositions[i].x)
                    {
                        pos = startPositions[i];
                        hidden = false;
                    }

                    panelsTr[i].localPosition = pos;
                }
            }
        }

        public void Hide()
        {
            moving = true;

            // Outside play mode, positions are set at once and both flags are updated immediately.
            if (Application.isEditor && !Application.isPlaying)
            {
                for (int i = 0; i < panels.Length; i++)
                {
                    panelsTr[i].localPosition = hiddenPositions[i];
                }

                moving = false;
                hidden = true;
            }
            else
            {
                for (int i = 0; i < panels.Length; i++)
                {
                    var tween = TweenPosition.Begin(panels[i], 0.3f, hiddenPositions[i]);
                    // Every panel's tween sets the flags when it finishes. Until then hidden keeps
                    // its old value, so a click during a Hide calls Hide again.
                    tween.onFinished.Add(new EventDelegate(() =>
                    {
                        moving = false;
                        hidden = true;
                    }));
                }
            }
        }

        public void Show()
        {
            moving = true;

            if (Application.isEditor && !Application.isPlaying)
            {
                for (int i = 0; i < panels.Length; i++)
                {
                    panelsTr[i].localPosition = startPositions[i];
                }

                moving = false;
                hidden = false;
            }
            else
            {
                for (int i = 0; i < panels.Length; i++)
                {
                    var tween = TweenPosition.Begin(panels[i], 0.3f, startPositions[i]);
                    // Mirrors Hide: the flags change only when a tween finishes.
                    tween.onFinished.Add(new EventDelegate(() =>
                    {
                        moving = false;
                        hidden = false;
                    }));
                }
            }
        }

        void OnClick()
        {
            if (hidden)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
    }
}
