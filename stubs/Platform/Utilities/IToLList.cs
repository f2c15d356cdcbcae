// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IToLList
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.DeviceScan.IScannedDevice> AsReadOnly();
    }
}
