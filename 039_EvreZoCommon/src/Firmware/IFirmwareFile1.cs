using PELTELOR.ElreVia.Core.Components;
namespace EvreZo.Common.Firmware
{
    [ReleasedInterface]
    public interface IFirmwareFile1 : IFirmwareFile
    {
        /// <summary>
        /// Gets whether the <see cref="IFirmware" /> file includes a factory application image in addition to the firmware.
        /// </summary>
        /// <value>True = Factory application image is included.</value>
        bool FactoryApplicationIncluded
        {
            // A separate member from IFirmware.FactoryApplicationIncluded, despite the shared
            // name.
            get;
        }
        
        /// <summary>
        /// Gets or sets the size of the firmware file.
        /// </summary>
        /// <value>The size of the firmware file.</value>
        int FirmwareFileSize
        {
            // An int, so sizes above 2,147,483,647 bytes cannot be represented.
            get;
        }
    }
}
