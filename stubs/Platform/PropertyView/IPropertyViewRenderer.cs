// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewRenderer
    {
        string GetStringRepresentation(IPropertyViewNodeDescription desc, int nColumnIndex);

        int GetPreferredWidth(IPropertyViewNodeDescription desc, int nColumnIndex, Graphics g);

        Rectangle GetEditableArea(IPropertyViewNodeDescription desc, int nColumnIndex, Graphics g);

        void DrawCell(IPropertyViewNodeDescription desc, int nColumnIndex, Graphics g);
    }
}
