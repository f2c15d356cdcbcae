// Stand-in for the EtherCAT module description schema: a PDO's excluded PDO index.
namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class PdoTypeExclude
    {
        public string Value { get; set; }
    }
}
