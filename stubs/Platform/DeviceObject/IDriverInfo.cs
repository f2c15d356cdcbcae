// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDriverInfo
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IRequiredLib4> RequiredLibs { get; }

        bool NeedsBusCycle { get; }
    }
}
