// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public class PdoType
    {
        public PdoType()
        {
        }
        public PdoTypeEntry[] Entry { get; set; }

        public IIndex Index { get; set; }

        public object Su { get; set; }

        public bool SuSpecified { get; set; }

        public object Sm { get; set; }

        public bool SmSpecified { get; set; }

        public object Virtual { get; set; }

        public bool VirtualSpecified { get; set; }

        public object Mandatory { get; set; }

        public bool MandatorySpecified { get; set; }

        public object Fixed { get; set; }

        public bool FixedSpecified { get; set; }

        public NameType[] Name { get; set; }

        public PdoTypeExclude[] Exclude { get; set; }
    }
}
