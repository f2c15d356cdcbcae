// Stand-in for the UtilityUI library: a single-line box for the name of a mapped variable; it
// raises ValueChanged when the text changes.
using System;
using System.Windows.Forms;

namespace UtilityUI.Controls
{
    public class SingleLineMappingVariableControl : TextBox
    {
        public event EventHandler ValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChanged?.Invoke(this, e);
        }
    }
}
