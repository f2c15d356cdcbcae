// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IDisplayRectangle
    {
        int Bottom { get; }

        double Width { get; }

        double X { get; }

        int Height { get; }

        object Y { get; }
    }
}
