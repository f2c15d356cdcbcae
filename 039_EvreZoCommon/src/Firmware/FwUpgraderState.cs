/*
 * Steps of a firmware upgrade as the upgrader sees them, numbered 0 to 11 in declaration order.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.Firmware
{
    [TypeGuid("{28FA3E95-D718-4FE0-A430-381337BEBD17}")]
    public enum FwUpgraderState
        : int
    {
        Unknown,
        BootMode,
        BootModeFailed,
        TcpConnectSuccess,
        TcpConnectFailed,
        /// <summary>
        /// Shares names with DriveState but not values: ReadyToReceive is 5 here and 1 there.
        /// </summary>
        ReadyToReceive,
        ClientHeaderReceived,
        ClientNotRecognised,
        FlashErased,
        FileHeaderWrong,
        FlashProgramComplete,
        TcpConnectionClosed
    }
}
