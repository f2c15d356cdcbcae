// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVarRef3 : IVarRef2
    {
        object InstancePathExpression { get; }
    }
}
