// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IHasModifiableBreakpoints
    {
        long ModifyPositionForBreakpoint(long pos);

        void SelectPositionForBreakpoint(long nPosition, int arg1);
    }
}
