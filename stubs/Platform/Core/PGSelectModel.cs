// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PGSelectModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public PGSelectModel(PELTELOR.ElreVia.Controls.Controls.TreeTableView PGTreeTable)
        {
        }
        public void AddPGNode(object pg)
        {
            throw new System.NotImplementedException();
        }

        public void SortByColumn(int column)
        {
            throw new System.NotImplementedException();
        }
    }
}
