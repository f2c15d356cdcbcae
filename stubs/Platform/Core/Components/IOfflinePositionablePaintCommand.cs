// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IOfflinePositionablePaintCommand
    {
        System.Drawing.Rectangle SurroundingRectangle { get; }

        void Offset(int x, int y);

        void Scale(System.Drawing.Point ptRef, double x, double y);
    }
}
