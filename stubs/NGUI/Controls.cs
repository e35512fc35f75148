// Stand-in for the NGUI UI library: a small working replacement written from this game's calls.
// Input controls (text input, popup list, slider), the grid layout and the event listener.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public UILabel label;

	[SerializeField] string mValue = string.Empty;

	public bool isSelected { get; set; }

	// A new value is shown in the label and fires onChange.
	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = string.Empty;
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = value;
			Run(onChange);
		}
	}

	public void Submit()
	{
		Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		UIInput previous = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = previous; }
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	// Shows the selection.
	public UILabel textLabel;

	[SerializeField] string mSelection;

	// A new value fires onChange with current set to this list.
	public string value
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value) return;
			mSelection = value;
			if (textLabel != null) textLabel.text = value;
			UIPopupList previous = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = previous; }
		}
	}

	GameObject mOpen;

	// A tap opens the list of items (a child per item, named and labelled by it) or closes it.
	void OnClick()
	{
		if (mOpen != null) { Close(); return; }
		mOpen = NGUITools.AddChild<UIPanel>(gameObject).gameObject;
		foreach (string item in items)
		{
			UILabel label = NGUITools.AddChild<UILabel>(mOpen);
			label.name = item;
			label.text = item;
			label.gameObject.AddComponent<UIPopupListItem>().list = this;
		}
	}

	internal void Close()
	{
		Destroy(mOpen);
		mOpen = null;
	}
}

// One item of an open popup list: a tap selects it.
public class UIPopupListItem : MonoBehaviour
{
	public UIPopupList list;

	void OnClick()
	{
		list.value = name;
		list.Close();
	}
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}
}

// Lays out its children in cells: along x then down (Horizontal) or down then along x (Vertical),
// maxPerLine to a line (0 = one line).
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;
	public bool sorted;
	public bool hideInactive = true;

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
			if (!hideInactive || child.gameObject.activeSelf) children.Add(child);
		if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int along = 0, line = 0;
		foreach (Transform t in children)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * along, 0f - cellHeight * line, z)
				: new Vector3(cellWidth * line, 0f - cellHeight * along, z);
			if (++along >= maxPerLine && maxPerLine > 0)
			{
				along = 0;
				line++;
			}
		}
	}
}

// Turns the OnPress/OnDrag messages its GameObject receives into delegate calls.
public class UIEventListener : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	[NonSerialized] public BoolDelegate onPress;
	[NonSerialized] public VectorDelegate onDrag;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(gameObject, isPressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (onDrag != null) onDrag(gameObject, delta);
	}
}
