// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewItem3 : PELTELOR.ElreVia.PropertyView.IPropertyViewItem2
    {
        System.Collections.Generic.IDictionary<string, object> Tags { get; }
    }
}
