// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    public class TypeInformation
    {
        public Guid TypeGuid { get; set; }

        public object OwningComponent { get; set; }

        public string SystemItf { get; set; }

        public IEnumerable<string> ItfTypesFast { get; set; }

        public object TypeName { get; set; }

        public object ItfTypes { get; set; }
    }
}
