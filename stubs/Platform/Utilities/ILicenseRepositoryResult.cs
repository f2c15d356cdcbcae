// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ILicenseRepositoryResult
    {
        IEnumerable<int> SelectedLicenseIds { get; }

        string TicketId { get; }

        IEnumerable<uint> FirmCodes { get; }

        IEnumerable<int> UnselectedLicenseIds { get; }

        bool MixedTicket { get; }
    }
}
