/* Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are named groups of root objects; loading starts them empty. */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        internal readonly string name;
        internal SceneData(string name) { this.name = name; }

        internal static readonly SceneData DontDestroy = new SceneData("DontDestroyOnLoad");
        /// <summary>The scene new objects go to: the one a host is filling while it loads, else the active scene.</summary>
        internal static SceneData filling;
        internal static SceneData Active => filling ?? SceneManager.active;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects()
        {
            var d = data;
            return Engine.gameObjects.Where(g => !g.destroyed && g.transform.parent == null && g.sceneData == d).ToArray();
        }
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData active;
        sealed class Operation { internal AsyncOperation op; internal string name; internal LoadSceneMode mode; internal SceneData unload; internal int frame; }
        static readonly List<Operation> queue = new List<Operation>();

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            queue.Clear();
            scenes.Clear();
            // Starts with one scene named "Init", while Unity starts with a scene from the build.
            active = new SceneData("Init");
            scenes.Add(active);
        }

        public static int sceneCount => scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(scenes[index]);
        public static Scene GetActiveScene() => new Scene(active);
        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name));
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !scenes.Contains(scene.data)) return false;
            active = scene.data;
            return true;
        }

        /// <summary>Loads at the next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            queue.Add(new Operation { op = new AsyncOperation { progress = 0.9f }, name = sceneName, mode = mode, frame = Time.frameCount });

        /// <summary>Progresses over the next frames; held at 0.9 while allowSceneActivation is false.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            queue.Add(new Operation { op = op, name = sceneName, mode = mode, frame = Time.frameCount });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.data == null || !scenes.Contains(scene.data)) throw new ArgumentException("Scene to unload is invalid");
            if (scenes.Count == 1) { Debug.LogWarning("Unloading the last loaded scene is not supported."); return null; }
            var op = new AsyncOperation();
            queue.Add(new Operation { op = op, unload = scene.data, frame = Time.frameCount });
            return op;
        }

        /// <summary>One frame of scene operations; they finish in the order they were asked for.</summary>
        internal static void Progress()
        {
            bool blocked = false;
            foreach (var o in queue.ToList())
            {
                if (o.frame >= Time.frameCount) { blocked = true; continue; }
                // Loading reaches 0.9 after two frames of 0.45 each, whatever the scene holds. In
                // Unity, loading time depends on the scene's content.
                if (o.unload == null && o.op.progress < 0.9f) { o.op.progress = Math.Min(0.9f, o.op.progress + 0.45f); blocked = true; continue; }
                if (blocked || o.unload == null && !o.op.allowSceneActivation) { blocked = true; continue; }
                queue.Remove(o);
                if (o.unload != null) Unload(o.unload);
                else Load(o.name, o.mode);
                o.op.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in scenes.ToList()) Unload(s);
            Debug.Log("[SceneManager] Loaded scene " + name + " (" + mode + ")");
            // Any name loads here, and the scene starts empty. Unity rejects scenes that are not
            // in the build and fills a loaded scene with its saved objects. Here, only objects
            // created while RaiseSceneLoading runs land in it.
            var scene = new SceneData(name);
            scenes.Add(scene);
            if (mode == LoadSceneMode.Single) active = scene;
            SceneData.filling = scene;
            try { EngineHost.RaiseSceneLoading(new Scene(scene)); }
            finally { SceneData.filling = null; }
        }

        static void Unload(SceneData scene)
        {
            foreach (var go in new Scene(scene).GetRootGameObjects()) Engine.DestroyNow(go);
            scenes.Remove(scene);
            if (active == scene) active = scenes.FirstOrDefault();
        }
    }
}
