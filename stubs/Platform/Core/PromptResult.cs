// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum PromptResult
    {
        No,
        Yes,
        Cancel,
        OK,
        Unknown,
        YES,
        Abort,
        Retry,
        Ignore,
        NO,
        CANCEL
    }
}
