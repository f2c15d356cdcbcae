/*
 * Groups the parts of a clone file (header, section pointers, current and saved soft parameter
 * values, application binary) alongside the whole file as bytes.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.AC30CloneFile
{
    [ReleasedInterface]
    public interface ICloneFile
    {
        ICloneFileHeader Header { get; }

        ICloneFileSectionPointers SectionPointers { get; }

        ICloneFileCurrentParameterValues CurrentParameterValues { get; }

        ICloneFileSavedSoftParameterValues SavedSoftParameterValues { get; }

        byte[] ApplicationBinary { get; }

        byte[] CloneFileBytes { get; }
    }
}
