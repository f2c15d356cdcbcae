// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class DefaultSerializationAttribute : System.Attribute
    {
        public DefaultSerializationAttribute(string arg0)
        {
            ValueName = arg0;
        }
        public object ValueName { get; set; }
    }
}
