// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IContainingSignature : PELTELOR.ElreVia.Core.LanguageModel.ISignature
    {
        string InstanceBaseName { get; }
        Operator POUType { get; }
    }
}
