// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.ConfigurationUI
{
    public interface IAddViewItem2 : IAddViewItem
    {
    }
}
