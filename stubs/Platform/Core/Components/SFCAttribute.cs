// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class SFCAttribute
    {
        public SFCAttribute()
        {
        }
        public IEnumValue Value { get; set; }

        public Guid AttributeId { get; set; }
    }
}
