// The host's commands: touches, messages from the native side, and the `show` report (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Commands
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static float F(string s) => float.Parse(s, NumberStyles.Float, Inv);
    static string F2(float f) => (Math.Round(f, 2) == 0 ? 0f : f).ToString("F2", Inv);
    static string V(Vector3 v) => "(" + F2(v.x) + ", " + F2(v.y) + ", " + F2(v.z) + ")";
    static void Warn(string s) => UnityEngine.Debug.LogWarning(s);
    static void Frame() => PlayerLoopHost.RunFrame();

    // Returns false to quit.
    public static bool Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return true;
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1);
        if (cmd != "type" && cmd != "send" && rest.Contains('#')) rest = rest.Substring(0, rest.IndexOf('#'));
        rest = rest.Trim();
        var a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (cmd)
        {
            case "quit": return false;
            case "wait":
                int n = Math.Max(1, (int)Math.Ceiling(F(a[0]) / PlayerLoopHost.FrameTime - 1e-3));
                for (int i = 0; i < n; i++) Frame();
                return true;
            case "click":
            {
                var go = Find(rest);
                if (go != null) { Send(go, "OnPress", true); Send(go, "OnPress", false); Send(go, "OnClick", null); }
                else
                {
                    if (!PlayerLoopHost.GuiButtonsDrawn.Contains(rest)) Warn("no active object at " + rest);
                    PlayerLoopHost.PressGuiButton(rest);
                }
                break;
            }
            case "drag":
            {
                var path = string.Join(" ", a.Take(a.Length - 2));
                var go = Find(path);
                if (go == null) Warn("no active object at " + path);
                else { Send(go, "OnPress", true); Send(go, "OnDrag", new Vector2(F(a[^2]), F(a[^1]))); Send(go, "OnPress", false); }
                break;
            }
            case "type":
            {
                var path = a.Length > 0 ? a[0] : "";
                var text = rest.Length > path.Length ? rest.Substring(path.Length + 1) : "";
                var input = Find(path)?.GetComponent<UIInput>();
                if (input == null) Warn("no active object at " + path);
                else { input.value = text; input.Submit(); }
                break;
            }
            case "send":
            {
                var go = Find(a[0]);
                var parts = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (go == null) Warn("no active object at " + a[0]);
                else go.SendMessage(parts[1], parts.Length > 2 ? parts[2] : "");
                break;
            }
            case "swipe":
                Fingers(new[] { new Vector2(F(a[0]), F(a[1])) }, new[] { new Vector2(F(a[2]), F(a[3])) });
                break;
            case "pinch":
            {
                float x = F(a[0]), y = F(a[1]), d0 = F(a[2]) / 2, d1 = F(a[3]) / 2;
                Fingers(new[] { new Vector2(x - d0, y), new Vector2(x + d0, y) }, new[] { new Vector2(x - d1, y), new Vector2(x + d1, y) });
                break;
            }
            case "show": Show(); break;
            default: Warn("unknown command: " + line); return true;
        }
        Frame();
        return true;
    }

    static void Send(GameObject go, string method, object value)
    {
        if (go.activeInHierarchy) go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    // One finger per start point: Began, five Moved steps, Ended, one frame each.
    static void Fingers(Vector2[] from, Vector2[] to)
    {
        const int steps = 5;
        for (int s = 0; s <= steps + 1; s++)
        {
            PlayerLoopHost.Touches.Clear();
            for (int f = 0; f < from.Length; f++)
            {
                var phase = s == 0 ? TouchPhase.Began : s > steps ? TouchPhase.Ended : TouchPhase.Moved;
                var pos = from[f] + (to[f] - from[f]) * (Math.Min(s, steps) / (float)steps);
                var delta = phase == TouchPhase.Moved ? (to[f] - from[f]) / steps : Vector2.zero;
                PlayerLoopHost.Touches.Add(new Touch { fingerId = f, position = pos, deltaPosition = delta, deltaTime = PlayerLoopHost.FrameTime, phase = phase, tapCount = 1 });
            }
            Frame();
        }
        PlayerLoopHost.Touches.Clear();
    }

    public static string PathOf(GameObject go)
    {
        var names = new List<string>();
        for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
        return string.Join("/", names);
    }

    // PATH: names joined with '/', matched against the end of the hierarchy path; first active match,
    // or the N-th with a trailing [N] (for objects that share a name, such as a prefab's clones).
    public static GameObject Find(string path)
    {
        int n = 1, open = path.LastIndexOf('[');
        if (path.EndsWith("]") && open > 0 && int.TryParse(path.Substring(open + 1, path.Length - open - 2), out n)) path = path.Substring(0, open);
        var want = path.Split('/');
        foreach (var go in PlayerLoopHost.AllGameObjects())
        {
            if (!go.activeInHierarchy) continue;
            var t = go.transform; int i = want.Length - 1;
            while (i >= 0 && t != null && t.name == want[i]) { t = t.parent; i--; }
            if (i < 0 && --n == 0) return go;
        }
        return null;
    }

    static void Show()
    {
        var gos = PlayerLoopHost.AllGameObjects().Where(g => g.activeInHierarchy).ToList();
        IEnumerable<(string path, T c)> All<T>() where T : Behaviour =>
            gos.SelectMany(g => g.GetComponents<T>().Where(c => c.enabled).Select(c => (PathOf(g), c)));
        var o = Console.Out;
        foreach (var (p, l) in All<UILabel>()) o.WriteLine("label " + p + ": " + (l.text ?? "").Replace("\r", "").Replace("\n", "\\n"));
        foreach (var (p, s) in All<UISprite>()) o.WriteLine("sprite " + p + ": " + s.spriteName);
        foreach (var (p, t) in All<UITexture>())
            o.WriteLine("texture " + p + ": " + (t.mainTexture == null ? "none" : t.mainTexture.width + "x" + t.mainTexture.height));
        foreach (var b in PlayerLoopHost.GuiButtonsDrawn) o.WriteLine("button: " + b);
        foreach (var (p, c) in All<Camera>()) o.WriteLine("camera " + p + ": pos " + V(c.transform.position) + " rot " + V(c.transform.eulerAngles));
        foreach (var (p, an) in All<Animation>())
            foreach (AnimationState st in an)
                if (st.enabled) o.WriteLine("animation " + p + ": " + st.name + " time " + F2(st.time) + " speed " + F2(st.speed));
        o.WriteLine("--");
    }
}
