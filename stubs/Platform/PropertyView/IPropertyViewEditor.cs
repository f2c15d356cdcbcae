// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewEditor
    {
        object AcceptEdit(PELTELOR.ElreVia.PropertyView.IPropertyViewNodeDescription nodeDescription, System.Windows.Forms.Control control);

        Control BeginEdit(IPropertyViewNodeDescription nodeDesc, int nColumnIndex, char cImmediate, ref bool bEditComplete);

        bool OneClickEdit(IPropertyViewNodeDescription desc, int nColumnIndex);
    }
}
