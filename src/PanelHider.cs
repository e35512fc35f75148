/*
 * Slides the parent panel between its origin and a position offset by this object's own x, on a
 * click or on a horizontal drag beyond 30 units. Each tween step calls SetRightBorder, so the
 * video's width follows the panel.
 */
using UnityEngine;
using Holoville.HOTween;

public class PanelHider : MonoBehaviour 
{
	public Transform Background;
	
	private bool Hided=false;
	private Vector3 ShiftPos;
	private float SwypeAmount;
	
	void Start()
	{
		ShiftPos = new Vector3(-transform.localPosition.x, 0) * transform.parent.localScale.x;
		// A near-instant tween to the origin syncs the video width once at start.
		HOTween.To(transform.parent, 0.01f, new TweenParms().Prop("localPosition", Vector3.zero).OnUpdate(ProcessTween));
	}
	
	void OnClick()
	{
		SwypeAmount = 0;
		// Stops any running slide so the new one starts from the current position.
		HOTween.Kill(transform.parent);
		if(Hided)
			HOTween.To(transform.parent, 0.5f, new TweenParms().Prop("localPosition", Vector3.zero).OnUpdate(ProcessTween));
		else
			HOTween.To(transform.parent, 0.5f, new TweenParms().Prop("localPosition", ShiftPos).OnUpdate(ProcessTween));
		Hided = !Hided;
	}
	
	void OnDrag(Vector2 delta)
	{
		SwypeAmount = delta.x;
		if(SwypeAmount > 30 && Hided == false)
			OnClick();
		else if(SwypeAmount < -30 && Hided == true)
			OnClick();
	}
	
	void ProcessTween()
	{
		MediaPlayerView.SetRightBorder(transform.position);
	}	 
	
	void OnPress(bool pressed)
	{
		SwypeAmount = 0;
	}
}
