// Stand-in for the platform's auto-completing combo box: an editable combo box; Enter accepts the
// text typed (AcceptEdit), Escape cancels it (CancelEdit).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class AutoCompleteComboBox : ComboBox
    {
        public event EventHandler CancelEdit;

        public event EventHandler AcceptEdit;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            EventHandler handler = e.KeyCode == Keys.Enter ? AcceptEdit : e.KeyCode == Keys.Escape ? CancelEdit : null;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
