// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IMessageService2 : IMessageService
    {
        void ResetStoredResult(string stStoredResultKey);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey);
    }
}
