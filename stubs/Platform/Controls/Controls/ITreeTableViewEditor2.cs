// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ITreeTableViewEditor2 : ITreeTableViewEditor
    {
        long GetPositionOffset(Control control);

        void SetPositionOffset(long lPositionOffset, Control control);
    }
}
