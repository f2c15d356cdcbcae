// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IParameter9 : IParameter8
    {
        bool LogicalParameter { get; }

        ChannelType ChannelType { get; }
    }
}
