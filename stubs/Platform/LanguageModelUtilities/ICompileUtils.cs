// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICompileUtils
    {
        void VisitAllVariables(PELTELOR.ElreVia.LanguageModelUtilities.IVariableVisitor visitor, object parseTree);
    }
}
