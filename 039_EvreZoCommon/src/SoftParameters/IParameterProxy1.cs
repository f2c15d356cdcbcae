/*
 * Extends the parameter summary with a settable Type string.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface IParameterProxy1 : IParameterProxy
    {
        string Type { get; set; }
    }
}
