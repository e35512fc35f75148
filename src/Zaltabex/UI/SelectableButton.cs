/*
 * Cycles a button through indexed states, each with a sprite, an optional pressed sprite and an
 * optional label colour. Clicking either moves on to the next state or only re-applies the current
 * one.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Zaltabex.UI
{
	public class SelectableButton : MonoBehaviour
	{
		public List<string> state_images_name;

		public List<string> state_pressed_images_name;

		public List<Color> state_label_color;

		private int state;

		public bool enable_auto_select = true;

		public int StateCount
		{
			get
			{
				if (state_images_name != null)
				{
					return state_images_name.Count;
				}
				// The state count is 0 when no sprite list is set.
				return 0;
			}
		}

		public int State
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}

		private void OnClick()
		{
			if (enable_auto_select)
			{
				// Select wraps any index past the end to 0, e.g. with three sprites, state 2
				// becomes 3 and then 0.
				State++;
				Select(state);
			}
			else
			{
				Select(state);
			}
		}

		private void OnPress(bool isDown)
		{
			if (isDown)
			{
				// Shows a pressed sprite only if this state has one; otherwise the current sprite
				// stays.
				if (state_pressed_images_name.Count > state)
				{
					gameObject.GetComponentInChildren<UISprite>().spriteName = state_pressed_images_name[state];
				}
			}
			else
			{
				Select(state);
			}
		}

		public void Select(int selection_index)
		{
			// Any index not below the sprite count falls back to state 0.
			State = ((state_images_name.Count > selection_index) ? selection_index : 0);
			gameObject.GetComponentInChildren<UISprite>().spriteName = state_images_name[state];
			// A label colour is optional for each state and is applied only when the list has an
			// entry for it.
			if (state_label_color.Count > state)
			{
				gameObject.GetComponentInChildren<UILabel>().color = state_label_color[state];
			}
		}
	}
}
