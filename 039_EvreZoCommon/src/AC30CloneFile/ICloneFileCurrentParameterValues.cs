/*
 * Exposes a clone file's current parameter values section as a list of per-parameter entries.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.AC30CloneFile
{
    [ReleasedInterface]
    public interface ICloneFileCurrentParameterValues
    {
        List<ICloneParameterInfo> CloneParameterInfosAll { get; }
    }
}
