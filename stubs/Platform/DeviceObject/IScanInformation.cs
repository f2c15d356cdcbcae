// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IScanInformation
    {
        string TargetVersion { get; set; }

        string TargetVendor { get; set; }

        string TargetName { get; set; }

        string TargetID { get; set; }

        string TargetType { get; set; }

        string IPAddressAndPort { get; set; }

        string DeviceName { get; set; }
    }
}
