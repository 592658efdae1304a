// Stand-in for Unity's player loop (Unity engine): Engine.Step runs one frame on a simulated clock; Time reads that clock.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // The one hook that the start program and the tests drive: frames, and a clean slate.
    public static class Engine
    {
        public const float FrameStep = 1f / 30f;

        // Set by Application.Quit: the start program stops when it sees it.
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> s_Invokes = new List<InvokeTimer>();
        internal static readonly List<Action> s_NextFrame = new List<Action>();
        internal static bool s_BuildingScene;   // while a scene builder runs, nothing wakes up (Unity wakes a scene once it is whole)
        private static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();

        // One frame: clock, pending scene loads, Start, FixedUpdate, Update, Invoke timers, coroutines, LateUpdate, Destroy.
        public static void Step()
        {
            Time.Advance(FrameStep);
            var next = s_NextFrame.ToArray();
            s_NextFrame.Clear();
            foreach (var a in next)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            for (int pass = 0; pass < 10 && StartPending(); pass++) { }
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                CallAll("FixedUpdate");
                Time.s_InFixedStep = false;
            }
            CallAll("Update");
            FireInvokes();
            foreach (var c in s_Coroutines.ToArray()) c.Tick();
            CallAll("LateUpdate");
            ProcessDestroys();
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(t => t.Cancelled);
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void RunSeconds(float seconds) { Run((int)Math.Ceiling(seconds / FrameStep - 1e-4)); }

        // For tests: drops every object, timer, scene and the clock; PlayerPrefs stay.
        public static void Reset()
        {
            foreach (var go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_NextFrame.Clear();
            s_Destroys.Clear();
            Resources.ClearCache();
            SceneManager.Clear();
            Time.Clear();
            Input.Clear();
            QuitRequested = false;
            s_BuildingScene = false;
        }

        private static bool StartPending()
        {
            bool any = false;
            foreach (var b in s_Behaviours.ToArray())
            {
                if (b.m_Started || !b.m_OnEnabled || b.m_Destroyed) continue;
                b.m_Started = true;
                any = true;
                var r = Messages.Call(b, "Start") as System.Collections.IEnumerator;
                if (r != null && b is MonoBehaviour) ((MonoBehaviour)b).StartCoroutine(r);
            }
            return any;
        }

        private static void CallAll(string message)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Started && b.m_OnEnabled && !b.m_Destroyed) Messages.Call(b, message);
        }

        private static void FireInvokes()
        {
            foreach (var t in s_Invokes.ToArray())
            {
                for (int n = 0; n < 100 && !t.Cancelled && t.Due <= Time.s_Time + 1e-6; n++)
                {
                    if (!t.Owner) { t.Cancelled = true; break; }
                    if (t.Rate < 0f) t.Cancelled = true;
                    else t.Due += Math.Max(t.Rate, 1e-4f);
                    var m = Messages.Find(t.Owner.GetType(), t.Method, 0);
                    if (m == null) { Debug.LogError("Trying to Invoke method: " + t.Owner.GetType().Name + "." + t.Method + " couldn't be called."); t.Cancelled = true; }
                    else Messages.Invoke(t.Owner, m, null);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(delay, 0f)));
        }

        private static void ProcessDestroys()
        {
            var due = s_Destroys.FindAll(p => p.Value <= Time.s_Time + 1e-6);
            s_Destroys.RemoveAll(p => p.Value <= Time.s_Time + 1e-6);
            foreach (var p in due) DestroyNow(p.Key);
        }

        // OnDisable then OnDestroy for every behaviour of the object and its children, then they are gone.
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                var parent = go.m_Transform.m_Parent;
                DestroyTree(go);
                if (parent != null) parent.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                return;
            }
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            var c = obj as Component;
            if (c == null) { obj.m_Destroyed = true; return; }
            DestroyComponent(c);
            c.m_GameObject.m_Components.Remove(c);
        }

        private static void DestroyTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray())
                if (!(c is Transform)) DestroyComponent(c);
            go.m_Destroyed = true;
            go.m_Transform.m_Destroyed = true;
            foreach (var child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            var b = c as Behaviour;
            if (b != null)
            {
                if (b.m_OnEnabled) { b.m_OnEnabled = false; Messages.Call(b, "OnDisable"); }
                if (b.m_Awoken) Messages.Call(b, "OnDestroy");
                b.OnDestroyed();
            }
            c.m_Destroyed = true;
        }
    }

    // The simulated clock: each frame moves it by Engine.FrameStep (scaled by timeScale for the scaled values).
    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_FixedTime, s_LevelLoadTime;
        internal static float s_Delta;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;

        /// <summary>
        /// Always the frame clock, even inside FixedUpdate, where Unity's Time.time returns
        /// fixedTime instead.
        /// </summary>
        public static float time { get { return (float)s_Time; } }
        /// <summary>
        /// Outside a fixed step this is FrameStep times timeScale, so 1/30 s at scale 1 on every
        /// frame, whereas Unity reports the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_Delta; } }
        public static float unscaledTime { get { return (float)s_Unscaled; } }
        /// <summary>
        /// Follows the simulated unscaled clock, moving 1/30 s per Step, whereas Unity's value is
        /// real elapsed time that keeps running between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float step)
        {
            s_Delta = step * timeScale;
            s_Time += s_Delta;
            s_Unscaled += step;
            s_FrameCount++;
        }

        internal static void Clear()
        {
            s_Time = s_Unscaled = s_FixedTime = s_LevelLoadTime = 0;
            s_Delta = 0f;
            s_FrameCount = 0;
            timeScale = 1f;
        }
    }
}
