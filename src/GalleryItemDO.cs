/*
 * Wraps one gallery entry's JSONObject and exposes its fields, filling gaps through GalleryApi.
 * One constructor builds a new entry with id, category and queue. The other adopts a stored entry
 * without copying it, so each write here changes the persisted list directly. Both end in getInfo,
 * which resolves a missing video path, thumbnail or creation time and writes the path and
 * thumbnail back into the JSON.
 */
using UnityEngine;

public class GalleryItemDO
{
	/// <summary>
	/// Field names inside each stored entry. GalleryApi uses the same keys to search and update the
	/// list.
	/// </summary>
	public static string ID = "id";
	public static string CATEGORY_ID = "categoryId";
	public static string VIDEO_PATH = "videoPath";
	public static string THUMB_PATH = "thumbPath";
	public static string CREATION_TIME = "created";
	public static string QUEUE = "queue";
	public static string VIDEO_EXIST = "videoExist";
	
	int _id;
	float _videoLength;
	
	JSONObject _jsonObj;
	
	string _videoPath = string.Empty;

	string _thumbPath = string.Empty;

	string _creationTime = string.Empty;
	
	public GalleryItemDO (int id_, string videoPath_ = "", string thumbPath_ = "", string categoryID_ = "", string queue_ = "")
	{
		_id = id_;
		_videoPath = videoPath_;
		_thumbPath = thumbPath_;
        _jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		_jsonObj.SetField (ID, _id);
		_jsonObj.SetField (CATEGORY_ID, categoryID_);
		_jsonObj.SetField (QUEUE, queue_);
		getInfo ();
	}

	public GalleryItemDO (JSONObject jsonData_)
	{
		_jsonObj = jsonData_;

		getInfoFromJson ();
		
		getInfo ();
	}

	/// <summary>
	/// Only keys present in the JSON overwrite the cached values; absent keys leave them as they
	/// are.
	/// </summary>
	public void getInfoFromJson ()
	{
        if (_jsonObj.HasField (ID)) {
			_id = (int)_jsonObj.GetField (ID).n;
		}
		if (_jsonObj.HasField (VIDEO_PATH)) {
			_videoPath = _jsonObj.GetField (VIDEO_PATH).str;
		}
        if (_jsonObj.HasField (THUMB_PATH)) {
			_thumbPath = _jsonObj.GetField (THUMB_PATH).str;
		}
		
        if (_jsonObj.HasField (CREATION_TIME)) {
			_creationTime = _jsonObj.GetField (CREATION_TIME).str;
		}
	}

    public string categoryId {
        get {
            if (_jsonObj.HasField (CATEGORY_ID)) {
                string _s = _jsonObj.GetField (CATEGORY_ID).str;
                if (_s != null) {
                    return _s;
                }
            }
            return string.Empty;
        }
    }

	/// <summary>
	/// A missing flag means the video is treated as existing. Only GalleryApi.VideoExist writes it
	/// as false.
	/// </summary>
	public bool videoExist {
		get {
			if (_jsonObj.HasField (VIDEO_EXIST)) {
				bool _s = _jsonObj.GetField (VIDEO_EXIST).b;
                Debug.Log(_s);
				return _s;
			}
				return true;
		}
	}

	public string queue {
		get {
			if (_jsonObj.HasField (QUEUE)) {
				return _jsonObj.GetField (QUEUE).str;
			}
			return string.Empty;
        }
    }
	
	/// <summary>
	/// A thumbnail is fetched again when none is stored or the stored file no longer exists.
	/// Creation time is taken only if the lookup returns something non-empty. SetField or AddField
	/// is chosen by whether the key already exists.
	/// </summary>
	public void getInfo ()
	{
		if (_videoPath == string.Empty)
		{
		_videoPath = GalleryApi.getVideoPathByID (_id.ToString());
		}

		if (_thumbPath == string.Empty) {
			_thumbPath = GalleryApi.getThumbPathByVideoPath (_videoPath);
		} else if (!GalleryApi.isFileExist(_thumbPath))
		{
			_thumbPath = GalleryApi.getThumbPathByVideoPath (_videoPath);
		}

		if (_creationTime == string.Empty) {
			string _s = GalleryApi.getCreationTimeByVideoPath (_videoPath);

			if (_s != string.Empty)
			{
				_creationTime = _s;
			}
		}

		if (_jsonObj.HasField (VIDEO_PATH))
		{
			_jsonObj.SetField (VIDEO_PATH, _videoPath);
        } else {
			_jsonObj.AddField (VIDEO_PATH, _videoPath);
		}

		if (_jsonObj.HasField (THUMB_PATH))
		{
			_jsonObj.SetField (THUMB_PATH, _thumbPath);
        } else {
			_jsonObj.AddField (THUMB_PATH, _thumbPath);
        }
    }
    
    public int id {
        get {
            return _id;
        }
    }

    public string videoPath {
        get {
            return _videoPath;
        }
    }
    
    /// <summary>
    /// Falls back to a new lookup only while the video is still flagged as existing. Otherwise it
    /// returns the stored path even though the file is missing.
    /// </summary>
    public string thumbPath {
        get {
            if (GalleryApi.isFileExist(_thumbPath))
            {
                return _thumbPath;
			} else if (videoExist) {
                _thumbPath = GalleryApi.getThumbPathByVideoPath(_videoPath);
            }
            return _thumbPath;
        }
    }
	
	/// <summary>
	/// Drops everything from the first '+' onward, so "12:30+02" becomes "12:30". The trimmed value
	/// is written back into the JSON on every read.
	/// </summary>
	public string creationTime {
		get {
			if (_creationTime == string.Empty && _jsonObj.HasField (CREATION_TIME)) {
				_creationTime = _jsonObj.GetField (CREATION_TIME).str;
			}

			_creationTime = _creationTime.Split ('+')[0];

			if (_jsonObj.HasField (CREATION_TIME)) {
				_jsonObj.SetField (CREATION_TIME, _creationTime);
			} else {
				_jsonObj.AddField (CREATION_TIME, _creationTime);
			}
			
			return _creationTime;
		}
	}

	public JSONObject jsonObj {
		get {
			return _jsonObj;
		}
	}
}
