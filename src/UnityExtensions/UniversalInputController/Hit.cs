/*
 * Abstract base for an input hit. It records an id, a power value, the start time and the current
 * phase, reports elapsed wall-clock seconds, and keeps whichever receiver grabs it first.
 */
using System;
using UnityEngine;
using Zaltabex.Nodes;

namespace UnityExtensions.UniversalInputController {
	public abstract class Hit {
		internal Hit (uint? HitID, float HitPower = 0f) {
			// A null id takes the current shared counter value, and the counter then increments,
			// so three automatic hits get 0, 1 and 2. A supplied id leaves the counter unchanged.
			this.HitID = HitID ?? HitIDCounter++;

			this.HitPower = HitPower;

			HitPhase = HitPhases.Begin;
			HitStartTime = DateTime.Now;
		}


		#region HitID
		protected static uint HitIDCounter = 0;
		internal uint HitID { get; private set; }
		#endregion
		#region HitPower
		internal float HitPower { get; private set; }
		#endregion
		#region HitStartTime
		internal DateTime HitStartTime { get; private set; }
		internal float HitDuration { get { return (float)(DateTime.Now - HitStartTime).TotalSeconds; } }
		#endregion
		#region HitGrabber
		internal iUserInputReceiver HitGrabber { get; private set; }
		internal void Grab (iUserInputReceiver grabber) {
			// Only the first grabber is kept; later Grab calls are ignored.
			if(HitGrabber == null)
				HitGrabber = grabber;
		}
		#endregion
		#region HitPhase
		internal HitPhases HitPhase { get; private set; }
		internal void SetNewPhase (HitPhases newPhase) {
			HitPhase = newPhase;
		}
		#endregion
	}
}
