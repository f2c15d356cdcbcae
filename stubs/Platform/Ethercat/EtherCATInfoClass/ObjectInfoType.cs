// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class ObjectInfoType
    {
    }
}
