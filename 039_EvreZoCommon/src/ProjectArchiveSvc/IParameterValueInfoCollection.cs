/*
 * Holds IParameterValueInfo1 results, which carry ValidTag, with lookup of one entry by its long
 * tag and bulk add of a list.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectArchiveSvc
{
    [ReleasedInterface]
    public interface IParameterValueInfoCollection
    {
        List<IParameterValueInfo1> ParameterList { get; }
        IParameterValueInfo1 GetParameter(long tag);
        void AddParameters(List<IParameterValueInfo1> parameters);
    }
}
