using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive8.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive8 : IInverterDrive7
    {
        /// <summary>
        /// True when the project archive is held in internal flash.
        /// </summary>
        bool ProjectArchivePresentInternalFlash { get; }
    }
}
