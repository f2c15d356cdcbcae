// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IYAxisCommon
    {
        PELTELOR.ElreVia.TraceObject.IFont Font { get; }

        string Description { get; set; }

        System.Drawing.Color GridColor { get; set; }

        bool DrawDescription { get; set; }

        bool DrawGrid { get; set; }

        double Range { get; set; }

        double MaxVal { get; set; }

        double MinVal { get; set; }

        PELTELOR.ElreVia.TraceObject.EAxisScaleMode Mode { get; set; }
    }
}
