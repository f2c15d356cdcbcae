// Stand-in for the platform (declared from what its callers use): the message service whose
// messages and questions carry keys (the engine's message service).
namespace PELTELOR.ElreVia.Core
{
    public interface IMessageServiceWithKeys : IMessageService5
    {
        void Error(string message, string stMessageKey, object e);

        PromptResult Prompt(string message, PromptChoice choice, PromptResult defaultResult, string stMessageKey, object id);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, object[] messageArguments);

        void Warning(string stMessage, string stMessageKey, object argument);

        int MultipleChoicePrompt(object message, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey);
    }
}
