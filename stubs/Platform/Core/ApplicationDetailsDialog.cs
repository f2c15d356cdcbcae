// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ApplicationDetailsDialog
    {
        public ApplicationDetailsDialog()
        {
        }
        public void ShowDialog(PELTELOR.ElreVia.DeviceEditor.IEditorPage arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(object projectName, object arg1, object profile, object author, object version, string stCompilerVersion, object description)
        {
            throw new System.NotImplementedException();
        }
    }
}
