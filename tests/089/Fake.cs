/*
 * Gives test doubles for host interfaces through RealProxy: Of creates a proxy, records one answer
 * per member name and returns the transparent proxy. Every call on the proxy goes to Invoke, which
 * stores setters, runs recorded answers, handles Equals and GetHashCode and returns defaults for
 * everything else. CanCastTo allows casts to the main interface and to any extra Type passed in.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Tests.P089
{
    /// <summary>
    /// An object of an interface of the host (language model, services) for the tests: members
    /// answer what was set for them by name (or assigned since), others their type's default. A
    /// Type among the arguments is a further interface the object has.
    /// </summary>
    class Fake : RealProxy, IRemotingTypeInfo
    {
        /// <summary>
        /// Keyed by property name without the get_ or set_ prefix, or by method name, so all
        /// overloads of a method share one answer.
        /// </summary>
        readonly Dictionary<string, Func<object[], object>> _members = new Dictionary<string, Func<object[], object>>();
        readonly Type _type;
        readonly List<Type> _also = new List<Type>();

        Fake(Type type) : base(type)
        {
            _type = type;
        }

        public static T Of<T>(params object[] nameValuePairs)
        {
            var fake = new Fake(typeof(T));
            for (int i = 0; i < nameValuePairs.Length; i += 2)
            {
                // A Type takes a single slot: i-- followed by continue and the loop's += 2 moves
                // on by one. For (typeof(IObject), "MetaObject", x), the pair read next is at
                // indexes 1 and 2.
                if (nameValuePairs[i] is Type)
                {
                    fake._also.Add((Type)nameValuePairs[i--]);
                    continue;
                }
                object value = nameValuePairs[i + 1];
                // A value that is a Func<object[], object> is run with the call's arguments; any
                // other value is returned as a constant.
                fake._members[(string)nameValuePairs[i]] = value as Func<object[], object> ?? (args => value);
            }
            return (T)fake.GetTransparentProxy();
        }

        /// <summary>
        /// Required by IRemotingTypeInfo.
        /// </summary>
        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsAssignableFrom(_type) || _also.Exists(t => fromType.IsAssignableFrom(t));
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // Getter names lose their prefix, so get_Value reads the member recorded as Value.
            string name = call.MethodName.StartsWith("get_") ? call.MethodName.Substring(4) : call.MethodName;
            Func<object[], object> member;
            object result = null;
            if (call.MethodName.StartsWith("set_"))
            {
                // The value is the setter's last argument; storing it replaces any recorded
                // answer, so later reads return what was assigned.
                object value = call.Args[call.Args.Length - 1];
                _members[call.MethodName.Substring(4)] = args => value;
            }
            else if (_members.TryGetValue(name, out member))
                result = member(call.Args);
            else if (name == "Equals")
                result = ReferenceEquals(call.Args[0], GetTransparentProxy());
            else if (name == "GetHashCode")
                result = RuntimeHelpers.GetHashCode(this);
            else
            {
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                // Value types get their default instance; reference types and void get null.
                result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
