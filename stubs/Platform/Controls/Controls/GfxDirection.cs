// Stand-in for the platform's graphical editor control library: the direction of a neighbour cell.
namespace PELTELOR.ElreVia.Controls.Controls
{
    public enum GfxDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}
