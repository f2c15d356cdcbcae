// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public class BackupAndRestoreSelectionDialog
    {
        public BackupAndRestoreSelectionDialog(IList<IDirInfo> availableFiles)
        {
        }
        public ISelectedDirInfo SelectedDirInfo { get; set; }

        public DialogResult ShowDialog(IWinFormWrapper frameForm)
        {
            throw new NotImplementedException();
        }
    }
}
