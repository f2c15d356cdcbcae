// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewModelProvider4 : IPropertyViewModelProvider3
    {
        bool UseProviderOnlineHelp { get; }
    }
}
