/*
 * Adds read-only access to the known firmware version strings as a sequence, and to one default
 * firmware version string.
 */
using System.Collections.Generic;

namespace EvreZo.Common
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// FirmwareVersionManager3.
    /// </summary>
    [ReleasedInterface]
    public interface IFirmwareVersionManager3 : IFirmwareVersionManager2
    {
        IEnumerable<string> FwVersions { get; }
        string DefaultFwVersion { get; }
    }
}
