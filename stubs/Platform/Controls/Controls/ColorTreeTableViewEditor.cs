// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ColorTreeTableViewEditor
    {
        public ColorTreeTableViewEditor(bool arg0, bool arg1, bool arg2)
        {
        }

        public ColorTreeTableViewEditor(object[][] itemsArray, bool arg1)
        {
        }
        public int[] CustomColors { get; set; }

        public Color[] Colors { get; set; }
    }
}
