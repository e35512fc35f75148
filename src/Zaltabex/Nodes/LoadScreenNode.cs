/*
 * Shows a loading screen while the node is in its final GUI phase: a copy of the shared loading
 * screen prefab is created in OnFinalGUIStart and destroyed in OnFinalGUIFinish.
 */
using System;
using UnityEngine;
using UnityExtensions.NodeSystem;
using Zaltabex.Core;

namespace Zaltabex.Nodes
{
    /// <summary>
    /// shows the loading screen while the node is active
    /// </summary>
    public class LoadScreenNode : NodeBase
    {
        private GameObject loadingScreen;

        public LoadScreenNode() {}

        internal void Initialize()
        {
        }

        protected override void OnDebugGUI()
        {}

        protected override void OnFinalGUIStart()
        {
            loadingScreen = UnityEngine.Object.Instantiate(Engine.SharedResources.loadingScreen);
        }

        protected override void OnFinalGUIFinish()
        {
            UnityEngine.Object.Destroy(loadingScreen);
        }
    }
}
