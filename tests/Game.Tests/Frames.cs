using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts from an empty engine (no scenes, time at zero), the game's static fields as they were before
/// the first test, and saves in a fresh temporary folder.
public abstract class FrameTest : IDisposable
{
    protected readonly string dataDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    static readonly List<(FieldInfo field, object value)> gameStatics = SnapshotGameStatics();

    protected FrameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataDir);
        Engine.Reset();
        RestoreGameStatics();
    }

    static List<(FieldInfo, object)> SnapshotGameStatics()
    {
        var list = new List<(FieldInfo, object)>();
        foreach (var type in typeof(Const).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    try { list.Add((f, f.GetValue(null))); } catch (Exception) { }
                }
        return list;
    }

    // Fields go back to their first values; collections that started empty are emptied again.
    static void RestoreGameStatics()
    {
        foreach (var (field, value) in gameStatics)
        {
            field.SetValue(null, value);
            if (value is IList list && !(value is Array)) list.Clear();
            else if (value is IDictionary dict) dict.Clear();
        }
    }

    /// Steps frames until the given game time has passed.
    protected static void RunFor(float seconds)
    {
        float end = Time.time + seconds;
        while (Time.time < end) Engine.Step();
    }

    public void Dispose()
    {
        Engine.Reset();
        if (System.IO.Directory.Exists(dataDir)) System.IO.Directory.Delete(dataDir, true);
    }
}
