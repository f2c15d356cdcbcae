// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNodeItemFactory
    {
        IPropertyViewNode CreatePropertyViewNode();

        IPropertyViewItem CreatePropertyViewItem();
    }
}
