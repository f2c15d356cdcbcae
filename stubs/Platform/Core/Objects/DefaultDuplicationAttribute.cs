// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Says how GenericObject2.Clone copies a serialized member.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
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
