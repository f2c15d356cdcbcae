// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class UpdateLibraryIdsAction
    {
        public UpdateLibraryIdsAction(System.Windows.Forms.UserControl arg0, System.Collections.Generic.List<PELTELOR.ElreVia.Core.SymbolConfigPouTreeTableNode> toUpdate)
        {
        }
        public void Redo()
        {
            throw new System.NotImplementedException();
        }
    }
}
