using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Tests.P037
{
    /// <summary>
    /// An object of an interface that the host hands in (an owner object, its meta object): the
    /// named properties answer the given values, other members their type's default.
    /// </summary>
    class Fake : RealProxy
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        Fake(Type type) : base(type)
        {
        }

        public static T Of<T>(params object[] nameValuePairs)
        {
            var fake = new Fake(typeof(T));
            for (int i = 0; i < nameValuePairs.Length; i += 2)
                fake._values[(string)nameValuePairs[i]] = nameValuePairs[i + 1];
            return (T)fake.GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object result;
            if (!_values.TryGetValue(call.MethodName.Replace("get_", ""), out result))
            {
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
