// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class RestoreMode
    {
        public RestoreMode()
        {
        }
        public IEnumerable<KeyValuePair<Guid, bool>> GetCheckedItems { get; set; }

        public uint NumberOfCRCSlaves { get; set; }

        /// <summary>
        /// This stub throws NotImplementedException here, in CheckItem and in AddListItem, where
        /// the platform shows its dialog.
        /// </summary>
        public DialogResult ShowDialog()
        {
            throw new NotImplementedException();
        }

        public void CheckItem(Guid logicalDevGuids)
        {
            throw new NotImplementedException();
        }

        public void AddListItem(string stName, Guid logicalDevGuids)
        {
            throw new NotImplementedException();
        }
    }
}
