// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewEditor
    {
        object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control);

        Control BeginEdit(IPropertyViewNodeDescription nodeDesc, int nColumnIndex, char cImmediate, ref bool dummy);

        bool OneClickEdit(IPropertyViewNodeDescription desc, int nColumnIndex);
    }
}
