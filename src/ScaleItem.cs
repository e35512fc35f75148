using UnityEngine;

/// <summary>
/// Base of components that size themselves to the screen: the sprite on the same object (if any)
/// and the UI units per screen pixel of its UIRoot.
/// </summary>
public abstract class ScaleItem : MonoBehaviour
{
	protected UISprite _sprite;
	protected float _pixelSizeAdjustment = 1f;

	// Start, not Awake: a clone is parented under its UIRoot only after Awake.
	protected virtual void Start ()
	{
		_sprite = GetComponent<UISprite> ();
		_pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment (gameObject);
	}
}
