// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class RingBuffer<T>
    {
        public RingBuffer(System.Collections.Generic.IList<object> m_samples, int arg1)
        {
        }
    }
}
