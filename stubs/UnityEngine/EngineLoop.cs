// Stand-in for the Unity player's loop (not a Unity API): the host and tests run frames through it.
// A frame: Start before a script's first update, FixedUpdate, Update, Invoke timers, coroutines,
// LateUpdate, then what was destroyed is destroyed and a requested level load is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameTime = 1f / 30f;
        public static string DataPath = Path.GetFullPath("Assets");
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityPersistent");
        // Set by Application.Quit: the host stops running frames.
        public static bool QuitRequested;

        internal sealed class InvokeTimer
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> s_Invokes = new List<InvokeTimer>();
        static readonly List<KeyValuePair<Object, float>> s_Doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<string> s_Levels = new List<string>();
        static string s_PendingLevel;
        static AsyncOperation s_LevelOp;

        public static void Frame()
        {
            Time.Advance(FrameTime);
            MonoBehaviour[] all = s_Behaviours.ToArray();
            foreach (MonoBehaviour mb in all) TryStart(mb);
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it on its own fixed
            // timestep, zero or more times in a frame.
            foreach (MonoBehaviour mb in all) if (Live(mb)) { TryStart(mb); Call(mb, "FixedUpdate"); }
            foreach (MonoBehaviour mb in all) if (Live(mb)) { TryStart(mb); Call(mb, "Update"); }
            foreach (InvokeTimer t in s_Invokes.ToArray())
            {
                if (t.owner == null) { s_Invokes.Remove(t); continue; }
                if (t.due > Time.time + 1e-5f) continue;
                if (t.repeat > 0f) t.due += t.repeat; else s_Invokes.Remove(t);
                if (FindMethod(t.owner.GetType(), t.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                else Call(t.owner, t.method);
            }
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.Ready()) c.Step();
            }
            s_Coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour mb in all) if (Live(mb) && mb.m_Started) Call(mb, "LateUpdate");
            foreach (KeyValuePair<Object, float> d in s_Doomed.ToArray())
                if (d.Value <= Time.time + 1e-5f) { s_Doomed.Remove(d); DestroyNow(d.Key); }
            if (s_PendingLevel != null) LoadLevel();
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(o => o.m_Destroyed);
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Reset()
        {
            foreach (GameObject go in RootObjects()) DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Doomed.Clear();
            s_Levels.Clear();
            s_PendingLevel = null;
            QuitRequested = false;
            Time.Reset();
            Resources.UnloadUnusedAssets();
            PlayerPrefs.Unload();
            Application.Reset();
        }

        public static GameObject[] RootObjects()
        {
            return s_Objects.FindAll(o => !o.m_Destroyed && o.transform.parent == null).ToArray();
        }

        static bool Live(MonoBehaviour mb) { return mb.m_EnableCalled && !mb.m_Destroyed; }

        static void TryStart(MonoBehaviour mb)
        {
            if (!Live(mb) || mb.m_Started) return;
            mb.m_Started = true;
            Call(mb, "Start");
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition) { found = m; break; }
            s_Methods[key] = found;
            return found;
        }

        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return;
            object result = Invoke(m, mb, args);
            if (result is IEnumerator && mb.gameObject.activeInHierarchy) mb.StartCoroutine((IEnumerator)result);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            s_Behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_EnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            foreach (Coroutine c in s_Coroutines) if (c.owner == mb) c.done = true;
            if (!mb.m_EnableCalled) return;
            mb.m_EnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                if (!active) Sleep(mb);
                else if (go.activeInHierarchy) Wake(mb);
            }
            foreach (Transform t in go.transform.m_Children.ToArray())
                if (t.gameObject.m_ActiveSelf) ActiveChanged(t.gameObject, active);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.gameObject.m_InScene || !mb.m_Awoken || mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.m_EnableCalled) { mb.m_EnableCalled = true; Call(mb, "OnEnable"); }
            else if (!mb.enabled && mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, "OnDisable"); }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_Doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.m_InScene && go.activeInHierarchy) ActiveChanged(go, false);
                List<Transform> tree = new List<Transform>(go.transform.SelfAndDescendants());
                foreach (Transform t in tree)
                    foreach (Component c in t.gameObject.m_Components.ToArray())
                        if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken && !c.m_Destroyed) Call((MonoBehaviour)c, "OnDestroy");
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.gameObject.m_Components) c.m_Destroyed = true;
                    t.gameObject.m_Destroyed = true;
                }
                go.transform.Detach();
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component)
            {
                MonoBehaviour mb = obj as MonoBehaviour;
                if (mb != null)
                {
                    Sleep(mb);
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                }
                obj.m_Destroyed = true;
                ((Component)obj).gameObject.m_Components.Remove((Component)obj);
            }
            else obj.m_Destroyed = true;
        }

        internal static AsyncOperation RequestLevel(string name)
        {
            s_PendingLevel = name;
            s_LevelOp = new AsyncOperation();
            return s_LevelOp;
        }

        static void LoadLevel()
        {
            string name = s_PendingLevel;
            AsyncOperation op = s_LevelOp;
            s_PendingLevel = null;
            foreach (GameObject go in RootObjects())
                if (!go.m_KeepOnLoad) DestroyNow(go);
            // The scene's ground: a box whose top is the plane y = 0, for the rays that pick a point on it.
            BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
            ground.center = new Vector3(0f, -0.5f, 0f);
            ground.size = new Vector3(10000f, 1f, 10000f);
            if (!s_Levels.Contains(name)) s_Levels.Add(name);
            Application.loadedLevelName = name;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (Live(mb)) Call(mb, "OnLevelWasLoaded", s_Levels.IndexOf(name));
            op.isDone = true;
        }
    }
}
