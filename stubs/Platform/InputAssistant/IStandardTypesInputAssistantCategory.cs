// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IStandardTypesInputAssistantCategory : IInputAssistantCategory
    {
        PELTELOR.ElreVia.Core.LanguageModel.AcceptOperatorEventHandler CallbackOperator { set; }
    }
}
