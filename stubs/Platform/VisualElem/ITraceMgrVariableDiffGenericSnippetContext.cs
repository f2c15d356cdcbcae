// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrVariableDiffGenericSnippetContext : IDiffGenericSnippetContext
    {
        void SetVariables(PELTELOR.ElreVia.VisualElem.ITraceMgrVariable[] variables);

        PELTELOR.ElreVia.VisualElem.ITraceMgrVariable[] GetVariables();
    }
}
