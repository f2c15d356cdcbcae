// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Prompts with a list or a stored result and a key (and its arguments) that identifies the message.</summary>
    public interface IMessageService3 : IMessageService2
    {

        PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, object[] messageArguments);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments);
    }
}
