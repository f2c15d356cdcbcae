// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter8 : IParameter7
    {

        void SetAccessRight(bool arg0, AccessRight right);
    }
}
