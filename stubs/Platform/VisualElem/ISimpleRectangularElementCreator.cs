// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ISimpleRectangularElementCreator
    {
        Rectangle Position { get; }
    }
}
