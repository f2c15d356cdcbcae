/*
 * Adds an IsVarGlobal flag and an IVariable reference carried by the soft parameter.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftParameter6 : ISoftParameter5
    {
        bool IsVarGlobal { get; set; }
        IVariable Variable { get; set; }
    }
}
