/*
 * Sizes a slider's background, foreground and collider to 1.5 screen widths in UI units. Drags and
 * releases on either the thumb or the slider body are forwarded to the SliderDragged and
 * SliderReleased actions.
 */
using UnityEngine;

public class MovieSlider : MonoBehaviour
{
	public System.Action SliderDragged;
	public System.Action SliderReleased;
		
	void Awake()
	{
		UIWidget background = transform.Find("Background").GetComponent<UIWidget>();
		UIWidget foreground = transform.Find("Foreground").GetComponent<UIWidget>();
		UIWidget thumb = transform.Find("Thumb").GetComponent<UIWidget>();
		BoxCollider collider = GetComponent<BoxCollider>();
			
		int length = Mathf.RoundToInt(Screen.width * RootController.instance.androidPlayerRoot.GetComponent<UIRoot>().pixelSizeAdjustment * 1.5f);
		background.width = length;
		foreground.width = length;
		
		collider.size = Vector3.right * length + Vector3.up * 30;
		// Shifting the center by half a length makes the collider span x from 0 to length, 30
		// units high.
		collider.center = Vector3.right * length / 2;
		
		UIEventListener thumbListener = UIEventListener.Get(thumb.gameObject);
		thumbListener.onPress += OnThumbPress;
		thumbListener.onDrag += OnThumbDrag;
	}
	
	void OnThumbDrag(GameObject go, Vector2 delta)
	{
		SliderDragged();
	}

	void OnThumbPress(GameObject go, bool pressed)
	{
		// Only a release fires SliderReleased; pressing down does nothing.
		if(!pressed)
			SliderReleased();
	}
	
	void OnDrag(Vector2 delta)
	{
		SliderDragged();
	}
	
	void OnPress(bool pressed)
	{
		if(!pressed)
			SliderReleased();
	}
}
