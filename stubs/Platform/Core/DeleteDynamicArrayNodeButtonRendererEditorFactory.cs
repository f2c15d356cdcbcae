// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeleteDynamicArrayNodeButtonRendererEditorFactory
    {
        public DeleteDynamicArrayNodeButtonRendererEditorFactory(PELTELOR.ElreVia.Core.Objects.GenericObject2 caller, object cRCIdNumber)
        {
        }
    }
}
