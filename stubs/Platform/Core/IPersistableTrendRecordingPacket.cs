// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPersistableTrendRecordingPacket
    {
        string Condition { get; set; }

        object[] Variables { get; set; }
    }
}
