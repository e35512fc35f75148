/*
 * Drives a sprite-swapping button that can be switched off. Missing references are filled in from
 * child components in both Start and OnEnable, and ExecuteInEditMode makes this happen in the
 * editor as well. Deactivate disables the listener and shows pressedSprite; while deactivated,
 * OnPress changes nothing, so the button keeps showing the pressed look.
 */
using UnityEngine;
namespace Zaltabex.UI
{
	[ExecuteInEditMode]
	public class SavesUIButton : MonoBehaviour
	{
		public UISprite target;

		public string normalSprite;

		public string pressedSprite;

		public ButtonListener button;

		public UILabel label;

		private bool activated = true;

		private void Start()
		{
			if (target == null)
			{
				target = GetComponentInChildren<UISprite>();
			}
			if (label == null)
			{
				label = GetComponentInChildren<UILabel>();
			}
			if (button == null)
			{
				button = GetComponentInChildren<ButtonListener>();
			}
		}

		private void OnEnable()
		{
			if (target == null)
			{
				target = GetComponentInChildren<UISprite>();
			}
			if (label == null)
			{
				label = GetComponentInChildren<UILabel>();
			}
			if (button == null)
			{
				button = GetComponentInChildren<ButtonListener>();
			}
		}

		private void OnPress(bool isDown)
		{
			if (activated)
			{
				// Pressing shows pressedSprite and releasing restores normalSprite.
				target.spriteName = ((!isDown) ? normalSprite : pressedSprite);
				target.MakePixelPerfect();
			}
		}

		public void Activate()
		{
			button.enabled = true;
			target.spriteName = normalSprite;
			target.MakePixelPerfect();
			activated = true;
		}

		public void Deactivate()
		{
			button.enabled = false;
			target.spriteName = pressedSprite;
			target.MakePixelPerfect();
			activated = false;
		}
	}
}
