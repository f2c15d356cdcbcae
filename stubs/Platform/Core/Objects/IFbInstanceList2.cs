// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IFbInstanceList2 : IFbInstanceList
    {
        object AddFbInstance(string instanceType, string instanceName);

        void RemoveFbInstance(IFbInstance inst);
    }
}
