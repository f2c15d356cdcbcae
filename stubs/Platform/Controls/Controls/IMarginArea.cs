// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IMarginArea
    {
        void Repaint();

        System.Drawing.Point PointToClient(System.Drawing.Point mousePosition);

        void AddExtension(PELTELOR.ElreVia.Controls.Controls.TextAreaExtension currentStatementMarginExtension);
    }
}
