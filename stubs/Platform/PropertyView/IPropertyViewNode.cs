// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNode
    {
        IPropertyViewItem Item { get; set; }

        int ChildCount { get; }

        IPropertyViewNode ParentNode { get; set; }

        IPropertyViewNode GetChild(string stName);

        void AppendChild(IPropertyViewNode newNode);

        void RemoveAllChilds();
    }
}
