// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class XyDataSeries<T1, T2>
    {
        public XyDataSeries(int arg0)
        {
        }
    }
}
