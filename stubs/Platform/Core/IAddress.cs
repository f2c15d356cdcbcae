// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IAddress : PELTELOR.ElreVia.Core.Online.IDeviceAddress
    {
        object Clone();

        void SetAddress(string arg0);
    }
}
