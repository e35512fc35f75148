/*
 * Defines a node whose Initialize and GUI hooks are empty, so placing it in the node system shows
 * or changes nothing.
 */
using Zaltabex.Core;
using Zaltabex.Keepers;
using UnityEngine;
using UnityExtensions.NodeSystem;

namespace Zaltabex.Nodes
{
    public class NetInteractionNode : NodeBase
    {
        public NetInteractionNode() {}

        internal void Initialize()
        {}

        protected override void OnDebugGUI()
        {}

        protected override void OnFinalGUIStart()
        {
        }

        protected override void OnFinalGUIFinish()
        {
        }
    }
}
