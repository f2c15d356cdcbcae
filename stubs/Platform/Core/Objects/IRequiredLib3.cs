// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRequiredLib3 : IRequiredLib2
    {
        string PlaceHolderLib { get; }
    }
}
