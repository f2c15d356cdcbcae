// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IAdapter
    {
        System.Guid[] Modules { get; }
        object Host { get; }
    }
}
