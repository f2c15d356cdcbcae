// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IPropertyViewEditor2 : IPropertyViewEditor
    {
        long GetPositionOffset(Control control);

        void SetPositionOffset(long lPositionOffset, Control control);
    }
}
