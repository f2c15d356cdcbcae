// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Globalization;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits an opacity as a number from 0 to the given maximum.</summary>
    public class OpacityValueTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        private readonly uint _nMax;

        public OpacityValueTreeTableViewEditor(uint nMax)
        {
            _nMax = nMax;
        }

        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            uint value = uint.Parse(control.Text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture);
            if (value > _nMax)
                throw new ArgumentOutOfRangeException("control", value, "The opacity is out of range.");
            object old = control.Tag;
            return old != null && old.GetType() != typeof(string) ? Convert.ChangeType(value, old.GetType(), CultureInfo.InvariantCulture) : (object)value.ToString(CultureInfo.CurrentCulture);
        }
    }
}
