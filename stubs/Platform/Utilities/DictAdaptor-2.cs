// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.Utilities
{
    public class DictAdaptor<T1, T2>
    {
        public DictAdaptor(Hashtable eds)
        {
        }
    }
}
