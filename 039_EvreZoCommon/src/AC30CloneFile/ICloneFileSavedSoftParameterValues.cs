/*
 * Saved soft parameter entries of a clone file, with a lookup of a parameter's signature by its
 * tag.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.AC30CloneFile
{
    [ReleasedInterface]
    public interface ICloneFileSavedSoftParameterValues
    {
        List<ICloneParameterInfo> SoftParameterInfos { get; }

        uint GetSignature(long tag);
    }
}
