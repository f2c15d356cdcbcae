// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IParameter6 : IParameter5
    {
        int IndexInDevDesc { get; }
    }
}
