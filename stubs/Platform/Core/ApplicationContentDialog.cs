// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ApplicationContentDialog
    {
        public ApplicationContentDialog()
        {
        }
        public void ShowDialog(PELTELOR.ElreVia.DeviceEditor.IEditorPage arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(string stApp, PELTELOR.ElreVia.Core.IApplicationContent appContentOnline, PELTELOR.ElreVia.Core.IApplicationContent appContentOffline, PELTELOR.ElreVia.Core.ICompileContext9 cc)
        {
            throw new System.NotImplementedException();
        }
    }
}
