/*
 * Abstract base for node components. Unity's Start and OnDestroy forward to the subclass's
 * final-GUI hooks. OnGUI draws the subclass's debug GUI with the procedural skin, but only while
 * NodesController's debug flag is on.
 */
using UnityEngine;
using Zaltabex.Nodes;
using UnityExtensions.ProceduralAssets;

namespace UnityExtensions.NodeSystem {
	public abstract class NodeBase : MonoBehaviourExtended.WithCachedComponents {
		protected NodeBase() : base() { }
		protected virtual void Awake() { }
		protected virtual void Start() {
			OnFinalGUIStart();
		}
		protected virtual void Update() { }
		protected virtual void OnDestroy() {
			OnFinalGUIFinish();

			// A node that the state machine requires in the current state should not disappear
			// unless the node system is shutting down.
			if((!NodesController.IsQuittingNodeSystem) && NodesControllerStateMachine.NodeShouldBeOnInState(NodesController.CurrentState, this))
				Debug.LogError(string.Format("component {0} that should be always ON (system state is {1}) is destroyed", GetType(), NodesController.CurrentState)); 
		}

		void OnGUI() {
			if(NodesController.UseDebugGUI) {
				GUI.skin = ProceduralAssets.ProceduralAssets.GUISkin;
				OnDebugGUI();
			}
		}

		protected abstract void OnDebugGUI();
		protected abstract void OnFinalGUIStart();
		protected abstract void OnFinalGUIFinish();
	}
}
