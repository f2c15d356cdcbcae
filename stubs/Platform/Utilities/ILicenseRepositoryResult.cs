// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ILicenseRepositoryResult
    {
        System.Collections.Generic.IEnumerable<int> SelectedLicenseIds { get; }

        string TicketId { get; }

        object FirmCodes { get; }

        System.Collections.Generic.IEnumerable<int> UnselectedLicenseIds { get; }

        bool MixedTicket { get; }
    }
}
