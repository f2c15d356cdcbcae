// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class WeakMulticastDelegate
    {
        public static WeakMulticastDelegate CombineUnique(WeakMulticastDelegate ehBeforeProjectConversion, object value)
        {
            throw new NotImplementedException();
        }

        public static WeakMulticastDelegate Remove(WeakMulticastDelegate ehBeforeProjectConversion, object value)
        {
            throw new NotImplementedException();
        }
        public object Invoke(object[] arg0)
        {
            throw new NotImplementedException();
        }

        public void Invoke(object converter, object e)
        {
            throw new NotImplementedException();
        }
    }
}
