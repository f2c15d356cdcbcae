// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    public class EtherCATConfig
    {
        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfig Config { get; set; }
    }
}
