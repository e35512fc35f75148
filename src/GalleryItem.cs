/*
 * Grid tile for one gallery recording. It shows a creation-time label, a thumbnail loaded from
 * disk and scaled to fit the image box, and a delete button whose visibility follows the shared
 * deleteMod flag. Data comes in through initWithData, and the thumbnail coroutine starts on both
 * Start and OnEnable. Clicking plays the video, or, when the video is flagged missing, offers to
 * delete the tile and its stored entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GalleryItem : MonoBehaviour
{
	const string TEXTURE_SHADER_NAME = "Unlit/Transparent Colored";
	const string ALERT_MAESSAGE_DELETE = "delete";
	const string ALERT_MAESSAGE_VIDEO_NOT_EXIST = "video_not_exist_delete";
	const string ALERT_YES = "button_yes";
	const string ALERT_NO = "button_no";

	GalleryItemDO _dataobj;

	Material _material;

    public float borderPadding = 5;

    public static float itemWidth = 300;	

	public static float itemHeight = 195;

	public static float imageWidth = 300;

	public static float imageHeight = 169;


	public UITexture ut;

	public GameObject deleteBtn;

	public UILabel label;

	public UISprite bgBlack;

	/// <summary>
	/// Shared by every tile; UpdateUI shows or hides each tile's delete button from it.
	/// </summary>
	public static bool deleteMod;

	/// <summary>
	/// The last tile whose video was started by a click.
	/// </summary>
	public static GalleryItem selected;

	public const int MAX_WIDTH = 300;

	public const int MAX_HEIGHT = 169;

	void Start ()
	{
		StartCoroutine (LoadImg());
    }

    /// <summary>
    /// Skips loading when the thumbnail file is missing, which leaves the previous texture in
    /// place. After a load the texture is shown at native size, then scaled by the smaller of the
    /// two fit ratios to keep its aspect. A 400x400 image gives 169/400 and 300/400, so 0.4225 is
    /// used and the tile becomes 169x169.
    /// </summary>
    IEnumerator LoadImg ()
    {
		if (_dataobj != null) {
            label.text = dataobj.creationTime;
			if (dataobj  != null)
			{
				label.text = dataobj.creationTime;
			}
            string thumbPath = _dataobj.thumbPath;
            if (GalleryApi.isFileExist(thumbPath))
			{ 
				
				var www = new WWW (thumbPath);
                // One material per tile; each load replaces (and frees) the previous texture.
                if (_material == null) _material = new Material(Shader.Find(TEXTURE_SHADER_NAME));
                ut.material = _material;
                yield return www;
                // Frees the previous texture before the new one is assigned, so repeated loads on
                // the same tile don't pile up textures.
                Destroy(ut.material.mainTexture);
                ut.material.mainTexture = www.texture;
                www.Dispose();
                ut.MakePixelPerfect();
				ut.depth = 11;
                Vector2 _size = new Vector2 (ut.width, ut.height);
                float uiScaleCoefY = imageHeight / _size.y;
                float uiScaleCoefX = imageWidth / _size.x;
                float uiScaleCoef = (uiScaleCoefY > uiScaleCoefX) ? (uiScaleCoefX) : (uiScaleCoefY);
                if (ut.material != null)
                {
					ut.width = (int)((_size.x) * uiScaleCoef);
             	   	ut.height = (int)((_size.y) * uiScaleCoef);
                }
            }
            UpdateUI();
        }
    }

	void OnEnable ()
	{
        UpdateUI(false);
        StartCoroutine (LoadImg());
    }

    public void UpdateUI(bool redraw = true)
    {
        if (dataobj != null)
        {
            label.text = dataobj.creationTime;
        }
        deleteBtn.SetActive (deleteMod);
            ut.gameObject.SetActive (false);
            ut.gameObject.SetActive (true);
    }

	public void initWithData (GalleryItemDO dataobj_)
	{
		_dataobj = dataobj_;
        UpdateUI();
    }

	public GalleryItemDO dataobj {
		get {
			return _dataobj;
		}
	}
    
    public void DeleteItem ()
    {
        ForcedDelete();
    }
	/// <summary>
	/// The tile is detached from its parent before Destroy. Destroy only takes effect at the end of
	/// the frame, so without this the grid relayout that follows would still see the tile.
	/// </summary>
	public void ForcedDelete ()
	{
		GalleryApi.deleteItem(dataobj);
		gameObject.transform.parent = null;
		Destroy (gameObject);
		CategoryController.instance.grid.UpdateItemsPositionsInGrid ();
	}

    /// <summary>
    /// A missing video can't be played, so the alert's yes button deletes the tile and the no
    /// button has no action.
    /// </summary>
    void OnClick ()
    {
		if (_dataobj.videoExist) {
			selected = this;
			GalleryApi.playVideo (dataobj);
		} else {
			AlertApi.ShowAlert (Zaltabex.VideoPlayer.PlayerAPI.GetLocalization(ALERT_MAESSAGE_VIDEO_NOT_EXIST), Zaltabex.VideoPlayer.PlayerAPI.GetLocalization(ALERT_YES), Zaltabex.VideoPlayer.PlayerAPI.GetLocalization(ALERT_NO), ForcedDelete, null);
		}
	}

    /// <summary>
    /// Rereads the wrapped JSON so that changes made to the stored entry show up in the label.
    /// </summary>
    public void UpdateView()
    {
		dataobj.getInfoFromJson ();
		UpdateUI (true);
    }
}
