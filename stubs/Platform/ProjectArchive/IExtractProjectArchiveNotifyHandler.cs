// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ProjectArchive
{
    public interface IExtractProjectArchiveNotifyHandler
    {
        PromptOverwriteResult PromptOverwrite(string libName, string stMessage);

        PromptErrorResult PromptError(string stItemOrFile, string stReason);
    }
}
