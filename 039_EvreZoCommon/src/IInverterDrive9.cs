using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive9.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive9 : IInverterDrive8
    {
        /// <summary>
        /// Signature GUIDs for code and data. They let the loaded application be matched against
        /// the project.
        /// </summary>
        Guid CodeSignatureGuid { get; }
        Guid DataSignatureGuid { get; }
    }
}
