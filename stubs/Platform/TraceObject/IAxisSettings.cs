// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface IAxisSettings
    {
        string Description { get; set; }

        bool DrawDescription { get; set; }

        double Range { get; set; }

        PELTELOR.ElreVia.TraceObject.EAxisScaleMode Mode { get; set; }

        double MinVal { get; set; }

        double MaxVal { get; set; }

        System.Drawing.Color GridColor { get; set; }

        PELTELOR.ElreVia.TraceObject.IFont Font { get; }

        bool DrawGrid { get; set; }

        System.Drawing.Color Color { get; set; }
    }
}
