using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
	/// The DriveNetwork encapsulates the Online Drive Network and offers the additional functionality 
	/// required by the drive implementation.
	/// </summary>
    [ReleasedInterface]
    public interface IDriveNetwork5 : IDriveNetwork4
    {
        /// <summary>
        /// Starts finding drives over TCP/IP. The status callback gives progress and the complete
        /// callback gives the end of the search. The bool return only tells whether the search
        /// could be started.
        /// </summary>
        bool StartTcpIpDriveDetection(DetectionStatusCallback statusCallback, DetectionCompleteCallback completeCallback);

    }
}
