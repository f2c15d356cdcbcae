// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IParameter9 : PELTELOR.ElreVia.DeviceObject.IParameter8
    {
        bool LogicalParameter { get; }

        object ChannelType { get; }
    }
}
