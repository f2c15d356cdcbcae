/*
 * Declares one call that creates the special scope variables file.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.Scope
{
    [ReleasedInterface]
    public interface ISpecialScopeVariables
    {
        void CreateSpecialScopeVariablesFile();
    }
}
