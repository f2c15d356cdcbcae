// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class DictAdaptor<T1, T2>
    {
        public DictAdaptor(System.Collections.Hashtable eds)
        {
        }
    }
}
