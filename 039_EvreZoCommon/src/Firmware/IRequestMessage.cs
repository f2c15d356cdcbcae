using System.Net;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.Firmware
{
    /// <summary>
    /// Interface for request message sent by ElreVia
    /// </summary>
    [ReleasedInterface]
    public interface IRequestMessage
    {
        /// <summary>
        /// Gets or sets the drive's IP address
        /// </summary>
        IPAddress IpAddress { get; set; }

        /// <summary>
        /// Returns the request message as a byte array
        /// </summary>
        /// <returns>Byte array</returns>
        byte[] ToByteArray();
    }
}
