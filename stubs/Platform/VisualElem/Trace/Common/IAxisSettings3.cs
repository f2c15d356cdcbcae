// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    public interface IAxisSettings3 : PELTELOR.ElreVia.TraceObject.IAxisSettings2
    {
        PELTELOR.ElreVia.VisualElem.INamedStyleColor GridStyleColor { get; set; }

        PELTELOR.ElreVia.VisualElem.INamedFontDescription StyleFont { get; set; }

        object Font { get; }
    }
}
