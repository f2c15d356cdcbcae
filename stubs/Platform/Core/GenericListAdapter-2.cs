// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GenericListAdapter<T1, T2>
    {
        public GenericListAdapter(object customParameters)
        {
        }
    }
}
