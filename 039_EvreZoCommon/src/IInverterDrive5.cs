using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive5.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive5 : IInverterDrive4
    {
        /// <summary>
        /// True when a brake switch is fitted.
        /// </summary>
        bool BrakeSwitchFitted { get; }
    }
}
