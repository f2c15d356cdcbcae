// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNodeDescription2 : IPropertyViewNodeDescription
    {
        Rectangle ViewBounds { get; }
    }
}
