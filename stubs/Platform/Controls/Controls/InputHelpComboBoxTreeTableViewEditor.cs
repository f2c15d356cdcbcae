// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class InputHelpComboBoxTreeTableViewEditor
    {
        public InputHelpComboBoxTreeTableViewEditor(List<InputHelpComboBoxTreeTableViewEditorData> keyList)
        {
        }
        public virtual object AcceptEdit(TreeTableViewNode node, Control control) { throw new NotImplementedException(); }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public bool OneClickEdit(object arg0, int nColumnIndex)
        {
            throw new NotImplementedException();
        }

        public Control BeginEdit(object value, object bounds, object backColor, object foreColor, object font, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            throw new NotImplementedException();
        }
    }
}
