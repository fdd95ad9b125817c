/*
 * Test helper: plays the engine's part as the host example does. Start() resets the engine, points
 * PlayerPrefs at a fresh folder, builds the 01_Init root object with the context view and InitView
 * and wakes it; the game's own context, commands and mediators do the rest. The game's log is
 * captured so that a test can read it and see that no message, coroutine or tween threw.
 */
using System;
using System.IO;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

public static class TestGame
{
    public static StringWriter Log { get; private set; }
    public static GameContextView Root { get; private set; }

    /// <summary>Resets everything and starts the game; keepData keeps the saved PlayerPrefs of the last run.</summary>
    public static GameContextView Start(bool keepData = false, Action beforeStart = null)
    {
        Log = new StringWriter();
        Console.SetOut(Log);
        EngineHost.Reset();
        Singleton.ResetAll();
        if (!keepData || EngineHost.PersistentDataPath == null)
            EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        beforeStart?.Invoke();

        EngineHost.SetActiveScene("01_Init");
        var camera = new GameObject("Main Camera");
        var root = new GameObject("Init");
        root.SetActive(false);
        Root = root.AddComponent<GameContextView>();
        root.AddComponent<InitView>().cameraObject = camera;
        root.SetActive(true);
        EngineHost.Frame();
        return Root;
    }

    /// <summary>What the context's injection binder gives for T (the game's bound model or service).</summary>
    public static T Get<T>() => Root.context.injectionBinder.GetInstance<T>();

    public static void Dispatch(object key, object data = null) => Root.context.dispatcher.Dispatch(key, data);

    /// <summary>Makes the named scene active (creating it) so that new objects belong to it, as its file would hold them.</summary>
    public static void InScene(string name) => EngineHost.SetActiveScene(name);

    /// <summary>A new object with a component, built inactive and woken once its fields are set, as a scene load does.</summary>
    public static T Build<T>(string name, Action<T> setUp = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        var component = go.AddComponent<T>();
        setUp?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>The UI transition as 10_PersistentUI holds it, built there unless it is already.</summary>
    public static UITransitionView Transition()
    {
        InScene("10_PersistentUI");
        return UnityEngine.Object.FindObjectOfType<UITransitionView>()
            ?? Build<UITransitionView>("UITransition", v => v.cover = Build<FadeableCanvasGroup>("Cover", null, v.transform));
    }

    public static void Run(float seconds) => EngineHost.Run(seconds);

    public static bool Logged(string text) => Log.ToString().Contains(text);

    /// <summary>Fails when a message, coroutine, tween or command logged an exception.</summary>
    public static void AssertNoErrors()
    {
        string log = "\n" + Log.ToString();
        int i = log.IndexOf("\nException: ", StringComparison.Ordinal);
        Assert.True(i < 0, i < 0 ? "" : log.Substring(i, Math.Min(1500, log.Length - i)));
    }
}
