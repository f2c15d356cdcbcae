// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInInformation
    {
        public PlugInName Name { get; set; }

        public string Title { get; set; }

        public IEnumerable<TypeInformation> TypeInfosFast { get; set; }

        public TypeInformation[] TypeInfos { get; set; }

        public string Company { get; set; }

        public object Copyright { get; set; }

        public object Product { get; set; }

        public object Description { get; set; }

        public string[] LicenseProtectionData { get; set; }

        public string CalculateChecksum(CalculateChecksumFlags cALCULATE_CHECKSUM_FLAGS)
        {
            throw new NotImplementedException();
        }
        public IEnumerable<CultureInfo> CulturesFast { get; set; }
    }
}
