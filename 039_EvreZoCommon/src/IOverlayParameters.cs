using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// Defines an IOverlayParameters which configures a drive's fitted IO and Comms IP address
    /// </summary>
    [ReleasedInterface]
    public interface IOverlayParameters
    {
        /// <summary>
        /// Frame size and the fitted IO and comms options.
        /// </summary>
        string FrameSize { get; set; }
        string FittedIO { get; set; }
        string FittedComms { get; set; }
    }
}
