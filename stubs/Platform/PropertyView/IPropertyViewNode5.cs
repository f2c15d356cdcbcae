// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNode5 : IPropertyViewNode4
    {
        IPropertyViewItem ItemNoClone { get; set; }
    }
}
