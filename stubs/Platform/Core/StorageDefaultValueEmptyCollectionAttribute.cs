// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class StorageDefaultValueEmptyCollectionAttribute : System.Attribute
    {
        public StorageDefaultValueEmptyCollectionAttribute()
        {
        }
    }
}
