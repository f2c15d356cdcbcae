// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IconComboBox : System.Windows.Forms.Control
    {
        public IconComboBox()
        {
        }
        public int SelectedIndex { get; set; }

        public PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.IItems Items { get; set; }

        public object SelectedItem { get; set; }

        public string Name { get; set; }

        public bool FormattingEnabled { get; set; }

        public System.Windows.Forms.DrawMode DrawMode { get; set; }

        public event System.EventHandler SelectedIndexChanged;

        public System.Windows.Forms.ComboBoxStyle DropDownStyle { get; set; }

        public System.Drawing.Rectangle Bounds { get; set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        public object Tag { get; set; }
    }
}
