using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

using UnityEngine;
using UnityExtensions.NodeSystem;

using Zaltabex.Lists;
using Zaltabex.Keepers;

namespace Zaltabex.Nodes
{
	/// <summary>
	/// Keeps the ordered animation queue, inserting a secondary connector wherever the end pose of
	/// one move differs from the start pose of the next. It reports every change to the UI and the
	/// library filter.
	/// </summary>
	public class QueueNode : NodeBase
	{
		// start pose
		int? 	globalStartPose;
		
		// animation queue
		List<AnimationData> queue = new List<AnimationData>();
		
		// calback to update Queue UI - and external animations component
		Action<AnimationData[]> 	onQueueChanged;
		
		// callback to update Library UI
		Action<AnimationData[]>		onAvailableAnimationsForNextInQueueChanged;
		AnimationData[]	availableAnimations;
		
		internal void Initialize(int? globalStartPose, Action<AnimationData[]> onQueueChanged, Action<AnimationData[]> onAvailableAnimationsForNextInQueueChanged, AnimationData[] availableAnimations, string[] initQueue)
		{
			this.globalStartPose = globalStartPose;
			this.onQueueChanged = onQueueChanged;
			this.availableAnimations = availableAnimations;
			this.onAvailableAnimationsForNextInQueueChanged = onAvailableAnimationsForNextInQueueChanged;
			
			queue = new List<AnimationData>();
			
			// Loading stops at the first ID that cannot be added, so a saved chain is kept only up
			// to its first incompatible or unknown entry. No change event is fired here.
			foreach(string aID in initQueue)
			{
				if(!CheckAndAddAnimationToQueue(aID))
				{
					break;
				}
			}
		}
		
		/// <summary>
		/// Fires QueueChanged one frame later so that listeners set up in the same frame receive
		/// the event.
		/// </summary>
		IEnumerator SendUpdateEvent()
		{
			yield return null;
			
			QueueChanged();
		}
		
		
		internal void AddAnimationToEndOfQueue(string animationID)
		{
			// compatibility check
			if(CheckAndAddAnimationToQueue(animationID))
			{
				// if anything was added, fire event
				QueueChanged();
			}
		}
		
		// returns true if successful (and will fire queue update)
		private bool CheckAndAddAnimationToQueue(string animationID)
		{
			AnimationData animationToAdd = Array.Find(availableAnimations, x => x.animationID == animationID);
			
			if(animationToAdd == null)
			{
				Debug.LogError("animation " + animationID + " you try to add doesn't exist");
				return false;
			}
				
			// check if we can add the block
			if(queue.Count > 0)
			{
				AnimationData lastAnimationInQueue = queue[queue.Count - 1];
				
				if(lastAnimationInQueue.endPose != animationToAdd.startPose)
				{
					AnimationData connector =  Array.Find(availableAnimations, a => a.secondary && a.startPose == lastAnimationInQueue.endPose && a.endPose == animationToAdd.startPose);
					
					// secondary also has to be secondary
					if(connector != null)
					{					
						
						Debug.Log(string.Format("1 Adding animations with start pose: {0}, end pose: {1}", animationToAdd.startPose, animationToAdd.endPose));

						queue.Add(connector);
						queue.Add(animationToAdd);
						return true;
					}
					else
					{	
						Debug.LogError(string.Format("New animation startpose is incompatible with queue endpose. Last endpose: {0}, new startpose: {1}", lastAnimationInQueue.endPose, animationToAdd.startPose));
						return false;
					}
				}
				
				Debug.Log(string.Format("2 Adding animations with start pose: {0}, end pose: {1}", animationToAdd.startPose, animationToAdd.endPose));
				queue.Add(animationToAdd);
				return true;
			}
			else
			{
				// check global start pose
				if(globalStartPose != null && animationToAdd.startPose != globalStartPose)
				{
					AnimationData connector =  Array.Find(availableAnimations, a => a.secondary && a.startPose == globalStartPose && a.endPose == animationToAdd.startPose);
					
					if(connector != null)
					{
						Debug.Log(string.Format("3 Adding animations with start pose: {0}, end pose: {1}", animationToAdd.startPose, animationToAdd.endPose));
						queue.Add(connector);
						queue.Add(animationToAdd);
						return true;
					}
					else
					{
						Debug.LogError(string.Format("New animation startpose is incompatible with global startpose. Global startpose: {0}, new startpose: {1}", globalStartPose, animationToAdd.startPose));
						return false;
					}
				}
				Debug.Log(string.Format("4 Adding animations with start pose: {0}, end pose: {1}", animationToAdd.startPose, animationToAdd.endPose));
				queue.Add(animationToAdd);
				return true;
			}
		}
		
		
		internal void ClearQueue()
		{
			queue.Clear ();
			QueueChanged ();
		}
		
		// from index or from the element before
		internal void ClearQueueFromIndex(int index)
		{
			// delete that element + one before if it is a primary animation
			
			int fromIndex = index > 0 ? queue.FindLastIndex(index - 1, index, x => !x.secondary) + 1 : 0;

			if (fromIndex < queue.Count) {
						queue.RemoveRange (fromIndex, queue.Count - fromIndex);
			}
				
			QueueChanged ();
		}
		
		internal string[] QueueStrings
		{ 
			get
			{
				return queue.ConvertAll(aData => aData.animationID).ToArray();
			}
			set
			{
				queue = new List<AnimationData>();
				
				foreach(string aID in value)
				{
					if(!CheckAndAddAnimationToQueue(aID))
					{
						break;
					}
				}
				
				QueueChanged ();
			} 
		}
		
		/// <summary>
		/// Leaves out connectors; CheckAndAddAnimationToQueue inserts them again when these IDs are
		/// loaded.
		/// </summary>
		internal string[] QueueStringsPrimaryOnly
		{ 
			get
			{
				return queue.FindAll(x => !x.secondary).ConvertAll(aData => aData.animationID).ToArray();
			}
		}
		
		internal AnimationData[] Queue
		{ 
			get
			{
				return queue.ToArray();
			}
			set
			{
				queue = new List<AnimationData>();
				
				foreach(AnimationData aData in value)
				{
					if(!CheckAndAddAnimationToQueue(aData.animationID))
					{
						break;
					}
				}
				
				QueueChanged ();
			} 
		}
		
		// Updates queue and fires update event
		private void QueueChanged()
		{
			// Tell PediaUI to draw the new queue
			onQueueChanged (queue.ToArray ());
			
			// Should remove/add columns to the Library UI
			UpdateAvailableAnimationsForNextInQueueChanged ();
		}

		// Updates library UI columns based on queue activity (and whether it is setup to use a global start pose or not
		private void UpdateAvailableAnimationsForNextInQueueChanged()
		{
			// for fresh queue
			AnimationData[] availableAnimationsForLibraryUI = null;
			
			// if we need to start from global start pose, anything with it is valid (may be a connector)
			if (queue.Count == 0 && globalStartPose == null)
			{
				availableAnimationsForLibraryUI = availableAnimations;
			}
			else
			{
				// find all animation that start from a global start pose or are of connector type
				int currentPose = (queue.Count > 0)? queue [queue.Count - 1].endPose : (int)globalStartPose;
				
				// temporary list of animations that can start from the end of the queue - will be used (as pose IDs) to look up valid animations
				List<int> posesAvailableForNextAnimation = new List<AnimationData>(availableAnimations).FindAll(x => x.secondary && x.startPose == currentPose).ConvertAll(a => a.endPose);	

				posesAvailableForNextAnimation.Add(currentPose);
				
				availableAnimationsForLibraryUI = Array.FindAll(availableAnimations, a => posesAvailableForNextAnimation.Contains(a.startPose));
			}
			
			if (availableAnimationsForLibraryUI != null)
			{
				onAvailableAnimationsForNextInQueueChanged (availableAnimationsForLibraryUI);
			}
		}
		
		protected override void OnDebugGUI ()
		{
			
		}
		
		protected override void OnFinalGUIStart ()
		{

		}
		
		protected override void OnFinalGUIFinish ()
		{

		}
	}
}
