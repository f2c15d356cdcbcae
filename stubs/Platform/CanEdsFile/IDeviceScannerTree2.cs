// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CanEdsFile
{
    public interface IDeviceScannerTree2 : PELTELOR.ElreVia.DeviceScan.IDeviceScannerTree
    {
    }
}
