// The start: does the Unity player's part (UnityPlayer.Boot), then steps frames until the game quits or
// -frames N runs out. The other arguments reach Environment.GetCommandLineArgs() as the game reads them.
// Each line on standard input runs through the dev console between frames, one line a frame, once the game has
// created its console (-debug).
using System;
using System.Collections.Concurrent;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        int frames = -1;
        int i = Array.IndexOf(args, "-frames");
        if (i >= 0 && i + 1 < args.Length) frames = int.Parse(args[i + 1]);

        UnityPlayer.Boot();

        var typed = new ConcurrentQueue<string>();
        if (Console.IsInputRedirected)
            foreach (var line in Console.In.ReadToEnd().Split('\n')) { if (line.Trim().Length > 0) typed.Enqueue(line.TrimEnd('\r')); }
        else
            new System.Threading.Thread(() => { string line; while ((line = Console.In.ReadLine()) != null) typed.Enqueue(line); }) { IsBackground = true }.Start();
        for (int n = 0; (frames < 0 || n < frames) && !Engine.QuitRequested; n++)
        {
            if (typed.TryDequeue(out var line)) UnityPlayer.Type(line);
            Engine.Step();
        }
        Console.WriteLine($"Stopped after {Time.frameCount} frames ({Time.time:F1} s of game time).");
        return 0;
    }
}
