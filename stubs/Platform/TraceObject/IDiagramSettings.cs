// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface IDiagramSettings
    {
        System.Drawing.Color BgColorSel { get; set; }

        System.Drawing.Color BgColor { get; set; }
    }
}
