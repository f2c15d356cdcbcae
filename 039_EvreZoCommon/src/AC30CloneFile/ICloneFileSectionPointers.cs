/*
 * Locates the sections of a clone file: a description string plus a start, end and size pointer
 * for each section of saved fixed, soft and auto-save parameters, current values, application
 * binary, and application retained and persistent areas.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.AC30CloneFile
{
    [ReleasedInterface]
    public interface ICloneFileSectionPointers
    {
        string FileDescription { get; set; }

        IFileSectionPointer SavedFixedParameterSection { get; set; }

        IFileSectionPointer SavedSoftParameterSection { get; set; }

        IFileSectionPointer SavedFixedAutoSaveParameterSection { get; set; }

        IFileSectionPointer CurrentParameterValueSection { get; set; }

        IFileSectionPointer ApplicationBinarySection { get; set; }

        IFileSectionPointer ApplicationRetainedAreaSection { get; set; }

        IFileSectionPointer ApplicationPersistentAreaSection { get; set; }
    }
}
