// Stand-in for the platform's Utilities assembly: a multicast delegate that holds the targets of its
// handlers weakly, so a subscriber that is no longer referenced elsewhere can be collected.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace PELTELOR.ElreVia.Utilities
{
    public class WeakMulticastDelegate
    {
        readonly List<Entry> _entries = new List<Entry>();

        class Entry
        {
            public WeakReference Target;
            public MethodInfo Method;

            public bool Matches(Delegate d)
            {
                return Method == d.Method && (d.Target == null ? Target == null : Target != null && ReferenceEquals(Target.Target, d.Target));
            }
        }

        /// <summary>Adds each handler of the delegate that is not held yet; returns the delegate to keep.</summary>
        public static WeakMulticastDelegate CombineUnique(WeakMulticastDelegate weak, Delegate value)
        {
            if (value == null)
                return weak;
            if (weak == null)
                weak = new WeakMulticastDelegate();
            foreach (Delegate d in value.GetInvocationList())
            {
                if (!weak._entries.Exists(e => e.Matches(d)))
                    weak._entries.Add(new Entry { Target = d.Target == null ? null : new WeakReference(d.Target), Method = d.Method });
            }
            return weak;
        }

        /// <summary>Removes the handlers of the delegate; returns null when none is left.</summary>
        public static WeakMulticastDelegate Remove(WeakMulticastDelegate weak, Delegate value)
        {
            if (weak == null)
                return null;
            if (value != null)
            {
                foreach (Delegate d in value.GetInvocationList())
                    weak._entries.RemoveAll(e => e.Matches(d));
            }
            weak._entries.RemoveAll(e => e.Target != null && !e.Target.IsAlive);
            return weak._entries.Count == 0 ? null : weak;
        }

        /// <summary>Calls each handler whose target still lives with the arguments; returns the last result.</summary>
        public object Invoke(params object[] args)
        {
            object result = null;
            foreach (Entry entry in _entries.ToArray())
            {
                object target = null;
                if (entry.Target != null)
                {
                    target = entry.Target.Target;
                    if (target == null)
                    {
                        _entries.Remove(entry);
                        continue;
                    }
                }
                try
                {
                    result = entry.Method.Invoke(target, args);
                }
                catch (TargetInvocationException ex)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
            return result;
        }
    }
}
