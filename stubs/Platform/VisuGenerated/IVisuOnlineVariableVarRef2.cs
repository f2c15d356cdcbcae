// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisuOnlineVariableVarRef2 : IVisuOnlineVariableVarRef
    {
    }
}
