// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewObjectWrapperGenericDiffTree
    {
        IDiffGenericNode GetTree(IDiffGenericContentProviderBase provider, IDiffGenericNode parent);
    }
}
