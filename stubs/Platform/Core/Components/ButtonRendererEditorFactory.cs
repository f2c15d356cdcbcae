// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public class ButtonRendererEditorFactory
    {
        protected ButtonRendererEditorFactory(ButtonRendererEditor arg0)
        {
        }
    }
}
