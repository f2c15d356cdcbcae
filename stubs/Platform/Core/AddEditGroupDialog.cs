// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AddEditGroupDialog
    {
        public AddEditGroupDialog()
        {
        }
        public PELTELOR.ElreVia.Core.IGroupMembers GroupMembers { get; set; }

        public PELTELOR.ElreVia.Core.IUserMembers UserMembers { get; set; }

        public object GroupName { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.DeviceEditor.IEditorPage3 arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(string addGroup, string name, bool fixedGroup, PELTELOR.ElreVia.Core.IDeviceUserManagement userMgmt)
        {
            throw new System.NotImplementedException();
        }
    }
}
