// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IAbsoluteLocation
    {
        int Y { get; }

        int X { get; }
    }
}
