// Stand-in for the platform (declared from what its callers and implementers use).

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Shows messages to the user and asks questions.</summary>
    public interface IMessageService
    {
        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult);

        void Information(string stMessage);

        void Warning(string stMessage);

        void Error(string stMessage);

        PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection);

        // Messages and prompts with a key (and its arguments) that identifies the message (032's
        // text list commands ask them of IMessageService).
        void Error(string stMessage, string stMessageKey, params object[] messageArguments);

        void Warning(string stMessage, string stMessageKey, params object[] messageArguments);

        void Information(string stMessage, string stMessageKey, params object[] messageArguments);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments);
    }
}
