// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IVisualizationStyleFont
    {
        FontStyle Style { get; }

        int Size { get; }

        string Name { get; }
    }
}
