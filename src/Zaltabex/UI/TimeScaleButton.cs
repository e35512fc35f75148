/*
 * Cycles a time-scale button through sprite states and turns the current state into an animation
 * speed. The click handler that advances and wraps the state is registered in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Zaltabex.UI
{
	public class TimeScaleButton : MonoBehaviour
	{
		public UISprite target;

		public List<string> state_images_name;

		public List<string> state_pressed_images_name;

		public ButtonListener buttonListener;

		[HideInInspector]
		public int state;

		public float animationSpeed
		{
			get
			{
				// Each state lowers the speed by 0.2, e.g. state 0 gives 1 and state 2 gives 0.6.
				return 1f - state * 0.2f;
			}
		}

		public int StateCount
		{
			get
			{
				return (state_images_name == null) ? 0 : state_images_name.Count;
			}
		}

		private void Awake()
		{
			buttonListener.AddClickCallBack(delegate
			{
				state++;
				// Wraps back to 0 after the last sprite state.
				if (state >= StateCount)
				{
					state = 0;
				}
				Select(state);
			});
		}

		private void OnPress(bool isDown)
		{
			if (isDown)
			{
				if (state_pressed_images_name.Count > state)
				{
					target.spriteName = state_pressed_images_name[state];
				}
			}
			else
			{
				Select(state);
			}
		}

		public void Select(int selection_index)
		{
			// Any index not below the sprite count resets to 0.
			state = ((state_images_name.Count > selection_index) ? selection_index : 0);
			target.spriteName = state_images_name[state];
		}
	}
}
