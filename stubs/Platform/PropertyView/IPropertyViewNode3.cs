// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNode3 : PELTELOR.ElreVia.PropertyView.IPropertyViewNode2
    {
        PELTELOR.ElreVia.PropertyView.IPropertyViewItem Item { get; set; }

        PELTELOR.ElreVia.PropertyView.IPropertyViewNode ParentNode { get; set; }

        int ChildCount { get; }

        int SortFlag { get; set; }

        PELTELOR.ElreVia.PropertyView.IPropertyViewNode GetChild(int i);

        void SetId(string stName);

        string GetId();
    }
}
