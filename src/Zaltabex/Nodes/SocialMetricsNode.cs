/*
 * Stores a metrics key in a static field and logs progress messages. CompleteInit fetches the
 * already existing DataStorageNode and logs an install message only while that node's
 * FacebookInstalledFlag is false. RestartFlurry, Hide, Show and the three GUI overrides have empty
 * bodies.
 */
using UnityEngine;
using UnityExtensions.NodeSystem;
using UnityExtensions.UniversalInputController;

namespace Zaltabex.Nodes {
    public class SocialMetricsNode : NodeBase {
        /// <summary>
        /// Being static, this value is shared by every instance, and the most recent Initialize
        /// call decides what it holds.
        /// </summary>
        public static string FlurryApiKey;
        string FacebookAppId;

        public SocialMetricsNode() { }  
        internal void Initialize(string flurryApiKey , string FacebookAppId)
        {
            SocialMetricsNode.FlurryApiKey = flurryApiKey;
            Debug.Log("Start init!");
        }
        internal void RestartFlurry()
        {
        }


     
      
        void CompleteInit()
        {
            Debug.Log("Init complete!");
            DataStorageNode dataStorageNode = NodesController.GetExistingNode<DataStorageNode>();
            if(!dataStorageNode.FacebookInstalledFlag)
            {
                Debug.Log("Publish facebook install!");
            }
            
        }


        protected override void OnDebugGUI()
        {
        }

        protected override void OnFinalGUIStart()
        {
        }

        protected override void OnFinalGUIFinish()
        {
        }

        internal void Hide()
        {
        }

        internal void Show()
        {
        }
    }
}
