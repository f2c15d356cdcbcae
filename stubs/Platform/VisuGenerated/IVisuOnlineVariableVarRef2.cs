// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisuOnlineVariableVarRef2 : PELTELOR.ElreVia.Core.IVisuOnlineVariableVarRef
    {
        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }
    }
}
