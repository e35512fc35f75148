/*
 * Spawns an actor from a prefab, gives its Animation component a set of clips keyed by ID, and
 * plays queues of those clips one after another. Initialize must be called first: it builds the
 * ID-to-clip table, spawns the actor and stores the callback that later reports each clip as
 * Playing, Paused or Finished. PlayAnimationPack starts a coroutine that advances one step per
 * frame. SetTimeScale and PauseSwitch only record requested values, which that loop applies to the
 * running clip. Each queue holds an ID, and a newer queue or Stop replaces the ID, so the older
 * loop ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zaltabex.Keepers;
using Zaltabex.Lists;
using UnityEngine;
using UnityExtensions.NodeSystem;

namespace Zaltabex.Nodes
{
    public class ActorNode : NodeBase
    {
        private Transform actorPrefab;
        private Transform actorInstantiatePlace;
        private Dictionary<string, AnimationClip> allActorAnimations;
        private Transform actorInstance;
        private Animation actorAnimation;
        /// <summary>
        /// Requested pause and speed are kept apart from the applied ones; the playback loop copies
        /// requested into applied only while a clip is running, so a change made between queues is
        /// applied one frame after the next queue starts.
        /// </summary>
        private bool pauseStateGoal = false;
        private bool pauseStateCurrent = false;
        private float timeScaleGoal = 1.0f;
        private float timeScaleCurrent = 1.0f;
        private string lastAnimationPlayed = string.Empty;
        private Action<string, int, AnimationStates> onAnimationPlayerStateChanged;
        /// <summary>
        /// Identifies the queue allowed to keep running; a loop whose own ID no longer matches
        /// exits on its next check.
        /// </summary>
        private Guid? currentlyPlayingQueueID = null;
        
        /// <summary>
        /// Must run before any playback, since it creates the Animation component that every other
        /// member uses.
        /// </summary>
        internal void Initialize(
            Transform actorPrefab,
            Transform actorInstantiatePlace,
            AnimationData[] allActorAnimations,
            Action<string, int, AnimationStates> onAnimationPlayerStateChanged
        )
        {
            this.actorPrefab = actorPrefab;
            this.actorInstantiatePlace = actorInstantiatePlace;
            
            this.allActorAnimations = new Dictionary<string, AnimationClip>();
            foreach (AnimationData animationData in allActorAnimations)
            {
                // On duplicate IDs the first clip is kept and each later one is only logged.
                if (!this.allActorAnimations.ContainsKey(animationData.animationID))
                {
                    this.allActorAnimations.Add(animationData.animationID, animationData.animation);
                }
                else
                {
                    Debug.LogError($"duplicate key tried to add to animations list: {animationData.animationID}");
                }
            }
            
            // Clips must be in the table before this call, because spawning attaches them to the
            // new actor.
            InstantiateActor();

            this.onAnimationPlayerStateChanged = onAnimationPlayerStateChanged;
        }
        
        protected override void OnDebugGUI()
        { }

        protected override void OnFinalGUIStart()
        { }

        protected override void OnFinalGUIFinish()
        { }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // The spawned actor is a separate scene object, so it is destroyed together with this
            // node.
            if (this.actorInstance)
            {
                Destroy(this.actorInstance.gameObject);
            }
        }

        internal void SetTimeScale(float newScale)
        {
            this.timeScaleGoal = newScale;
        }
        
        internal void PauseSwitch(bool isPaused)
        {
            this.pauseStateGoal = isPaused;
        }

        internal void Stop()
        {
            // A fresh ID matches no running queue, so the current loop exits without reporting
            // Finished; the clip it was playing is stopped too.
            this.currentlyPlayingQueueID = Guid.NewGuid();
            this.actorAnimation.Stop();
        }

        internal void PlayAnimationPack(string[] animationsQueue, bool startPlayFromLastQueueItem = false)
        {
            StartCoroutine(PlayAnimations(animationsQueue, startPlayFromLastQueueItem));
        }

        internal string LastAnimationPlayed => this.lastAnimationPlayed;

        /// <summary>
        /// Advances at most one step per frame: start the clip at the current index, push pending
        /// pause or speed changes to it, or report it Finished and move to the next index. The loop
        /// ends when the queue is exhausted or another queue or Stop replaces the ID.
        /// </summary>
        IEnumerator PlayAnimations(string[] animationsToPlay, bool startPlayFromLastQueueItem = false)
        {
            // An empty queue leaves the ID and any running clip untouched.
            if (animationsToPlay.Length == 0)
            {
                yield break;
            }
            
            Guid queueID = Guid.NewGuid();
            this.currentlyPlayingQueueID = queueID;
            
            // Stopping first keeps a clip from an earlier queue from carrying on under the new
            // one.
            this.actorAnimation.Stop();

            int currentlyPlayingQueueIndex = 0;
            AnimationState currentlyPlayingAnimationState = null;

            bool readyForPlayNext = true;
            
            while (this.currentlyPlayingQueueID == queueID && currentlyPlayingQueueIndex < animationsToPlay.Length)
            {
                if (readyForPlayNext)
                {
                    currentlyPlayingAnimationState = this.actorAnimation[animationsToPlay[currentlyPlayingQueueIndex]];
                    this.actorAnimation.Play(animationsToPlay[currentlyPlayingQueueIndex], PlayMode.StopAll);
                    // The first clip uses the applied state, not the requested one, so a pause
                    // requested while idle takes effect one frame later.
                    currentlyPlayingAnimationState.speed =
                        (this.pauseStateCurrent ? 0.0f : this.timeScaleCurrent);
                    this.onAnimationPlayerStateChanged.Invoke(
                        animationsToPlay[currentlyPlayingQueueIndex],
                        currentlyPlayingQueueIndex,
                        this.pauseStateCurrent ? AnimationStates.Paused : AnimationStates.Playing
                        );
                    this.lastAnimationPlayed = animationsToPlay[currentlyPlayingQueueIndex];
                    readyForPlayNext = false;
                }
                else if (currentlyPlayingAnimationState.enabled)
                {
                    if (this.pauseStateCurrent != this.pauseStateGoal || this.timeScaleCurrent != this.timeScaleGoal)
                    {
                        this.pauseStateCurrent = this.pauseStateGoal;
                        this.timeScaleCurrent = this.timeScaleGoal;
                        currentlyPlayingAnimationState.speed =
                            (this.pauseStateCurrent ? 0.0f : this.timeScaleCurrent);
                        this.onAnimationPlayerStateChanged.Invoke(
                            animationsToPlay[currentlyPlayingQueueIndex],
                            currentlyPlayingQueueIndex,
                            this.pauseStateCurrent ? AnimationStates.Paused : AnimationStates.Playing
                        );
                    }
                }
                else
                {
                    // Once the state is no longer enabled the clip has stopped, and the index
                    // moves on; the next clip starts one frame later.
                    this.onAnimationPlayerStateChanged.Invoke(
                        animationsToPlay[currentlyPlayingQueueIndex],
                        currentlyPlayingQueueIndex,
                        AnimationStates.Finished
                    );
                    ++currentlyPlayingQueueIndex;
                    readyForPlayNext = true;
                }
                
                yield return null;
            }
        }

        private void InstantiateActor()
        {
            if (this.actorInstance)
            {
                Destroy(this.actorInstance.gameObject);
                this.actorInstance = null;
            }

            this.actorInstance =
                Instantiate(this.actorPrefab, this.actorInstantiatePlace.position, this.actorInstantiatePlace.rotation);
            this.actorAnimation = this.actorInstance.GetComponent<Animation>();
            // The placement object only supplies position and rotation and is removed after
            // spawning.
            Destroy(this.actorInstantiatePlace.gameObject);
            
            foreach (KeyValuePair<string,AnimationClip> animationClip in this.allActorAnimations)
            {
                // Every clip already on the prefab under the same name is removed, so the one
                // added next is the one played for that ID.
                while (this.actorAnimation.GetClip(animationClip.Key))
                {
                    this.actorAnimation.RemoveClip(animationClip.Key);
                }

                this.actorAnimation.AddClip(animationClip.Value, animationClip.Key);
            }
        }
    }
}
