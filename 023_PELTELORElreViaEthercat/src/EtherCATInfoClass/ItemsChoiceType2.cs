// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public enum ItemsChoiceType2
    {
        ByteSize,
        ConfigData,
    }
}
