// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.AutoDeclare
{
    public interface IAutoDeclareService3 : IAutoDeclareService2
    {
        IAutoDeclare Invoke(IEditorView editorView, string stPreselectedType, string stPreselectedVariable);
    }
}
