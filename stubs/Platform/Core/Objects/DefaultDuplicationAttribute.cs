// Stand-in for the platform: how GenericObject.Clone copies a member (deep when not given).
namespace PELTELOR.ElreVia.Core.Objects
{
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property, AllowMultiple = false)]
    public class DefaultDuplicationAttribute : System.Attribute
    {
        public DefaultDuplicationAttribute(DuplicationMethod method)
        {
            Method = method;
        }

        public DefaultDuplicationAttribute()
            : this(DuplicationMethod.Deep)
        {
        }

        public DuplicationMethod Method { get; private set; }
    }
}
