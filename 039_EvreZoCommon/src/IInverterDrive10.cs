/*
 * Adds read-only drive facts: the drive type as an InverterType value, and two flags for web
 * access and port 8080.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive10.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive10 : IInverterDrive9
    {
        InverterType DriveTypeEnum { get; }
        bool WebAccessEnabled { get; }
        bool Port8080Enabled { get; }
    }
}
