// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public interface IBackupAndRestoreInformation
    {
        string Comment { get; set; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.DeviceCommunicationEditor.IBackupFileEntry> FileEntries { get; }

        PELTELOR.ElreVia.DeviceCommunicationEditor.BackupAndRestoreMode Mode { get; set; }

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; set; }

        string FileName { get; set; }

        void SetFileEntries(System.Collections.Generic.IList<PELTELOR.ElreVia.DeviceCommunicationEditor.IBackupFileEntry> fileEntries);
    }
}
