// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class LocalizedDescriptionAttribute : System.Attribute
    {
        public LocalizedDescriptionAttribute(string arg0)
        {
        }
    }
}
