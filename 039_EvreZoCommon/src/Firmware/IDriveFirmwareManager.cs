using System.Collections.Generic;
using System.Net;
using PELTELOR.ElreVia.Core.Components;
using EvreZo.Common.ProjectArchiveSvc;

namespace EvreZo.Common.Firmware
{
    /// <summary>
    /// Interface for managing firmware on ADF III drives.
    /// </summary>
    [ReleasedInterface]
    public interface IDriveFirmwareManager
    {
        /// <summary>
        /// Gets the collection of firmware versions indexed by the string as read in the file.
        /// </summary>
        /// <returns>A <see cref="List{T}" /> of <see cref="IFirmware" />.</returns>
        List<IFirmware> FirmwareVersions
        {
            // Get-only, but a List, so its contents can change in place under a caller that holds
            // it. Entries are IFirmware, which describe a file by Name, Path and Version without
            // its bytes. GetFirmwareFile takes a file path, the form IFirmware.Path holds, and
            // returns the loaded IFirmwareFile1.
            get;
        }

        /// <summary>
        /// Gets the firmware source folder which stores all firmware files copied into ElreVia..
        /// </summary>
        /// <returns>The path to the firmware source folder.</returns>
        string FwSourceFolder
        {
            // A plain string path. This interface does not fix whether it ends with a separator,
            // so join file names with Path.Combine, which handles either form.
            get;
        }

        /// <summary>
        /// Changes the settings stored in the flash image of the drive.
        /// </summary>
        /// <param name="updatedSimpleDriveInfo">Update simple drive info.</param>
        /// <param name="originalIpAddress">Original IP address.</param>
        /// <param name="saveToFlash">True if settings are to be saved to the flash image.</param>
        void UpdateDriveSettings(ISimpleDriveInfo3 updatedSimpleDriveInfo, IPAddress originalIpAddress, bool saveToFlash);

        /// <summary>
        /// Create a firmware upgrader object to update the firmware on a drive.
        /// </summary>
        /// <param name="SelectedDrive">The selected drive.</param>
        /// <returns>The <see cref="IFirmwareUpgrader" />.</returns>
        IFirmwareUpgrader CreateFirmwareUpgrader(ISimpleDriveInfo3 SelectedDrive);

        /// <summary>
        /// Gets the firmware file.
        /// </summary>
        /// <param name="firmwareFilePath">The firmware file path.</param>
        /// <param name="useFirmwareWithApp">if set to <c>true</c> [use firmware with application].</param>
        /// <returns></returns>
        IFirmwareFile1 GetFirmwareFile(string firmwareFilePath, bool useFirmwareWithApp);

        /// <summary>
        /// Adds the firmware file.
        /// </summary>
        /// <param name="firmwareFilePath">The firmware file path.</param>
        /// <returns></returns>
        IFirmware AddFirmwareFile(string firmwareFilePath);

        /// <summary>
        /// Firmwares the with application available.
        /// </summary>
        /// <param name="selectedFirmware">The selected firmware.</param>
        /// <returns></returns>
        bool FirmwareWithAppAvailable(IFirmware selectedFirmware);

        /// <summary>
        /// Removes the firmware file.
        /// </summary>
        /// <param name="selectedFirmware">The selected firmware.</param>
        void RemoveFirmwareFile(IFirmware selectedFirmware);
    }
}
