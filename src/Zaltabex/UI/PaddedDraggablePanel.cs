using UnityEngine;

namespace Zaltabex.UI
{
    /// <summary>
    /// The Draggable Panel with padded borders.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(UIPanel))]
    public class PaddedDraggablePanel : UIDraggablePanel {

        /// <summary>
        /// The padding
        /// </summary>
        public Vector3 padding;

        /// <summary>
        /// Align to the right side
        /// </summary>
        public void AlignRight()
        {
            // Springs x back to 0, which this panel treats as its right-aligned rest position; y
            // and z are kept.
            SpringPanel.Begin(panel.gameObject, new Vector3(0, mTrans.localPosition.y, mTrans.localPosition.z), 13f);
        }
        
        /// <summary>
        /// Aligns relatively to specific spot of the panel
        /// </summary>
        /// <param name="x">A value going from 0 to 1 indicating leftmost to rightmost position</param>
        /// <param name="y">A value going from 0 to 1 indicating topmost to bottommost position</param>
        /// <param name="strength">The strength of the spring</param>
        public void AlignRelative(float x, float y, float strength)
        {
            // Special cases for aligning right and top
            
            // RIGHT
            if (scale.x > 0f)
            {
                // Content narrower than the clip width cannot scroll, so it is pinned right
                // instead of placed relatively.
                if (bounds.size.x < panel.clipRange.z)
                {
                    AlignRight();
                    return;
                }
            }

            // TOP
            if (scale.y > 0f)
            {
                // The same applies to content shorter than the clip height, which is pinned to the
                // top.
                if (bounds.size.y < panel.clipRange.w)
                {
                    AlignTop();
                    return;
                }
            }

            // The running spring is stopped before a new target is computed, so two springs do not
            // fight.
            DisableSpring();
            var b = bounds;

            // Zero-size bounds on either axis give nothing to position against.
            if (b.min.x == b.max.x || b.min.y == b.max.y)
                return;

            var vec = panel.clipRange;

            // The clip range is rounded so the target lands on whole pixels.
            vec.x = Mathf.Round(vec.x);
            vec.y = Mathf.Round(vec.y);
            vec.z = Mathf.Round(vec.z);
            vec.w = Mathf.Round(vec.w);

            var halfWidth = vec.z * 0.5f;
            var halfHeight = vec.w * 0.5f;
            // The range of centre positions keeps the view inside the content; padding widens it.
            // For example, with bounds x from 0 to 1000, width 400 and padding 20, the range is
            // 180 to 820.
            var minx = b.min.x + halfWidth;
            var maxx = b.max.x - halfWidth;
            var miny = b.min.y + halfHeight;
            var maxy = b.max.y - halfHeight;
            minx -= padding.x;
            maxx += padding.x;
            miny -= padding.y;
            maxy += padding.y;
            var a1 = Mathf.Lerp(minx, maxx, x);
            // y runs from max to min, so 0 means top and 1 means bottom.
            var a2 = Mathf.Lerp(maxy, miny, y);

            a1 = Mathf.Round(a1);
            a2 = Mathf.Round(a2);

            var localPosition = mTrans.localPosition;

            // Only axes the panel can scroll on are moved.
            if (scale.x != 0f)
            {
                localPosition.x += vec.x - a1;
            }

            if (scale.y != 0f)
            {
                localPosition.y += vec.y - a2;
            }

            // Strength sets spring speed; 13 is the default here and 3 gives a slower glide.
            SpringPanel.Begin(panel.gameObject, localPosition, strength);
        }

        /// <summary>
        /// Aligns relatively to specific spot of the panel
        /// </summary>
        /// <param name="x">A value going from 0 to 1 indicating leftmost to rightmost position</param>
        /// <param name="y">A value going from 0 to 1 indicating topmost to bottommost position</param>
        public void AlignRelative(float x, float y) {

            AlignRelative(x, y, 13f);
        }

        /// <summary>
        /// Aligns to the top.
        /// </summary>
        public void AlignTop() {
            // Springs y to 0, the top rest position.
            SpringPanel.Begin(panel.gameObject, new Vector3(mTrans.localPosition.x, 0, mTrans.localPosition.z), 13f);
        }

        /// <summary>
        /// Checks if the panel is reaching its border.
        /// </summary>
        /// <param name="instant">if set to <c>true</c> it will move instantly next to the border, otherwise it will spring there.</param>
        /// <returns>True if the panel has reached the edge and it needs to stop</returns>
        public override bool RestrictWithinBounds(bool instant)
        {
            // Special cases for aligning right and top
            
            // RIGHT
            if (scale.x > 0f)
            {
                // The same pinning rules as AlignRelative, reported as true so the caller treats
                // the panel as at its edge.
                if (bounds.size.x < panel.clipRange.z)
                {
                    AlignRight();
                    return true;
                }
            }

            // TOP
            if (scale.y > 0f)
            {
                if (bounds.size.y < panel.clipRange.w)
                {
                    AlignTop();
                    return true;
                }
            }

            var vector = panel.CalculateConstrainOffset(bounds.min, bounds.max);

            // Offsets below 0.001 are treated as already in bounds.
            if (vector.magnitude > 0.001f)
            {
                if (scale.x > 0f)
                {
                    if (vector.x > 0)
                    {
                        // Padding is subtracted or added depending on which edge is crossed, so
                        // the panel stops with a padded margin instead of flush. Horizontal
                        // scrolling wins when both axes are enabled.
                        SpringPanel.Begin(panel.gameObject, mTrans.localPosition + vector - padding, 13f);
                    }
                    else
                    {
                        SpringPanel.Begin(panel.gameObject, mTrans.localPosition + vector + padding, 13f);
                    }
                    return true;
                }
                else if (scale.y > 0f)
                {
                    if (vector.y > 0)
                    {
                        SpringPanel.Begin(panel.gameObject, mTrans.localPosition + vector - padding, 13f);
                    }
                    else
                    {
                        SpringPanel.Begin(panel.gameObject, mTrans.localPosition + vector + padding, 13f);
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Scrolls smoothly to a new target in the panel
        /// </summary>
        /// <param name="target">The new target object to scroll to</param>
        /// <param name="instant">if set to <c>true</c> it will instantly jump to that object, otherwise it will spring there.</param>
        public void ScrollToTarget(Transform target, bool instant)
        {
            // Special cases for aligning right and top
            
            // RIGHT
            if (scale.x > 0f)
            {
                if (bounds.size.x < panel.clipRange.z)
                {
                    AlignRight();
                    return;
                }
            }

            // TOP
            if (scale.y > 0f)
            {
                if (bounds.size.y < panel.clipRange.w)
                {
                    AlignTop();
                    return;
                }
            }

            // Any running spring is stopped before the move, so the new move is not overridden.
            DisableSpring();

            // The target's bounds are taken relative to the panel, widened by padding so the
            // target is shown with a margin.
            var trBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, target);
            var vector = panel.CalculateConstrainOffset(trBounds.min - padding, trBounds.max + padding);

            if (instant)
            {
                // An instant move shifts by the constrain offset directly; otherwise it springs at
                // strength 3.
                MoveRelative(vector);
            }
            else
            {
                SpringPanel.Begin(panel.gameObject, mTrans.localPosition + vector, 3f);
            }
        }
    }
}
