// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class AddEditGroupDialog
    {
        public AddEditGroupDialog()
        {
        }
        public IGroupMembers GroupMembers { get; set; }

        public System.Collections.Generic.IList<string> UserMembers { get; set; }

        public object GroupName { get; set; }

        public DialogResult ShowDialog(IEditorPage3 arg0)
        {
            throw new NotImplementedException();
        }

        public void Initialize(string addGroup, string name, bool fixedGroup, IDeviceUserManagement userMgmt)
        {
            throw new NotImplementedException();
        }
    }
}
