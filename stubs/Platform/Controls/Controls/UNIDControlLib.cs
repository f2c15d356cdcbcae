// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class UNIDControlLib
    {
        public class UNIDControl : System.Windows.Forms.Control
        {
            public UNIDControl()
            {
            }
            public string Text { get; set; }

            public System.Drawing.Rectangle Bounds { get; set; }

            public System.Drawing.Color ForeColor { get; set; }

            public System.Windows.Forms.BorderStyle BorderStyle { get; set; }

            public System.Drawing.Color BackColor { get; set; }
        }
    }
}
