// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class AutoCompleteComboBox : Control
    {
        public AutoCompleteComboBox()
        {
        }
        public bool Focused { get; set; }

        public string Text { get; set; }

        public event EventHandler SelectionChangeCommitted;

        public event EventHandler CancelEdit;

        public event EventHandler AcceptEdit;

        public string Name { get; set; }
    }
}
