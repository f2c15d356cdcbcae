// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewEditor3 : IPropertyViewEditor2
    {
    }
}
