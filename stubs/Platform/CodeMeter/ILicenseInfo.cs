// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    public interface ILicenseInfo
    {
        string Name { get; }

        PELTELOR.ElreVia.Controls.LicenseState State { get; }

        string ActivationUrl { get; }

        int UnitCounter { get; }

        int UsagePeriod { get; }

        DateTime ActivationTime { get; }

        DateTime ExpirationTime { get; }

        string Description { get; }

        int FeatureMap { get; }

        uint ProductCode { get; }

        uint FirmCode { get; }

        string Company { get; }

        string ActivationMail { get; }

        bool GetQuantity(out uint quantity, out string quantityUnit);
    }
}
