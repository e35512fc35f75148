// Stand-in for the video-playback plugin (MediaPlayerCtrl and its IMediaPlayer interface), written
// from this game's calls. A device stand-in: nothing is decoded; it keeps the play state and a
// position (milliseconds) that advances over game time while playing and stops at the duration.
using UnityEngine;

public interface IMediaPlayer
{
	void Load(string path, int seekPosition);
	void Play(int delay);
	void Pause();
	void UnLoad();
	bool IsPaused();
	bool IsStopped();
	int GetDuration();
	int GetSeekPosition();
	void SetSeekPosition(int position);
}

public class MediaPlayerCtrl : MonoBehaviour, IMediaPlayer
{
	enum State { NotReady, Playing, Paused, End }

	// Placeholder length of every clip (there is no video file to read it from).
	const int Duration = 10000;
	const int VideoWidth = 640;
	const int VideoHeight = 360;

	public static MediaPlayerCtrl Instance;
	// A path asked for before the player existed; loaded when it wakes.
	public static string PathToLoad;

	State state = State.NotReady;
	float position;
	Texture2D videoTexture;

	void Awake()
	{
		Instance = this;
		if (!string.IsNullOrEmpty(PathToLoad))
		{
			Load(PathToLoad, 0);
			PathToLoad = null;
		}
	}

	void OnDestroy()
	{
		if (Instance == this) Instance = null;
	}

	void Update()
	{
		if (state != State.Playing) return;
		position += Time.deltaTime * 1000f;
		if (position < Duration) return;
		position = Duration;
		state = State.End;
		Debug.Log("MediaPlayerCtrl: end of clip");
	}

	// Loading starts playback from the given position.
	public void Load(string path, int seekPosition)
	{
		Debug.Log("MediaPlayerCtrl: Load " + path);
		position = Mathf.Clamp(seekPosition, 0, Duration);
		state = State.Playing;
	}

	public void Play(int delay)
	{
		if (state == State.NotReady) return;
		if (state == State.End) position = 0;
		state = State.Playing;
		Debug.Log("MediaPlayerCtrl: Play at " + GetSeekPosition() + " ms");
	}

	public void Pause()
	{
		if (state != State.Playing) return;
		state = State.Paused;
		Debug.Log("MediaPlayerCtrl: Pause at " + GetSeekPosition() + " ms");
	}

	public void UnLoad()
	{
		Debug.Log("MediaPlayerCtrl: UnLoad");
		state = State.NotReady;
		position = 0;
	}

	public bool IsPaused()
	{
		return state == State.Paused;
	}

	public bool IsStopped()
	{
		return state == State.NotReady;
	}

	public int GetDuration()
	{
		return Duration;
	}

	public int GetSeekPosition()
	{
		return Mathf.RoundToInt(position);
	}

	public void SetSeekPosition(int position)
	{
		if (state != State.NotReady) this.position = Mathf.Clamp(position, 0, Duration);
		Debug.Log("MediaPlayerCtrl: Seek to " + GetSeekPosition() + " ms");
	}

	public Texture2D GetVideoTexture()
	{
		if (videoTexture == null) videoTexture = new Texture2D(VideoWidth, VideoHeight);
		return videoTexture;
	}

	// Frames would be copied into the texture here; there are none.
	public void UpdateVideoTexture() { }

	public int GetVideoWidth()
	{
		return VideoWidth;
	}

	public int GetVideoHeight()
	{
		return VideoHeight;
	}
}
