// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class Fun1<T1, T2>
    {
        public Fun1(object isProperty)
        {
        }
        public object Filter(object all)
        {
            throw new NotImplementedException();
        }

        public bool Invoke(T1 stMainSlotId)
        {
            throw new NotImplementedException();
        }
    }
}
