// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDriverInfo8 : PELTELOR.ElreVia.DeviceObject.IDriverInfo7
    {
        PELTELOR.ElreVia.DeviceObject.IRequiredLibsList RequiredLibs { get; }

        bool NeedsBusCycleBeforeRead { get; }
    }
}
