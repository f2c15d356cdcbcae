// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter2 : PELTELOR.ElreVia.DeviceObject.IParameter
    {
        void SetParameterId(long arg0);

        PELTELOR.ElreVia.DeviceObject.AccessRight GetAccessRight(bool arg0);
    }
}
