/*
 * Adds one read-only flag to the drive contract, reporting whether a brake switch is fitted.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive5.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive5 : IInverterDrive4
    {
        bool BrakeSwitchFitted { get; }
    }
}
