// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public enum ItemsChoiceType2
    {
        ByteSize,
        ConfigData,
    }
}
