/*
 * Plays one gallery video through an IMediaPlayer, keeps a UISlider in step with its position, and
 * passes gallery, alert and sharing actions on to other controllers. ReturnToPause is the shared
 * state: Update pauses the player whenever it is running while the flag is set, Load and Play
 * clear it, and WaitFromLoad sets it again one second after a load.
 */
using UnityEngine;
using System.Collections;

public class AndroidPlayerController : MonoBehaviour {
	
	private string Filename;

	private bool isLoaded = false;
	private bool ReturnToPause = true;
	private IMediaPlayer mediaPlayer;
	private bool doStop = false;
	private float stopTime = 0f;

	public UISlider uiSlider;
	private bool SliderDragging = false;

	public static AndroidPlayerController Instance;
	public static GalleryItemDO CurrentDO;

	void JavaMessage(string message) {
		Debug.Log ("Load video: " + message);
		GalleryApi.ReceiveVideoPath (message);
		Load (message);
		RootController.instance.loadAndroidPlayer ();

	}

	void JavaCanceled(string message) {
		Zaltabex.VideoPlayer.PlayerAPI.GoBackToScene ();
	}


	void AlertYes() {
		AlertApi.ReceiveResult (0);
	}

	void AlertNo() {
		AlertApi.ReceiveResult (1);
	}

	// Use this for initialization
	void Awake () {
		Instance = this;

	}

	void Start()
	{
		uiSlider.GetComponent<MovieSlider>().SliderDragged += OnSliderChanged;
		uiSlider.GetComponent<MovieSlider>().SliderReleased += OnSliderReleased;
		mediaPlayer = MediaPlayerCtrl.Instance;
	}

	void OnDestroy()
	{
		uiSlider.GetComponent<MovieSlider>().SliderDragged -= OnSliderChanged;
		uiSlider.GetComponent<MovieSlider>().SliderReleased -= OnSliderReleased;
	}

	public void OnSliderChanged()
	{
		Debug.Log ("Change!");
		SliderDragging = true;
		// Maps the 0..1 slider value onto the duration and rounds it, so a value of 0.25 with a
		// duration of 8000 seeks to 2000.
		mediaPlayer.SetSeekPosition(Mathf.RoundToInt(uiSlider.value * mediaPlayer.GetDuration()));
		if(mediaPlayer.IsPaused())
		{
			// A paused player is started here with the flag set, so the next Update pauses it
			// again at the new position.
			ReturnToPause = true;
			mediaPlayer.Play(0);
		}
	}

	public void OnSliderReleased()
	{
		SliderDragging = false;
		Debug.Log ("Release!");
	}

	void Update () {
		// The slider follows playback only while no drag is in progress, so it does not overwrite
		// the position the user is dragging to.
		if (!MediaPlayerCtrl.Instance.IsPaused () && !SliderDragging) {
			uiSlider.value = (float)mediaPlayer.GetSeekPosition () / (float)mediaPlayer.GetDuration ();
		} 
		if (!mediaPlayer.IsPaused () && ReturnToPause) {
			mediaPlayer.Pause();
		}
	}

	public void Unload() {
		mediaPlayer.UnLoad ();
	}

	public void Load(string videoPath)
	{
		SliderDragging = false;
		Filename = videoPath;
		// Without a player instance yet, the path is stored on MediaPlayerCtrl.PathToLoad instead
		// of being loaded directly.
		if (MediaPlayerCtrl.Instance != null)
			MediaPlayerCtrl.Instance.Load (Filename, 0);
		else
			MediaPlayerCtrl.PathToLoad = Filename;
		ReturnToPause = false;
		StartCoroutine (WaitFromLoad ());
	}

	/// <summary>
	/// Until this re-arms the flag one second after Load, Update lets the freshly loaded video run.
	/// </summary>
	IEnumerator WaitFromLoad() {
		yield return new WaitForSeconds (1f);
		ReturnToPause = true;
		
	}

	void Publish() {
		NativeAndroidController.UploadToYoutube (Filename);
	}

	void Delete() {
		// Rewinds the slider and seeks to the start before the video is unloaded and the item
		// removed.
		uiSlider.value = 0;
		OnSliderChanged ();
		Unload ();
		GalleryApi.deleteItem (CurrentDO);
		RootController.instance.loadGallery ();

	}

	void Play() {
		ReturnToPause = false;
		// A stopped player has to reload Filename before Play can start it.
		if (mediaPlayer.IsStopped()) {
			mediaPlayer.Load (Filename, 0);
		}
		mediaPlayer.Play (0);
		MediaPlayerView.SetVideoParams ();
	}
	
	void ShowInGame() {
		Debug.Log ("ShowInGame!");
		Zaltabex.VideoPlayer.PlayerAPI.ShowQueueInScene (CurrentDO.categoryId, CurrentDO.queue);
	}

	void RecordSimilar() {
		NativeAndroidController.ChooseVideo ();
	}

	void Pause() {
		mediaPlayer.Pause ();
	}
}
