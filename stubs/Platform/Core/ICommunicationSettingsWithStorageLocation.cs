// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ICommunicationSettingsWithStorageLocation
    {
        ICommunicationSettings ProjectCommunicationSettings { get; }

        bool SaveLocally { get; set; }
    }
}
