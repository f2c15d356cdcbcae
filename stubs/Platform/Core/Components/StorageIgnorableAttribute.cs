// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class StorageIgnorableAttribute : System.Attribute
    {
        public StorageIgnorableAttribute()
        {
        }
    }
}
