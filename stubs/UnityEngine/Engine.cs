// Stand-in for the Unity engine's player loop, run headless on a simulated clock: the object
// registry, Awake/Start/Update/OnDestroy and the other messages found by name, coroutines,
// Invoke, deferred Destroy, trigger checks and scene loading. UnityEngine.Headless.Host is the
// part the start program and the tests drive: frames, pointer input, quitting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<double, Object>> s_Destroys = new List<KeyValuePair<double, Object>>();
        private static readonly List<Invocation> s_Invokes = new List<Invocation>();
        private static readonly Dictionary<(Type, string, Type, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, Type, bool), MethodInfo>();

        internal static int s_BuildingAsset;
        internal static int s_DeferAwake;
        internal static string s_PendingScene;
        internal static string s_SceneName = string.Empty;

        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static int s_FrameCount;

        /// <summary>Per-frame work of the other stand-ins (tweens, timers, requests), after coroutines.</summary>
        internal static event Action LateTick;

        /// <summary>Runs an action once after some seconds of unscaled game time, for the service stand-ins.</summary>
        internal static void Later(float seconds, Action action)
        {
            double due = s_UnscaledTime + seconds;
            Action tick = null;
            tick = () =>
            {
                if (s_UnscaledTime < due - 1e-6)
                    return;
                LateTick -= tick;
                action();
            };
            LateTick += tick;
        }

        private class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
        }

        #region Registry

        /// <summary>Every live object of the scenes in hierarchy order, inactive ones too when asked.</summary>
        internal static IEnumerable<GameObject> AllSceneObjects(bool includeInactive)
        {
            foreach (GameObject root in s_Roots.ToArray())
            {
                foreach (GameObject go in Walk(root, includeInactive))
                    yield return go;
            }
        }

        internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (go.m_Destroyed || (!includeInactive && !go.m_ActiveSelf))
                yield break;
            yield return go;
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                foreach (GameObject g in Walk(child.m_GameObject, includeInactive))
                    yield return g;
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.m_GameObject.m_IsAsset)
                return;
            s_Behaviours.Add(mb);
            if (s_DeferAwake == 0 && c.m_GameObject.activeInHierarchy)
                Awaken(mb);
        }

        /// <summary>Awake for what became active, coroutines stopped for what became inactive.</summary>
        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            if (go.m_IsAsset)
                return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive && s_DeferAwake == 0)
                AwakenTree(go);
            if (!now && wasActive)
            {
                foreach (GameObject g in Walk(go, true))
                {
                    foreach (Component c in g.m_Components)
                    {
                        if (c is MonoBehaviour)
                            StopCoroutines((MonoBehaviour)c, x => true);
                    }
                }
            }
        }

        internal static void AwakenTree(GameObject go)
        {
            foreach (GameObject g in Walk(go, false))
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed && g.activeInHierarchy)
                        Awaken(mb);
                }
            }
        }

        private static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_Awoken)
                return;
            mb.m_Awoken = true;
            Send(mb, "Awake");
        }

        #endregion

        #region Messages

        /// <summary>The most derived instance method of that name whose parameters fit, any visibility.</summary>
        internal static MethodInfo FindMethod(Type type, string name, Type argType, bool exact = false)
        {
            var key = (type, name, argType, exact);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    bool fits = exact
                        ? (argType == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType == argType)
                        : ps.Length == 0 || (ps.Length == 1 && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType)));
                    if (fits)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            s_Methods[key] = found;
            return found;
        }

        internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        /// <summary>A parameterless message, if the behaviour's class declares it.</summary>
        internal static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, null, true);
            if (m != null)
                Call(mb, m, null);
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Awoken)
                    continue;
                MethodInfo m = FindMethod(mb.GetType(), message, arg == null ? null : arg.GetType(), true)
                    ?? (arg == null ? null : FindMethod(mb.GetType(), message, null, true));
                if (m != null)
                    Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }

        internal static bool HasMessage(MonoBehaviour mb, string message, Type argType)
        {
            return FindMethod(mb.GetType(), message, argType, true) != null;
        }

        #endregion

        #region Frame

        internal static float FrameTime()
        {
            return Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f;
        }

        /// <summary>One frame; a touch, when given, is handled at the start of the Update phase, after Start.</summary>
        internal static void Frame(Action touch = null)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = FrameTime();
            s_DeltaTime = s_UnscaledDeltaTime * Time.timeScale;
            s_UnscaledTime += s_UnscaledDeltaTime;
            s_Time += s_DeltaTime;

            Input.BeginFrame();

            RunStarts();
            if (touch != null)
                Raise(touch);
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.enabled && mb.m_GameObject.activeInHierarchy)
                {
                    if (mb.m_Update == null)
                    {
                        MethodInfo m = FindMethod(mb.GetType(), "Update", null, true);
                        mb.m_Update = m == null ? (Action)(() => { }) : (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
                    }
                    try
                    {
                        mb.m_Update();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            RunInvokes();
            ResumeCoroutines(false);
            Raise(LateTick);
            Physics2D.CheckTriggers();
            ResumeCoroutines(true);
            RunDestroys();
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                s_PendingScene = null;
                LoadSceneNow(scene);
            }
        }

        private static void Raise(Action hooks)
        {
            if (hooks == null)
                return;
            foreach (Action a in hooks.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>Start runs once, before the first Update, on enabled behaviours of active objects.</summary>
        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Awoken && !mb.m_Started && !mb.m_Destroyed && mb.enabled && mb.m_GameObject.activeInHierarchy)
                    {
                        mb.m_Started = true;
                        any = true;
                        Send(mb, "Start");
                    }
                }
                if (!any)
                    break;
            }
        }

        #endregion

        #region Coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Root = routine;
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            c.m_WaitFrame = -1;
            c.m_WaitUntil = -1;
            c.m_WaitEndOfFrame = false;
            c.m_WaitOn = null;
            while (c.m_Stack.Count > 0)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.m_Done = true;
                    return;
                }
                if (!moved)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds)
                    c.m_WaitUntil = s_Time + ((WaitForSeconds)y).m_Seconds;
                else if (y is WaitForEndOfFrame)
                    c.m_WaitEndOfFrame = true;
                else if (y is Coroutine || y is CustomYieldInstruction)
                    c.m_WaitOn = y;
                else if (y is IEnumerator)
                {
                    c.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                else
                    c.m_WaitFrame = s_FrameCount;
                return;
            }
            c.m_Done = true;
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (endOfFrame)
                return c.m_WaitEndOfFrame;
            if (c.m_WaitEndOfFrame)
                return false;
            if (c.m_WaitOn is Coroutine)
                return ((Coroutine)c.m_WaitOn).m_Done;
            if (c.m_WaitOn is CustomYieldInstruction)
                return !((CustomYieldInstruction)c.m_WaitOn).keepWaiting;
            if (c.m_WaitUntil >= 0)
                return s_Time >= c.m_WaitUntil - 1e-6;
            return c.m_WaitFrame < s_FrameCount;
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done)
                    continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy)
                {
                    c.m_Done = true;
                    continue;
                }
                if (Ready(c, endOfFrame))
                    Step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (c.m_Owner == (object)owner && which(c))
                    c.m_Done = true;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            s_Invokes.Add(new Invocation { owner = owner, method = method, due = s_Time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (s_Time < i.due - 1e-6)
                    continue;
                s_Invokes.Remove(i);
                if (i.owner.m_Destroyed)
                    continue;
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, null, true);
                if (m != null)
                    Call(i.owner, m, null);
            }
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<double, Object>(s_Time + delay, obj));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<double, Object> d in s_Destroys.ToArray())
            {
                if (s_Time < d.Key - 1e-6)
                    continue;
                s_Destroys.Remove(d);
                if (!d.Value.m_Destroyed)
                    DestroyNow(d.Value);
            }
        }

        /// <summary>OnDestroy runs on behaviours that had woken; children go with their object, and every
        /// component of a destroyed object, its Transform too, then equals null.</summary>
        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>(Walk(go, true));
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                        DestroyComponent(c);
                }
                go.m_Transform.Detach();
                foreach (GameObject g in tree)
                    g.m_Destroyed = g.m_Transform.m_Destroyed = true;
                return;
            }
            Component comp = obj as Component;
            if (comp != null && !(comp is Transform))
            {
                DestroyComponent(comp);
                comp.m_GameObject.m_Components.Remove(comp);
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.m_Destroyed)
            {
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
                if (mb.m_Awoken)
                    Send(mb, "OnDestroy");
            }
            if (!(c is Transform))
                c.m_Destroyed = true;
        }

        #endregion

        #region Scenes

        /// <summary>Every root that DontDestroyOnLoad did not keep goes, then the description is built.</summary>
        internal static void LoadSceneNow(string name)
        {
            string path = System.IO.Path.Combine(Application.dataPath, "Scenes", name + ".json");
            if (!System.IO.File.Exists(path))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject root in s_Roots.ToArray())
            {
                if (!root.m_DontDestroy)
                    DestroyNow(root);
            }
            s_SceneName = name;
            Description.LoadScene(System.IO.File.ReadAllText(path));
        }

        #endregion
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get { return Engine.s_SceneName; } }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) { Engine.s_PendingScene = sceneName; }

        public static Scene GetActiveScene() { return new Scene(); }
    }
}

namespace UnityEngine.Headless
{
    /// <summary>What the host program does around the game: start it, run frames, feed the pointer, quit.</summary>
    public static class Host
    {
        /// <summary>Loads the first scene and runs its first frame.</summary>
        public static void Start(string firstScene)
        {
            Engine.LoadSceneNow(firstScene);
            Engine.Frame();
        }

        /// <summary>Runs one frame; a touch given is handled in it, as the UI's event system handles one.</summary>
        public static void Frame(Action touch = null) { Engine.Frame(touch); }

        /// <summary>Runs as many frames as the seconds of game time take at the target frame rate.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime()));
            for (int i = 0; i < frames; i++)
                Engine.Frame();
        }

        public static void PointerDown(Vector2 screen) { Input.Feed(screen, true); }

        public static void PointerMove(Vector2 screen) { Input.Feed(screen, Input.GetMouseButton(0)); }

        public static void PointerUp(Vector2 screen) { Input.Feed(screen, false); }

        public static void Quit() { Engine.SendToAll("OnApplicationQuit", null); }

        /// <summary>The roots of the scenes, those kept by DontDestroyOnLoad first, in hierarchy order.</summary>
        public static GameObject[] Roots()
        {
            List<GameObject> list = Engine.s_Roots.FindAll(g => g.m_DontDestroy && !g.m_Destroyed);
            list.AddRange(Engine.s_Roots.FindAll(g => !g.m_DontDestroy && !g.m_Destroyed));
            return list.ToArray();
        }

        /// <summary>The screen pixel of a UI object, or null for one not under a canvas.</summary>
        public static Vector2? UIScreenPosition(Transform t)
        {
            RectTransform rt = t as RectTransform;
            if (rt == null || rt.CanvasRoot() == null)
                return null;
            return rt.ToScreen(Vector3.zero);
        }
    }
}
