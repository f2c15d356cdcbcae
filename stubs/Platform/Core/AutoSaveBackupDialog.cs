// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public class AutoSaveBackupDialog
    {
        public AutoSaveBackupDialog()
        {
        }
        public bool OpenBackup { get; set; }

        public DialogResult ShowDialog(IWinFormWrapper frameForm)
        {
            throw new NotImplementedException();
        }

        public void Initialize(string stFileName, string stDirectoryName, DateTime lastProjSave, DateTime lastAutoSave)
        {
            throw new NotImplementedException();
        }
    }
}
