// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNode2 : PELTELOR.ElreVia.PropertyView.IPropertyViewNode
    {
        int ChildCount { get; }

        PELTELOR.ElreVia.PropertyView.IPropertyViewNode GetChild(int x);

        void AppendChild(PELTELOR.ElreVia.PropertyView.IPropertyViewNode node);

        void RemoveAllChilds();
    }
}
