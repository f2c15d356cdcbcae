// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class StorageVersionAttribute : System.Attribute
    {
        public StorageVersionAttribute(string arg0)
        {
        }

        public StorageVersionAttribute(string arg0, object arg1, object arg2)
        {
        }

        public StorageVersionAttribute(int arg0, int arg1, int arg2, int arg3)
        {
        }
        public object VersionRangeList { get; set; }
    }
}
