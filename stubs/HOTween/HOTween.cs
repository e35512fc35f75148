// Stand-in for the HOTween tweening library (Holoville.HOTween): a small working replacement
// written from this game's calls. Tweens named fields or properties linearly over game time,
// driven each frame by a component on a "HOTween" GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal Action onUpdate;

		public TweenParms Prop(string propertyName, object endValue)
		{
			props.Add(new KeyValuePair<string, object>(propertyName, endValue));
			return this;
		}

		public TweenParms OnUpdate(Action callback)
		{
			onUpdate = callback;
			return this;
		}
	}

	public class Tweener
	{
		class Channel
		{
			public PropertyInfo property;
			public FieldInfo field;
			public object from;
			public object to;

			public void Set(object target, object value)
			{
				if (property != null) property.SetValue(target, value);
				else field.SetValue(target, value);
			}
		}

		readonly List<Channel> channels = new List<Channel>();
		readonly float duration;
		readonly Action onUpdate;
		float elapsed;

		internal readonly object target;
		internal bool finished;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			onUpdate = parms.onUpdate;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (KeyValuePair<string, object> prop in parms.props)
			{
				Channel c = new Channel { property = target.GetType().GetProperty(prop.Key, flags), to = prop.Value };
				if (c.property == null) c.field = target.GetType().GetField(prop.Key, flags);
				if (c.property == null && c.field == null)
					throw new ArgumentException("HOTween: " + target.GetType().Name + " has no property " + prop.Key);
				c.from = c.property != null ? c.property.GetValue(target) : c.field.GetValue(target);
				channels.Add(c);
			}
		}

		internal void Step(float deltaTime)
		{
			if (target is Object o && o == null)
			{
				finished = true;
				return;
			}
			elapsed += deltaTime;
			// Values move linearly here over game time; HOTween's default ease is EaseOutQuad, so
			// midway values differ from the library's.
			float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			foreach (Channel c in channels) c.Set(target, Lerp(c.from, c.to, t));
			finished = t >= 1f;
			if (onUpdate != null) onUpdate();
		}

		static object Lerp(object from, object to, float t)
		{
			switch (from)
			{
				case float f: return Mathf.Lerp(f, Convert.ToSingle(to), t);
				case Vector3 v3: return Vector3.Lerp(v3, (Vector3)to, t);
				case Vector2 v2: return Vector2.Lerp(v2, (Vector2)to, t);
				case Color col: return Color.Lerp(col, (Color)to, t);
				// Only float, Vector2, Vector3 and Color values are interpolated in this stub. Any
				// other type, such as an int or a Quaternion, stays at its start value and then
				// jumps to the end value on the last step. HOTween tweens ints and quaternions
				// smoothly.
				default: return t >= 1f ? to : from;
			}
		}
	}

	public static class HOTween
	{
		static readonly List<Tweener> tweens = new List<Tweener>();
		static Driver driver;

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (driver == null)
			{
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<Driver>();
			}
			Tweener tween = new Tweener(target, duration, parms);
			tweens.Add(tween);
			return tween;
		}

		public static void Kill(object target)
		{
			tweens.RemoveAll(t => t.target == target);
		}

		class Driver : MonoBehaviour
		{
			void Update()
			{
				foreach (Tweener t in tweens.ToArray())
				{
					if (!tweens.Contains(t)) continue;
					t.Step(Time.deltaTime);
					if (t.finished) tweens.Remove(t);
				}
			}
		}
	}
}
