// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits the label of an IconLabelTreeTableViewCellData in a text box; the image stays.</summary>
    public class IconTextBoxTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        public static new readonly ITreeTableViewEditor TextBox = new IconTextBoxTreeTableViewEditor();

        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Control control = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
            int imageWidth = SystemInformation.SmallIconSize.Width + 3;
            if (control.Width > imageWidth)
            {
                control.Left += imageWidth;
                control.Width -= imageWidth;
            }
            return control;
        }

        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            IconLabelTreeTableViewCellData old = control.Tag as IconLabelTreeTableViewCellData;
            if (old != null)
                return new IconLabelTreeTableViewCellData(old.Image, control.Text);
            return base.AcceptEdit(node, control);
        }

        protected override string ConvertToString(object value)
        {
            IconLabelTreeTableViewCellData data = value as IconLabelTreeTableViewCellData;
            return data != null ? (data.Label ?? string.Empty).ToString() : base.ConvertToString(value);
        }
    }
}
