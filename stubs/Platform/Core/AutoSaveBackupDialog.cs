// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AutoSaveBackupDialog
    {
        public AutoSaveBackupDialog()
        {
        }
        public bool OpenBackup { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.Core.Views.IWinFormWrapper frameForm)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(string stFileName, string stDirectoryName, System.DateTime lastProjSave, System.DateTime lastAutoSave)
        {
            throw new System.NotImplementedException();
        }
    }
}
