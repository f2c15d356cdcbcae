// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ColorPicker : Control
    {
        public ColorPicker()
        {
        }
        public Color Color { get; set; }

        public bool Enabled { get; set; }

        public object[] SelectedNamedColor { get; set; }

        public string Name { get; set; }

        public Type Tag { get; set; }

        public Color[] Colors { get; set; }

        public object[][] NamedColors { get; set; }

        public bool Visible { get; set; }

        public event EventHandler SelectedColorChanged;
    }
}
