// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public interface IBackupAndRestoreInformation
    {
        string Comment { get; set; }

        IList<IBackupFileEntry> FileEntries { get; }

        BackupAndRestoreMode Mode { get; set; }

        IDeviceIdentification DeviceIdentification { get; set; }

        string FileName { get; set; }

        void SetFileEntries(IList<IBackupFileEntry> fileEntries);
    }
}
