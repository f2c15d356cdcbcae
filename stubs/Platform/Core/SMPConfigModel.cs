// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SMPConfigModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public SMPConfigModel(PELTELOR.ElreVia.Controls.Controls.TreeTableView parametersTree)
        {
        }
        public void AddNode(uint sLayer, PELTELOR.ElreVia.Core.SMPConnection connection)
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }
    }
}
