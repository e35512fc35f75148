/*
 * Stores the callbacks and state passed to Initialize and registers itself in
 * PlayerAPI.videoPlayerNode so other code can reach it. Its internal methods forward to those
 * callbacks or return the stored discipline and queue. OnFinalGUIStart creates the video player
 * object from SeparatedResources and OnFinalGUIFinish destroys it, so Hide and Show only work
 * between those two calls. As an input receiver, it grabs press-begin hits that land on the GUI
 * layer.
 */
using static Zaltabex.Core.Engine;
using Zaltabex.VideoPlayer;
using Zaltabex.Lists;
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityExtensions.NodeSystem;
using UnityExtensions.UniversalInputController;

namespace Zaltabex.Nodes
{
    public class VideoPlayerNode : NodeBase, iUserInputReceiver
    {
        NativePluginController videoPlayer;
        GameObject videoPlayerGO;
        Camera cam;
        Action onGoBack;
        Action<string, string> onShowQueueInSceneButton;
        Action onSceneRedraw;
        string currentDiscipline;
        string[] queue;
        public VideoPlayerNode() 
        {
           
        }
        public byte UniversalInputSubscriberPriority { get { return 50; } }
        
        internal void Initialize(Action onGoBack,string currentDiscipline, string[] queue, Action<string,string> onShowQueueInSceneButton,Action onSceneRedraw)
        {
            this.onGoBack = onGoBack;
            this.onShowQueueInSceneButton = onShowQueueInSceneButton;
            this.onSceneRedraw = onSceneRedraw;
            this.currentDiscipline = currentDiscipline;
            this.queue = queue;
            // The static reference is overwritten by each Initialize call, so it points at the
            // most recently initialized node.
            PlayerAPI.videoPlayerNode = this;
        }
        protected override void OnDebugGUI()
        {
        }
        protected override void OnFinalGUIStart()
        {
            videoPlayer = UnityEngine.Object.Instantiate(SeparatedResources.videoPlayer);
            videoPlayerGO = videoPlayer.gameObject;
        }
        protected override void OnFinalGUIFinish()
        {
            UnityEngine.Object.Destroy(videoPlayerGO);
        }


        internal void GoBackToScene()
        {
            // The callbacks are invoked without null checks, so Initialize must run before these
            // forwarding methods.
            this.onGoBack();
        }

        internal string GetCurrentDiscipline()
        {
            return this.currentDiscipline;
        }

        internal string[] GetQueue()
        {
            return this.queue;
        }

        internal void ShowQueueInScene(string disciplineID,string queue)
        {
            this.onShowQueueInSceneButton(disciplineID,queue);
        }

        internal void RedrawScene()
        {
            onSceneRedraw();
        }

        internal void Hide()
        {
            videoPlayerGO.SetActive(false);
        }

        internal void Show()
        {
            videoPlayerGO.SetActive(true);
            // After showing the player, Show disables everything through RootController and also
            // shows the PediaUINode when photo permission is not allowed.
            RootController.instance.disableAll();
            if(!GalleryApi.isPhotosPermissionAllowed())
            {
                NodesController.GetExistingNode<PediaUINode>().Show();
            }
        }

        public void HandleUserInputs(List<ScreenHit> ScreenHits, List<KeyboardHit> KeyboardHits)
        {
            // Only left-mouse, touch or scroll-wheel hits in their Begin phase count. A ray from
            // cam through the hit's current position, up to 100 units against the GUI layer mask,
            // decides whether this node grabs the hit.
            ScreenHits.FindAll(x => ((x.HitType == HitTypes.MouseLeft || x.HitType == HitTypes.Touch || x.HitType == HitTypes.MouseScrollWheel) && x.HitPhase == HitPhases.Begin))
                .ForEach( x => {
                    if (Physics.Raycast(cam.ScreenPointToRay(x.ScreenPositionCurrent), 100,Layers.Mask_GUI))
                    {
                        x.Grab(this);
                    }
                ;
            });
        }

        public void HandleUserInputsNone()
        {
            
        }
    }
}
