// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class BackupAndRestoreSelectionDialog
    {
        public BackupAndRestoreSelectionDialog(System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Online.IDirInfo> availableFiles)
        {
        }
        public PELTELOR.ElreVia.Core.ISelectedDirInfo SelectedDirInfo { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.Core.Views.IWinFormWrapper frameForm)
        {
            throw new System.NotImplementedException();
        }
    }
}
