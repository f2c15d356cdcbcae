using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive11.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive11 : IInverterDrive10
    {
        /// <summary>
        /// True when the drive configuration is locked.
        /// </summary>
        bool ConfigurationLock { get; }
    }
}
