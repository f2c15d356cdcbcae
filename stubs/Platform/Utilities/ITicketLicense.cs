// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ITicketLicense
    {
        int TicketLicenseId { get; }

        System.Collections.Generic.IList<object> Activations { get; }

        string ActivationType { get; }

        bool ReturnAllowed { get; }

        object ActivationCountCurrent { get; }

        string Name { get; }

        bool CanBeActivated { get; }

        string TicketIdentificationExt { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.ILicensingSystem> LicensingSystems { get; }

        string Url { get; }
    }
}
