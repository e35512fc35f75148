/*
 * Shows the video texture on a UITexture and resizes it so its right edge meets a given world
 * point, keeping the height at Ratio times the width. The static instance set in Awake serves the
 * static calls.
 */
using UnityEngine;

public class MediaPlayerView : MonoBehaviour 
{
	static MediaPlayerView Instance = null;

	float Ratio = 0.5f;
	
	void Awake()
	{
		Instance = this;
	}
	
	void Start()
	{
		UITexture t = GetComponent<UITexture>();
		t.mainTexture = MediaPlayerCtrl.Instance.GetVideoTexture();
		MediaPlayerCtrl.Instance.UpdateVideoTexture();
	}
	
	public static void SetRightBorder(Vector3 worldPos)
	{
		UITexture t = Instance.GetComponent<UITexture>();
		// The point's x in parent space becomes the width; for example, x 800 gives 800 by 400.
		t.width = (int)Instance.transform.parent.InverseTransformPoint(worldPos).x;
		t.height = (int)(t.width * Instance.Ratio);
	}
	
	public static void SetVideoParams()
	{
		int videoWidth = MediaPlayerCtrl.Instance.GetVideoWidth();
		int videoHeight = MediaPlayerCtrl.Instance.GetVideoHeight();
	}
}
