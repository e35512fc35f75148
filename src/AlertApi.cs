using System;
using UnityEngine;

/// <summary>
/// A native yes/no dialog: the answer comes back as an AlertYes / AlertNo message
/// (AndroidPlayerController), which calls ReceiveResult.
/// </summary>
public static class AlertApi
{
	static Action _onYes;
	static Action _onNo;

	public static void ShowAlert (string message, string yesText, string noText, Action onYes, Action onNo)
	{
		_onYes = onYes;
		_onNo = onNo;
		NativeAndroidController.Activity.Call ("ShowAlert", message, yesText, noText);
	}

	/// <summary>
	/// 0 is yes, 1 is no; the answered dialog's actions are dropped, so one answer runs once.
	/// </summary>
	public static void ReceiveResult (int result)
	{
		Action action = result == 0 ? _onYes : (result == 1 ? _onNo : null);
		_onYes = null;
		_onNo = null;
		if (action != null) {
			action ();
		}
	}
}
