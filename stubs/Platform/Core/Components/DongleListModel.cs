// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class DongleListModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public DongleListModel()
        {
        }
        public void Load(PELTELOR.ElreVia.Core.Objects.IDongleEncryption dongleEncryption)
        {
            throw new System.NotImplementedException();
        }
    }
}
