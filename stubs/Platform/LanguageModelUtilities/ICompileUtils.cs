// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICompileUtils
    {
        void VisitAllVariables(IVariableVisitor visitor, object parseTree);
    }
}
