// Stand-in for Unity (the engine) — plain, for this project: the player loop (life cycle,
// coroutines, deferred destroys), Time, and the hooks the host program drives it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Simulates the engine's frame loop for a host program. RunFrame advances Time by a fixed
    /// step, then runs pending Start calls, Update, coroutine steps, animation ticks, LateUpdate
    /// and OnGUI on live behaviours. It then carries out the destroys whose time has come.
    /// Life-cycle messages are found by name through reflection and cached by type, name and
    /// parameter count, and a message that returns an IEnumerator becomes a coroutine. Activation
    /// changes go through Refresh for Awake, OnEnable and OnDisable. Cloner copies an object tree
    /// by its serialized fields, then registers and wakes the copies.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    // Host-only hooks (not part of the engine's API): the host program drives the game through these.
    public static class PlayerLoopHost
    {
        public const float FrameTime = 1f / 30f;
        static readonly List<GameObject> s_All = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> s_Destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<string> s_ButtonsDrawing = new List<string>();
        static List<string> s_ButtonsDrawn = new List<string>();
        internal static string s_ButtonToPress;

        public static readonly List<Touch> Touches = new List<Touch>();
        public static IReadOnlyList<string> GuiButtonsDrawn => s_ButtonsDrawn;
        public static void PressGuiButton(string text) => s_ButtonToPress = text;
        public static void SetDataPath(string dir) => Application.persistentDataPath = dir;

        internal static void Register(GameObject g) => s_All.Add(g);

        // Every live GameObject: roots in creation order, each followed by its children depth-first.
        public static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (var g in s_All.ToArray())
                if (!g.m_Dead && g.transform.m_Parent == null)
                    foreach (var d in g.SelfAndDescendants()) if (!d.m_Dead) yield return d;
        }
        static List<Behaviour> Behaviours() =>
            AllGameObjects().SelectMany(g => g.m_Components).OfType<Behaviour>().Where(b => !b.m_Dead).ToList();

        public static void RunFrame()
        {
            Time.frameCount++;
            // Each frame is a fixed 1/30 s scaled by timeScale, whereas Unity measures the real
            // time between frames; at timeScale 0.5 every frame adds about 0.0167 s to Time.time.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            foreach (var b in Behaviours())
                if (b.m_Started && b.isActiveAndEnabled && !b.m_Dead) Life(b, "Update");
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_Owner.m_Dead || c.m_Step == Time.frameCount || !Ready(c)) continue;
                Step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
            foreach (var b in Behaviours())
                if (b is Animation a && a.isActiveAndEnabled) a.Tick(Time.deltaTime);
            foreach (var b in Behaviours())
                if (b.m_Started && b.isActiveAndEnabled && !b.m_Dead) Life(b, "LateUpdate");
            s_ButtonsDrawing.Clear();
            foreach (var b in Behaviours())
                if (b.m_Awoken && b.isActiveAndEnabled && !b.m_Dead) Life(b, "OnGUI");
            s_ButtonsDrawn = new List<string>(s_ButtonsDrawing);
            s_ButtonToPress = null;
            for (int guard = 0; guard < 100; guard++)
            {
                var due = s_Destroys.Where(d => d.at <= Time.time + 1e-4f).ToList();
                if (due.Count == 0) break;
                s_Destroys.RemoveAll(d => d.at <= Time.time + 1e-4f);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var pending = Behaviours().Where(b => b.m_Awoken && !b.m_Started && b.isActiveAndEnabled).ToList();
                if (pending.Count == 0) return;
                foreach (var b in pending)
                    if (!b.m_Started && !b.m_Dead && b.isActiveAndEnabled) { b.m_Started = true; Life(b, "Start"); }
            }
        }

        // As a device app closing: OnApplicationPause(true), then OnApplicationQuit, to every awake
        // component of an active object; then the preferences are saved.
        public static void Quit()
        {
            var all = Behaviours().OfType<MonoBehaviour>().Where(b => b.m_Awoken && b.gameObject.activeInHierarchy).ToList();
            foreach (var b in all) if (!b.m_Dead) Call(b, "OnApplicationPause", true);
            foreach (var b in all) if (!b.m_Dead) Call(b, "OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        // Forgets every object and resets time, input and preference caches (for in-process tests).
        public static void Reset()
        {
            foreach (var g in s_All) { g.m_Dead = true; foreach (var c in g.m_Components) c.m_Dead = true; }
            s_All.Clear(); s_Coroutines.Clear(); s_Destroys.Clear(); Touches.Clear();
            s_ButtonsDrawing.Clear(); s_ButtonsDrawn = new List<string>(); s_ButtonToPress = null;
            Time.time = Time.deltaTime = 0; Time.frameCount = 0; Time.timeScale = 1;
            PlayerPrefs.ResetCache();
            Application.Levels.Clear();
        }

        // ---- activation ----
        internal static List<(GameObject, bool)> Snapshot(GameObject root) =>
            root.SelfAndDescendants().Select(g => (g, g.activeInHierarchy)).ToList();
        internal static void Propagate(List<(GameObject g, bool was)> before)
        {
            foreach (var (g, was) in before)
                if (!g.m_Dead && g.activeInHierarchy != was)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is Behaviour b) Refresh(b);
        }
        internal static void Refresh(Behaviour b)
        {
            if (b.m_Dead) return;
            var go = b.m_GameObject;
            if (go.activeInHierarchy && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Life(b, "Awake");
                if (b.m_Dead) return;
            }
            bool should = b.m_Awoken && b.enabled && go.activeInHierarchy;
            if (should && !b.m_OnEnabled) { b.m_OnEnabled = true; Life(b, "OnEnable"); }
            else if (!should && b.m_OnEnabled) { b.m_OnEnabled = false; Life(b, "OnDisable"); }
            if (!go.activeInHierarchy && b is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o, float at) => s_Destroys.Add((o, at));
        internal static void DestroyNow(Object o)
        {
            if (o is null || o.m_Dead) return;
            if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (o is GameObject go)
            {
                var gos = go.SelfAndDescendants().ToList();
                var comps = gos.SelectMany(g => g.m_Components).ToList();
                foreach (var b in comps.OfType<Behaviour>()) if (b.m_OnEnabled) { b.m_OnEnabled = false; Life(b, "OnDisable"); }
                foreach (var b in comps.OfType<Behaviour>()) if (b.m_Awoken && !b.m_Dead) { Life(b, "OnDestroy"); }
                foreach (var b in comps.OfType<MonoBehaviour>()) b.StopAllCoroutines();
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                foreach (var c in comps) c.m_Dead = true;
                foreach (var g in gos) { g.m_Dead = true; s_All.Remove(g); }
            }
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.m_OnEnabled) { b.m_OnEnabled = false; Life(b, "OnDisable"); }
                    if (b.m_Awoken) Life(b, "OnDestroy");
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                }
                c.m_GameObject?.m_Components.Remove(c);
                c.m_Dead = true;
            }
            else o.m_Dead = true;
        }

        // ---- calling methods by name ----
        internal static MethodInfo FindMethod(Type t, string name, int paramCount)
        {
            var key = (t, name, paramCount);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var bt = t; bt != null && m == null; bt = bt.BaseType)
                m = bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.ContainsGenericParameters);
            return s_Methods[key] = m;
        }
        static void Life(Behaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name, 0);
            if (m != null && Invoke(m, b, null) is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e, null);
        }
        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return null;
        }
        // A message by name: the one-parameter form gets the value; a method without parameters is
        // called even when a value is sent.
        internal static bool Call(MonoBehaviour mb, string name, object value)
        {
            var m = value == null ? null : FindMethod(mb.GetType(), name, 1);
            bool one = m != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value);
            if (!one) m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            if (Invoke(m, mb, one ? new[] { value } : null) is IEnumerator e) StartCoroutine(mb, e, null);
            return true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (mb.m_Dead || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return new Coroutine { m_Done = true };
            }
            var c = new Coroutine { m_Owner = mb, m_Root = routine, m_Method = method };
            mb.m_Coroutines.Add(c);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            c.m_Step = Time.frameCount;
            bool more;
            try { more = c.m_Root.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; }
            if (!more || c.m_Done) { c.Stop(); return; }
            var y = c.m_Root.Current;
            if (y is IEnumerator nested) y = StartCoroutine(c.m_Owner, nested, null);
            c.m_Wait = y;
            if (y is WaitForSeconds w) c.m_WaitUntil = Time.time + w.m_Seconds;
        }
        static bool Ready(Coroutine c) => c.m_Wait switch
        {
            WaitForSeconds _ => Time.time >= c.m_WaitUntil - 1e-4f,
            Coroutine n => n.m_Done,
            WWW w => w.Finish(),
            AsyncOperation a => a.isDone,
            _ => true,
        };
    }

    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var gos = new List<GameObject>();
            var pairs = new List<(Component, Component)>();
            GameObject Build(GameObject src, Transform parent)
            {
                var g = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, m_ActiveSelf = src.m_ActiveSelf };
                Transform st = src.transform, t = g.transform;
                map[src] = g; map[st] = t; gos.Add(g);
                t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
                if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
                foreach (var c in src.m_Components)
                {
                    if (c is Transform || c.m_Dead) continue;
                    var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.m_GameObject = g; g.m_Components.Add(nc);
                    map[c] = nc; pairs.Add((c, nc));
                }
                foreach (var ch in st.m_Children) Build(ch.gameObject, t);
                return g;
            }
            var root = Build(srcGo, null);
            root.name = srcGo.name + "(Clone)";
            if (pos.HasValue) { root.transform.localPosition = pos.Value; root.transform.localRotation = rot.Value; }
            foreach (var (s, d) in pairs) CopyFields(s, d, map, 0);
            foreach (var g in gos) PlayerLoopHost.Register(g);
            foreach (var g in gos)
                if (g.activeInHierarchy)
                    foreach (var c in g.m_Components.ToArray()) if (c is Behaviour b) PlayerLoopHost.Refresh(b);
            return (Object)map[original];
        }

        // Unity's serialization rule: public or [SerializeField] instance fields, not [NonSerialized],
        // of serializable types; the engine's own components keep all their fields.
        static FieldInfo[] Fields(Type t)
        {
            if (s_Fields.TryGetValue(t, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
            {
                bool engine = bt.Namespace == "UnityEngine" && bt != typeof(Object) && bt != typeof(Component) && bt != typeof(Behaviour) && bt != typeof(MonoBehaviour);
                foreach (var fi in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsDefined(typeof(NonSerializedAttribute)) || (fi.IsInitOnly && !engine)) continue;
                    if (engine || ((fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)) && Serializable(fi.FieldType)))
                        list.Add(fi);
                }
            }
            return s_Fields[t] = list.ToArray();
        }
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
            // Any struct counts as serializable here, whereas Unity serializes a custom struct
            // only when it is marked [Serializable].
            if (t.IsValueType) return true;
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var fi in Fields(src.GetType())) fi.SetValue(dst, Copy(fi.GetValue(src), fi.FieldType, map, depth));
        }
        // A serialized array or List is never null in a clone: Unity gives it an empty one.
        static object Copy(object v, Type ft, Dictionary<object, object> map, int depth)
        {
            if (v == null && ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (v == null && IsList(ft)) return Activator.CreateInstance(ft);
            // A null field of a serializable class type stays null in the clone, whereas Unity's
            // serializer gives such a field a new default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (v is string || ft.IsPrimitive || ft.IsEnum) return v;
            if (v is Array arr)
            {
                var et = arr.GetType().GetElementType();
                var na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(Copy(arr.GetValue(i), et, map, depth), i);
                return na;
            }
            if (v is IList list && IsList(v.GetType()))
            {
                var et = v.GetType().GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) nl.Add(Copy(e, et, map, depth));
                return nl;
            }
            if (depth > 7 || !v.GetType().IsDefined(typeof(SerializableAttribute), false) || (v.GetType().Namespace ?? "").StartsWith("System")) return v.GetType().IsValueType ? v : null;
            if (v.GetType().IsValueType) { var box = v; CopyFields(v, box, map, depth + 1); return box; }
            object copy;
            // The copy takes the value's runtime type, so a derived object keeps its type, whereas
            // Unity's plain serialization writes only the field's declared type.
            try { copy = Activator.CreateInstance(v.GetType(), true); }
            catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType()); }
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
