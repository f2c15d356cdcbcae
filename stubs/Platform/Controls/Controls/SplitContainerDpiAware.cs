// Stand-in for the platform's split container that keeps its splitter where it is on a display of
// another scaling: here the Windows Forms split container.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SplitContainerDpiAware : SplitContainer
    {
    }
}
