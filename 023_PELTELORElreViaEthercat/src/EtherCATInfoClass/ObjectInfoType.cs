// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class ObjectInfoType
    {
        public object[] Items { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.ItemsChoiceType1[] ItemsElementName { get; set; }
    }
}
