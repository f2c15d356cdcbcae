/*
 * Base scope contract that fetches the raw trace as bytes from the drive at the given address.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Net;

namespace EvreZo.Common.Scope
{
    [ReleasedInterface]
    public interface IDriveScope
    {
        byte[] DownloadTraceBinary(IPAddress ipaddress);
    }
}
