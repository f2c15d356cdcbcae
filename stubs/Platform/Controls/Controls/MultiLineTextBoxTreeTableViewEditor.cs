// Stand-in for the platform: the tree-table control family (written from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits a text of several lines in a multi-line text box (Ctrl+Enter ends the edit).</summary>
    public class MultiLineTextBoxTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        public static new readonly ITreeTableViewEditor TextBox = new MultiLineTextBoxTreeTableViewEditor();

        public MultiLineTextBoxTreeTableViewEditor()
            : base(true)
        {
        }
    }
}
