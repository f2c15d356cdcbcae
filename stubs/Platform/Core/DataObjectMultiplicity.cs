// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class DataObjectMultiplicity
    {
        public IUniqueName UniqueName { get; set; }

        public IEnumerable<string> ChannelName { get; set; }

        public IWidth Width { get; set; }

        public IQuantity Quantity { get; set; }
    }
}
