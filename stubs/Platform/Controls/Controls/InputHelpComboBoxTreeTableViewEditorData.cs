// Stand-in for the platform: the tree-table control family (written from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>One entry of an input help combo box: the text shown and the key it stands for.</summary>
    public class InputHelpComboBoxTreeTableViewEditorData
    {
        public InputHelpComboBoxTreeTableViewEditorData(string stText, string stKey)
        {
            Text = stText;
            Key = stKey;
        }

        public string Text { get; }

        public string Key { get; }

        public override string ToString()
        {
            return Text ?? string.Empty;
        }
    }
}
