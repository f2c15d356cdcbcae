using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive10.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive10 : IInverterDrive9
    {
        /// <summary>
        /// The drive type given as an enum. DriveType gives it as a string.
        /// </summary>
        InverterType DriveTypeEnum { get; }
        /// <summary>
        /// True when web access is enabled on the drive.
        /// </summary>
        bool WebAccessEnabled { get; }
        /// <summary>
        /// True when port 8080 is enabled on the drive.
        /// </summary>
        bool Port8080Enabled { get; }
    }
}
