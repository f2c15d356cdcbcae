// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class MaximumElementsAttribute : System.Attribute
    {
        public MaximumElementsAttribute(int arg0)
        {
        }
        public int MaximumElements { get; set; }
    }
}
