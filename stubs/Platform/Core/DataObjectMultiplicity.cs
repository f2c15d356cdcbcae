// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DataObjectMultiplicity
    {
        public PELTELOR.ElreVia.Core.IUniqueName UniqueName { get; set; }

        public System.Collections.Generic.IEnumerable<string> ChannelName { get; set; }

        public PELTELOR.ElreVia.Core.IWidth Width { get; set; }

        public PELTELOR.ElreVia.Core.IQuantity Quantity { get; set; }
    }
}
