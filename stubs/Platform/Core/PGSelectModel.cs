// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core
{
    public class PGSelectModel : AbstractTreeTableModel
    {
        public PGSelectModel(TreeTableView PGTreeTable)
        {
        }
        public void AddPGNode(object pg)
        {
            throw new NotImplementedException();
        }

        public void SortByColumn(int column)
        {
            throw new NotImplementedException();
        }
    }
}
