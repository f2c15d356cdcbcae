// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Draws a bool (or CheckState) cell value as a check box in the middle of the cell.</summary>
    public class CheckBoxTreeTableViewRenderer : ITreeTableViewRenderer
    {
        public static readonly ITreeTableViewRenderer CheckBox = new CheckBoxTreeTableViewRenderer(false);

        /// <summary>Like CheckBox, but cells that cannot be edited show an inactive box.</summary>
        public static readonly ITreeTableViewRenderer CheckBoxWithReadOnly = new CheckBoxTreeTableViewRenderer(true);

        private readonly bool _bShowReadOnly;

        public CheckBoxTreeTableViewRenderer()
            : this(false)
        {
        }

        private CheckBoxTreeTableViewRenderer(bool bShowReadOnly)
        {
            _bShowReadOnly = bShowReadOnly;
        }

        internal static CheckState ToCheckState(object value)
        {
            if (value is CheckState)
                return (CheckState)value;
            if (value is bool)
                return (bool)value ? CheckState.Checked : CheckState.Unchecked;
            return CheckState.Unchecked;
        }

        internal static Rectangle BoxBounds(Rectangle cell)
        {
            int size = 13;
            return new Rectangle(cell.Left + (cell.Width - size) / 2, cell.Top + (cell.Height - size) / 2, size, size);
        }

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            object value = node.CellValues[nColumnIndex];
            if (value == null)
                return;
            ButtonState state = ButtonState.Flat;
            CheckState check = ToCheckState(value);
            if (check == CheckState.Checked)
                state |= ButtonState.Checked;
            if (_bShowReadOnly && node.View != null && node.View.ReadOnly)
                state |= ButtonState.Inactive;
            Rectangle box = BoxBounds(node.GetBounds(nColumnIndex, CellBoundsPortion.Content));
            if (check == CheckState.Indeterminate)
                ControlPaint.DrawMixedCheckBox(g, box, state | ButtonState.Checked);
            else
                ControlPaint.DrawCheckBox(g, box, state);
        }

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return 20;
        }

        public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return BoxBounds(node.GetBounds(nColumnIndex, CellBoundsPortion.Content));
        }

        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            return ToCheckState(node.CellValues[nColumnIndex]).ToString();
        }
    }
}
