// Stand-in for the platform: the tree-table control family (written from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits a value in a text box; the allowed range is given as text and kept.</summary>
    public class SetValueRangeTextBoxTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        private readonly string _stRange;

        public SetValueRangeTextBoxTreeTableViewEditor(string stRange)
        {
            _stRange = stRange;
        }
    }
}
