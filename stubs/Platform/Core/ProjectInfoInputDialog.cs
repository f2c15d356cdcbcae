// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProjectInfoInputDialog
    {
        public ProjectInfoInputDialog()
        {
        }
        public object Company { get; set; }

        public object Version { get; set; }

        public object Title { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(string stPath)
        {
            throw new System.NotImplementedException();
        }
    }
}
