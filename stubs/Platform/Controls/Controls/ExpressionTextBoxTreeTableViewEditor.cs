// Stand-in for the platform: the tree-table control family (written from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits an expression (plain text) in a text box.</summary>
    public class ExpressionTextBoxTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        public static new readonly ITreeTableViewEditor TextBox = new ExpressionTextBoxTreeTableViewEditor();
    }
}
