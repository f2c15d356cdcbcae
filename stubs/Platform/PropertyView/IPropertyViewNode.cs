// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNode
    {
        PELTELOR.ElreVia.PropertyView.IPropertyViewItem Item { get; set; }

        int ChildCount { get; }

        PELTELOR.ElreVia.PropertyView.IPropertyViewNode ParentNode { get; set; }

        PELTELOR.ElreVia.PropertyView.IPropertyViewNode GetChild(string stName);

        void AppendChild(PELTELOR.ElreVia.PropertyView.IPropertyViewNode newNode);

        void RemoveAllChilds();
    }
}
