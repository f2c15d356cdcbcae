// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewRenderer
    {
        string GetStringRepresentation(PELTELOR.ElreVia.PropertyView.IPropertyViewNodeDescription desc, int nColumnIndex);

        int GetPreferredWidth(PELTELOR.ElreVia.PropertyView.IPropertyViewNodeDescription desc, int nColumnIndex, System.Drawing.Graphics g);

        System.Drawing.Rectangle GetEditableArea(PELTELOR.ElreVia.PropertyView.IPropertyViewNodeDescription desc, int nColumnIndex, System.Drawing.Graphics g);

        void DrawCell(PELTELOR.ElreVia.PropertyView.IPropertyViewNodeDescription desc, int nColumnIndex, System.Drawing.Graphics g);
    }
}
