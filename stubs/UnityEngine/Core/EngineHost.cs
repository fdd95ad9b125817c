/* Stand-in-only entries of the Unity engine stand-in (not part of UnityEngine's API): hosts and tests drive frames,
   scenes and resources through EngineHost; nothing in src calls it. */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>Raised once per frame, after coroutines and before LateUpdate, with Time.deltaTime (DOTween advances here).</summary>
        public static event Action<float> TweenUpdate;
        /// <summary>Raised at the end of each frame, after WaitForEndOfFrame coroutines (one-frame input state is cleared here).</summary>
        internal static event Action EndOfFrame;
        /// <summary>Raised by Reset() so that each stand-in clears its static state.</summary>
        public static event Action Resetting;
        /// <summary>Raised when a scene finishes loading; objects created in the handler belong to that scene, as if its file held them.</summary>
        public static event Action<Scene> SceneLoading;

        /// <summary>URLs passed to Application.OpenURL.</summary>
        public static List<string> OpenedUrls { get; } = new List<string>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>Overrides Application.persistentDataPath (else $UNITY_PERSISTENT_DATA_PATH, else ./PersistentData); kept by Reset.</summary>
        public static string PersistentDataPath { get; set; }

        /// <summary>One frame: time advances; Start for new behaviours; FixedUpdate; Update; Invoke timers and coroutines;
        /// TweenUpdate; LateUpdate; WaitForEndOfFrame coroutines; EndOfFrame; pending Destroy; scene operations.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.now += Time.deltaTime;
            Engine.StartPending();
            Engine.Each("FixedUpdate");
            Engine.Each("Update");
            Invokes.Run();
            Coroutines.Resume(false);
            TweenUpdate?.Invoke(Time.deltaTime);
            Engine.Each("LateUpdate");
            Coroutines.Resume(true);
            EndOfFrame?.Invoke();
            Engine.RunDestroys();
            SceneManager.Progress();
        }

        /// <summary>Frames for the given span; stops early once Application.Quit was called.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame(deltaTime);
        }

        /// <summary>Destroys every object; one empty active scene "Init"; time, PlayerPrefs memory (not the file), registered
        /// resources and the OpenURL/Quit records cleared; then raises Resetting.</summary>
        public static void Reset()
        {
            Engine.Clear();
            SceneManager.Reset();
            Time.now = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            PlayerPrefs.ClearMemory();
            Resources.registered.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
            Resetting?.Invoke();
        }

        /// <summary>Makes Resources.Load(path) answer this asset. A GameObject (or a component's object) becomes a prefab:
        /// it leaves its scene, gets no more messages and is not found; components added to it afterwards get no Awake.</summary>
        public static void RegisterResource(string path, Object asset)
        {
            Resources.registered[path] = asset;
            GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go == null) return;
            go.isAsset = true;
            foreach (var t in go.GetComponentsInChildren<Transform>(true)) Engine.gameObjects.Remove(t.gameObject);
        }

        /// <summary>Makes the named scene active, creating it (empty) if it is not loaded; new objects then belong to it.</summary>
        public static void SetActiveScene(string name)
        {
            var scene = SceneManager.GetSceneByName(name);
            if (!scene.IsValid())
            {
                scene = new Scene(new SceneData(name));
                SceneManager.scenes.Add(scene.data);
            }
            SceneManager.SetActiveScene(scene);
        }

        internal static void RaiseSceneLoading(Scene scene) => SceneLoading?.Invoke(scene);
    }
}
