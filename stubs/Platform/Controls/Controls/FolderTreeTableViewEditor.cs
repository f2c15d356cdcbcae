// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits a folder path: the text box takes the path, F4 opens a folder browser.</summary>
    public class FolderTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        private readonly string _stDescription;
        private readonly bool _bShowNewFolderButton;

        public FolderTreeTableViewEditor(string stDescription, bool bShowNewFolderButton)
        {
            _stDescription = stDescription;
            _bShowNewFolderButton = bShowNewFolderButton;
        }

        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Control control = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
            control.KeyDown += (sender, e) =>
            {
                if (e.KeyCode != Keys.F4)
                    return;
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    dialog.Description = _stDescription;
                    dialog.ShowNewFolderButton = _bShowNewFolderButton;
                    dialog.SelectedPath = control.Text;
                    if (dialog.ShowDialog(control) == DialogResult.OK)
                        control.Text = dialog.SelectedPath;
                }
                e.Handled = true;
            };
            return control;
        }
    }
}
