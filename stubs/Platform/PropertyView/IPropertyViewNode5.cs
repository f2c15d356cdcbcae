// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNode5 : PELTELOR.ElreVia.PropertyView.IPropertyViewNode4
    {
        PELTELOR.ElreVia.PropertyView.IPropertyViewItem ItemNoClone { get; set; }
    }
}
