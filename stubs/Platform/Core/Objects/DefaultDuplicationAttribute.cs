// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class DefaultDuplicationAttribute : System.Attribute
    {
        public DefaultDuplicationAttribute(DuplicationMethod method)
        {
        }

        public DefaultDuplicationAttribute()
        {
        }
    }
}
