// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ITicketInformation
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.ITicketLicense> TicketLicenses { get; }

        bool TempBlocked { get; }
    }
}
