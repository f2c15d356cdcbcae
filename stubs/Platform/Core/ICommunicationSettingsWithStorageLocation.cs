// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICommunicationSettingsWithStorageLocation
    {
        PELTELOR.ElreVia.Core.ICommunicationSettings ProjectCommunicationSettings { get; }

        bool SaveLocally { get; set; }
    }
}
