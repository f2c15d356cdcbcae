// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class InputHelpComboBoxTreeTableViewEditor
    {
        public InputHelpComboBoxTreeTableViewEditor(System.Collections.Generic.List<PELTELOR.ElreVia.Controls.Controls.InputHelpComboBoxTreeTableViewEditorData> keyList)
        {
        }
        public virtual object AcceptEdit(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, System.Windows.Forms.Control control) { throw new System.NotImplementedException(); }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public bool OneClickEdit(object arg0, int nColumnIndex)
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.Control BeginEdit(object value, object bounds, object backColor, object foreColor, object font, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            throw new System.NotImplementedException();
        }
    }
}
