// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface ISignatureInputAssistantItem : PELTELOR.ElreVia.InputAssistant.IInputAssistantItem
    {
        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext PreCompileContext { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; }
    }
}
