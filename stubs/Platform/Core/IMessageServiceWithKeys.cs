// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IMessageServiceWithKeys
    {
        void Error(string stMessages, string error_FDT_Blocked);

        PromptResult Prompt(string s, PromptChoice yesNo, PromptResult no, string updgradeStorageFormat);

        void Error(string message, string keyEDSFileNotFound, object e);

        void Information(string message, string empty);

        void Information(string resourceObsoleteMessage, string empty, object retVal);

        PromptResult Prompt(string message, PromptChoice yESNO, PromptResult yES, string stMessageKey, object id);

        PromptResult Prompt(string stMessage, PromptChoice yesNo, PromptResult no, string sourceLibraryInProjectArchiveDoNotAsk, string thisInstance, string stMessageKey, object[] messageArguments);

        void Warning(string stMessage, string arg1);

        void Warning(string sp, string arg1, object sLocation);

        int MultipleChoicePrompt(object promptSwitchToSyncMode, string[] arg1, int arg2, bool arg3, string arg4);

        void ResetStoredResult(string stStoredResultKey);
    }
}
