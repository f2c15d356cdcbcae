// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface IAxisSettings2 : PELTELOR.ElreVia.TraceObject.IAxisSettings
    {
        int TickMarkFixedSubdivisions { get; set; }

        double TickMarkFixedDistance { get; set; }

        bool TickMarkFixedSpacing { get; set; }

        double Range { get; set; }

        double MinVal { get; set; }

        double MaxVal { get; set; }

        PELTELOR.ElreVia.TraceObject.EAxisScaleMode Mode { get; set; }

        PELTELOR.ElreVia.TraceObject.IFontDesc2 Font { get; set; }

        string Description { get; set; }

        bool DrawDescription { get; set; }

        System.Drawing.Color GridColor { get; set; }

        bool DrawGrid { get; set; }

        System.Drawing.Color Color { get; set; }
    }
}
