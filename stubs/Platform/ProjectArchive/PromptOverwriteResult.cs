// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectArchive
{
    public enum PromptOverwriteResult
    {
        Yes,
        YesForAll,
        Cancel,
        No,
        Abort,
        RejectAll,
        Overwrite,
        Skip
    }
}
