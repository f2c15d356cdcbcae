// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    public interface ILicenseInfo
    {
        string Name { get; }

        object State { get; }

        string ActivationUrl { get; }

        int UnitCounter { get; }

        int UsagePeriod { get; }

        DateTime ActivationTime { get; }

        DateTime ExpirationTime { get; }

        object Description { get; }

        int FeatureMap { get; }

        object ProductCode { get; }

        uint FirmCode { get; }

        string Company { get; }

        string ActivationMail { get; }

        bool GetQuantity(out uint quantity, out string quantityUnit);
    }
}
