// Stands in for UnityEngine.Events: UnityEvent with serialized (persistent) calls and runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    internal enum ArgumentKind { None, Int, Bool, Object }

    /// <summary>A call set up in the scene: a target object, a method name and an optional fixed argument.</summary>
    [Serializable]
    internal sealed class PersistentCall
    {
        public Object target;
        public string methodName;
        public ArgumentKind kind;
        public int intArgument;
        public bool boolArgument;
        public Object objectArgument;

        /// <summary>With a fixed argument the method taking it; else one taking the event's arguments, else one taking none.</summary>
        internal void Invoke(object[] dynamicArgs, Type[] dynamicTypes)
        {
            if (!Object.Alive(target)) return;
            var methods = new List<MethodInfo>();
            for (var t = target.GetType(); t != null; t = t.BaseType)
                methods.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == methodName));
            MethodInfo Taking(params Type[] types) => methods.FirstOrDefault(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(types));
            object[] args = dynamicArgs;
            MethodInfo method;
            switch (kind)
            {
                case ArgumentKind.Int: method = Taking(typeof(int)); args = new object[] { intArgument }; break;
                case ArgumentKind.Bool: method = Taking(typeof(bool)); args = new object[] { boolArgument }; break;
                case ArgumentKind.Object:
                    method = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && typeof(Object).IsAssignableFrom(m.GetParameters()[0].ParameterType));
                    args = new object[] { objectArgument };
                    break;
                // None stands for both of Unity's Void and EventDefined modes: a method taking the
                // event's argument types wins, else a parameterless one. Unity keeps these modes
                // apart and also has Float and String arguments.
                default:
                    method = Taking(dynamicTypes);
                    if (method == null) (method, args) = (Taking(), null);
                    break;
            }
            if (method == null) throw new MissingMethodException(target.GetType().Name, methodName);
            method.Invoke(target, args);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

        /// <summary>Persistent calls first, then runtime listeners, over a snapshot.</summary>
        protected void Call(object[] args, Type[] types)
        {
            try
            {
                foreach (var call in persistentCalls.ToArray()) call.Invoke(args, types);
                foreach (var listener in listeners.ToArray()) listener.DynamicInvoke(args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    /// <summary>
    /// This UnityEvent has no AddListener, so only persistent calls run. Unity's UnityEvent also
    /// takes UnityAction listeners at runtime.
    /// </summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() => Call(null, Type.EmptyTypes);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => Call(new object[] { arg0 }, new[] { typeof(T0) });
    }
}
