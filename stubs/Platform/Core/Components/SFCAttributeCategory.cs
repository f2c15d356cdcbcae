// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class SFCAttributeCategory
    {
        public SFCAttributeCategory()
        {
        }
        public Guid Factory { get; set; }

        public Guid ParentCategory { get; set; }

        public string Description { get; set; }

        public string Identifier { get; set; }

        public Guid Id { get; set; }
    }
}
