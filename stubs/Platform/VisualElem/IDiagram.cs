// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IDiagram
    {
        Color BgColor { get; set; }
    }
}
