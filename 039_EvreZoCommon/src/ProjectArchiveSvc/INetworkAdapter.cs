/*
 * Describes a network adapter by name, address, subnet and MAC; the MAC is a string here, unlike
 * the byte array in ISimpleDriveInfo.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Net;

namespace EvreZo.Common.ProjectArchiveSvc
{
    [ReleasedInterface]
    public interface INetworkAdapter
    {
        string Name { get; set; }
        IPAddress IpAddress { get; set; }
        IPAddress Subnet { get; set; }
        string MacId { get; set; }
    }
}
