using System;
using System.Reflection;

namespace Tests.P089
{
    /// <summary>
    /// Hands a part's dependency bag (behind its APEnvironment) another provider for the length of
    /// a using block, for host services that the stand-in does not serve.
    /// </summary>
    sealed class Bag : IDisposable
    {
        readonly object _bag;
        readonly PropertyInfo _property;
        readonly object _old;

        Bag(Type apEnvironment, string property, object value)
        {
            object lazy = apEnvironment.GetField("s_bag", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            _bag = lazy.GetType().GetProperty("Value").GetValue(lazy, null);
            _property = _bag.GetType().GetProperty(property);
            _old = _property.GetValue(_bag, null);
            _property.SetValue(_bag, value, null);
        }

        public static Bag Set(Type apEnvironment, string property, object value)
        {
            return new Bag(apEnvironment, property, value);
        }

        public void Dispose()
        {
            _property.SetValue(_bag, _old, null);
        }
    }
}
