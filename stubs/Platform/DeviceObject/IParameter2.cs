// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter2 : IParameter
    {
        void SetParameterId(long parameterId);
    }
}
