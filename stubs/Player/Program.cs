// The host program: plays Unity's part (it calls the game's start and runs the frame loop of the
// Unity stand-in) and the touch screen's (it reads commands from standard input, see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
    public static int Main(string[] args) => Run(args, null);

    // start == null: call every static [RuntimeInitializeOnLoadMethod] method of the game assembly.
    public static int Run(string[] args, Action start)
    {
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        string data = "data";
        for (int i = 0; i < args.Length - 1; i++) if (args[i] == "--data") data = args[i + 1];
        data = Path.GetFullPath(data);
        Directory.CreateDirectory(data);
        PlayerLoopHost.SetDataPath(data);
        try { (start ?? StartGame)(); }
        catch (Exception e) { UnityEngine.Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
        PlayerLoopHost.RunFrame();
        Console.Out.Flush();
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            bool go;
            try { go = Commands.Run(line); }
            catch (Exception e) { UnityEngine.Debug.LogException(e); go = true; }
            Console.Out.Flush();
            if (!go) break;
        }
        PlayerLoopHost.Quit();
        Console.Out.Flush();
        return 0;
    }

    static void StartGame()
    {
        var game = Assembly.Load(new AssemblyName("Zaltabex"));
        Type[] types;
        try { types = game.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
        foreach (var t in types)
            foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)) && m.GetParameters().Length == 0)
                    m.Invoke(null, null);
    }
}
