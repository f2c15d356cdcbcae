// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class InitValueDialog
    {
        public InitValueDialog()
        {
        }
        public string GetInitValue()
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(string stVariable, string stType, string stInitValue, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub invokedBy)
        {
            throw new System.NotImplementedException();
        }
    }
}
