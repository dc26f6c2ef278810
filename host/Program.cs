// The start: does the Unity player's part and no more. It calls the game's [RuntimeInitializeOnLoadMethod]
// methods in Unity's order around the load of the first scene, then steps frames until the game quits or
// -frames N runs out. The other arguments reach Environment.GetCommandLineArgs() as the game reads them.
// Each line typed on standard input goes to the dev console between frames.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
    const string FirstScene = "Director";

    static int Main(string[] args)
    {
        int frames = -1;
        int i = Array.IndexOf(args, "-frames");
        if (i >= 0 && i + 1 < args.Length) frames = int.Parse(args[i + 1]);

        var game = Assembly.Load("Game");
        RunInitializers(game, RuntimeInitializeLoadType.BeforeSceneLoad);
        Engine.LoadFirstScene(FirstScene);
        RunInitializers(game, RuntimeInitializeLoadType.AfterSceneLoad);

        var typed = new ConcurrentQueue<string>();
        new System.Threading.Thread(() => { string line; while ((line = Console.In.ReadLine()) != null) typed.Enqueue(line); }) { IsBackground = true }.Start();
        for (int n = 0; (frames < 0 || n < frames) && !Engine.QuitRequested; n++)
        {
            while (typed.TryDequeue(out var line)) DevConsole.Console.Run(line);
            Engine.Step();
        }
        Console.WriteLine($"Stopped after {Time.frameCount} frames ({Time.time:F1} s of game time).");
        return 0;
    }

    static void RunInitializers(Assembly game, RuntimeInitializeLoadType when)
    {
        var methods = game.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == when);
        foreach (var m in methods) m.Invoke(null, null);
    }
}
