// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectArchive
{
    public interface IExtractProjectArchiveNotifyHandler
    {
        PELTELOR.ElreVia.ProjectArchive.PromptOverwriteResult PromptOverwrite(string libName, string stMessage);

        PELTELOR.ElreVia.ProjectArchive.PromptErrorResult PromptError(string stItemOrFile, string stReason);
    }
}
