// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class PastedObject
    {
        public object Properties { get; set; }

        public IObject Object { get; set; }

        public Guid ObjectGuid { get; set; }

        public Guid ParentSVNodeGuid { get; set; }

        public string Name { get; set; }
    }
}
