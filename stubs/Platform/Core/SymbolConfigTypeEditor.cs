// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SymbolConfigTypeEditor
    {
        public SymbolConfigTypeEditor(PELTELOR.ElreVia.Core.AbstractSymbolConfigLeafTreeTableNode node, PELTELOR.ElreVia.Core.SymbolConfigTypeTreeModel typeModel, System.Windows.Forms.UserControl arg2)
        {
        }
        public void SaveResultToTypeTreeModel()
        {
            throw new System.NotImplementedException();
        }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.Core.Objects.IEditor arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
