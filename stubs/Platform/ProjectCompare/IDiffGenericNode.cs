// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericNode
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode> ChildNodes { get; }

        System.Drawing.Icon Icon { get; }

        string GetString();

        bool EqualsFlat(PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode arg0);
    }
}
