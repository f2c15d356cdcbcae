// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATConfigClass
{
    /// <summary>
    /// Built once per exported PDO by GetSlaveSettings. Index holds "#x" hex text and Exclude holds
    /// decimal text. Fixed, Mandatory and Virtual get Specified flags equal to their own values,
    /// while SmSpecified is always true.
    /// </summary>
    public class PdoType
    {
        public NameType[] Name { get; set; }

        public PdoTypeIndex Index { get; set; }

        public bool Fixed { get; set; }

        public bool FixedSpecified { get; set; }

        public bool Mandatory { get; set; }

        public bool MandatorySpecified { get; set; }

        public bool Virtual { get; set; }

        public bool VirtualSpecified { get; set; }

        public int Sm { get; set; }

        public bool SmSpecified { get; set; }

        public PdoTypeExclude[] Exclude { get; set; }

        public PdoTypeEntry[] Entry { get; set; }
    }
}
