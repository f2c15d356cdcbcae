// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ITicketLicense
    {
        int TicketLicenseId { get; }

        IList<PELTELOR.ElreVia.Core.ILicenseActivation> Activations { get; }

        string ActivationType { get; }

        bool ReturnAllowed { get; }

        object ActivationCountCurrent { get; }

        string Name { get; }

        bool CanBeActivated { get; }

        string TicketIdentificationExt { get; }

        IEnumerable<ILicensingSystem> LicensingSystems { get; }

        string Url { get; }
    }
}
