// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Marks a field or property that a GenericObject2 archives under the given value name.</summary>
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class DefaultSerializationAttribute : System.Attribute
    {
        public DefaultSerializationAttribute(string stValueName)
        {
            ValueName = stValueName;
        }
        public string ValueName { get; set; }
    }
}
