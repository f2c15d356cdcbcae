// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class InputHelpComboBoxTreeTableViewEditorData
    {
        public InputHelpComboBoxTreeTableViewEditorData(string arg0, string key)
        {
        }
        public string Text { get; set; }
    }
}
