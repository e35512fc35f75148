// Stand-in for the NGUI UI library: a small working replacement written from this game's calls.
// Widgets keep their state (size, depth, colour, sprite, text, texture); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
	public int depth;
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Real NGUI re-finds the widget's panel here; these widgets do not cache one.
	public void ParentHasChanged() { }

	// Sprite art has no pixel size here, so a widget keeps its size; a texture has one.
	public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public Color effectColor = Color.black;
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMaterial;

	// Falls back to the material's texture, as the gallery sets only the material's.
	public Texture mainTexture
	{
		get { return mTexture != null ? mTexture : (mMaterial != null ? mMaterial.mainTexture : null); }
		set { mTexture = value; }
	}

	public Material material
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex == null) return;
		width = tex.width;
		height = tex.height;
	}
}

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement;
}

public class UIPanel : MonoBehaviour
{
	public int depth;
	public float alpha = 1f;
	// Centre x, centre y, width, height in the panel's local space.
	public Vector4 clipRange;

	// How far the panel has to move so that the given local bounds lie inside the clip area;
	// bounds larger than the area are moved to cover it instead.
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		float hw = clipRange.z * 0.5f, hh = clipRange.w * 0.5f;
		return new Vector3(
			Constrain(min.x, max.x, clipRange.x - hw, clipRange.x + hw),
			Constrain(min.y, max.y, clipRange.y - hh, clipRange.y + hh), 0f);
	}

	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		bool fits = max - min <= areaMax - areaMin;
		if (fits ? min < areaMin : min > areaMin) return areaMin - min;
		if (fits ? max > areaMax : max < areaMax) return areaMax - max;
		return 0f;
	}
}

public class UIRoot : MonoBehaviour
{
	public int activeHeight = 720;

	public float pixelSizeAdjustment
	{
		get { return (float)activeHeight / Screen.height; }
	}

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}
}

// Placed on the toolbar by the pedia view; screen-edge anchoring has nothing to do here.
public class UIAnchor : MonoBehaviour
{
}
