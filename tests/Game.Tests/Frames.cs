using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts from an empty engine: no scenes, time at zero, saves in a fresh temporary folder.
public abstract class FrameTest : IDisposable
{
    protected readonly string dataDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected FrameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataDir);
        Engine.Reset();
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
