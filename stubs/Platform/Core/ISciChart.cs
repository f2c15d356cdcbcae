// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Ethercat.EtherCATModuleClass;

namespace PELTELOR.ElreVia.Core
{
    public interface ISciChart
    {
        IData Data { get; }
    }
}
