// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewItem2 : IPropertyViewItem
    {
        string OnlineHelpURL { get; set; }

        string OnlineHelpKeyword { get; set; }
    }
}
