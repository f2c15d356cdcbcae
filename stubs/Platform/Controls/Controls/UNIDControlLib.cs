// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class UNIDControlLib
    {
        public class UNIDControl : Control
        {
            public UNIDControl()
            {
            }
            public string Text { get; set; }

            public Rectangle Bounds { get; set; }

            public Color ForeColor { get; set; }

            public BorderStyle BorderStyle { get; set; }

            public Color BackColor { get; set; }
        }
    }
}
