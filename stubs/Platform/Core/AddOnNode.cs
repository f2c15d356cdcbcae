// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AddOnNode
    {
        public System.Guid PackageGuid { get; set; }

        public object GetValue(int arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
