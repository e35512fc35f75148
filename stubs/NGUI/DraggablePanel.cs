// Stand-in for the NGUI UI library: a small working replacement written from this game's calls.
// Scrolling panels: the panel's transform moves and its clip range moves the other way, so the
// visible area stays put while the content scrolls.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	// Which axes drag (0 = fixed).
	public Vector3 scale = Vector3.one;

	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	protected Transform mTrans
	{
		get { return transform; }
	}

	// Bounds of the child widgets in the panel's local space.
	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans); }
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	public void MoveRelative(Vector3 relative)
	{
		mTrans.localPosition += relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
	}

	public virtual bool RestrictWithinBounds(bool instant)
	{
		Bounds b = bounds;
		Vector3 offset = panel.CalculateConstrainOffset(b.min, b.max);
		if (offset.magnitude <= 0.001f) return false;
		if (instant) MoveRelative(offset);
		else SpringPanel.Begin(gameObject, mTrans.localPosition + offset, 13f);
		return true;
	}

	// Puts the content's top-left corner at the clip area's top-left corner.
	public void ResetPosition()
	{
		DisableSpring();
		Bounds b = bounds;
		if (b.size == Vector3.zero) return;
		Vector4 cr = panel.clipRange;
		float x = scale.x != 0f ? cr.x - cr.z * 0.5f - b.min.x : 0f;
		float y = scale.y != 0f ? cr.y + cr.w * 0.5f - b.max.y : 0f;
		MoveRelative(new Vector3(x, y, 0f));
	}

	public void Press(bool pressed)
	{
		if (pressed) DisableSpring();
		else RestrictWithinBounds(false);
	}

	public void Drag(Vector2 delta)
	{
		DisableSpring();
		float k = UIRoot.GetPixelSizeAdjustment(gameObject);
		MoveRelative(new Vector3(delta.x * scale.x * k, delta.y * scale.y * k, 0f));
	}
}

// Forwards presses and drags on a panel's content to its draggable panel.
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	protected void OnPress(bool pressed)
	{
		if (enabled && FindPanel()) draggablePanel.Press(pressed);
	}

	protected void OnDrag(Vector2 delta)
	{
		if (enabled && FindPanel()) draggablePanel.Drag(delta);
	}

	bool FindPanel()
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		return draggablePanel != null;
	}
}

// Eases a panel towards a target local position over game time, shifting its clip range back.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * Time.deltaTime));
		if ((target - after).magnitude < 0.5f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null) return;
		Vector3 offset = after - before;
		Vector4 cr = panel.clipRange;
		cr.x -= offset.x;
		cr.y -= offset.y;
		panel.clipRange = cr;
	}
}

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled || !w.gameObject.activeInHierarchy) continue;
			float hw = w.width * 0.5f, hh = w.height * 0.5f;
			for (int i = 0; i < 4; i++)
			{
				Vector3 corner = new Vector3(i < 2 ? -hw : hw, i % 2 == 0 ? -hh : hh, 0f);
				Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (any) b.Encapsulate(p);
				else b = new Bounds(p, Vector3.zero);
				any = true;
			}
		}
		return b;
	}
}
