// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class ExtendedComboBox : System.Windows.Forms.Control
    {
        public ExtendedComboBox()
        {
        }
        public string SelectedItem { get; set; }

        public PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.IItems Items { get; set; }

        public int SelectedIndex { get; set; }

        public string Text { get; set; }

        public bool ReadOnly { get; set; }

        public event System.EventHandler SelectedIndexChanged;

        public string Name { get; set; }

        public bool FormattingEnabled { get; set; }

        public System.Windows.Forms.ComboBoxStyle DropDownStyle { get; set; }
    }
}
