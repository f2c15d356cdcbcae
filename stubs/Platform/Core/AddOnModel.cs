// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AddOnModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public AddOnModel()
        {
        }
        public void Refill(System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.MissingTypeInformation2> missingTypes)
        {
            throw new System.NotImplementedException();
        }
    }
}
