// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LicenseManagement
{
    public interface ILicenseRepository
    {
        void RemoveTicket(string stTicketId);

        void AddTicket(object ticketId);
    }
}
