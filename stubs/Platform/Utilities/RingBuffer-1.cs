// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class RingBuffer<T>
    {
        public RingBuffer(IList<object> m_samples, int arg1)
        {
        }
    }
}
