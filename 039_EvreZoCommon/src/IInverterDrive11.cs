/*
 * Adds one read-only ConfigurationLock flag to the drive contract; ILoginManager7 exposes a flag
 * of the same name.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive11.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive11 : IInverterDrive10
    {
        bool ConfigurationLock { get; }
    }
}
