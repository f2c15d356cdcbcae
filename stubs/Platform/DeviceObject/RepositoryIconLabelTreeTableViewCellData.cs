// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class RepositoryIconLabelTreeTableViewCellData
    {
        public RepositoryIconLabelTreeTableViewCellData(object image, string name, string stToolTip)
        {
        }
        public System.Drawing.Image AdditionalImage { get; set; }
    }
}
