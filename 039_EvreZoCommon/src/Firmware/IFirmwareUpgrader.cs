using System;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.Firmware
{
    /// <summary>
    /// Interface to implement external firmware upgrade operations and receive feedback.
    /// </summary>
    [ReleasedInterface]
    public interface IFirmwareUpgrader
    {
        /// <summary>
        /// Attempts to switch the configured drive into flash programming mode.
        /// </summary>
        /// <param name="waitForBootMode">True if the function should wait for the response from the drive.</param>
        /// <returns>True if successful.</returns>
        bool GotoBootMode(bool waitForBootMode);

        /// <summary>
        /// Event fired when the tcp/ip receiver thread receives a message.
        /// </summary>
        event EventHandler<MessageReceivedEventArgs> TcpReceivedMessage;

        /// <summary>
        /// Event fired when the udp receiver thread receives a message.
        /// </summary>
        event EventHandler<MessageReceivedEventArgs> UdpReceivedMessage;

        /// <summary>
        /// Gets the drive state.
        /// </summary>
        DriveState DriveState { get; }

        /// <summary>
        /// Sends the firmware stream to the drive using the Auto-In-flash protocol.
        /// </summary>
        void SendFwStream(IFirmwareFile1 selectedFirmwareFile);
    }
}
