// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class VisibleInGridAttribute : System.Attribute
    {
        public VisibleInGridAttribute()
        {
        }
    }
}
