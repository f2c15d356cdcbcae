// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ITicketInformation
    {
        IEnumerable<ITicketLicense> TicketLicenses { get; }

        bool TempBlocked { get; }
    }
}
