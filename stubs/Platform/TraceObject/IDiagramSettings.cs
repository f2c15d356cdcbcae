// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface IDiagramSettings
    {
        Color BgColorSel { get; set; }

        Color BgColor { get; set; }
    }
}
