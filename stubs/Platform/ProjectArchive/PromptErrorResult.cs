// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectArchive
{
    public enum PromptErrorResult
    {
        Break,
        Abort,
        Ignore
    }
}
