// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class AbstractDeviceEditorFactory
    {
        protected AbstractDeviceEditorFactory(string arg0, System.Type arg1)
        {
        }
    }
}
