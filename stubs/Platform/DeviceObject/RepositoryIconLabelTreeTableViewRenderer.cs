// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class RepositoryIconLabelTreeTableViewRenderer
    {
        public RepositoryIconLabelTreeTableViewRenderer(System.Action arg0, bool arg1)
        {
        }
    }
}
