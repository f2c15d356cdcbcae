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
    }
}
