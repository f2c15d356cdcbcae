// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ArrayTypeDialog
    {
        public ArrayTypeDialog()
        {
        }
        public string Result { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(string stType, object handle, System.Guid empty)
        {
            throw new System.NotImplementedException();
        }
    }
}
