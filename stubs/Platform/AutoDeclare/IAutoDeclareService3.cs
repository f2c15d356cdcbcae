// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.AutoDeclare
{
    public interface IAutoDeclareService3 : PELTELOR.ElreVia.AutoDeclare.IAutoDeclareService2
    {
        PELTELOR.ElreVia.AutoDeclare.IAutoDeclare Invoke(PELTELOR.ElreVia.Core.Views.IEditorView editorView, string stPreselectedType, string stPreselectedVariable);
    }
}
