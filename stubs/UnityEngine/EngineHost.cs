// Host-facing frame loop (not Unity API): plays the engine's part for example/ and the tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<(Object obj, float time)> s_destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
        private static List<Component> s_pending;
        private static string s_sceneToLoad;
        private static float s_fixedAccumulator;

        public static event Action Updating;
        public static event Action FixedStepping;
        public static event Action Clearing;

        /// <summary>Exceptions thrown by the game's messages, coroutines and click handlers; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static float FrameTime { get; set; } = 1f / 60f;
        public static string ActiveScene { get; private set; }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return s_objects.Where(g => !g.m_destroyed).ToList();
        }

        /// <summary>Logs an exception as Unity does when a message, coroutine or event handler throws; the game goes on.</summary>
        public static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.ToString());
        }

        internal static void Activate(List<Component> components)
        {
            if (s_pending != null)
            {
                s_pending.AddRange(components);
                return;
            }
            foreach (var c in components)
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.Awaken();
                }
            }
        }

        /// <summary>Runs a builder as a scene load does: Awake and OnEnable come after every object and field is set.</summary>
        public static void Build(Action builder)
        {
            if (s_pending != null)
            {
                builder();
                return;
            }
            s_pending = new List<Component>();
            try
            {
                builder();
            }
            finally
            {
                var pending = s_pending;
                s_pending = null;
                Activate(pending);
            }
        }

        /// <summary>A prefab: an object tree that gets no messages until Instantiate copies it into the scene.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name, typeof(Transform));
            go.m_isAsset = true;
            foreach (var t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }

        public static void RegisterScene(string name, Action builder)
        {
            s_scenes[name] = builder;
        }

        public static void RegisterResource(string path, Object asset)
        {
            s_resources[path] = asset;
        }

        internal static void RequestScene(string name)
        {
            if (!s_scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_sceneToLoad = name;
        }

        /// <summary>Loads a scene at once (the host's start); inside the game, SceneManager.LoadScene waits for the frame's end.</summary>
        public static void LoadScene(string name)
        {
            foreach (var go in LiveObjects())
            {
                if (!go.transform.root.gameObject.m_dontDestroyOnLoad && !go.transform.root.gameObject.m_isAsset && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            ActiveScene = name;
            Build(s_scenes[name]);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (var g in go.Subtree().Reverse().ToList())
                {
                    foreach (var c in g.m_components.ToList())
                    {
                        DestroyComponent(c);
                    }
                    g.m_destroyed = true;
                }
                go.transform.SetParent(null, false);
                s_objects.RemoveAll(g => g.m_destroyed);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                mb.Deactivate();
                mb.StopAllCoroutines();
                if (mb.m_awoken)
                {
                    mb.Invoke("OnDestroy");
                }
            }
            c.m_destroyed = true;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in s_objects.ToList())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in go.m_components)
                {
                    if (c is MonoBehaviour mb && mb.enabled && mb.m_awoken && !mb.m_destroyed)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        private static void Send(string message)
        {
            foreach (var mb in Behaviours())
            {
                if (!mb.m_destroyed && mb.isActiveAndEnabled && mb.HasMessage(message))
                {
                    mb.Invoke(message);
                }
            }
        }

        /// <summary>Runs one frame: Start, FixedUpdate and physics, Update, coroutines, tweens, LateUpdate, OnGUI, end of frame, destruction, scene load.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            foreach (var mb in Behaviours())
            {
                if (!mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
                {
                    mb.m_started = true;
                    if (mb.Invoke("Start") is System.Collections.IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            s_fixedAccumulator += FrameTime;
            // As many fixed steps run as the frame's time holds, with no cap; Unity limits a
            // frame's fixed steps through Time.maximumDeltaTime.
            while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Send("FixedUpdate");
                FixedStepping?.Invoke();
            }
            Send("Update");
            Coroutine.Tick(false);
            Updating?.Invoke();
            Send("LateUpdate");
            // OnGUI runs once a frame here; Unity calls it at least twice a frame, once for each
            // GUI event such as Layout and Repaint.
            Send("OnGUI");
            Coroutine.Tick(true);
            // Queued destruction comes here, after LateUpdate, OnGUI and end-of-frame coroutines;
            // Unity finishes a Destroy before rendering, so an end-of-frame coroutine there
            // already finds the object gone, while here it is still alive.
            foreach (var d in s_destroyQueue.ToList())
            {
                if (d.time <= Time.time)
                {
                    s_destroyQueue.Remove(d);
                    DestroyNow(d.obj);
                }
            }
            if (s_sceneToLoad != null)
            {
                string scene = s_sceneToLoad;
                s_sceneToLoad = null;
                LoadScene(scene);
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; ++i)
            {
                Frame();
            }
        }

        public static void RunFor(float seconds)
        {
            float end = Time.time + seconds - 1e-4f;
            while (Time.time < end)
            {
                Frame();
            }
        }

        /// <summary>Runs frames until the condition holds or the time is out; tells whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (Time.time >= end)
                {
                    return false;
                }
                Frame();
            }
            return true;
        }

        /// <summary>Ends the game's world as quitting does: every object, coroutine and library state goes, and time starts again.</summary>
        public static void Clear()
        {
            // As on quitting, every object gets OnDisable and OnDestroy, and PlayerPrefs are written.
            foreach (var go in LiveObjects().Where(g => g.transform.parent == null))
            {
                // No OnApplicationQuit is sent first, while quitting in Unity sends it to every
                // active behaviour before OnDisable and OnDestroy.
                DestroyNow(go);
            }
            PlayerPrefs.Save();
            PlayerPrefs.Unload();
            s_objects.Clear();
            Debug.Messages.Clear();
            s_destroyQueue.Clear();
            s_resources.Clear();
            s_sceneToLoad = null;
            s_fixedAccumulator = 0f;
            ActiveScene = null;
            Exceptions.Clear();
            Coroutine.Clear();
            Time.Reset();
            Input.Reset();
            Clearing?.Invoke();
        }
    }
}
