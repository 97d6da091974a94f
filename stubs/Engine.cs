// Stand-in for Unity's player loop: life-cycle messages, frames, coroutines, end-of-frame Destroy, scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        /// <summary>Running tweens and similar per-frame jobs; each returns false when finished.</summary>
        internal static readonly List<Func<bool>> Tickers = new List<Func<bool>>();
        internal static int WwwInFlight;
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool s_Loading;

        /// <summary>
        /// Every frame counts as exactly 0.1 seconds, however much real time passes; Unity measures
        /// each frame's real duration.
        /// </summary>
        internal const float FrameTime = 0.1f;

        private static int s_FrameCount;
        public static bool QuitRequested { get; internal set; }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b)
            {
                s_Behaviours.Add(b);
            }
        }

        /// <summary>Sends Awake/OnEnable/OnDisable as the behaviour's active-and-enabled state changed.</summary>
        internal static void Sync(Component c)
        {
            if (s_Loading || !(c is MonoBehaviour b) || b.m_Destroyed)
            {
                return;
            }
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
                if (b.m_Destroyed)
                {
                    return;
                }
                active = b.gameObject.activeInHierarchy;
            }
            bool want = active && b.m_Enabled;
            if (want != b.m_OnEnabled)
            {
                b.m_OnEnabled = want;
                Send(b, want ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Refresh(GameObject go)
        {
            if (s_Loading || go.m_Destroyed)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                Sync(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        /// <summary>Calls the most derived parameterless method of that name, private ones too.</summary>
        internal static void Send(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!s_Messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                        | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                s_Messages[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            object result;
            try
            {
                result = method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                // The exception is rethrown out of Frame, so one failing Update or Start stops the
                // rest of that frame; Unity logs such an exception and goes on calling the other
                // scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            // Any message here that returns IEnumerator runs as a coroutine; Unity allows this for
            // Start but not for Awake or Update.
            if (result is IEnumerator routine)
            {
                StartCoroutine(b, routine);
            }
        }

        internal static void QueueDestroy(Object o)
        {
            s_DestroyQueue.Add(o);
        }

        private static void DestroyNow(Object o)
        {
            if (o.m_Destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                go.transform.Detach();
                DestroyTree(go);
            }
            else if (o is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (o is Component c)
            {
                Teardown(c);
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                o.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Teardown(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.m_Destroyed = true;
        }

        private static void Teardown(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.m_OnEnabled)
                {
                    b.m_OnEnabled = false;
                    Send(b, "OnDisable");
                }
                if (b.m_Awoken)
                {
                    Send(b, "OnDestroy");
                }
                s_Behaviours.Remove(b);
                StopCoroutines(b);
            }
            c.m_Destroyed = true;
        }

        internal static void LoadScene(Action build)
        {
            s_DestroyQueue.Clear();
            foreach (GameObject root in Roots.ToArray())
            {
                DestroyNow(root);
            }
            s_Loading = true;
            try
            {
                build();
            }
            finally
            {
                s_Loading = false;
            }
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                Sync(b);
            }
        }

        internal static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed)
                {
                    Send(b, "OnApplicationQuit");
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner);
            co.Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines.FindAll(c => c.Owner == owner))
            {
                co.Finish();
            }
        }

        private static void Advance(Coroutine co)
        {
            try
            {
                while (co.Stack.Count > 0 && !co.Done)
                {
                    IEnumerator top = co.Stack.Peek();
                    if (!top.MoveNext())
                    {
                        co.Stack.Pop();
                        continue;
                    }
                    co.Wait = top.Current;
                    co.Frame = s_FrameCount;
                    if (co.Wait is WaitForSeconds w)
                    {
                        // WaitForSeconds rounds up to whole 0.1 s frames: 0.25 s gives ceil(2.499)
                        // = 3, so Frame moves 2 past the current one and the coroutine resumes 3
                        // frames later, after 0.3 s; 0 or less still waits one frame. Unity
                        // instead waits the scaled real time.
                        co.Frame += Math.Max(1, (int)Math.Ceiling(w.Seconds / FrameTime - 1e-3)) - 1;
                    }
                    if (!(co.Wait is IEnumerator inner))
                    {
                        return;
                    }
                    co.Stack.Push(inner);
                }
            }
            catch
            {
                co.Finish();
                throw;
            }
            co.Finish();
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.Wait)
            {
                case WWW www:
                    return www.isDone;
                default:
                    // Any other yielded value, including a Coroutine returned by StartCoroutine,
                    // resumes on the next frame; in Unity, yielding a Coroutine waits until that
                    // coroutine has ended.
                    return s_FrameCount > co.Frame;
            }
        }

        /// <summary>One frame: pending scene load, Start for new behaviours, Update, coroutines, tweens, Destroy.</summary>
        public static void Frame()
        {
            SceneManager.LoadPending();
            for (int i = 0; i < s_Behaviours.Count; i++)
            {
                MonoBehaviour b = s_Behaviours[i];
                if (!b.m_Started && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Send(b, "Update");
                }
            }
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.Done)
                {
                    continue;
                }
                if (co.Owner.m_Destroyed || !co.Owner.gameObject.activeInHierarchy)
                {
                    co.Finish();
                }
                else if (Ready(co))
                {
                    Advance(co);
                }
            }
            foreach (Func<bool> tick in Tickers.ToArray())
            {
                if (!tick())
                {
                    Tickers.Remove(tick);
                }
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            s_FrameCount++;
        }

        private static bool Pending()
        {
            return SceneManager.HasPending || s_DestroyQueue.Count > 0 || s_Coroutines.Count > 0 || Tickers.Count > 0
                || WwwInFlight > 0 || s_Behaviours.Exists(b => !b.m_Started && b.isActiveAndEnabled);
        }

        /// <summary>Runs frames until nothing is pending for 3 frames in a row (at most 5000 frames).</summary>
        public static void RunUntilIdle()
        {
            int quiet = 0;
            for (int n = 0; n < 5000 && quiet < 3; n++)
            {
                Frame();
                quiet = Pending() ? 0 : quiet + 1;
                if (WwwInFlight > 0)
                {
                    Thread.Sleep(10);
                }
            }
        }

        internal static void FinishCoroutine(Coroutine co)
        {
            co.Done = true;
            s_Coroutines.Remove(co);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        /// <summary>The coroutine resumes in a frame after this one.</summary>
        internal int Frame;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner)
        {
            Owner = owner;
        }

        internal void Finish()
        {
            Engine.FinishCoroutine(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }
}
