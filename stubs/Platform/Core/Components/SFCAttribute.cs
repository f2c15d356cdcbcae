// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class SFCAttribute
    {
        public SFCAttribute()
        {
        }
        public PELTELOR.ElreVia.Core.Components.IEnumValue Value { get; set; }

        public System.Guid AttributeId { get; set; }
    }
}
