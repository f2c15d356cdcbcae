// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IRectangularElementCreator
    {
        System.Drawing.Point Center { get; set; }

        System.Drawing.Rectangle Position { get; set; }
    }
}
