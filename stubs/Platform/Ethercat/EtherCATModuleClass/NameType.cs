// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class NameType
    {
        public NameType()
        {
        }
        public string LcId { get; set; }

        public string Value { get; set; }
    }
}
