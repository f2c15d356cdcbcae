// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IRelatedSignature
    {
        object Reason { get; }

        ISignature Signature { get; }
    }
}
