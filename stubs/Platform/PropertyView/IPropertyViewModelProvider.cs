// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewModelProvider
    {
        IPropertyViewNode[] PropertyRootNodes { get; }

        string ProviderName { get; }
    }
}
