// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem17 : IVisualElem16
    {

        bool RectangleType { get; }
    }
}
