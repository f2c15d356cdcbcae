// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class ExtendedComboBox : Control
    {
        public ExtendedComboBox()
        {
        }
        public string SelectedItem { get; set; }

        public IItems Items { get; set; }

        public int SelectedIndex { get; set; }

        public string Text { get; set; }

        public bool ReadOnly { get; set; }

        public event EventHandler SelectedIndexChanged;

        public string Name { get; set; }

        public bool FormattingEnabled { get; set; }

        public ComboBoxStyle DropDownStyle { get; set; }
    }
}
