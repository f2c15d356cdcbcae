// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceInfo
    {
        string Name { get; }
        PELTELOR.ElreVia.DeviceObject.IRepositoryFileReferenceCollection AdditionalFiles { get; }

        string Vendor { get; }

        string Custom { get; }

        string Description { get; }

        string OrderNumber { get; }

        int[] Categories { get; }

        System.Drawing.Icon Icon { get; }

        string[] Families { get; }
    }
}
