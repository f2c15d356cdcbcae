// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public class WinFormsControlWrapper
    {
        public WinFormsControlWrapper()
        {
        }
        public IEditorView View { get; set; }
    }
}
