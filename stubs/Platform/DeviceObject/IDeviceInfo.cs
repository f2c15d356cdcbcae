// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceInfo
    {
        string Name { get; }
        IRepositoryFileReferenceCollection AdditionalFiles { get; }

        string Vendor { get; }

        string Custom { get; }

        string Description { get; }

        string OrderNumber { get; }

        int[] Categories { get; }

        Icon Icon { get; }

        string[] Families { get; }
    }
}
