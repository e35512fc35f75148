/*
 * Each frame, sizes the background to screen width by half screen height, through transform scale
 * or sprite size.
 */
using UnityEngine;

public class BackgroundGradientScale : ScaleItem
{
	void Update()
	{
		float width = Screen.width * _pixelSizeAdjustment;
		float height = Screen.height * 0.5f * _pixelSizeAdjustment;
		if(_sprite == null)
		{
			transform.localScale = new Vector3(width, height, 1f);
		}
		else
		{
			_sprite.width = (int)width;
			_sprite.height = (int)height;
		}
	}
}
