namespace Zaltabex.Nodes
{
	/// <summary>
	/// App states; NodesControllerStateMachine lists the nodes each one keeps alive.
	/// </summary>
	public enum NodesControllerStates
	{
		MainMenuScreen,
		LoadScreen,
		TutorialMode,
		SaveLoadDialog,
		ActorScreen,
		VideoPlayer
	}
}
