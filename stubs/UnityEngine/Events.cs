// Stand-in for the Unity engine: UnityEngine.Events. Listeners that the scene wires (Unity's
// persistent calls, set in the editor) are kept apart from the ones that code adds at run time:
// RemoveAllListeners leaves them, and Instantiate copies them (pointed at the copied objects).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> persistent = new List<Delegate>();
        internal List<Delegate> runtime = new List<Delegate>();

        public void RemoveAllListeners() { runtime.Clear(); }

        /// <summary>A call the scene wires, as the editor would; a method that takes no argument
        /// is called without the event's value.</summary>
        public void AddPersistentListener(UnityAction call) { persistent.Add(call); }

        protected void InvokeAll(object[] args)
        {
            foreach (var d in persistent.Concat(runtime).ToList())
            {
                if (d.Target is Object target && target == null) continue;
                try
                {
                    d.DynamicInvoke(d is UnityAction ? null : args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.runtime = new List<Delegate>();
            copy.persistent = persistent.Select(d =>
                d.Target is Object t && map.TryGetValue(t, out var mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { runtime.Add(call); }

        public void RemoveListener(UnityAction call) { runtime.Remove(call); }

        public void Invoke() { InvokeAll(new object[0]); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { runtime.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { runtime.Remove(call); }

        public void AddPersistentListener(UnityAction<T0> call) { persistent.Add(call); }

        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}
