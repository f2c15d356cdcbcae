// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDriverInfo8 : IDriverInfo7
    {

        bool NeedsBusCycleBeforeRead { get; }
    }
}
