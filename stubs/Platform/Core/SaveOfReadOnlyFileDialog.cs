// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SaveOfReadOnlyFileDialog
    {
        public SaveOfReadOnlyFileDialog()
        {
        }
        public bool Overwrite { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.Core.Views.IWinFormWrapper frameForm)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(object path)
        {
            throw new System.NotImplementedException();
        }
    }
}
