// Stand-in for UnityEngine.Events: the UnityAction delegate and UnityEvent with serialised persistent calls
// (target + public method name, remapped by Instantiate like any serialised Object reference) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Stand-in only: what the inspector does when a scene wires a button to a method.
        public void AddPersistentListener(Object target, string methodName)
        {
            (m_PersistentCalls ??= new List<PersistentCall>()).Add(new PersistentCall { target = target, methodName = methodName });
        }

        public int GetPersistentEventCount() => m_PersistentCalls?.Count ?? 0;
        public Object GetPersistentTarget(int index) => m_PersistentCalls[index].target;
        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].methodName;

        // Calls each persistent method, one without parameters, on a live target.
        protected void InvokePersistent()
        {
            if (m_PersistentCalls == null) return;
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call == null || call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
                Type t = call.target.GetType();
                MethodInfo m = t.GetMethod(call.methodName, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (m == null) { Debug.LogWarning("UnityEvent: no public method " + t.Name + "." + call.methodName); continue; }
                try { m.Invoke(call.target, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> listeners;

        public void AddListener(UnityAction call) { (listeners ??= new List<UnityAction>()).Add(call); }

        public void Invoke()
        {
            InvokePersistent();
            if (listeners == null) return;
            foreach (var l in listeners.ToArray()) l();
        }
    }
}
