// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IPOUsInputAssistantCategory : PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory
    {
        PELTELOR.ElreVia.Core.LanguageModel.AcceptSignatureEventHandler CallbackSignature { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.Operator[] POUTypes { get; set; }

        object Name { get; set; }
    }
}
