// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class StorageSaveAsNonGenericCollectionAttribute : System.Attribute
    {
        public StorageSaveAsNonGenericCollectionAttribute(string arg0)
        {
        }

        public StorageSaveAsNonGenericCollectionAttribute()
        {
        }
    }
}
