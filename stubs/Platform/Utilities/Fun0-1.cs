// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class Fun0<T>
    {
        public T Invoke()
        {
            throw new NotImplementedException();
        }
    }
}
