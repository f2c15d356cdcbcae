// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNode4 : IPropertyViewNode3
    {
        int AdditionalFlag { get; set; }
    }
}
