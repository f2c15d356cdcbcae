// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IPOUsInputAssistantCategory : IInputAssistantCategory
    {
        AcceptSignatureEventHandler CallbackSignature { get; set; }

        Operator[] POUTypes { get; set; }
    }
}
