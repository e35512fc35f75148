namespace Zaltabex.UI
{
	/// <summary>
	/// What a tutorial step highlights and waits for (see TutorialUI).
	/// </summary>
	public enum StepType
	{
		LibraryBlock,
		AddToQueue,
		QueueBlock,
		DeleteQueueBlock,
		Play,
		TimeScale,
		Pause,
		SavesTab,
		Save,
		LoadSave,
		DeleteSave,
		SavesBlock,
		CenterWaitForClick,
		CenterWaitForAnimation,
		CameraMove,
		CameraZoom,
		Video,
		Gallery
	}
}
