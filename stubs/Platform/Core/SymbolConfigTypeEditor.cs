// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class SymbolConfigTypeEditor
    {
        public SymbolConfigTypeEditor(AbstractSymbolConfigLeafTreeTableNode node, SymbolConfigTypeTreeModel typeModel, UserControl arg2)
        {
        }
        public void SaveResultToTypeTreeModel()
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowDialog(IEditor arg0)
        {
            throw new NotImplementedException();
        }
    }
}
