/*
 * Settable header fields of a clone file: its length, descriptor and version strings, the power
 * stack and option hardware it requires, and drive identity strings.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.AC30CloneFile
{
    [ReleasedInterface]
    public interface ICloneFileHeader
    {
        uint FileLength { get; set; }

        string CloneDescriptor { get; set; }

        string CloneFileVersion { get; set; }

        uint PowerStackRequired { get; set; }

        uint OptionCommsRequired { get; set; }

        uint OptionIORequired { get; set; }

        string DriveName { get; set; }

        string SerialNumber { get; set; }

        string FirmwareVersion { get; set; }

        string ApplicationName { get; set; }
    }
}
