// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrVariableDiffGenericSnippetContext : PELTELOR.ElreVia.ProjectCompare.IDiffGenericSnippetContext
    {
        void SetVariables(object[] variables);

        object[] GetVariables();
    }
}
