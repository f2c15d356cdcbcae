// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ColorPicker : System.Windows.Forms.Control
    {
        public ColorPicker()
        {
        }
        public System.Drawing.Color Color { get; set; }

        public bool Enabled { get; set; }

        public object[] SelectedNamedColor { get; set; }

        public string Name { get; set; }

        public System.Type Tag { get; set; }

        public System.Drawing.Color[] Colors { get; set; }

        public object[][] NamedColors { get; set; }

        public bool Visible { get; set; }

        public event System.EventHandler SelectedColorChanged;
    }
}
