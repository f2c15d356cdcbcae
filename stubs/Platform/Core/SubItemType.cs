// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class SubItemType
    {
        public int BitOffs { get; set; }

        public int BitSize { get; set; }

        public object ItemsElementName { get; set; }

        public object[] Items { get; set; }

        public string Type { get; set; }

        public IFlags Flags { get; set; }

        public string Name { get; set; }

        public string SubIdx { get; set; }
    }
}
