/*
 * Adds one settable flag, DisableLoginIfNotFirmwareSupported, to the firmware version manager
 * contract.
 */
namespace EvreZo.Common
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// FirmwareVersionManager1.
    /// </summary>
    [ReleasedInterface]
    public interface IFirmwareVersionManager1 : IFirmwareVersionManager
    {
        bool DisableLoginIfNotFirmwareSupported { get; set; }
    }
}
