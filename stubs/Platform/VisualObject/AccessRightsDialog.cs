// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public class AccessRightsDialog
    {
        public AccessRightsDialog(System.Collections.ArrayList entries, bool showErrorProvider, object useGroupHierarchy)
        {
        }
        public object GroupsAndRights { get; set; }

        public bool SetNodeToDefault()
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.Controls.Controls.TreeTableView view)
        {
            throw new System.NotImplementedException();
        }
    }
}
