using UnityEngine;

/// <summary>
/// Root component of the video player prefab (SeparatedKeeper.videoPlayer); the gallery reaches
/// the live player through instance.
/// </summary>
public class NativePluginController : MonoBehaviour
{
	public static NativePluginController instance;

	void Awake ()
	{
		instance = this;
	}

	/// <summary>
	/// The video file at this path is gone: its gallery entries are marked missing and their tiles
	/// refreshed (a click then offers deletion).
	/// </summary>
	public void VideoNotExist (string videoID_)
	{
		GalleryApi.VideoExist (videoID_, false);
		foreach (GalleryItem item in GetComponentsInChildren<GalleryItem> (true)) {
			if (item.dataobj != null && item.dataobj.videoPath == videoID_) {
				item.UpdateView ();
			}
		}
	}
}
