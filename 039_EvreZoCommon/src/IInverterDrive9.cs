/*
 * Adds two read-only Guid signatures to the drive contract, one for code and one for data.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace EvreZo.Common
{
	/// <summary>
    /// IInverterDrive9.
    /// </summary>
    [ReleasedInterface]
    public interface IInverterDrive9 : IInverterDrive8
    {
        Guid CodeSignatureGuid { get; }
        Guid DataSignatureGuid { get; }
    }
}
