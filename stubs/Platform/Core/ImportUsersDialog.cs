// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Core
{
    public class ImportUsersDialog
    {
        public ImportUsersDialog()
        {
        }
        public void GetSelection(out Guid[] userSids, out string[] userNames, out string[][] userGroupNames)
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowDialog(IEditorPage3 arg0)
        {
            throw new NotImplementedException();
        }
    }
}
