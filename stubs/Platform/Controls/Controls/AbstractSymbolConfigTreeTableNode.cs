// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class AbstractSymbolConfigTreeTableNode
    {
        public bool CheckBoxEnabled { get; set; }

        public Color Color { get; set; }

        public Icon Icon { get; set; }

        public bool CheckStateAsWildCard { get; set; }

        public CheckState CheckState { get; set; }

        public bool CheckBoxPresent { get; set; }

        public string Name { get; set; }

        public object HandleCheckBoxClick()
        {
            throw new NotImplementedException();
        }
    }
}
