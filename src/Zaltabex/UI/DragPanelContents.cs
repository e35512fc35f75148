/*
 * When no draggable panel is assigned, Start looks for a PaddedDraggablePanel among the parents,
 * and ExecuteInEditMode makes this happen in the editor too.
 */
using UnityEngine;

namespace Zaltabex.UI
{
    [ExecuteInEditMode]
    public class DragPanelContents : UIDragPanelContents
    {
        void Start()
        {
            if (draggablePanel == null)
            {
                draggablePanel = NGUITools.FindInParents<PaddedDraggablePanel>(gameObject);
            }
        }
    }
}
