// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface IAxisSettings
    {
        string Description { get; set; }

        bool DrawDescription { get; set; }

        double Range { get; set; }

        EAxisScaleMode Mode { get; set; }

        double MinVal { get; set; }

        double MaxVal { get; set; }

        Color GridColor { get; set; }

        IFontDesc Font { get; set; }

        bool DrawGrid { get; set; }

        Color Color { get; set; }
    }
}
