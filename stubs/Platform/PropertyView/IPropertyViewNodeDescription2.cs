// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNodeDescription2 : PELTELOR.ElreVia.PropertyView.IPropertyViewNodeDescription
    {
        System.Drawing.Rectangle ViewBounds { get; }
    }
}
