/*
 * Declares a firmware lookup contract: a check on whether a firmware string is supported, plus
 * default project name and version lookups.
 */
using System;
namespace EvreZo.Common
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// FirmwareVersionManager.
    /// </summary>
    [ReleasedInterface]
    public interface IFirmwareVersionManager
    {
        /// <summary>
        /// IFirmwareVersionManager2 adds overloads of both lookups that also take an industry.
        /// </summary>
        [Obsolete]
        string GetDefaultProjectName(string firmware);
        [Obsolete]
        string GetDefaultProjectVersion(string firmware);
        bool IsFirmwareSupported(string firmware);
    }
}
