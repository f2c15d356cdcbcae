// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public interface IBackupFileEntry
    {
        string Path { get; }

        BackupAndRestoreFlags Flags { get; set; }

        long FileSize { get; set; }

        string Component { get; }
    }
}
