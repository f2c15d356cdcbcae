/*
 * Pairs a license server's company name with its URL; ToString shows company "A" and URL "u" as "A
 * (u)".
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class LicenseServer
    {
        internal readonly string Company;
        internal readonly string Url;

        internal LicenseServer(string stCompany, string stUrl)
        {
            Company = stCompany;
            Url = stUrl;
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Company, Url);
        }
    }
}
