// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ImportUsersDialog
    {
        public ImportUsersDialog()
        {
        }
        public void GetSelection(out System.Guid[] userSids, out string[] userNames, out string[][] userGroupNames)
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.DeviceEditor.IEditorPage3 arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
