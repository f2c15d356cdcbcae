// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMessageServiceWithKeys
    {
        void Error(string stMessages, string error_FDT_Blocked);

        PELTELOR.ElreVia.Core.PromptResult Prompt(string s, PELTELOR.ElreVia.Core.PromptChoice yesNo, PELTELOR.ElreVia.Core.PromptResult no, string updgradeStorageFormat);

        void Error(string message, string keyEDSFileNotFound, object e);

        void Information(string message, string empty);

        void Information(string resourceObsoleteMessage, string empty, object retVal);

        PELTELOR.ElreVia.Core.PromptResult Prompt(string message, PELTELOR.ElreVia.Core.PromptChoice yESNO, PELTELOR.ElreVia.Core.PromptResult yES, string stMessageKey, object id);

        PELTELOR.ElreVia.Core.PromptResult Prompt(string stMessage, PELTELOR.ElreVia.Core.PromptChoice yesNo, PELTELOR.ElreVia.Core.PromptResult no, string sourceLibraryInProjectArchiveDoNotAsk, string thisInstance, string stMessageKey, object[] messageArguments);

        void Warning(string stMessage, string arg1);

        void Warning(string sp, string arg1, object sLocation);

        int MultipleChoicePrompt(object promptSwitchToSyncMode, string[] arg1, int arg2, bool arg3, string arg4);

        void ResetStoredResult(string stStoredResultKey);
    }
}
