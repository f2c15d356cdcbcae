// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class WinFormsControlWrapper
    {
        public WinFormsControlWrapper()
        {
        }
        public PELTELOR.ElreVia.Core.Views.IEditorView View { get; set; }
    }
}
