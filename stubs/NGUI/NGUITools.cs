// Stand-in for the NGUI UI library: a small working replacement written from this game's calls.
// Helpers (NGUITools), NGUI's list type (BetterList) and its serializable callbacks (EventDelegate).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

public static class NGUITools
{
	// Instantiates the prefab under the parent at local zero, unit scale, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		Attach(parent, go);
		return go.AddComponent<T>();
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
			if (cam.enabled && (cam.cullingMask & (1 << layer)) != 0) return cam;
		return null;
	}
}

public class BetterList<T>
{
	public T[] buffer = new T[8];
	public int size;

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; i++) yield return buffer[i];
	}
}

// A callback that survives Instantiate: a MonoBehaviour target and a method name are serialized
// (so a clone's copy points at the clone); any other delegate, e.g. a closure, is kept unserialized.
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	[NonSerialized] Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public EventDelegate(Callback call)
	{
		if (call.Target is MonoBehaviour mb)
		{
			target = mb;
			methodName = call.Method.Name;
		}
		else mCallback = call;
	}

	public void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m == null) continue;
			try { m.Invoke(target, null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return;
		}
		Debug.LogWarning("EventDelegate: " + target.GetType().Name + " has no method " + methodName);
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		list.Add(new EventDelegate(callback));
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// Copied: a callback may change the list.
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}
}
