/*
 * A singleton component whose GameObject holds every node as a component. Static helpers find
 * nodes, add them on demand, and destroy them either by type or when a new system state makes them
 * optional. Once IsQuittingNodeSystem is true, a state change destroys every node, whatever the
 * state machine says.
 */
using UnityEngine;
using Zaltabex.Nodes;
using UnityExtensions.MonoBehaviourExtended;

namespace UnityExtensions.NodeSystem {
	class NodesController : Singletone<NodesController> {
		internal static bool UseDebugGUI = false;
		internal static bool IsQuittingNodeSystem = false;

		#region singletone components

		#region internal static componentGetters

		internal static NodeBase[] AllActiveNodes { get { return instance.GetComponents<NodeBase>(); } }

		internal static NodesControllerStates CurrentState { get; private set; }

		/// <summary>
		/// The state is assigned before the loop, so each node is judged against the new state.
		/// Returns true if at least one node was destroyed.
		/// </summary>
		internal static bool SetStateAndCloseAllOptionalNodes (NodesControllerStates newState) {
			CurrentState = newState;

			bool nodeClosed = false;
			foreach(NodeBase node in AllActiveNodes) {
				if(IsQuittingNodeSystem || (!NodesControllerStateMachine.NodeShouldBeOnInState(CurrentState, node))) {
					DestroyNode(node);
					nodeClosed = true;
				}
			}
			return nodeClosed;
		}
		/// <summary>
		/// Returns true if at least one matching node was destroyed, and false when none exists.
		/// </summary>
		internal static bool CloseAllNodesOfType<T> () where T : NodeBase {
			bool nodeClosed = false;
			foreach(NodeBase node in AllActiveNodes) {
				if(isNodeTypeSameAsWeNeed<T>(node)) {
					DestroyNode(node);
					nodeClosed = true;
				}
			}
			return nodeClosed;
		}

		static void DestroyNode (NodeBase node) {
			Debug.Log(string.Format("node {0} is <color=orange>destroying</color>...", node.GetType().ToString()));
			// Removes only the node component and never the controller's GameObject. Unity carries
			// out the destruction after the current update loop, so AllActiveNodes may still list
			// the node during this frame.
			Destroy(node);
		}

		static bool isNodeTypeSameAsWeNeed<T> (NodeBase nodeWeChecking) where T : NodeBase {
			// Matches T and any subclass of T, because the as operator succeeds on derived types.
			// Closing a base type therefore closes its derived nodes too.
			return ((nodeWeChecking as T) != null);
		}

		internal static T GetExistingNode<T> () where T : NodeBase { return instance.GetComponent<T>(); }
		/// <summary>
		/// GetComponent&lt;T&gt; also matches a subclass of T, so an existing derived node is
		/// returned instead of a new T being added.
		/// </summary>
		internal static T GetExistingNodeOrCreateNew<T> () where T : NodeBase {
			T existingNode = GetExistingNode<T>();
			if(existingNode)
				return existingNode;
			else {
				Debug.Log(string.Format("Node {0} is <color=green>started</color>", typeof(T).ToString()));
				return instance.gameObject.AddComponent<T>();
			}
		}
		#endregion
		#endregion
		void Start () {
			Debug.Log("NodesController is <color=green>started</color>...");
			// Keeps the controller, and every node attached to its GameObject, alive across scene
			// loads.
			DontDestroyOnLoad(this.gameObject);
		}

		void OnDestroy () {
			Debug.Log("NodesController is <color=orange>destroying</color>...");

			// Set on destroy of the registered controller and on quit so that nodes torn down
			// afterwards skip the "should be ON" error; a duplicate removed in Awake leaves it as is.
			if(_instance == this)
				IsQuittingNodeSystem = true;
		}

		void OnApplicationQuit () {
			IsQuittingNodeSystem = true;
		}
	}
}
