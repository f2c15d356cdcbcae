// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualObject
{
    public class AccessRightsDialog
    {
        public AccessRightsDialog(ArrayList entries, bool showErrorProvider, object useGroupHierarchy)
        {
        }
        public object GroupsAndRights { get; set; }

        public bool SetNodeToDefault()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This stub throws NotImplementedException, so it shows no dialog and returns no result.
        /// </summary>
        public DialogResult ShowDialog(TreeTableView view)
        {
            throw new NotImplementedException();
        }
    }
}
