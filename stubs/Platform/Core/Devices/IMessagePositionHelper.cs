// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Devices
{
    public interface IMessagePositionHelper
    {
        long EncodePosition(int arg0, int arg1);
    }
}
