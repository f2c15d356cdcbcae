// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMessageService2 : PELTELOR.ElreVia.Core.IMessageService
    {
        void ResetStoredResult(string stStoredResultKey);

        PELTELOR.ElreVia.Core.PromptResult Prompt(string stMessage, PELTELOR.ElreVia.Core.PromptChoice choice, PELTELOR.ElreVia.Core.PromptResult defaultResult, string stStoreResultText, string stStoredResultKey);
    }
}
