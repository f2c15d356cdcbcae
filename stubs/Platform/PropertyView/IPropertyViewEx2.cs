// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewEx2 : IPropertyViewEx
    {
        event PropertyViewModelEventHandler ChangedViewProperties;
    }
}
