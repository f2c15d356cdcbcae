// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IGraphicalPreviewProvider
    {
        void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipRectangle);
    }
}
