// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction) and UnityEditor.Events.UnityEventTools (inspector wiring).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Holds the persistent (inspector) listeners; Instantiate copies them with their targets remapped.</summary>
    public abstract class UnityEventBase
    {
        private sealed class PersistentCall
        {
            public object Target;
            public MethodInfo Method;
            public object[] Arguments;
        }

        private readonly List<PersistentCall> m_Persistent = new List<PersistentCall>();

        internal void AddPersistent(Delegate call, object[] arguments)
        {
            m_Persistent.Add(new PersistentCall { Target = call.Target, Method = call.Method, Arguments = arguments });
        }

        internal void CopyPersistentFrom(UnityEventBase other, Dictionary<Object, Object> map)
        {
            foreach (PersistentCall p in other.m_Persistent)
            {
                m_Persistent.Add(new PersistentCall { Target = Cloner.Remap(p.Target, map), Method = p.Method, Arguments = p.Arguments });
            }
        }

        protected void InvokePersistent()
        {
            foreach (PersistentCall p in m_Persistent.ToArray())
            {
                if (p.Target is Object o && o == null)
                {
                    continue;
                }
                try
                {
                    p.Method.Invoke(p.Target, p.Arguments);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        /// <summary>Removes runtime listeners only; persistent ones stay.</summary>
        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in m_Calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (UnityAction<T0> call in m_Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            unityEvent.AddPersistent(call, null);
        }

        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument)
        {
            unityEvent.AddPersistent(call, new object[] { argument });
        }
    }
}
