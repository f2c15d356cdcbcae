// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNode3 : IPropertyViewNode2
    {
        IPropertyViewItem Item { get; set; }

        IPropertyViewNode ParentNode { get; set; }

        int ChildCount { get; }

        int SortFlag { get; set; }

        IPropertyViewNode GetChild(int i);

        void SetId(string stName);

        string GetId();
    }
}
