using System.IO;
using UnityEngine;

/// <summary>
/// The device side of the gallery: file checks on the local file system, the rest through the
/// Android plugin activity (the class JavaInterop also uses).
/// </summary>
public static class NativeAndroidController
{
	const string PLUGIN_CLASS = "com.welrovel.galleryPicker.MainActivity";
	const string CREATION_TIME_FORMAT = "yyyy-MM-dd HH:mm";

	static AndroidJavaObject _activity;

	/// <summary>
	/// The plugin's activity, asked for once.
	/// </summary>
	internal static AndroidJavaObject Activity {
		get {
			if (_activity == null) {
				AndroidJavaClass javaClass = new AndroidJavaClass (PLUGIN_CLASS);
				_activity = javaClass.CallStatic<AndroidJavaObject> ("GetInstance");
			}
			return _activity;
		}
	}

	public static bool FileExists (string path)
	{
		return File.Exists (path);
	}

	public static void DeleteFile (string path)
	{
		if (File.Exists (path)) {
			File.Delete (path);
		}
	}

	/// <summary>
	/// True while the video file is still there.
	/// </summary>
	public static bool CheckVideoDeletion (string path)
	{
		return File.Exists (path);
	}

	/// <summary>
	/// The file's creation time as text, or empty when there is no such file.
	/// </summary>
	public static string FileCreationTime (string path)
	{
		if (!File.Exists (path)) {
			return string.Empty;
		}
		return File.GetCreationTime (path).ToString (CREATION_TIME_FORMAT);
	}

	public static void OpenGallery ()
	{
		Activity.Call ("OpenGallery");
	}

	public static void OpenCamera ()
	{
		Activity.Call ("OpenCamera");
	}

	/// <summary>
	/// Lets the user pick a video; the plugin sends the path back with JavaMessage.
	/// </summary>
	public static void ChooseVideo ()
	{
		Activity.Call ("TakeAVideo");
	}

	public static void UploadToYoutube (string path)
	{
		Activity.Call ("UploadToYoutube", path);
	}

	/// <summary>
	/// Path of a thumbnail image the plugin makes for the video (empty if it made none).
	/// </summary>
	public static string GetThumbnail (string videoPath)
	{
		string thumbPath = Activity.Call<string> ("GetThumbnail", videoPath);
		return thumbPath != null ? thumbPath : string.Empty;
	}
}
