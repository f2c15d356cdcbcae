/*
 * Describes a discovered drive, widened version by version. It starts with name, firmware, address
 * and MAC bytes, then adds drive type and a web-server flag. ISimpleDriveInfo3 adds network
 * settings, status flags and ICloneable.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Net;

namespace EvreZo.Common.ProjectArchiveSvc
{
    [ReleasedInterface]
    public interface ISimpleDriveInfo
    {
        string DriveName { get; }
        bool FileBrowserSupport { get; }
        string Firmware { get; }
        IPAddress IpAddress { get; }
        byte[] MacId { get; }
    }

    [ReleasedInterface]
    public interface ISimpleDriveInfo1 : ISimpleDriveInfo
    {
        InverterType DriveType { get; }
    }

    [ReleasedInterface]
    public interface ISimpleDriveInfo2 : ISimpleDriveInfo, ISimpleDriveInfo1
    {
        bool WebServerEnabled { get; set; }
    }

    [ReleasedInterface]
    public interface ISimpleDriveInfo3 : ISimpleDriveInfo, ISimpleDriveInfo1, ISimpleDriveInfo2, ICloneable
    {
        byte AutoFlags { get; }
        byte TpFlags { get; }
        byte SFlags { get; }
        bool AutoIpEnabled { get; set; }
        string BootLoaderVersion { get; }
        IPAddress LocalEthernetAdapter { get; }
        IPAddress LocalSubnet { get; }
        bool FullDuplex { get; }
        bool Link100Mbps { get; }
        bool DhcpEnabled { get; set; }
        bool DriveRunning { get; }
        bool DuplicateIpAddress { get; }
        IPAddress Gateway { get; set; }
        string MsgType { get; }
        IPAddress Subnet { get; set; }
        string SerialNo { get; }
        bool TamperProofSet { get; set; }
        ushort TcpPort { get; }
        string Version { get; }
        string MacIdString { get; }
        /// <summary>
        /// These redeclare the get-only DriveName and IpAddress of ISimpleDriveInfo with setters.
        /// Through an ISimpleDriveInfo3 reference the settable members are the ones seen. An
        /// implementation must satisfy both declarations, for example with one public property that
        /// has a setter.
        /// </summary>
        string DriveName { get; set; }
        IPAddress IpAddress { get; set; }
    }
}
