// Stand-in for the platform's licensing library: a licence read from a licence container, as
// data (what the container reported of it).
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    public class LicenseItem : ILicenseInfo
    {
        public string Name { get; set; }

        public PELTELOR.ElreVia.Controls.LicenseState State { get; set; }

        public string ActivationUrl { get; set; }

        public int UnitCounter { get; set; }

        public int UsagePeriod { get; set; }

        public DateTime ActivationTime { get; set; }

        public DateTime ExpirationTime { get; set; }

        public string Description { get; set; }

        public int FeatureMap { get; set; }

        public uint ProductCode { get; set; }

        public uint FirmCode { get; set; }

        public string Company { get; set; }

        public string ActivationMail { get; set; }

        public uint Quantity { get; set; }

        public string QuantityUnit { get; set; }

        /// <summary>Whether the licence is counted, and then its quantity and unit.</summary>
        public bool GetQuantity(out uint quantity, out string quantityUnit)
        {
            quantity = Quantity;
            quantityUnit = QuantityUnit;
            return QuantityUnit != null;
        }
    }
}
