// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class Fun2<T1, T2, T3>
    {
        public Fun2(object getStub)
        {
        }
    }
}
