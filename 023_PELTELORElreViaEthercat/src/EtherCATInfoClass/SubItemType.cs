// The part's EtherCAT description/configuration schema class, written from what its callers use.

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class SubItemType
    {
        public int BitOffs { get; set; }

        public int BitSize { get; set; }

        public ItemsChoiceType[] ItemsElementName { get; set; }

        public object[] Items { get; set; }

        public string Type { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IFlags Flags { get; set; }

        public string Name { get; set; }

        public string SubIdx { get; set; }
    }
}
