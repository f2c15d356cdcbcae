// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IconComboBox : Control
    {
        public IconComboBox()
        {
        }
        public int SelectedIndex { get; set; }

        public PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.IItems Items { get; set; }

        public object SelectedItem { get; set; }

        public string Name { get; set; }

        public bool FormattingEnabled { get; set; }

        public DrawMode DrawMode { get; set; }

        public event EventHandler SelectedIndexChanged;

        public ComboBoxStyle DropDownStyle { get; set; }

        public Rectangle Bounds { get; set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        public object Tag { get; set; }
    }
}
