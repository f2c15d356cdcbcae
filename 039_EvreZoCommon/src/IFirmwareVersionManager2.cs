/*
 * Adds overloads of the default project name and version lookups that take an industry string
 * beside the single-argument forms marked obsolete in the base.
 */
namespace EvreZo.Common
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// FirmwareVersionManager2.
    /// </summary>
    [ReleasedInterface]
    public interface IFirmwareVersionManager2 : IFirmwareVersionManager1
    {
        string GetDefaultProjectName(string firmware, string industry);
        string GetDefaultProjectVersion(string firmware, string industry);
    }
}
