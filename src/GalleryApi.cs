/*
 * Keeps the persisted list of recorded gallery videos and routes file, thumbnail and playback
 * requests to the Android-side controllers. The list is one JSON document in PlayerPrefs, loaded
 * lazily through jsonObj and itemsList. Each method that changes it edits that shared in-memory
 * document and then calls SaveData, which rewrites the whole document. Lookups for video path,
 * thumbnail, duration and creation time are kept in static dictionaries for the life of the
 * process. New recordings arrive through ReceiveVideoPath, which creates an item, shows it in the
 * category view if that view is active, and starts playback.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using System.Runtime.InteropServices;

public class GalleryApi
{
	/// <summary>
	/// Cache tables keyed by item id or video path. This class never removes an entry, so a cached
	/// value stays even if the file behind it changes.
	/// </summary>
	static Dictionary<string, string> _videoPath = new Dictionary<string, string>();

	static Dictionary<string, string> _thumbPath = new Dictionary<string, string>();

	static Dictionary<string, float> _duration = new Dictionary<string, float>();

	static Dictionary<string, string> _creation = new Dictionary<string, string>();

	const string GALLERY_DATA = "galleryData";
	const string ITEMS_LIST = "itemsList";

	/// <summary>
	/// Key for the last id handed out by makeGIDO, stored inside the same JSON document as the
	/// items.
	/// </summary>
	const string LAST_ID = "lastdid";

    const string YOUTUBE_KEYS = "ESSYouTubeiOSLoginButtonTitle|ESSYouTubeiOSCancelButtonTitle|ESSYouTubeiOSUsernameCellTitle|ESSYouTubeiOSPasswordCellTitle|required|ESSYouTubeiOSLoginTableViewFooter|ESSYouTubeiOSLoginTableViewHeader|ESSYouTubeiOSUploadButtonTitle|ESSYouTubeiOSPrivacyTableViewHeader|ESSYouTubeiOSPrivacyTableViewFooter|ESSYouTubeiOSVideoInfoTableViewFooter|ESSYouTubeiOSVideoInfoTableViewHeader|ESSYouTubeiOSTitleCellTitle|ESSYouTubeiOSDescriptionCellTitle|ESSYouTubeiOSTagsCellTitle|ESSYouTubeiOSPrivateCellTitle|ESSYouTubeiOSAccountInfoTableViewFooter|ESSYouTubeiOSAccountInfoTableViewHeader|ESSYouTubeUploadPercentageDone|ESSYouTubeWaitingForYouTubeToProcessVideo|ESSYouTubeUploadSucceeded|ESSYouTubeiOSDoneButtonTitle|ESSYouTubeUploadFailed|ESSYoutubeViewVideoButton";

    static JSONObject _jsonObj;

	static JSONObject _itemsList;
	
    [DllImport ("__Internal")]
    static extern string _getVideoPathByID (string videoId_);
    [DllImport ("__Internal")]
    static extern string _getThumbPathByVideoPath (string videoId_);
    [DllImport ("__Internal")]
    static extern float _getDurationByVideoPath (string videoId_);
    [DllImport ("__Internal")]
    static extern void _isVideoExist (string videoId_);
    [DllImport ("__Internal")]
    static extern void _getCreationTimeByVideoPath (string videoId_);
    [DllImport ("__Internal")]
    static extern bool _isFileExist (string path_);
    [DllImport ("__Internal")]
    static extern void _deleteFile (string path_);
    [DllImport ("__Internal")]
    static extern void _openGallery (bool fromPlayer = false);
    [DllImport ("__Internal")]
    static extern void _openCamera (bool fromPlayer = false);
    [DllImport ("__Internal")]
    static extern bool _isPhotosPermissionAllowed();
    [DllImport ("__Internal")]
    static extern void _playVideo (string path_, string queue_ = "", string discipline_ = "", string disciplineId_ = "", string queueIDs_ = "", string youtubeLoc_ = "");

	/// <summary>
	/// Returns the cached path for an id. On the first request it stores a fixed value for that id,
	/// so later calls return the same string.
	/// </summary>
	public static string getVideoPathByID (string videoID_)
	{
		string path = string.Empty;
		if (_videoPath.ContainsKey(videoID_))
		{
			path = _videoPath[videoID_];
		}
		else
		{
			path = "https://cdn.example/placeholder/thumb.jpg";
			_videoPath.Add(videoID_, path);
		}

		return path;
	}

	/// <summary>
	/// Asks NativeAndroidController for a video path's thumbnail only once and serves that result
	/// from the cache afterwards, including the retries made by GalleryItemDO.thumbPath.
	/// </summary>
	public static string getThumbPathByVideoPath (string videoID_)
	{
		string thumbPath = string.Empty;
		if (_thumbPath.ContainsKey (videoID_)) {
			thumbPath = _thumbPath [videoID_];
		} else {
			thumbPath = NativeAndroidController.GetThumbnail (videoID_);
			_thumbPath.Add (videoID_, thumbPath);
		}

		return thumbPath;
	}


	public static float getDurationByVideoPath (string videoID_)
	{
		float duration = 0f;
		if (_duration.ContainsKey (videoID_)) {
			duration = _duration [videoID_];
		} else {
			duration = 69f;
			_duration.Add (videoID_, duration);
		}

		return duration;
	}

	/// <summary>
	/// Runs the native existence check. Only when it returns false, and the plugin controller's
	/// object is active in the hierarchy, is NativePluginController told that the video is gone.
	/// Nothing is saved here.
	/// </summary>
	public static void IsVideoExist (string videoID_)
	{
        Debug.Log ("Check deletion at " + videoID_);
        if (!NativeAndroidController.CheckVideoDeletion(videoID_)){
            if(NativePluginController.instance != null &&NativePluginController.instance.gameObject.activeInHierarchy){
				NativePluginController.instance.VideoNotExist (videoID_);    
            }
        }    
	}


    /// <summary>
    /// Only a negative result has any effect. Each item whose stored video path equals the given
    /// one gets its exist flag set to false, and the whole document is saved. The loop walks
    /// backward from Count-1 down to 0 and visits each entry once.
    /// </summary>
    public static void VideoExist (string videoID_, bool exist)
	{
		if (exist) {
			return;
		}
		int index = itemsList.Count;
		while (--index > -1) {
			JSONObject item = itemsList [index];
            if (item.GetField (GalleryItemDO.VIDEO_PATH).str == videoID_) {
				item.SetField (GalleryItemDO.VIDEO_EXIST, exist);
			}
		}
		SaveData ();
	}

	/// <summary>
	/// Returns the cached value when ReceiveCreationTime has stored one for this path. Otherwise it
	/// returns the native query result without caching it.
	/// </summary>
	public static string getCreationTimeByVideoPath (string videoID_)
	{
		string creation = string.Empty;
		if (_creation.ContainsKey (videoID_)) {
			creation = _creation [videoID_];
		} else {
			creation = NativeAndroidController.FileCreationTime(videoID_);
		}

		return creation;
	}

	/// <summary>
	/// Expects JSON with id and created fields. The id is compared against each item's video path,
	/// not its numeric id. Dictionary.Add throws if a time was already received for the same key,
	/// and then no item is updated.
	/// </summary>
	public static void ReceiveCreationTime(string data)
	{
		JSONObject json = new JSONObject (data);
		string _id = json.GetField(GalleryItemDO.ID).str;
		string date = json.GetField(GalleryItemDO.CREATION_TIME).str;
		_creation.Add(_id, date);

		int i = itemsList.Count;
		while (--i > -1)
		{
			if (itemsList[i].GetField(GalleryItemDO.VIDEO_PATH).str == _id)
			{
				itemsList[i].SetField (GalleryItemDO.CREATION_TIME, date);
			}
		}

		SaveData ();
	}

	public static bool isFileExist (string path_)
	{
		return NativeAndroidController.FileExists(path_);
	}

	public static void deleteFile (string path_)
	{
        NativeAndroidController.DeleteFile(path_);
	}

	/// <summary>
	/// Wraps each non-null stored entry in a GalleryItemDO that shares the entry's JSONObject, so
	/// values the wrapper fills in during construction go straight into the persisted list. Items
	/// still flagged as existing are checked again, which can send a not-exist notification.
	/// </summary>
	public static BetterList<GalleryItemDO> getVideoItemsList ()
	{
		BetterList<GalleryItemDO> itemsDataList = new BetterList<GalleryItemDO>();
		for (int i = 0; i < itemsList.Count; ++i) {
			JSONObject item = itemsList [i];
			if (item != null)
			{
				GalleryItemDO itemData = new GalleryItemDO (item);
				if(itemData.videoExist)
				IsVideoExist (itemData.videoPath);
				itemsDataList.Add (itemData);
			}
		}
		return itemsDataList;
    }


    public static void openGallery (bool fromPlayer = false)
    {
        NativeAndroidController.OpenGallery();
    }

    public static void openCamera (bool fromPlayer = false)
    {
        NativeAndroidController.OpenCamera();
	}

    /// <summary>
    /// Always reports permission as granted, without asking the platform.
    /// </summary>
    public static bool isPhotosPermissionAllowed()
    {
        return true;
    }

	/// <summary>
	/// CurrentDO is set before Load so the player already has the item when loading starts. The
	/// root controller then hides the other views and shows the player.
	/// </summary>
	public static void playVideo (GalleryItemDO data)
	{
		AndroidPlayerController.CurrentDO = data;
		AndroidPlayerController.Instance.Load(data.videoPath);
		RootController.instance.loadAndroidPlayer ();
	}

	/// <summary>
	/// Parsed from PlayerPrefs once and reused afterwards. All items, ids and flags are edits to
	/// this single object, which SaveData serializes.
	/// </summary>
	public static JSONObject jsonObj {
		get {
			if (_jsonObj == null) {
				string pref = PlayerPrefs.GetString (GALLERY_DATA);
                _jsonObj = new JSONObject (pref);
			}

			return _jsonObj;
		}
	}

	/// <summary>
	/// When the document has no list yet, a new array is attached to it with AddField. That way
	/// later Add calls on the array are included when the document is saved.
	/// </summary>
	public static JSONObject itemsList {
		get {
			if (_itemsList == null) {
				if (jsonObj.HasField (ITEMS_LIST)) {
					_itemsList = jsonObj.GetField (ITEMS_LIST);
				} else {
                    _itemsList = new JSONObject (JSONObject.Type.ARRAY);
					jsonObj.AddField (ITEMS_LIST, _itemsList);
				}
			}
			return _itemsList;
		}
	}

	/// <summary>
	/// Each new id is one more than the stored last id: if it holds 4, the item gets 5 and 5 is
	/// written back; a document without the key starts at 1. The id and the new item reach
	/// PlayerPrefs together in the single SaveData call.
	/// </summary>
	public static GalleryItemDO makeGIDO (string path_)
	{
		int id;
		if (jsonObj.HasField (LAST_ID)) {
			id = (int)jsonObj.GetField (LAST_ID).n + 1;
		} else {
			id = 1;
		}
		jsonObj.SetField (LAST_ID, id);
		GalleryItemDO gido = new GalleryItemDO (id, path_, string.Empty, Zaltabex.VideoPlayer.PlayerAPI.GetCurrentDiscipline(), Zaltabex.VideoPlayer.PlayerAPI.GetCurrentQueue());
		itemsList.Add (gido.jsonObj);
		if(gido.videoExist)
		IsVideoExist (gido.videoPath);
		SaveData ();
		return gido;
	}

	public static void ReceiveVideoPath (string path)
	{
		GalleryItemDO gido = makeGIDO (path);
		if (CategoryController.instance != null && CategoryController.instance.gameObject.activeInHierarchy) {
			CategoryController.instance.CreateItemForced (gido);
		}
		playVideo (gido);
	}

	/// <summary>
	/// Rewrites the entire document and flushes PlayerPrefs to disk; there is no per-item save.
	/// </summary>
	static void SaveData ()
	{
		PlayerPrefs.SetString (GALLERY_DATA, jsonObj.ToString ());
		PlayerPrefs.Save ();
	}

    /// <summary>
    /// Matches entries by numeric id. Because the loop walks backward and stops at the first hit,
    /// only the last matching entry is removed. The document is saved even when nothing matched.
    /// </summary>
    public static void deleteItem (GalleryItemDO dataobj)
    {
        int index = itemsList.Count;
        while (--index > -1)
        {
            if (itemsList[index].GetField(GalleryItemDO.ID).n == dataobj.jsonObj.GetField(GalleryItemDO.ID).n)
            {
				itemsList.list.RemoveAt (index);
                break;
            }
        }
        SaveData ();
    }
}
