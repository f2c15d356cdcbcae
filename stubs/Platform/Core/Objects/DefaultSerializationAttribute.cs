// Stand-in for the platform: marks a field or property whose value the archive writers store
// under the given name (GenericObject reads and writes it).
namespace PELTELOR.ElreVia.Core.Objects
{
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property, AllowMultiple = false)]
    public class DefaultSerializationAttribute : System.Attribute
    {
        public DefaultSerializationAttribute(string stValueName)
        {
            ValueName = stValueName;
        }

        public string ValueName { get; private set; }
    }
}
