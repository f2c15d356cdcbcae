// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface ITraceMgrPacketDiffGenericContentProvider
    {
        ITraceMgrPacket GetPacket(IObject modifiableObject);
    }
}
