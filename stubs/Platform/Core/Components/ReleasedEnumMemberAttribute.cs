// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class ReleasedEnumMemberAttribute : System.Attribute
    {
        public ReleasedEnumMemberAttribute()
        {
        }
    }
}
