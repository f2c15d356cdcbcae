// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface ITraceMgrPacketDiffGenericContentProvider
    {
        PELTELOR.ElreVia.VisualElem.ITraceMgrPacket GetPacket(PELTELOR.ElreVia.Core.Objects.IObject modifiableObject);
    }
}
