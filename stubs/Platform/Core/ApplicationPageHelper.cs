// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ApplicationPageHelper
    {
        public static PELTELOR.ElreVia.DeviceEditor.IEditorPage GetAppPage()
        {
            throw new System.NotImplementedException();
        }
    }
}
