// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInInformation
    {
        public PELTELOR.ElreVia.ProfinetIO.GSDML.IName Name { get; set; }

        public string Title { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Components.TypeInformation> TypeInfosFast { get; set; }

        public PELTELOR.ElreVia.Core.Components.TypeInformation[] TypeInfos { get; set; }

        public string Company { get; set; }

        public object Copyright { get; set; }

        public object Product { get; set; }

        public object Description { get; set; }

        public object[] LicenseProtectionData { get; set; }

        public string CalculateChecksum(PELTELOR.ElreVia.Core.Components.CalculateChecksumFlags cALCULATE_CHECKSUM_FLAGS)
        {
            throw new System.NotImplementedException();
        }
        public System.Collections.Generic.IEnumerable<System.Globalization.CultureInfo> CulturesFast { get; set; }
    }
}
