// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Marks a field or property that GenericObject2 stores under the given value name.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class DefaultSerializationAttribute : System.Attribute
    {
        public DefaultSerializationAttribute(string arg0)
        {
            ValueName = arg0;
        }
        public string ValueName { get; set; }
    }
}
