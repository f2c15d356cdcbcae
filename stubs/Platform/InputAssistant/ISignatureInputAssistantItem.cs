// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface ISignatureInputAssistantItem : IInputAssistantItem
    {
        IPreCompileContext PreCompileContext { get; }

        ISignature Signature { get; }
    }
}
