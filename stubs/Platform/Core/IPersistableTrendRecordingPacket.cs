// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPersistableTrendRecordingPacket
    {
        string Condition { get; set; }

        PELTELOR.ElreVia.VisualElem.ITraceMgrVariable[] Variables { get; set; }
    }
}
