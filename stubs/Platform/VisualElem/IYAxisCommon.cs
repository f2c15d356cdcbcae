// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IYAxisCommon
    {
        IFont Font { get; }

        string Description { get; set; }

        Color GridColor { get; set; }

        bool DrawDescription { get; set; }

        bool DrawGrid { get; set; }

        double Range { get; set; }

        double MaxVal { get; set; }

        double MinVal { get; set; }

        EAxisScaleMode Mode { get; set; }
    }
}
