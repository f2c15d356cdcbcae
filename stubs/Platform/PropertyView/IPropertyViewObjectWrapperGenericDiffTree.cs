// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewObjectWrapperGenericDiffTree
    {
        PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode GetTree(PELTELOR.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode parent);
    }
}
