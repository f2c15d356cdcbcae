// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IDiagram
    {
        System.Drawing.Color BgColor { get; set; }
    }
}
