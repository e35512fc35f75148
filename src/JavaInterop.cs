/*
 * Connects a Unity GUI to a Java object fetched once in Start through the static GetInstance call;
 * one button asks it to pick media, the other passes the stored filename to PlayVideo.
 */
using UnityEngine;

public class JavaInterop : MonoBehaviour {
	private AndroidJavaObject mainActivity;

	private string filename;

	// Use this for initialization
	void Start () {
		if (PlayerPrefs.HasKey ("filename")) {
			filename = PlayerPrefs.GetString("filename");
		}
		AndroidJavaClass javaClass = new AndroidJavaClass("com.welrovel.galleryPicker.MainActivity");
		mainActivity = javaClass.CallStatic<AndroidJavaObject>("GetInstance");
		Debug.Log ("MainActivity is " + mainActivity);
	}

	void OnGUI() {
		if (GUI.Button (new Rect (15f, 125f, 450, 100f), "Choose media file")) {
			mainActivity.Call ("TakeAVideo");
		}
		if (GUI.Button (new Rect (15f, 225f, 450, 100f), "Play: " + filename)) {
			PlayMovie();
		}
	}

	private void PlayMovie() {
		mainActivity.Call ("PlayVideo", filename);
	}

	/// <summary>
	/// Takes the chosen file name from the Java side and saves it at once, so the next Start
	/// reloads it.
	/// </summary>
	private void JavaMessage(string message) {
		filename = message;
		PlayerPrefs.SetString ("filename", message);
		PlayerPrefs.Save ();
		Debug.Log ("message from java: " + message);
	}
}
