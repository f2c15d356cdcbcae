/*
 * Adds a read-only drive type string and settable required and fitted system option strings;
 * IInverterDrive10 later adds DriveTypeEnum beside this string.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive7.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive7 : IInverterDrive6
    {
        string DriveType { get; }
        string SystemOptionRequired { get; set; }
        string SystemOptionFitted { get; set; }
    }
}
