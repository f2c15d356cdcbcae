// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter4 : IParameter3
    {

        void SetDownload(bool download);
    }
}
