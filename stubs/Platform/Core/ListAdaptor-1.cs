// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.Core
{
    public class ListAdaptor<T>
    {
        public ListAdaptor(ArrayList Points)
        {
        }
    }
}
