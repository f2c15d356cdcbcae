// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum PromptChoice
    {
        YesNo,
        OKCancel,
        YesNoCancel,
        OK,
        YESNO,
        OK_Cancel,
        Ok,
        OkCancel,
        RetryCancel,
        AbortRetryIgnore,
        OKCANCEL
    }
}
