using UnityExtensions.UniversalInputController;
using System.Collections.Generic;

namespace UnityExtensions.UniversalInputController
{
	/// <summary>
	/// Defines an interface for receiving user input (for UserInputManager).
	/// </summary>
	internal interface iUserInputReceiver
	{
		/// <summary>
		/// Gets the receivers input priority (0 is highest, 255 is lowest priority).
		/// </summary>
		/// <value>
		/// The user input receiver priority.
		/// </value>
		byte UniversalInputSubscriberPriority
		{
			// Read-only, since a receiver's priority comes from the implementer alone. A lower
			// number means higher priority, so 0 is served first and 255 last. The byte type keeps
			// every priority within 0 to 255.
			get;
		}

		/// <summary>
		/// Handles all gathered user inputs.
		/// </summary>
		/// <param name='ScreenHits'>
		/// Input ScreenHits (clicks/touches).
		/// </param>
		/// <param name='KeyboardHits'>
		/// Input KeyboardHits (keyboard presses).
		/// </param>
		void HandleUserInputs(List<ScreenHit> ScreenHits,List<KeyboardHit> KeyboardHits);

		/// <summary>
		/// Tells the MB that Input has been checked during the frame but none can be reported. Allowed to be left empty.
		/// </summary>
		void HandleUserInputsNone();
	}
}
