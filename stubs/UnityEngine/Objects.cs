// Stand-in for Unity (the engine) — plain, for this project: Object, GameObject, Component,
// Behaviour, MonoBehaviour and their life cycle (driven by PlayerLoopHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_ids;
        internal bool m_Dead;
        internal int m_Id = ++s_ids;
        string m_Name = "";
        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.m_Id = ++s_ids; return o; }

        static bool Dead(Object o) => o is null || o.m_Dead;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && m_Dead;
        public override int GetHashCode() => m_Id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) PlayerLoopHost.ScheduleDestroy(obj, Time.time + t); }
        public static void DestroyImmediate(Object obj) { if (obj) PlayerLoopHost.DestroyNow(obj); }
        /// <summary>
        /// This does nothing in the stub, so it keeps nothing across scene loads. In Unity it keeps
        /// the target's root GameObject alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, position, rotation);

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in PlayerLoopHost.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                else foreach (var c in go.m_Components) if (type.IsInstanceOfType(c) && !c.m_Dead) found.Add(c);
            }
            var arr = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(arr);
            return arr;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        /// <summary>
        /// Any string can be set here, unlike Unity, which throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            var tr = new Transform { m_GameObject = this };
            m_Components.Add(tr);
            if (register) PlayerLoopHost.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)m_Components[0];
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Dead && m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Dead) return;
            var before = PlayerLoopHost.Snapshot(this);
            m_ActiveSelf = value;
            PlayerLoopHost.Propagate(before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (activeInHierarchy && c is Behaviour b) PlayerLoopHost.Refresh(b);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (!c.m_Dead && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        IEnumerable<Component> Own(Type type) => m_Components.Where(c => !c.m_Dead && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => (T[])Typed(typeof(T), Own(typeof(T)));

        static Array Typed(Type type, IEnumerable<Component> src)
        {
            var list = src.ToList();
            var arr = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
            return arr;
        }
        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var ch in transform.m_Children.ToArray())
                foreach (var g in ch.gameObject.SelfAndDescendants()) yield return g;
        }
        internal IEnumerable<Component> InChildren(Type type, bool includeInactive) =>
            SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.m_Components.ToArray()).Where(c => !c.m_Dead && type.IsInstanceOfType(c));
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)InChildren(typeof(T), includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => (T[])Typed(typeof(T), InChildren(typeof(T), includeInactive));
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined just gives an empty array here, and null from
        /// FindGameObjectWithTag, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            PlayerLoopHost.AllGameObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            if (activeInHierarchy)
                foreach (var c in m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Dead) got |= PlayerLoopHost.Call(mb, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject?.name ?? ""; set { if (m_GameObject != null) m_GameObject.name = value; } }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool m_Awoken, m_Started, m_OnEnabled;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (m_GameObject != null && m_GameObject.activeInHierarchy) PlayerLoopHost.Refresh(this); }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoopHost.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = PlayerLoopHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return PlayerLoopHost.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) { foreach (var c in m_Coroutines.ToArray()) if (c.m_Method == methodName) c.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_Coroutines.ToArray()) if (c.m_Root == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopAllCoroutines() { foreach (var c in m_Coroutines.ToArray()) c.Stop(); }

        // InvokeRepeating runs as a plain coroutine.
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (!gameObject.activeInHierarchy) return;
            // Because the repeat runs as a coroutine, StopAllCoroutines ends it here. In Unity
            // that call leaves InvokeRepeating running, and CancelInvoke stops it.
            PlayerLoopHost.StartCoroutine(this, Invoker(methodName, time, repeatRate), null);
        }
        IEnumerator Invoker(string methodName, float time, float repeatRate)
        {
            if (time > 0) yield return new WaitForSeconds(time);
            while (true)
            {
                if (enabled) PlayerLoopHost.Call(this, methodName, null);
                yield return repeatRate > 0 ? new WaitForSeconds(repeatRate) : null;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal string m_Method;
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_Step;
        internal bool m_Done;
        internal void Stop() { m_Done = true; m_Owner?.m_Coroutines.Remove(this); }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        /// <summary>
        /// progress here is only ever 0 or 1, taken from isDone. In Unity it rises through values
        /// in between while the operation runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
    }
}
