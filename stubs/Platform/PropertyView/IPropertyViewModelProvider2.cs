// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewModelProvider2 : IPropertyViewModelProvider
    {
        string CategoryFilter { get; set; }

        string DefaultCategory { get; }

        bool ShowExpert { get; }
    }
}
