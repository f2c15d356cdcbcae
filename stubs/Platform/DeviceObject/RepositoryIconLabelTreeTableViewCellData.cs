// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class RepositoryIconLabelTreeTableViewCellData
    {
        public RepositoryIconLabelTreeTableViewCellData(object image, string name, string stToolTip)
        {
        }
        public Image AdditionalImage { get; set; }
    }
}
