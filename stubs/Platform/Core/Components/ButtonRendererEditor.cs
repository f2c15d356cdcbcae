// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ButtonRendererEditor
    {
        protected ButtonRendererEditor(int arg0, string arg1, object instance)
        {
        }
    }
}
