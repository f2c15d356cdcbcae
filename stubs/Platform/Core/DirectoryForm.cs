// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DirectoryForm
    {
        public DirectoryForm()
        {
        }
        public string DirectoryName { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            throw new System.NotImplementedException();
        }
    }
}
