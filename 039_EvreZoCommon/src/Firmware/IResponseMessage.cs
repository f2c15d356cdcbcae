using System;
using System.Net;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.Firmware
{
    /// <summary>
    /// Interface for response messages sent by the drive
    /// </summary>
    [ReleasedInterface]
    public interface IResponseMessage
    {
        /// <summary>
        /// Gets the Auto flags byte value
        /// </summary>
        byte AutoFlags { get; }

        /// <summary>
        /// Gets the S flags byte value
        /// </summary>
        byte SFlags { get; }

        /// <summary>
        /// Gets the TP flags byte value
        /// </summary>
        byte TpFlags { get; }

        /// <summary>
        /// Gets the TCP port on which the drive's web server is running.
        /// </summary>
        ushort TcpPort { get; }

        /// <summary>
        /// Gets a value indicating whether [automatic IP enabled auto flag].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatic IP enabled auto flag]; otherwise, <c>false</c>.
        /// </value>
        bool AutoIPEnabledAutoFlag { get; }

        /// <summary>
        /// Gets a value indicating whether [boot mode].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [boot mode]; otherwise, <c>false</c>.
        /// </value>
        bool BootMode { get; }

        /// <summary>
        /// Gets the boot version.
        /// </summary>
        /// <value>The boot version.</value>
        string BootVersion { get; }

        /// <summary>
        /// Gets a value indicating whether [DHCP enabled auto flag].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [DHCP enabled auto flag]; otherwise, <c>false</c>.
        /// </value>
        bool DhcpEnabledAutoFlag { get; }

        /// <summary>
        /// Gets a value indicating whether [drive running].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [drive running]; otherwise, <c>false</c>.
        /// </value>
        bool DriveRunning { get; }

        /// <summary>
        /// Gets the type of the drive.
        /// </summary>
        /// <value>
        /// The type of the drive.
        /// </value>
        InverterType DriveType { get; }

        /// <summary>
        /// Gets a value indicating whether [duplicate IP address].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [duplicate IP address]; otherwise, <c>false</c>.
        /// </value>
        bool DuplicateIpAddress { get; }

        /// <summary>
        /// Gets a value indicating whether [full duplex].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [full duplex]; otherwise, <c>false</c>.
        /// </value>
        bool FullDuplex { get; }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <value>The firmware version.</value>
        string FwVersion { get; }

        /// <summary>
        /// Gets the gateway.
        /// </summary>
        /// <value>
        /// The gateway.
        /// </value>
        IPAddress Gateway { get; }

        /// <summary>
        /// Gets a value indicating whether [HTTP server enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [HTTP server enabled]; otherwise, <c>false</c>.
        /// </value>
        bool HttpServerEnabled { get; }

        /// <summary>
        /// Gets the ip address.
        /// </summary>
        /// <value>
        /// The ip address.
        /// </value>
        IPAddress IpAddress { get; }

        /// <summary>
        /// Gets a value indicating whether [link100 mbps].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [link100 mbps]; otherwise, <c>false</c>.
        /// </value>
        bool Link100Mbps { get; }

        /// <summary>
        /// Gets the mac id.
        /// </summary>
        /// <value>
        /// The mac id.
        /// </value>
        byte[] MacId { get; }

        /// <summary>
        /// Gets the MAC id string.
        /// </summary>
        /// <value>The MAC id string.</value>
        string MacIdString { get; }

        /// <summary>
        /// Gets the message code.
        /// </summary>
        /// <value>
        /// The message code.
        /// </value>
        char MsgCode { get; }

        /// <summary>
        /// Gets the type of the MSG.
        /// </summary>
        /// <value>
        /// The type of the MSG.
        /// </value>
        string MsgType { get; }

        /// <summary>
        /// Gets the subnet.
        /// </summary>
        /// <value>
        /// The subnet.
        /// </value>
        IPAddress Subnet { get; }

        /// <summary>
        /// Gets the serial no.
        /// </summary>
        /// <value>
        /// The serial no.
        /// </value>
        string SerialNo { get; }

        /// <summary>
        /// Gets the name of the short.
        /// </summary>
        /// <value>
        /// The name of the short.
        /// </value>
        string ShortName { get; }

        /// <summary>
        /// Gets a value indicating whether [tamper proof set].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [tamper proof set]; otherwise, <c>false</c>.
        /// </value>
        bool TamperProofSet { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        Version Version { get; }

        /// <summary>
        /// Returns the response message as a byte array.
        /// </summary>
        /// <returns>Byte array</returns>
        byte[] ToByteArray();
    }
}
