// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class InsertDynamicArrayNodeButtonRendererEditorFactory
    {
        public InsertDynamicArrayNodeButtonRendererEditorFactory(GenericObject2 caller)
        {
        }
    }
}
