// Stand-in for the platform's UNID control library: the UNID control is a text box that edits the
// identifier as text.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class UNIDControlLib
    {
        public class UNIDControl : TextBox
        {
        }
    }
}
