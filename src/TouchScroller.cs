/*
 * Vertical drags nudge the player slider by delta.y / 1000 and notify the controller; a release
 * ends the change.
 */
using UnityEngine;

public class TouchScroller : MonoBehaviour 
{
	void Start () 
	{
	
	}
		
	void OnDrag(Vector2 delta)
	{
		AndroidPlayerController.Instance.uiSlider.sliderValue += delta.y / 1000;
		AndroidPlayerController.Instance.OnSliderChanged();
	}
	
	void OnPress(bool pressed)
	{
		if(!pressed)
			AndroidPlayerController.Instance.OnSliderReleased();
	}
}
