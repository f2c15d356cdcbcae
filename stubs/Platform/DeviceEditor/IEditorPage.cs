// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IEditorPage
    {
        string PageName { get; }

        Icon Icon { get; }

        Control Control { get; }
    }
}
