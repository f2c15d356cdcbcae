// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IFbInstanceList2 : PELTELOR.ElreVia.Core.Objects.IFbInstanceList
    {
        object AddFbInstance(string instanceType, string instanceName);

        void RemoveFbInstance(PELTELOR.ElreVia.DeviceObject.IFbInstance inst);
    }
}
