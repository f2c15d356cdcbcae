/*
 * Extends IParameterSetProvider2 with a query of whether to use a compact parameter set.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IParameterSetProvider4 : IParameterSetProvider2
    {
        bool UseCompactParameterSet();
    }
}
