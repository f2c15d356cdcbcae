// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class UpdateLibraryIdsAction
    {
        public UpdateLibraryIdsAction(UserControl arg0, List<SymbolConfigPouTreeTableNode> toUpdate)
        {
        }
        public void Redo()
        {
            throw new NotImplementedException();
        }
    }
}
