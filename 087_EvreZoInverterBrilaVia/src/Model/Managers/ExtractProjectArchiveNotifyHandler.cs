/*
 * Answers archive-extraction prompts without asking anyone: every error prompt returns Break and
 * every overwrite prompt returns RejectAll, whatever item or text is passed.
 */
using PELTELOR.ElreVia.ProjectArchive;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    public class ExtractProjectArchiveNotifyHandler : IExtractProjectArchiveNotifyHandler
    {
        public PromptErrorResult PromptError(string stItemOrFile, string stReason)
        {
            return PromptErrorResult.Break;
        }

        public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText)
        {
            return PromptOverwriteResult.RejectAll;
        }
    }
}
