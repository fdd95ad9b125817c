/*
 * Test helper for the screens: builds a view as its scene file would hold it (every object field
 * filled with a placeholder child), builds views when the game loads their scene, starts the game
 * with the persistent UI's transition, answers the parental gate and records dispatches and sounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DranoZa;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Screens
{
    static readonly Dictionary<string, Action> onLoad = new Dictionary<string, Action>();

    static Screens()
    {
        EngineHost.SceneLoading += s => { if (onLoad.TryGetValue(s.name, out var build)) build(); };
        EngineHost.Resetting += onLoad.Clear;
    }

    /// <summary>Starts the game, lets the intro scenes load and puts the UI transition into 10_PersistentUI.</summary>
    public static UITransitionView Start(bool keepData = false)
    {
        TestGame.Start(keepData);
        TestGame.Run(0.1f);
        return TestGame.Transition();
    }

    /// <summary>Builds T in the scene with its object fields filled (see Fill), then setUp, then wakes it.</summary>
    public static T Build<T>(string scene, Action<T> setUp = null) where T : Component
    {
        TestGame.InScene(scene);
        return TestGame.Build<T>(typeof(T).Name, c => { Fill(c); setUp?.Invoke(c); });
    }

    /// <summary>Builds T (as Build does) each time the game loads the scene.</summary>
    public static void OnLoad<T>(string scene, Action<T> setUp = null) where T : Component =>
        onLoad[scene] = () => Build(scene, setUp);

    /// <summary>Gives each null public GameObject or concrete component field a child object holding it, filled the
    /// same way to the given depth; a null array becomes empty.</summary>
    public static void Fill(Component c, int depth = 3)
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var t = f.FieldType;
            if (f.GetValue(c) != null) continue;
            if (t.IsArray) { f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0)); continue; }
            if (depth == 0 || t != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract)) continue;
            var go = new GameObject(f.Name);
            go.transform.SetParent(c.transform, false);
            if (t == typeof(GameObject)) { f.SetValue(c, go); continue; }
            var part = t == typeof(Transform) ? go.transform : go.AddComponent(t);
            Fill(part, depth - 1);
            f.SetValue(c, part);
        }
    }

    /// <summary>A placeholder child holding T, set up before the parent wakes.</summary>
    public static T Child<T>(Component parent, Action<T> setUp = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent.transform, false);
        var c = go.AddComponent<T>();
        Fill(c);
        setUp?.Invoke(c);
        return c;
    }

    /// <summary>Every dispatch of these keys on the context dispatcher from now on.</summary>
    public static List<IEvent> Heard(params object[] keys)
    {
        var heard = new List<IEvent>();
        foreach (var key in keys) TestGame.Root.context.dispatcher.AddListener(key, (EventCallback)heard.Add);
        return heard;
    }

    /// <summary>Gives the audio service a clip for each id (before its first use).</summary>
    public static void Sounds(params AudioId[] ids)
    {
        foreach (var id in ids) EngineHost.RegisterResource("Audio/" + id, new AudioClip { name = id.ToString() });
    }

    public static bool Playing(AudioId id) =>
        UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == id.ToString());

    /// <summary>Answers the open gate's sum rightly or wrongly and waits for its check.</summary>
    public static void Answer(FSGateView gate, bool right)
    {
        int sum = gate.task.text.Split('+', '=').Take(2).Sum(s => int.Parse(s.Trim()));
        gate.OnNumberClick((right ? sum : sum + 1).ToString());
        TestGame.Run(0.6f);
    }

    public static int Loaded(string scene) =>
        Enumerable.Range(0, SceneManager.sceneCount).Count(i => SceneManager.GetSceneAt(i).name == scene);
}
