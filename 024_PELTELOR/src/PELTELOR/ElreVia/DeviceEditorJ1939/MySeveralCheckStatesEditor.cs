/*
 * Edits the three-state checkbox cells with one click. BeginEdit returns a hidden text box that
 * carries the current cell value and reports the edit as complete at once. AcceptEdit then turns
 * that value into its opposite.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class MySeveralCheckStatesEditor : ITreeTableViewEditor
    {
        public static readonly MySeveralCheckStatesEditor Checkbox = new MySeveralCheckStatesEditor();

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control.Tag != null && control.Tag is SeveralCheckedStates)
            {
                SeveralCheckedStates enState = (SeveralCheckedStates)control.Tag;
                // Checked becomes Unchecked and Unchecked becomes Checked; the disabled states and
                // any other value give null.
                if (enState == SeveralCheckedStates.Checked)
                    return SeveralCheckedStates.Unchecked;
                else if (enState == SeveralCheckedStates.Unchecked)
                    return SeveralCheckedStates.Checked;
                else
                    return null;
            }
            else
                return null;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TextBox ctrl = new TextBox();
            // Empty bounds keep the control from showing on screen; only its Tag is used.
            ctrl.Bounds = System.Drawing.Rectangle.Empty;
            ctrl.Tag = node.CellValues[nColumnIndex];
            bEditComplete = true;
            return ctrl;        
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
    }
}
