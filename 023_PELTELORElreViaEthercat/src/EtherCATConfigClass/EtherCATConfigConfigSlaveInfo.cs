// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    /// <summary>
    /// Identity and address values held as int. GetSlaveSettings reads the matching vendor,
    /// product, revision and serial values as uint, and its auto-config auto-increment address is
    /// negative, for example -2 for index 2.
    /// </summary>
    public class EtherCATConfigConfigSlaveInfo
    {
        public string Physics { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveInfoIdentification Identification { get; set; }

        public int AutoIncAddr { get; set; }

        public int PhysAddr { get; set; }

        public int SerialNo { get; set; }

        public int RevisionNo { get; set; }

        public int ProductCode { get; set; }

        public int VendorId { get; set; }

        public string Name { get; set; }
    }
}
