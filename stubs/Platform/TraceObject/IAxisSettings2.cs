// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface IAxisSettings2 : IAxisSettings
    {
        int TickMarkFixedSubdivisions { get; set; }

        double TickMarkFixedDistance { get; set; }

        bool TickMarkFixedSpacing { get; set; }

        double Range { get; set; }

        double MinVal { get; set; }

        double MaxVal { get; set; }

        EAxisScaleMode Mode { get; set; }

        IFontDesc2 Font { get; set; }

        string Description { get; set; }

        bool DrawDescription { get; set; }

        Color GridColor { get; set; }

        bool DrawGrid { get; set; }

        Color Color { get; set; }
    }
}
