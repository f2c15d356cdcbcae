/*
 * States a drive reports during firmware flashing, read through IFirmwareUpgrader.DriveState.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.Firmware
{
    [TypeGuid("{9075D3FA-432C-489B-8D2E-2CA1406F6B2D}")]
    public enum DriveState
        : int
    {
        Unknown,
        ReadyToReceive,
        ClientHeaderReceived,
        /// <summary>
        /// Set explicitly, so FlashErased after it needs its own value 3; left implicit it would
        /// become 131.
        /// </summary>
        ClientNotRecognised = 130,
        FlashErased = 3,
        FileHeaderWrong = 131,
        FlashProgramComplete = 4
    }
}
