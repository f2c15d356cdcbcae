// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNodeItemFactory
    {
        PELTELOR.ElreVia.PropertyView.IPropertyViewNode CreatePropertyViewNode();

        PELTELOR.ElreVia.PropertyView.IPropertyViewItem CreatePropertyViewItem();
    }
}
