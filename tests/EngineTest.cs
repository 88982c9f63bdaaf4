using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine, an empty EventBus and prefs of its own; an exception logged by
/// a script fails the test.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly List<(string text, LogType type)> Logs = new List<(string, LogType)>();
    private readonly string prefsPath = Path.Combine(Path.GetTempPath(), $"prefs-{Guid.NewGuid():N}.json");

    protected EngineTest()
    {
        Engine.Reset();
        EventBus.ClearAllSubscriptions();
        PlayerPrefs.FilePath = prefsPath;
        Application.logMessageReceived += Record;
    }

    private void Record(string text, string stackTrace, LogType type) => Logs.Add((text, type));

    public virtual void Dispose()
    {
        Application.logMessageReceived -= Record;
        File.Delete(prefsPath);
        Assert.DoesNotContain(Logs, l => l.type == LogType.Exception);
    }

    /// <summary>
    /// Names of the clips started since the given index of Engine.Played.
    /// </summary>
    protected static List<string> PlayedSince(int index) => Engine.Played.Skip(index).Select(p => p.Clip.name).ToList();

    protected static GameObject Find(string name) => GameObject.Find(name) ?? throw new System.ArgumentException($"No active {name}");

    /// <summary>
    /// Starts the host in the scene and runs the frame in which its scripts start.
    /// </summary>
    protected static void Start(string scene)
    {
        Scenes.Start(scene);
        Engine.Step();
    }

    protected static void Click(string name)
    {
        Engine.Click(Find(name));
        Engine.Step();
    }

    protected static bool RunUntil(Func<bool> done, float seconds = 20f)
    {
        float end = Time.unscaledTime + seconds;
        while (!done() && Time.unscaledTime < end) Engine.Step();
        return done();
    }

    private static readonly KeyCode[] Arrows = { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D };

    /// <summary>
    /// Holds WASD toward the target each frame, as a player would, until done or the time is up.
    /// </summary>
    protected static bool Steer(Transform who, Func<Vector3> target, Func<bool> done, float seconds = 20f)
    {
        float end = Time.unscaledTime + seconds;
        while (!done() && Time.unscaledTime < end)
        {
            Vector3 d = target() - who.position;
            Hold(KeyCode.D, d.x > 0.05f);
            Hold(KeyCode.A, d.x < -0.05f);
            Hold(KeyCode.W, d.y > 0.05f);
            Hold(KeyCode.S, d.y < -0.05f);
            Engine.Step();
        }
        foreach (KeyCode key in Arrows) Input.ReleaseKey(key);
        return done();
    }

    private static void Hold(KeyCode key, bool down)
    {
        if (down) Input.PressKey(key);
        else Input.ReleaseKey(key);
    }

    protected static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    protected static T Asset<T>(params (string field, object value)[] fields) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        foreach (var (field, value) in fields) Engine.Set(asset, field, value);
        return asset;
    }
}
