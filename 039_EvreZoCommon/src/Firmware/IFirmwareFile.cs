using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.Firmware
{
    /// <summary>
    /// Interface representing a firmware file stored in the ElreVia firmware folder.
    /// </summary>
    [ReleasedInterface]
    public interface IFirmwareFile
    {
        #region Public Properties

        /// <summary>
        /// Gets the firmware header bytes.
        /// </summary>
        /// <value>The firmware header bytes.</value>
        byte[] FirmwareHeaderBytes
        {
            // Header and program bytes are separate arrays; treat both as read-only.
            get;
        }

        /// <summary>
        /// Gets the firmware program bytes.
        /// </summary>
        /// <value>The firmware program bytes.</value>
        byte[] FirmwareProgramBytes
        {
            get;
        }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <value>The firmware version.</value>
        string FwVersion
        {
            // Kept as a string, like IFirmware.Version, so compare versions as text only when
            // their format is known.
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IFirmwareFile" /> is a bootloader only file.
        /// </summary>
        bool IsBootLoaderOnly
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IFirmwareFile" /> is a valid .kdf file or not.
        /// </summary>
        bool ValidFirmware
        {
            // Check this before using the byte properties or FwVersion; this interface does not
            // define what they return for a file that is not valid.
            get;
        }
        #endregion Public: Properties
    }
}
