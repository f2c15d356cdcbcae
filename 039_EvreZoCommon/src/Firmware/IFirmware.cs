using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.Firmware
{
    /// <summary>
    /// Interface describing firmware version.
    /// </summary>
    [ReleasedInterface]
    public interface IFirmware
    {
        /// <summary>
        /// Gets or sets the type of the drive.
        /// </summary>
        /// <value>The type of the drive.</value>
        InverterType DriveType { get; set; }

        /// <summary>
        /// Gets whether the <see cref="IFirmware" /> file includes a factory application image in addition to the firmware.
        /// </summary>
        /// <value>True = Factory application image is included.</value>
        bool FactoryApplicationIncluded
        {
            // Get-only, unlike DriveType, Name and Path. IFirmwareFile1 declares a separate
            // property of the same name, and nothing in these interfaces keeps the two in step.
            get;
        }

        /// <summary>
        /// Gets or sets the firmware version.
        /// </summary>
        /// <value>The firmware name.</value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>The file path.</value>
        string Path { get; set; }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <value>The firmware version.</value>
        string Version { get; }
    }
}
