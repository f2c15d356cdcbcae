// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public enum BackupAndRestoreMode
    {
        ForcedDirectDownload,
        Undefined,
        App,
        Firmware,
        AppAndFirmware,
        NotSupported,
        SimpleBackup,
        Application,
        ApplicationAndFirmware
    }
}
