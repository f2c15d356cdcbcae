/*
 * Adds a read-only flag for a project archive in internal flash, beside ProjectArchivePresent from
 * IInverterDrive4.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive8.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive8 : IInverterDrive7
    {
        bool ProjectArchivePresentInternalFlash { get; }
    }
}
