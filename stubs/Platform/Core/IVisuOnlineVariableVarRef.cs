// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisuOnlineVariableVarRef
    {
        object OwningElement { get; }

        object InstancePath { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }
    }
}
