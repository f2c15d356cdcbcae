// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class DeviceLogSection
    {
        public DeviceLogSection(object binReader, object flags, uint offset, uint size)
        {
        }
    }
}
